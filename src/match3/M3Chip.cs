using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace match3
{
    // фишка игрового поля

	[Serializable]
    internal class M3Chip
    {
		public M3ChipType Type;
		public M3ChipBonus Bonus;
		public int BonusHealth;

		public int Param1;
		public int CurParam1;
		bool _canBeDestroy;

		[NonSerialized] public long LastDropTime;
	    [NonSerialized] public int Uid;
		// фишка старого движка на виде этой фишки
		[NonSerialized] public Chip DdChip;
	    /// <summary>
	    /// Shared counter; every non-empty spawn takes the next uid.
	    /// </summary>
	    public static int NextUid = 1;

		M3ChipView _paramView;
		M3BonusView _paramBonus;
		M3DataExt _ext;

		public M3ChipType OldType;
		public int Health = 1;
		// номер зоны, в которой стоит фишка; 0 - вне зон
		public int Zone;

		INeighbourFunc _neighbourFunc;
		ISwapFunc _swapFunc;
		ILastLineFunc _lastLineFunc;
		ICollectFunc _collectFunc;

		public void OnSpawn(M3Field field, int cell, bool healthFromParam = false)
		{
			// подтягиваем дефолтный ScriptableObject со всеми параметрами и описаниями цвета
			Match3Storage.GetChipParams(this, out _paramView, out _paramBonus);

			// если None, то фишка пустая и больше о ней никакой информации не требуется
			if (Type == M3ChipType.None)
			{
				IsEmpty = true;
				Health = 0;
				return;
			}

			_ext = M3DataExt.Get(_paramView);

			var spawner = FuncFabric.GetSpawn(Type, Bonus);

			// флаг, что здоровье нужно взять из ScriptableObject
			if (healthFromParam)
			{
				Health = _paramView.Health;
				BonusHealth = _paramBonus != null ? _paramBonus.Health : 0;
			}

			UpdateParams();
			Uid = NextUid++;

			if (spawner != null)
				spawner.OnSpawn(field, cell);

			// Для бомбы типа Color диапазон её огня устанавливается случайным образом
			if (Type == M3ChipType.ColorBomb && CurParam1 > Param1)
				CurParam1 = Helper.SyncRand(MinRange, MaxRange);
		}

		// спавн вне поля: только параметры и уид, без функции спавна поля
		public void OnSpawn(bool healthFromParam = false)
		{
			OnSpawn(null, -1, healthFromParam);
		}

		int MinRange { get { return Param1 * (CurParam1 - Param1) / 4; } }
		int MaxRange { get { return Param1 * (CurParam1 - Param1) / 4 + Param1 / 4; } }

		// выбор из фабрики всех нужных специальных функций по типам
		void UpdateParams()
		{
			_neighbourFunc = FuncFabric.GetNeighbour(Type, Bonus);
			_swapFunc = FuncFabric.GetSwap(Type, Bonus);
			_lastLineFunc = FuncFabric.GetLastLine(Type, Bonus);
			_collectFunc = FuncFabric.GetCollect(Type, Bonus);

			// очень важные характеристики чипа
			// CanDrop - может ли падать с поля
			// CanMove - может ли двигаться по полю
			CanDrop = _paramView.CanDrop;
			CanMove = _paramView.CanMove;
			CanBeDestroy = _paramView.CanBeDestroy;

			// бонусы накладывают дополнительные ограничения
			if (_paramBonus != null && BonusHealth > 0)
			{
				CanDrop = CanDrop && _paramBonus.CanDrop;
				CanMove = CanMove && _paramBonus.CanMove;
			}
			else
			{
				BonusHealth = 0;
			}
		}

		// вычисление цвета чипа
		public int Color
		{
			get
			{
				switch (Type)
				{
					case M3ChipType.Red:
					case M3ChipType.Blue:
					case M3ChipType.Green:
					case M3ChipType.Yellow:
					case M3ChipType.Purple:
					case M3ChipType.White:
						return (int)Type;
					default:
						// Non-color chips have color 0, so callers test Color > 0.
						return 0;
				}
			}
		}

		public bool IsColor { get { return IsColorChip(Type); } }

		public static bool IsColorChip(M3ChipType type)
		{
			switch (type)
			{
				case M3ChipType.Red:
				case M3ChipType.Blue:
				case M3ChipType.Green:
				case M3ChipType.Yellow:
				case M3ChipType.Purple:
				case M3ChipType.White:
					return true;
				default:
					return false;
			}
		}

		// извлечение расширенных данных чипа
		public T Ext<T>() where T : M3DataExt
		{
			return _ext is T ? (T)_ext : null;
		}

		public bool CanDrop { get; set; }
		public bool CanMove { get; private set; }

		public bool CanBeDestroy
		{
			get
			{
				if (!_canBeDestroy)
					return false;

				// Because of the guard above, this is true only for a destroyable chip that is not
				// empty.
				return ((_paramBonus != null && _paramBonus.CanBeDestroy || _canBeDestroy) && !IsEmpty);
			}
			set { _canBeDestroy = value; }
		}

		public bool IsEmpty { get; set; }

		public bool CanBeTargAbility { get { return !IsEmpty && IsColor && CanBeDestroy && Bonus == M3ChipBonus.None; } }

		public bool HaveCollectFunc { get { return _collectFunc != null; } }
		public bool HaveLastLineFunc { get { return _lastLineFunc != null; } }
		public bool HaveSwapFunc { get { return _swapFunc != null; } }

		public bool CanSwap(M3Field field, int cell, int pair) { return _swapFunc != null && _swapFunc.CanSwap(field, cell, pair); }
		public void DoCollectBonus(M3Field field)
		{
			BonusHealth--;
			if (BonusHealth <= 0)
			{
				_paramBonus = null;
				Bonus = M3ChipBonus.None;
				UpdateParams();
			}
		}
		public void DoCollectChip(M3Field field)
		{
			if (Health <= 1)
			{
				// A chip with special spawn data reports its spawn on death; colored chips report
				// the Colored type.
				if (Ext<M3SpecialSpawnDataExt>() != null)
					field.RegSpecialSpawn(Color > 0 ? M3ChipType.Colored : Type, Bonus);
				if (_paramView.IsSlowDestroy)
				{
					// Slow chips stop being destroyable now and are only marked empty when the
					// field runs its waiters.
					CanBeDestroy = false;
					field.AddWaiter(new UnityAction<M3Field, M3Place[], int>((f, places, c) => MarkEmpty()));
				}
				else
					MarkEmpty();
			}
			else
				Health--;
		}

		void MarkEmpty()
		{
			OldType = Type;
			Type = M3ChipType.None;
			IsEmpty = true;
			Health = 0;
		}

		public bool DoCollect(M3Field field, int cell)
		{
			if (IsEmpty || !CanBeDestroy)
				return false;
			// Without a collect function collecting always goes ahead; with one, it may refuse.
			var collect = _collectFunc == null || _collectFunc.OnCollect(field, cell);
			if (collect)
			{
				DoCollectChip(field);
				return true;
			}
			return false;
		}
		public void OnNeighbourCollect(M3Field field, int cell, int neighbour)
		{
			if (_neighbourFunc != null)
				_neighbourFunc.OnNeighbour(field, cell, neighbour);
		}
		public void OnSwap(M3Field field, int cell, int pair)
		{
			if (_swapFunc != null)
				_swapFunc.OnSwap(field, cell, pair);
		}

		public void OnLastLine(M3Field field, int cell)
		{
			if (_lastLineFunc != null)
				_lastLineFunc.OnPlace(field, cell);
		}

		public int MaxHealth {get { return _paramView.MaxHealth; } }
		public int MaxBonusHealth {get { return _paramBonus != null ? _paramBonus.MaxHealth : 0; }}

		public ICollectFunc CollectFunc { get { return _collectFunc; } }

		public int NeighbourCollectCount(M3Field field, int cell, int neighbour, M3ChipType type, M3ChipBonus bonus, M3TaskType task, List<int> valid)
		{
			if (_neighbourFunc != null)
				return _neighbourFunc.Count(field, cell, neighbour, type, bonus, task, valid);
			return 0;
		}

		// данные фишки: сама фишка модели
		public M3Chip ChipData { get { return this; } }

		public bool HaveBonus { get { return Bonus != M3ChipBonus.None; } }
		// материя может пустить корень только в простую цветную фишку без бонуса
		public bool CanBeRooted { get { return !IsEmpty && IsColor && Bonus == M3ChipBonus.None; } }
		// фишки со своей функцией сбора (бомбы) отвечают на урон ею
		public bool HaveDoDamageFunc { get { return _collectFunc != null; } }
		public bool IsDestroy { get { return IsEmpty || Health <= 0; } }
		// живой бонус (лёд, паутина) закрывает фишку собой
		public bool IsShield { get { return _paramBonus != null && BonusHealth > 0; } }
		public bool SkipNextTurn { get; set; }

		long _busyTill;
		public bool IsBusy { get { return Helper.LocalTimeStampMs < _busyTill; } }
		public void ForceBusy(float duration)
		{
			_busyTill = Math.Max(_busyTill, Helper.LocalTimeStampMs + (long) (duration * 1000));
		}

		public void SetCurParam(M3Place place, int val)
		{
			CurParam1 = val;
		}

		/// <summary>
		/// A hit collects the chip in place; the view plays the collect after delay. Chips with a
		/// collect function queue their own commands, as bombs do.
		/// </summary>
		public void DoDamage(M3Place place, float delay, float waitingForComplete = 0f)
		{
			if (IsEmpty || !CanBeDestroy)
				return;
			if (!HaveCollectFunc)
				M3CmdQueue.Push(new M3CmdCollectOne()).Setup(place.Item, delay);
			place.DoCollect(place.Field);
			place.SendNeighboursOnCollectEvent(place.Field);
		}

		public void DoHeal(M3Place place, float delay)
		{
			if (Health < MaxHealth)
				Health++;
		}

		public void Annihilate(bool force = false)
		{
			if (!force && !CanBeDestroy)
				return;
			// Force skips the destroy check; UpdateParams runs while the type is None, so the chip
			// params for None must exist.
			Health = 0;
			BonusHealth = 0;
			Type = M3ChipType.None;
			Bonus = M3ChipBonus.None;
			UpdateParams();
			IsEmpty = true;
		}
	}
}
