using UnityEngine;

namespace match3
{
	// расширенные данные чипа, выбираются по его описанию
	internal class M3DataExt
	{
		/// <summary>
		/// Type checks come first, then subclass checks in order, so a view matching several
		/// receives the first match; null means the chip has no extended data.
		/// </summary>
		public static M3DataExt Get(M3ChipView view)
		{
			if (view.Type == M3ChipType.GrowFlower)
				return new M3MaxHealthDataExt(view);
			if (view.Type == M3ChipType.Totem)
				return new M3TotemDataExt((M3TotemView)view);
			// Frog views are checked before colored views; if the frog view derives from the
			// colored view, reordering would hide the frog data.
			if (view is M3GrowerBoxView)
				return new M3GrowerBoxDataExt((M3GrowerBoxView)view);
			if (view is M3FrogChipView)
				return new M3FrogChipDataExt((M3FrogChipView)view);
			if (view is M3ColoredChipView)
				return new M3ColoredChipDataExt((M3ColoredChipView)view);
			if (view is M3TimerBombView)
				return new M3TimerBombDataExt((M3TimerBombView)view);
			if (view is M3SpecialSpawnChipView)
				return new M3SpecialSpawnDataExt((M3SpecialSpawnChipView)view);
			if (view is M3BigChipView)
				return new M3BigChipExt((M3BigChipView)view);
			if (view is M3BottleChipView)
				return new M3BottleChipDataExt((M3BottleChipView)view);
			return null;
		}
	}

	// для растущего цветка: максимальное хелс чипа
	internal class M3MaxHealthDataExt : M3DataExt
	{
		public int MaxHealth;
		
		public M3MaxHealthDataExt(M3ChipView view) { MaxHealth = view.MaxHealth; }
	}

	// для M3GrowerBoxView: описание фабрики с чипами
	internal class M3GrowerBoxDataExt : M3DataExt
	{
		public M3ChipType SpawnChip;
		public M3ChipBonus SpawnBonus;
		public int SpawnCount;
		public int MaxHealth;

		public M3GrowerBoxDataExt(M3GrowerBoxView view)
		{
			SpawnChip = view.SpawnChip;
			// The spawn bonus is always None here, whatever the view holds.
			SpawnBonus = M3ChipBonus.None;
			SpawnCount = view.SpawnCount;
			MaxHealth = view.MaxHealth;
		}
	}

	// для чипов M3SpecialSpawnChipView: флаг состояния
	internal class M3SpecialSpawnDataExt : M3DataExt
	{
		public bool Spawn;
		/// <summary>
		/// Spawn always starts as true; the view is not read.
		/// </summary>
		public M3SpecialSpawnDataExt(M3SpecialSpawnChipView view) { Spawn = true; }
	}

	// для чипов M3ColoredChipView: флаг состояния и цвет
	internal class M3ColoredChipDataExt : M3SpecialSpawnDataExt
	{
		public M3ChipType Color;

		public M3ColoredChipDataExt(M3ColoredChipView view) : base(view) { Color = view.Color; }
	}

	// для M3FrogChipView: целевой цвет, оставшееся число ходов до заражения, начальное число ходов
	internal class M3FrogChipDataExt : M3ColoredChipDataExt
	{
		public int SkipTurnsParam;
		public int SkipTurns;

		public M3FrogChipDataExt(M3FrogChipView view) : base(view)
		{
			SkipTurnsParam = view.SkipTurns;
			// SkipTurns counts down while SkipTurnsParam keeps the starting value for resets.
			SkipTurns = SkipTurnsParam;
		}
	}

	// для M3TimerBombView: тип, бонус и число порождаемых чипов
	internal class M3TimerBombDataExt : M3SpecialSpawnDataExt
	{
		public M3ChipType SpawnChip;
		public M3ChipBonus SpawnBonus;
		public int SpawnCount;

		public M3TimerBombDataExt(M3TimerBombView view) : base(view)
		{
			SpawnChip = view.SpawnChip;
			SpawnBonus = view.SpawnBonus;
			SpawnCount = view.SpawnCount;
		}
	}

	// для M3TotemView: описание фабрики с тотемами
	internal class M3TotemDataExt : M3DataExt
	{
		public M3ChipType SpawnChip;
		public M3ChipBonus SpawnBonus;
		public M3Dir SpawnDir;

		public M3TotemDataExt(M3TotemView view)
		{
			SpawnChip = view.SpawnChip;
			SpawnBonus = view.SpawnBonus;
			SpawnDir = view.SpawnDir;
		}
	}

	// для M3BigChipView: размеры большого чипа
	internal class M3BigChipExt : M3DataExt
	{
		public int Width;
		public int Height;

		public M3BigChipExt(M3BigChipView view)
		{
			Width = view.Width;
			Height = view.Height;
		}
	}

	// для бутылочек: количество бутылочек в стопке
	internal class M3CapacityDataExt : M3DataExt
	{
		public int Capacity;

		public M3CapacityDataExt(M3ChipView view)
		{
			Capacity = view.Capacity;
		}
	}

	// для бутылочек: количество бутылочек в стопке + цвет этих бутылочек
	internal class M3BottleChipDataExt : M3CapacityDataExt
	{
		public M3ChipType Color;
		/// <summary>
		/// The bottle color is stored in Param1 and cast to a chip type.
		/// </summary>
		public M3BottleChipDataExt(M3BottleChipView view) : base(view) { Color = (M3ChipType)view.Param1; }
	}
}
