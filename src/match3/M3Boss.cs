/*
 * Describes a boss as serializable data: a prefab name, a period, a random-ability flag and three
 * abilities, each a class constant with a chip and a count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace match3
{
	[System.Serializable]
	internal class M3BossAbility
	{
		public const string None = "None";
		public const string Swap = "Swap";
		public const string RemoveBonuses = "RemoveBonuses";
		public const string Regeneration = "Regeneration";
		public const string ResetGrowers = "ResetGrowers";
		public const string Spawn = "Spawn";

		public M3Chip Chip;
		public int Count;
		public string Class = None;

		public M3BossAbility()
		{
		}
	}

	[System.Serializable]
	internal class M3Boss
	{
		public string Prefab;
		public int Period;
		public bool RandomAbility;
		public M3BossAbility[] Abilities = new M3BossAbility[3];
		public M3Boss()
		{
			// Each slot gets a default ability whose Class is None, so AddFuncs can read Class on
			// every entry.
			for (var i = 0; i < Abilities.Length; i++)
				Abilities[i] = new M3BossAbility();
		}

		public void AddFuncs(List<IFieldFunc> funcs)
		{
			for (var i = 0; i < Abilities.Length; i++)
				if (Abilities[i].Class == M3BossAbility.Spawn)
				{
					// Only Spawn abilities add anything. A null function, or one already in the
					// list, is skipped, so two abilities that spawn the same chip add it once.
					var f = FuncFabric.GetField(Abilities[i].Chip.Type, Abilities[i].Chip.Bonus);
					if (f != null && !funcs.Contains(f))
						funcs.Add(f);
				}
		}
	}
}
