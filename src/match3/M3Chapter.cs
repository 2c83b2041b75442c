/*
 * Loads a chapter's bosses and challenges from the JSON text resource levels/chapter<N>. It pads
 * Challenges with -1 until it is as long as Bosses, so every boss index has a challenge entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace match3
{
	[System.Serializable]
	internal class M3Chapter
	{
		public List<string> Bosses = new List<string>();
		public List<int> Challenges = new List<int>();

		// загрузка и проверки совместимости
		public static M3Chapter Load(int chapter)
		{
			var path = "levels/chapter" + chapter;
			var json = ResStorage.GetText(path);
			var data = JsonUtility.FromJson<M3Chapter>(json);
			while (data.Challenges.Count < data.Bosses.Count)
				data.Challenges.Add(-1);
			return data;
		}
	}
}
