/*
 * Defines board-cell behaviours for a match-3 field: swap, spawn, collect, neighbour, per-turn and
 * ability handlers that the field calls when a special chip is triggered. Most handlers work in
 * two phases. On the logical M3Field they choose the affected places, call DoCollect on them and
 * push a command onto M3CmdQueue, usually opened as a parent so nested collects attach beneath it.
 * They then hand the command their item lists with themselves as applier, and their OnApply
 * methods replay those lists on an M3FieldView with effects, returning how long the visuals take.
 * Plain chips are usually collected before chips with their own collect function, so only the
 * plain ones land in the visual combo list while special ones run their own handlers, and random
 * picks go through Helper.SyncRand.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Stage
{
	/// <summary>
	/// Swap handler for a color bomb: swapping it with a colored chip collects every destroyable
	/// chip of that color, first copying the partner's bonus onto plain chips of that color when
	/// the partner has one.
	/// </summary>
	internal class ColorBombFunc : ISwapFunc, IM3CmdColorBombComboApplier
	{
		/// <summary>
		/// cell is the bomb and pair its swap partner; the partner's color, bonus, Param1 and
		/// health are read before anything is collected.
		/// </summary>
		public void OnSwap(M3Field field, int cell, int pair)
		{
			var chip = field.Place(pair).Chip;
			var color = chip.Color;
			var bonus = chip.Bonus;
			// A Cursed partner counts as having no bonus, so the curse is never copied onto other
			// chips.
			if (bonus == M3ChipBonus.Cursed)
			{
				bonus = M3ChipBonus.None;
			}

			// Param1 is copied only together with a real bonus, otherwise it stays 0.
			var param1 = bonus != M3ChipBonus.None ? chip.Param1 : 0;
			var health = chip.BonusHealth;
			// A colorless partner aborts before any command is pushed, so the queue is left
			// untouched.
			if (color == (int) M3ChipType.None)
			{
				return;
			}

			// The combo is made the current parent so every DoCollect below attaches its commands
			// under it.
			var combo = M3CmdQueue.Push(new M3CmdColorBombCombo());
			M3CmdQueue.PushParent(combo);
			var flyCombo = new List<M3CmdItem>();
			var simpleCombo = new List<M3CmdItem>();
			var uids = new List<int>(16);
			var item = field.Place(cell);
			var target = item.Item;

			// The bomb's own chip is marked destroyable and collected first, before the board
			// scan.
			item.Chip.CanBeDestroy = true;
			item.DoCollect(field);

			// First pass covers same-color chips that have no collect function yet; those with one
			// are left for the second pass.
			for (var i = 0; i < M3Field.Size; i++)
			{
				var place = field.Place(i);
				if (place.Chip.IsEmpty || !place.Chip.CanBeDestroy)
				{
					continue;
				}

				if (place.Chip.Color != color || place.Chip.HaveCollectFunc)
				{
					continue;
				}

				// Example: partner carries a bonus and a red chip is plain, so that chip takes the
				// partner's bonus, Param1 and health and runs OnSpawn as if newly spawned.
				if (bonus != M3ChipBonus.None && place.Chip.Bonus == M3ChipBonus.None)
				{
					var targ = place.Item;
					place.Chip.Bonus = bonus;
					place.Chip.Param1 = param1;
					place.Chip.CurParam1 = param1;
					place.Chip.BonusHealth = health;
					place.Chip.OnSpawn(field, i);
					// Whether the new bonus gave the chip a collect function decides its path:
					// plain ones are collected now, ones with a function fly to the second pass.
					if (!place.Chip.HaveCollectFunc)
					{
						simpleCombo.Add(targ);
						place.DoCollect(field);
					}
					else
					{
						// Uids are recorded in the same order as upgraded chips enter flyCombo;
						// OnApply consumes them by position while walking flyCombo.
						uids.Add(place.Chip.Uid);
						flyCombo.Add(targ);
					}
				}
				else
				{
					// Chips that already carry a bonus, or any chip when there is nothing to copy,
					// are collected directly and shown as plain hits.
					simpleCombo.Add(place.Item);
					place.DoCollect(field);
				}
			}

			// Second pass triggers every same-color chip with a collect function, including those
			// upgraded above; ComboContainsCell keeps upgraded ones from entering flyCombo twice.
			for (var i = 0; i < M3Field.Size; i++)
			{
				var place = field.Place(i);
				if (place.Chip.IsEmpty || !place.Chip.CanBeDestroy)
				{
					continue;
				}

				if (place.Chip.Color != color || !place.Chip.HaveCollectFunc)
				{
					continue;
				}

				if (!Match3Helper.ComboContainsCell(flyCombo, place.Idx))
				{
					flyCombo.Add(place.Item);
				}

				place.DoCollect(field);
			}

			// A copied bonus always gets at least 1 health, e.g. a partner with BonusHealth 0
			// yields upgrades with health 1.
			if (bonus != M3ChipBonus.None && health == 0)
			{
				health = 1;
			}

			// Both lists, the uids and the copied bonus data go to the command with this object as
			// applier, and the command is processed at once.
			combo.Setup(flyCombo, simpleCombo, target, uids, bonus, health, param1, this);
			combo.Process(field);
		}

		/// <summary>
		/// A swap is allowed only when the partner chip has a color.
		/// </summary>
		public bool CanSwap(M3Field field, int cell, int pair)
		{
			var color = field.Place(pair).Chip.Color;
			if (color == (int) M3ChipType.None)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// A pair index outside 0..Size-1 or a colorless partner yields 0.
		/// </summary>
		public int Count(M3Field field, int cell, int pair, M3ChipType type, M3ChipBonus bonus, bool hidden,
			M3TaskType task, List<int> valid)
		{
			if (pair < 0 || pair >= M3Field.Size)
			{
				return 0;
			}

			var place = field.Place(pair);
			var color = place.Chip.Color;
			if (color == (int) M3ChipType.None)
			{
				return 0;
			}

			var count = 0;

			return count;
		}

		/// <summary>
		/// View phase: fires a bullet from the bomb to every chip in both lists, upgrades plain fly
		/// targets and collects the simple ones once bullets arrive.
		/// </summary>
		public float OnApply(M3FieldView field, M3CmdItem cell, List<M3CmdItem> flyCombo, List<M3CmdItem> combo,
			List<int> uids, M3ChipBonus bonus, int bonusHealth,
			int param1)
		{
			var targ = field.Place(cell.Cell);
			targ.Chip.CanBeDestroy = true;
			targ.OnCollectCmd(field, 0, M3Const.BulletFlyTime);
			var count = 0;
			for (var i = 0; i < flyCombo.Count; i++)
			{
				var c = flyCombo[i];
				var cp = field.Place(c.Cell);
				var bullet = field.SpawnFx(M3FieldFx.ColorBullet, cell.Cell);
				// SpawnFx may return null, in which case only the bullet tween is skipped.
				if (bullet != null)
				{
					bullet.transform.DOMove(cp.Chip.Position, M3Const.BulletFlyTime).SetEase(Ease.InQuad);
				}

				// The upgrade is shown only if the view chip is still plain, and each such upgrade
				// consumes the next recorded uid.
				if (bonus != M3ChipBonus.None && cp.Chip.Bonus == M3ChipBonus.None)
				{
					field.UpgradeChipCmd(cp.Idx, cp.Chip.Type, bonus, cp.Chip.Health, bonusHealth, param1, false,
						uids[count++]);
				}

				// The chip is held busy for the bullet's flight so it does not act before the hit
				// lands.
				cp.Chip.ForceBusy(M3Const.BulletFlyTime);
			}

			for (var i = 0; i < combo.Count; i++)
			{
				var c = combo[i];
				var cp = field.Place(c.Cell);
				// Simple chips get the flight time as their first timing argument, mirroring the
				// bomb's own call, so they vanish when the bullet lands.
				cp.OnCollectCmd(field, M3Const.BulletFlyTime, 0);
				var bullet = field.SpawnFx(M3FieldFx.ColorBullet, cell.Cell);
				if (bullet != null)
				{
					bullet.transform.DOMove(cp.Chip.Position, M3Const.BulletFlyTime).SetEase(Ease.InQuad);
				}
			}

			// After the flight each simple chip adds a random 0.6 to 1.1 mana.
			new TweenWait(M3Const.BulletFlyTime, () =>
			{
				for (var i = 0; i < combo.Count; i++)
				{
					var c = combo[i];
					var cp = field.Place(c.Cell);
					field.AddMana(cp, 0.6f + UnityEngine.Random.Range(0, 0.5f));
				}
			}).DoAlive();
			// Callers wait for the bullet flight plus the destroy animation.
			return M3Const.BulletFlyTime + M3Const.DestroyTime;
		}
	}

	/// <summary>
	/// Spawn handler for big chips; on spawn it only fetches the chip's M3BigChipExt data.
	/// </summary>
	internal class BigChipSpawn : ISpawnFunc
	{
		public void OnSpawn(M3Field field, int cell)
		{
			var place = field.Place(cell);
			var data = place.Chip.Ext<M3BigChipExt>();
		}

		public int Count(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus, bool hidden, M3TaskType task,
			List<int> valid)
		{
			return 0;
		}
	}

	/// <summary>
	/// Collect handler for an area bomb that blows up its immediate neighbours.
	/// </summary>
	internal class AreaBombFunc : ICollectFunc, IM3CmdBombComboApplier
	{
		/// <summary>
		/// Indexed by chip color in OnApply: indices 0 to 2 use the plain bomb effect and 3 to 8 a
		/// colored area blast, so colors must stay within 0..8.
		/// </summary>
		private static readonly M3FieldFx[] Fxes = new M3FieldFx[]
		{
			M3FieldFx.BombChip,
			M3FieldFx.BombChip,
			M3FieldFx.BombChip,
			M3FieldFx.AreaBombRed,
			M3FieldFx.AreaBombYellow,
			M3FieldFx.AreaBombBlue,
			M3FieldFx.AreaBombPurple,
			M3FieldFx.AreaBombGreen,
			M3FieldFx.AreaBombWhite
		};

		/// <summary>
		/// Opens a bomb-combo parent, collects neighbours under it and closes the parent before
		/// returning true.
		/// </summary>
		public bool OnCollect(M3Field field, int cell)
		{
			var area = M3CmdQueue.Push(new M3CmdBombCombo());
			M3CmdQueue.PushParent(area);
			var combo = new List<M3CmdItem>();
			var place = field.Place(cell);
			var chip = field.Chip(cell);
			// The bomb is made indestructible while its blast runs so chained collects cannot take
			// it again.
			chip.CanBeDestroy = false;
			// A bomb with more than one health is queued through AddWaiter to explode again via
			// SecondCollect.
			if (chip.Health > 1)
			{
				field.AddWaiter(SecondCollect, chip);
			}

			// Plain destroyable neighbours are collected and recorded for the visual combo;
			// special ones wait for the next loop.
			for (var i = 0; i < place.Neighbours.Length; i++)
			{
				var wave = place.Neighbours[i];
				if (!wave.Chip.CanBeDestroy || wave.Chip.HaveCollectFunc)
				{
					continue;
				}

				combo.Add(wave.Item);
				wave.DoCollect(field);
			}

			// During star fall, neighbours with their own collect function are not chained.
			if (!field.IsStarFall)
			{
				for (var i = 0; i < place.Neighbours.Length; i++)
				{
					var wave = place.Neighbours[i];
					if (!wave.Chip.CanBeDestroy || !wave.Chip.HaveCollectFunc)
					{
						continue;
					}

					wave.DoCollect(field);
				}
			}

			// PopParent closes the scope opened by PushParent, so later commands no longer nest
			// under this bomb.
			area.Setup(combo, place.Item, this);
			M3CmdQueue.PopParent();
			return true;
		}

		public int Count(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus, bool hidden, M3TaskType task,
			List<int> valid)
		{
			var cells = 0;

			return cells;
		}

		/// <summary>
		/// Re-enables destruction that OnCollect switched off, then collects the bomb once more.
		/// </summary>
		private void SecondCollect(M3Field field, M3Place[] places, int cell)
		{
			field.Chip(cell).CanBeDestroy = true;
			field.DoCollect(cell);
		}

		/// <summary>
		/// View phase: plays the bomb's colored blast and collects each recorded neighbour after
		/// AreaBombDelay.
		/// </summary>
		public float OnApply(M3FieldView field, M3CmdItem item, List<M3CmdItem> combo)
		{
			var place = field.Place(item.Cell);
			var chip = place.Chip;
			// Without a chip only the delay counts; with one the destroy animation is added on
			// top.
			var time = chip != null ? M3Const.DestroyTime + M3Const.AreaBombDelay : M3Const.AreaBombDelay;
			place.OnCollectCmd(field, 0, time);
			if (chip != null)
			{
				field.SpawnFx(Fxes[chip.Color], item.Cell);
			}

			// Neighbours missing from the combo are skipped because they play through their own
			// commands.
			for (var i = 0; i < place.Neighbours.Length; i++)
			{
				var p = place.Neighbours[i];
				if (!Match3Helper.ComboContainsCell(combo, p.Idx))
				{
					continue;
				}

				p.OnCollectCmd(field, M3Const.AreaBombDelay, 0);
				field.SpawnFx(M3FieldFx.BombChip, p.Idx);
			}

			return time;
		}
	}

	/// <summary>
	/// Spawn handler that detonates a 5 by 5 area around the new chip as soon as it spawns.
	/// </summary>
	internal class BigAreaBombFunc : ISpawnFunc, IM3CmdBombComboApplier
	{
		/// <summary>
		/// Collects itself first, then plain chips in the area for the visual combo, then chips
		/// with collect functions; unlike the area bomb there is no star-fall check.
		/// </summary>
		public void OnSpawn(M3Field field, int cell)
		{
			var area = M3CmdQueue.Push(new M3CmdBombCombo());
			M3CmdQueue.PushParent(area);
			var place = field.Place(cell);
			// GetArea returns the places of a 5 by 5 block around cell.
			var places = Match3Helper.GetArea(field, cell, 5, 5);
			var item = place.Item;
			field.DoCollect(cell);
			var combo = new List<M3CmdItem>();
			for (var i = 0; i < places.Count; i++)
			{
				var wave = places[i];
				var c = wave.Chip;
				if (!c.CanBeDestroy || c.HaveCollectFunc)
				{
					continue;
				}

				combo.Add(wave.Item);
				wave.DoCollect(field);
			}

			for (var i = 0; i < places.Count; i++)
			{
				var wave = places[i];
				var c = wave.Chip;
				if (!c.CanBeDestroy || !c.HaveCollectFunc)
				{
					continue;
				}

				wave.DoCollect(field);
			}

			area.Setup(combo, item, this);
			M3CmdQueue.PopParent();
		}

		public int Count(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus, bool hidden, M3TaskType task,
			List<int> valid)
		{
			var cells = 0;

			return cells;
		}

		/// <summary>
		/// Clears the bomb cell with no delay, plays a yellow area blast and collects every combo
		/// item after AreaBombDelay.
		/// </summary>
		public float OnApply(M3FieldView field, M3CmdItem item, List<M3CmdItem> combo)
		{
			var place = field.Place(item.Cell);
			var chip = place.Chip;
			var time = chip != null ? M3Const.DestroyTime + M3Const.AreaBombDelay : M3Const.AreaBombDelay;
			place.OnCollectCmd(field, 0, 0);
			field.SpawnFx(M3FieldFx.AreaBombYellow, item.Cell);
			for (var i = 0; i < combo.Count; i++)
			{
				var c = combo[i];
				var p = field.Place(c.Cell);
				p.OnCollectCmd(field, M3Const.AreaBombDelay, 0);
				field.SpawnFx(M3FieldFx.BombChip, p.Idx);
			}

			return time;
		}
	}

	/// <summary>
	/// Collect handler that applies the chip's bonus through DoCollectBonus, queues one
	/// M3CmdCollectOne for it and returns false.
	/// </summary>
	internal class BonusCollectFunc : ICollectFunc
	{
		public bool OnCollect(M3Field field, int cell)
		{
			var place = field.Place(cell);
			place.Chip.DoCollectBonus(field);
			M3CmdQueue.Push(new M3CmdCollectOne()).Setup(place.Item, 0);
			return false;
		}

		public int Count(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus, bool hidden, M3TaskType task,
			List<int> valid)
		{
			return CountBonus(field, cell, type, bonus, hidden, task, valid);
		}

		public static int CountBonus(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus, bool hidden,
			M3TaskType task, List<int> valid)
		{
			var count = 0;

			return count;
		}
	}

	/// <summary>
	/// Cross bomb: on spawn it fires a horizontal and a vertical line through LineBombFunc with
	/// this object as applier.
	/// </summary>
	internal class CrossBombFunc : ISpawnFunc, IM3CmdBombComboApplier
	{
		public void OnSpawn(M3Field field, int cell)
		{
			LineBombFunc.GenerateFuncCmd(field, cell, this);
		}

		public int Count(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus, bool hidden, M3TaskType task,
			List<int> valid)
		{
			return
				LineBombFunc.Count(field, cell, type, bonus, M3Field.DirE, M3Field.DirW, hidden, task, valid) +
				LineBombFunc.Count(field, cell, type, bonus, M3Field.DirN, M3Field.DirS, hidden, task, valid);
		}

		/// <summary>
		/// Runs both line effects and puts the center blast at half of the longer one, e.g. 0.4 and
		/// 0.6 seconds place it at 0.3 and return 0.6.
		/// </summary>
		public float OnApply(M3FieldView field, M3CmdItem item, List<M3CmdItem> combo)
		{
			var timeH = LineBombFunc.ApplyCmd(field, item.Cell, combo, M3Field.DirE, M3Field.DirW);
			var timeV = LineBombFunc.ApplyCmd(field, item.Cell, combo, M3Field.DirN, M3Field.DirS);
			var max = Mathf.Max(timeH, timeV);
			field.SpawnFx(M3FieldFx.BombChip, item.Cell, max * 0.5f);
			return max;
		}
	}

	/// <summary>
	/// Ability that drops a meteor on a column, clears a widening set of upward lines and then
	/// shakes a width by height area repeatedly, once per health point.
	/// </summary>
	internal class TrollAbility4 : IAbilityFunc
	{
		/// <summary>
		/// TrollMagic effects attached to cells by RunFx and hidden and cleared in OnFinish.
		/// </summary>
		private readonly List<M3FieldFxBase> _shake = new List<M3FieldFxBase>();

		public TrollAbility4(int width, int height, int health)
		{
			_width = width;
			_height = height;
			_health = health;
		}

		/// <summary>
		/// Resets the shake counter, builds the strike pattern as combos of one M3CmdAbility and
		/// schedules the first shake.
		/// </summary>
		public void Apply(M3Field field, M3Place[] places, int cell)
		{
			const float time = 0.071428575f;
			_curHealth = _health;
			var f = M3CmdQueue.Push(new M3CmdAbility());

			M3CmdQueue.PushParent(f);
			var cur = new List<M3CmdItem>();
			var n = cell;
			// Only the column of cell matters; n is that column in row 7.
			var center = n % M3Field.Width;
			n = center + 7 * M3Field.Width;
			_shakeCenter = n;
			// The command's anchor item is the cell one row above n.
			cell = n - M3Field.Width;
			f.Setup(this, places[cell].Item, cur, true, false, time);
			cur = new List<M3CmdItem>();
			// The center column gets a line of 8 going north from n.
			LineBombFunc.AddLine(field, n, M3Field.DirN, cur, 8, true);
			f.AddCombo(cur);
			// Side columns at distance i+1 get lines of 8, 6, 4 and 2, so the pattern narrows away
			// from the center.
			for (var i = 0; i < 4; i += 1)
			{
				// center > i keeps the left column inside the row, e.g. center 1 adds only column
				// 0.
				if (center > i)
				{
					cur = new List<M3CmdItem>();
					LineBombFunc.AddLine(field, n - i - 1, M3Field.DirN, cur, 8 - i * 2, true);
					f.AddCombo(cur);
				}

				// The right column is added only while center + 1 + i stays below Width.
				if (center >= M3Field.Width - 1 - i)
				{
					continue;
				}

				cur = new List<M3CmdItem>();
				LineBombFunc.AddLine(field, n + 1 + i, M3Field.DirN, cur, 8 - i * 2, true);
				f.AddCombo(cur);
			}

			field.AddWaiter(OnShake, null, n);
		}

		/// <summary>
		/// Each shake collects the area around cell, plain chips for the visual combo first and
		/// chips with collect functions after.
		/// </summary>
		private void OnShake(M3Field field, M3Place[] places, int cell)
		{
			var f = M3CmdQueue.Push(new M3CmdAbility());

			M3CmdQueue.PushParent(f);
			var area = Match3Helper.GetArea(field, cell, _width, _height);
			var combo = new List<M3CmdItem>();
			for (var i = 0; i < area.Count; i++)
			{
				var c = area[i];
				var chip = c.Chip;
				if (!chip.CanBeDestroy || chip.HaveCollectFunc)
				{
					continue;
				}

				combo.Add(c.Item);
				c.DoCollect(field);
			}

			for (var i = 0; i < area.Count; i++)
			{
				var c = area[i];
				var chip = c.Chip;
				if (!chip.CanBeDestroy || !chip.HaveCollectFunc)
				{
					continue;
				}

				c.DoCollect(field);
			}

			// The final flag is true only on the last shake, when one health point remains.
			f.Setup(this, places[cell].Item, combo, true, _curHealth <= 1);
			// Example: health 3 gives shakes at counter values 3, 2 and 1, each re-queuing the
			// next through AddWaiter.
			if (_curHealth > 1)
			{
				_curHealth--;
				field.AddWaiter(OnShake, null, cell);
			}
		}

		public int Count(M3Field field, out int cell, M3ChipType type, M3ChipBonus bonus, bool hidden, M3TaskType task,
			List<int> valid)
		{
			cell = -1;
			return 0;
		}

		/// <summary>
		/// Calls for the shake center cost no time; any other cell plays the meteor sequence and
		/// returns its total length.
		/// </summary>
		public float OnApply(M3FieldView field, int cell)
		{
			var delay = 0.0f;
			// The character's cast animation delay, if present, shifts the meteor and RunFx
			// timings.
			if (cell != _shakeCenter)
			{
				var pers = GameContext.Pers;
				if (pers != null)
				{
					pers.PlayAbility(3);
					delay = pers.AbilityDelay(3);
				}


				// _isFinished is cleared before RunFx is scheduled so its delayed shake effects
				// are allowed to appear.
				new TweenWait(delay, () => { RunFxMeteor(field, cell); }).DoAlive();
				_isFinished = false;
				new TweenWait(delay + MeteorFlyTime, () => { RunFx(field, cell); }).DoAlive();

				delay += MeteorFlyTime + 0.1f;
			}

			return delay;
		}

		/// <summary>
		/// Flies a meteor effect to the shake center cell over MeteorFlyTime.
		/// </summary>
		private void RunFxMeteor(M3FieldView field, int cell)
		{
			var pers = GameContext.Pers;

			var meteor = field.SpawnFx(M3FieldFx.TrollMeteorit, M3Field.Width - 1, -1f);
			new TweenMoveTo(MeteorFlyTime, meteor.Self, field.Place(_shakeCenter).Cell.Self).DoAlive();
			// Without a character, no impact sound and no ground or screen animation are
			// scheduled.
			if (pers != null)
			new TweenWait(MeteorFlyTime, () =>
			{
				AudioManager.Instance.PlaySound(pers.HitSound);
				var back = GameContext.Back;
				if (back != null)
				{
					back.PlayGroundAnim();
					ScreenManager.CurManager.GetScreen<GameWnd>().PlayScreenAnim();
				}
			}).DoAlive();
		}

		/// <summary>
		/// Plays the curse effect on the column of cell and later attaches looping shake effects to
		/// the area.
		/// </summary>
		private void RunFx(M3FieldView field, int cell)
		{
			var pers = GameContext.Pers;


			// Reduces cell to its column index, e.g. cell 2*Width + 3 becomes 3.
			cell %= M3Field.Width;
			if (pers != null)
				AudioManager.Instance.PlaySound(pers.CastSound);
			var curse = (M3FieldFxTroll4) field.SpawnFx(M3FieldFx.TrollAbility4, cell);
			curse.Setup(field, cell);
			// If OnFinish has already run by the time this fires, no shake effects or looping
			// sound are started.
			new TweenWait(1.4f, () =>
			{
				if (_isFinished)
				{
					return;
				}

				if (pers != null)
				AudioManager.Instance.PlaySound(pers.Special1Sound, true);
				var area = Match3Helper.GetArea(field, _shakeCenter, _width, _height, true);
				for (var i = 0; i < area.Count; i++)
				{
					var p = area[i];
					var cc = p.Cell;
					var shake = field.GetFx(M3FieldFx.TrollMagic);
					shake.Self.SetParent(cc.Self);
					shake.Self.localPosition = Vector3.zero;
					_shake.Add(shake);
				}
			}).DoAlive();
		}

		/// <summary>
		/// Marks the ability finished, hides all shake effects through their AutoHider, empties the
		/// list and stops the looping sound.
		/// </summary>
		public float OnFinish(M3FieldView field, int cell)
		{
			_isFinished = true;
			for (var i = 0; i < _shake.Count; i++)
			{
				_shake[i].GetComponent<AutoHider>().Activate();
			}

			_shake.Clear();

			var pers = GameContext.Pers;
			if (pers != null && pers.Special1Sound != null)
			{
				AudioManager.Instance.StopSound(pers.Special1Sound.name);
			}

			return 0;
		}

		/// <summary>
		/// MeteorFlyTime sets both the meteor tween length and the wait before RunFx.
		/// </summary>
		private const float MeteorFlyTime = 0.5f;
		private readonly int _width;
		private readonly int _height;
		private readonly int _health;
		/// <summary>
		/// Remaining shakes, reset from _health in every Apply.
		/// </summary>
		private int _curHealth;
		/// <summary>
		/// Set in Apply and compared in OnApply to tell the shake center from the meteor target.
		/// </summary>
		private int _shakeCenter;
		private bool _isFinished;
	}

	/// <summary>
	/// Field function that lets bottles absorb matching chips sitting directly above them on each
	/// update.
	/// </summary>
	internal class BottleFunc : IFieldFunc
	{
		public void OnStart(M3Field field)
		{
		}

		public void OnTurn(M3Field field)
		{
		}

		public void SkipNextTurn()
		{
		}

		public void OnCellCollect(M3Field field, int cell)
		{
		}

		/// <summary>
		/// Bottle cells are gathered before processing so changes made while processing do not
		/// affect the scan.
		/// </summary>
		public void OnUpdate(M3Field field)
		{
			var bottles = new List<int>();
			for (var i = 0; i < M3Field.Size; i++)
			{
				var place = field.Place(i);
				if (place.Chip.Type == M3ChipType.Bottle)
				{
					bottles.Add(i);
				}
			}

			for (var i = 0; i < bottles.Count; i++)
			{
				ProcessBottle(field, bottles[i]);
			}
		}

		/// <summary>
		/// Absorbs the DirN neighbour when its type equals the bottle's Param1 and collects the
		/// bottle once it is full.
		/// </summary>
		private void ProcessBottle(M3Field field, int cell)
		{
			var bottle = field.Place(cell);
			var neighPlace = bottle.Neighbours[M3Field.DirN];
			var data = bottle.Chip.Ext<M3BottleChipDataExt>();
			// Param1 holds the chip type the bottle accepts.
			if (neighPlace.Chip.Type == (M3ChipType) bottle.Chip.Param1)
			{
				var cmd = M3CmdQueue.Push(new M3CmdAnihilate(M3CmdItem.Null, neighPlace.Item, 0, 0, true));
				cmd.Process(field);
				M3CmdQueue.PushParent(cmd);
				var inc = M3CmdQueue.Push(new M3CmdIncCurParam(bottle.Item));
				inc.Process(field);
				// Example: Capacity 3 means the third absorbed chip makes the bottle destroyable
				// and collects it.
				if (bottle.Chip.CurParam1 >= data.Capacity)
				{
					bottle.Chip.CanBeDestroy = true;
					bottle.DoCollect(field);
				}

				M3CmdQueue.PopParent();
			}
		}
	}

	/// <summary>
	/// Per-turn field function where each frog eats adjacent chips of its color or, failing that,
	/// jumps onto one elsewhere.
	/// </summary>
	internal class FrogFunc : IFieldFunc
	{
		/// <summary>
		/// Eight neighbour directions; the eat list keeps one slot per direction in this order.
		/// </summary>
		private int[] _dirs = new[]
		{
			M3Field.DirSE, M3Field.DirE, M3Field.DirNE, M3Field.DirN, M3Field.DirNW, M3Field.DirW, M3Field.DirSW,
			M3Field.DirS
		};

		public void OnStart(M3Field field)
		{
		}

		public void OnTurn(M3Field field)
		{
			var frogs = new List<M3Place>();
			for (var i = 0; i < M3Field.Size; i++)
			{
				var place = field.Place(i);
				if (place.Chip.Type == M3ChipType.Frog)
				{
					frogs.Add(place);
				}
			}

			for (var i = 0; i < frogs.Count; i++)
			{
				ProcessFrog(field, frogs[i]);
			}
		}

		/// <summary>
		/// Handles one frog's turn: turn skipping, color resolution, then eat or jump.
		/// </summary>
		private void ProcessFrog(M3Field field, M3Place frog)
		{
			var cell = new List<M3CmdItem>();
			var data = frog.Chip.Ext<M3FrogChipDataExt>();
			// Example: SkipTurnsParam 2 makes a frog act, skip two turns, then act again.
			if (data.SkipTurns > 0)
			{
				data.SkipTurns--;
				return;
			}

			data.SkipTurns = data.SkipTurnsParam;
			var color = data.Color;
			// A Random frog color resolves to the chip's Param1.
			if (color == M3ChipType.Random)
			{
				color = (M3ChipType) frog.Chip.Param1;
			}

			var haveColor = false;
			for (var i = 0; i < _dirs.Length; i++)
			{
				var n = frog.Neighbours[_dirs[i]];
				if (!n.Chip.IsEmpty && n.Chip.Type == color)
				{
					haveColor = true;
					break;
				}
			}

			// When any neighbour matches, the list gets exactly eight slots, with (-1, -1) for
			// non-matching directions.
			if (haveColor)
			{
				for (var i = 0; i < _dirs.Length; i++)
				{
					var n = frog.Neighbours[_dirs[i]];
					if (!n.Chip.IsEmpty && n.Chip.Type == color)
					{
						cell.Add(n.Item);
					}
					else
					{
						cell.Add(new M3CmdItem(-1, -1));
					}
				}
			}

			// No matching neighbour: every matching chip on the board is a jump candidate; with
			// none the frog does nothing this turn.
			if (cell.Count == 0)
			{
				for (var i = 0; i < M3Field.Size; i++)
				{
					var n = field.Place(i);
					if (n.Chip.IsEmpty || n.Chip.Type != color)
					{
						continue;
					}

					cell.Add(n.Item);
				}

				if (cell.Count > 0)
				{
					// One candidate is picked at random and the frog jumps onto it.
					var index = Helper.SyncRand(0, cell.Count);
					var jump = M3CmdQueue.Push(new M3CmdJump(frog.Item, cell[index], true));
					jump.Process(field);
					EventsManager.Instance.Invoke(RuleEvents.FrogMove, null, 1);
				}
			}
			else
			{
				// The event receives the list length, which includes the placeholder slots.
				EventsManager.Instance.Invoke(RuleEvents.FrogMove, null, cell.Count);
				var anihilate = M3CmdQueue.Push(new M3CmdAnihilate(frog.Item, cell, 0.35f, 0.05f, true, false));
				anihilate.Process(field);
			}
		}

		public void SkipNextTurn()
		{
		}

		public void OnCellCollect(M3Field field, int cell)
		{
		}

		public void OnUpdate(M3Field field)
		{
		}
	}

	/// <summary>
	/// Grower box: each side-neighbour hit raises its health, and passing MaxHealth turns random
	/// chips into its SpawnChip.
	/// </summary>
	internal class BoxGrowerFunc : INeighbourFunc, ICollectFunc
	{
		/// <summary>
		/// Ignored during star fall and for neighbours that are not side neighbours.
		/// </summary>
		public void OnNeighbour(M3Field field, int cell, int neighbour)
		{
			if (field.IsStarFall)
			{
				return;
			}

			var place = field.Place(cell);
			if (!place.IsSideNeighbour(field.Place(neighbour)))
			{
				return;
			}

			OnCollect(field, cell);
		}

		/// <summary>
		/// Returns SpawnCount - 1 when the requested type matches SpawnChip, e.g. SpawnCount 4
		/// gives 3.
		/// </summary>
		public int Count(M3Field field, int cell, int neighbour, M3ChipType type, M3ChipBonus bonus,
			M3TaskType task, List<int> valid)
		{
			var place = field.Place(cell);
			var chip = place.Chip;
			var data = chip.Ext<M3GrowerBoxDataExt>();
			if (type != M3ChipType.None && data.SpawnChip == type)
			{
				return data.SpawnCount - 1;
			}

			return 0;
		}

		/// <summary>
		/// Picks up to SpawnCount random target chips and queues one grow command that converts
		/// them.
		/// </summary>
		private void GrowChips(M3Field field, M3Place[] places, int placeIndex)
		{
			var place = field.Place(placeIndex);
			var chip = place.Chip;
			var data = chip.Ext<M3GrowerBoxDataExt>();
			var cell = new List<M3CmdItem>();
			for (var i = 0; i < data.SpawnCount; i++)
			{
				var index = Helper.SyncRand(0, M3Field.Size);
				place = field.Place(index);
				// Up to 11 random cells are tried per pick; a pick that never qualifies is
				// dropped, so fewer targets are possible and a cell can be picked twice.
				for (var s = 0; s < 10; s++)
				{
					if (!place.Chip.IsEmpty && place.Chip.IsColor && place.Chip.CanBeDestroy &&
					    place.Chip.Type != data.SpawnChip && place.Chip.Bonus != M3ChipBonus.TimerBomb)
					{
						break;
					}

					index = Helper.SyncRand(0, M3Field.Size);
					place = field.Place(index);
				}

				// A target must be non-empty, colored, destroyable, not already SpawnChip and not
				// a timer bomb.
				if (!place.Chip.IsEmpty && place.Chip.IsColor && place.Chip.CanBeDestroy &&
				    place.Chip.Type != data.SpawnChip && place.Chip.Bonus != M3ChipBonus.TimerBomb)
				{
					cell.Add(place.Item);
				}
			}

			var grow = M3CmdQueue.Push(new M3CmdGrowerGrow());
			grow.Setup(field.Place(placeIndex).Item, cell, data.SpawnChip);
			grow.Process(field);
		}

		/// <summary>
		/// Raises the box's health on each hit and returns false.
		/// </summary>
		public bool OnCollect(M3Field field, int cell)
		{
			var place = field.Place(cell);
			var chip = place.Chip;
			var data = chip.Ext<M3GrowerBoxDataExt>();
			chip.Health++;
			// Example: MaxHealth 3 and health 3 become 4, which wraps back to 1 and schedules
			// GrowChips.
			if (chip.Health > data.MaxHealth)
			{
				chip.Health = 1;
				field.AddWaiter(GrowChips, chip);
			}
			else
			{
				// Below the limit only a grow step with no targets is queued.
				var grow = M3CmdQueue.Push(new M3CmdGrowerGrow());
				grow.Setup(place.Item, null, data.SpawnChip);
			}

			return false;
		}

		public int Count(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus,
			bool hidden, M3TaskType task, List<int> valid)
		{
			var place = field.Place(cell);
			var chip = place.Chip;
			var data = chip.Ext<M3GrowerBoxDataExt>();
			if (type != M3ChipType.None && data.SpawnChip == type)
			{
				return data.SpawnCount - 1;
			}

			return 0;
		}
	}

	/// <summary>
	/// Color box that is collected when a side neighbour's previous type matches its Param1.
	/// </summary>
	internal class ColorBoxFunc : INeighbourFunc
	{
		public void OnNeighbour(M3Field field, int cell, int neighbour)
		{
			var currentPlace = field.Place(cell);
			var neighbourPlace = field.Place(neighbour);
			if (!currentPlace.IsSideNeighbour(neighbourPlace))
			{
				return;
			}

			if (currentPlace.Chip.IsEmpty || !currentPlace.Chip.CanBeDestroy)
			{
				return;
			}

			// OldType is compared, not Type, so the neighbour's type before its change decides.
			if (currentPlace.Chip.Param1 != (int) neighbourPlace.Chip.OldType)
			{
				return;
			}

			var cmd = M3CmdQueue.Push(new M3CmdCollectOne());
			cmd.Setup(currentPlace.Item, 0);
			currentPlace.DoCollect(field);
		}

		public int Count(M3Field field, int cell, int neighbour, M3ChipType type, M3ChipBonus bonus,
			M3TaskType task, List<int> valid)
		{
			return CountNeighbours(field, cell, neighbour, type, bonus, task, valid);
		}

		public static int CountNeighbours(M3Field field, int cell, int neighbour, M3ChipType type, M3ChipBonus bonus,
			M3TaskType task, List<int> valid)
		{
			var count = 0;
			var p1 = field.Place(cell);
			var c1 = p1.Chip;
			if (!p1.IsSideNeighbour(field.Place(neighbour)))
			{
				return 0;
			}

			if (c1.IsEmpty || !c1.CanBeDestroy)
			{
				return 0;
			}

			return count;
		}
	}

	/// <summary>
	/// Collect handler for cursed chips that jump to a random target instead of being destroyed
	/// outright.
	/// </summary>
	internal class CursedFunc : ICollectFunc
	{
		/// <summary>
		/// Static list, so it is shared by all instances.
		/// </summary>
		private static List<M3Chip> _waiters = new List<M3Chip>();
		/// <summary>
		/// Result of the last Process call, returned by OnCollect.
		/// </summary>
		private bool _collect;

		public bool OnCollect(M3Field field, int cell)
		{
			Process(field, null, cell);
			return _collect;
		}

		/// <summary>
		/// Finds a random cell that can take an ability; on success it queues a cursed jump,
		/// otherwise it retries later through AddWaiter.
		/// </summary>
		private void Process(M3Field field, M3Place[] places, int cell)
		{
			var target = Helper.SyncRand(0, M3Field.Size);
			var place = field.Place(target);
			// Up to Size + 1 random cells are tried, so a valid target can still be missed and the
			// chip then waits for a retry.
			for (var i = 0; i < M3Field.Size; i++)
			{
				if (place.Chip.CanBeTargAbility)
				{
					break;
				}

				target = Helper.SyncRand(0, M3Field.Size);
				place = field.Place(target);
			}

			var chip = field.Place(cell).Chip;
			if (place.Chip.CanBeTargAbility)
			{
				var jump = M3CmdQueue.Push(new M3CmdCursedJump());
				jump.Setup(field.Place(cell).Item, place.Item);
				jump.Process(field);
				_collect = true;
				if (_waiters.Contains(chip))
				{
					_waiters.Remove(chip);
				}
			}
			else
			{
				field.AddWaiter(Process, field.Place(cell).Chip);
				_collect = false;
				_waiters.Remove(chip);
			}
		}

		/// <summary>
		/// Counts 1 only for the Cursed bonus.
		/// </summary>
		public int Count(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus,
			bool hidden, M3TaskType task, List<int> valid)
		{
			if (bonus == M3ChipBonus.Cursed)
			{
				return 1;
			}

			return 0;
		}
	}
}
