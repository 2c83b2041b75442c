namespace match3
{
	// основные константы игры
	static class M3Const
	{
		// параметры анимации падения чипа вниз
		public static float DropDownTime = 0.2f;
		public static float MaxDropSpeed = 1.5f;
		
		// параметры анимации при свапе
		public static float SwapTime = 0.2f;
		/// <summary>
		/// Also used by several commands as their minimum duration.
		/// </summary>
		public static float DestroyTime = 0.35f;
		public static float DropAnimTime = 0.2f;

		// параметры анимации бомбы
		public static float AreaBombDelay = 1;
		public static float BulletFlyTime = 0.5f;
		public static float LineBombSpeed = 7;
		public static float ChainMoveTime = 0.3f;
		public static float CollectChipDelay = 0.15f;

		// параметры анимации прилёта чипа в specialBomb
		public static float FlyToBombTime = 0.4f;
		/// <summary>
		/// Times are in seconds, like the other animation values.
		/// </summary>
		public static float JumpTime = 0.65f;
		public static float FireballFlyTime = 0.5f;
		public static float StarfallFlyTime = 1;
	}
}
