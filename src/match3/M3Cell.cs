using System;
using UnityEngine;

namespace match3
{
	// ячейка игрового поля: пустое пространство, ящик и т.д.
    [Serializable]
    internal class M3Cell
    {
		public M3CellType Type;
		public string HiddenJson;
		[NonSerialized] public M3Hidden Hidden;
		// клетка старого движка на месте этой ячейки
		[NonSerialized] public Cell DdCell;
		/// <summary>
		/// Health counts how many collects still give points; at zero the cell loses its
		/// parameters.
		/// </summary>
		public int Health = 1; // жизнь ячейки

		public bool IsSpace { get { return Type == M3CellType.Space; } }

		// Взять из хранилища параметры ячейки
		M3CellView _paramView;

		public void OnSpawn()
		{
			Match3Storage.GetCellParams(this, out _paramView);
			UpdateParams();
		}

		void UpdateParams()
		{
			// A cell with no health drops its parameters, so Scores becomes 0 and later collects
			// do nothing.
			if (Health <= 0)
				_paramView = null;
		}

		// вернуть очки ячейки
		public int Scores { get { return _paramView != null ? _paramView.Scores : 0; } }

		// Сработка  ячейки после уничтожения (открытия)
	    public void OnCollect(M3Field field, int cell)
	    {
		    // Only cells that give points lose health and report completion.
		    if (Health > 0 && Scores > 0)
		    {
			    Health--;
			    UpdateParams();
			    field.OnCellCollectComplete(cell);
		    }
	    }

		// урон ячейке - это её сбор
		public void DoDamage(M3Place place, float delay, float waitingForComplete = 0f)
		{
			OnCollect(place.Field, place.Idx);
		}

		// сообщить функциям поля (задачам) о ячейке
		public void SendTask(M3Place place)
		{
			place.Field.OnCellCollectComplete(place.Idx);
		}
    }
}
