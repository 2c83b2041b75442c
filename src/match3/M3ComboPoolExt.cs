using System.Collections.Generic;

namespace match3 
{
	// возможный ход: откуда, куда и что он даёт
	internal class M3Tips
	{
		public int From;
		public int To;
		public M3ChipBonus Bonus;
		public bool SwapFunc;
		public M3ComboPool Combos = new M3ComboPool();

		public void Setup(int from, int to, M3ComboPool combos)
		{
			From = from;
			To = to;
			for (var i = 0; i < combos.Count; i++)
			{
				var source = combos.GetCombo(i);
				var combo = Combos.GetNewCombo(source.Form);
				// Copies the place references into this tip's own pool, so clearing the source
				// pool later leaves them intact.
				combo.Places.AddRange(source.Places);
			}
		}

		public void Setup(int from, int to, M3ChipBonus bonus)
		{
			From = from;
			To = to;
			Bonus = bonus;
		}

		public void Setup(int from, int to, bool swapFunc)
		{
			From = from;
			To = to;
			SwapFunc = swapFunc;
		}
	}

	// Пул возможных ходов. В нём ищутся и сохраняются расклады чипов на поле и совершенные ходы.
	// Для подробностей: Pool pattern https://sourcemaking.com/design_patterns/object_pool
	internal class M3TipsPool
	{
		int _count;
		readonly List<M3Tips> _tips = new List<M3Tips>();

		public void Clear()
		{
			_count = 0;
			for (var i = 0; i < _tips.Count; i++)
			{
				// From and To are not reset; every Setup overload sets them again.
				_tips[i].Combos.Clear();
				_tips[i].Bonus = M3ChipBonus.None;
				_tips[i].SwapFunc = false;
			}
		}

		/// <summary>
		/// Returns a cleared tip whose fields must be set by one of the Setup calls.
		/// </summary>
		public M3Tips GetNewTips()
		{
			if (_count >= _tips.Count)
				_tips.Add(new M3Tips());
			return _tips[_count++];
		}

		public int Count { get { return _count; } }

		public M3Tips GetTips(int idx)
		{
			return _tips[idx]
				;
		}
	}
}
