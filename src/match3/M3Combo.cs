using System.Collections.Generic;

namespace match3 
{
	// Класс комбинации: знает, в какой форме комбинация, и какие чипы в нее входят
	internal class M3Combo
	{
		public static int Horizontal = 1;
		public static int Vertical = 2;
		public static int Mixed = 3;

		public int Form;
		public List<M3Place> Places = new List<M3Place>(7); 

		/// <summary>
		/// Returns the index of the chip dropped most recently; ties keep the earlier index, and an
		/// empty combo returns 0.
		/// </summary>
		public int GetLastDownChipIdx()
		{
			var p = 0;
			for (var i = 0; i < Places.Count; i++)
				if (Places[i].Chip.LastDropTime > Places[p].Chip.LastDropTime)
					p = i;
			return p;
		}
	}
}
