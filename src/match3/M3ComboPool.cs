using System.Collections.Generic;

namespace match3 
{
	// Пул комбинаций. В нём ищутся новые комбинации чипов и ссылки на них сохраняются.
	// Работает намного быстрее, чем создавать новую комбинацию на каждый тик обработчика. Пулы штука необходимая!
	// Подробнее здесь https://ru.wikipedia.org/wiki/%D0%9F%D1%83%D0%BB_%D0%BE%D0%B1%D1%8A%D0%B5%D0%BA%D1%82%D0%BE%D0%B2_(%D1%88%D0%B0%D0%B1%D0%BB%D0%BE%D0%BD_%D0%BF%D1%80%D0%BE%D0%B5%D0%BA%D1%82%D0%B8%D1%80%D0%BE%D0%B2%D0%B0%D0%BD%D0%B8%D1%8F)
    internal class M3ComboPool
    {
		int _count;
		readonly List<M3Combo> _combos = new List<M3Combo>();

		// очистить пул
		public void Clear()
		{
			// Combos are kept for reuse; only the count and their place lists are reset.
			_count = 0;
			for (var i = 0; i < _combos.Count; i++)
				_combos[i].Places.Clear();
		}

		// получить очередную пустую комбинацию
		public M3Combo GetNewCombo(int form)
		{
			// Grows only when every pooled combo is taken; Form is set again since an old combo
			// keeps its value.
			if (_count >= _combos.Count)
				_combos.Add(new M3Combo());
			_combos[_count].Form = form;
			return _combos[_count++];
		}

		// число комбинаций в пуле
		public int Count { get { return _count; } }

		// индексное обращение к комбинации в пуле по заданному идентификатору idx
		public M3Combo GetCombo(int idx) { return _combos[idx]; }
    }
}
