using System.Collections.Generic;

namespace match3
{
    // цепочка ячеек
    internal class M3Chain
    {
		public bool Loop;
		/// <summary>
		/// Loop is stored next to the list of places the chips run along.
		/// </summary>
		public List<M3Place> Places = new List<M3Place>(); // список ячеек, в которых бегают чипы

		// позиция ячейки в цепочке, -1 если её там нет
		public int FindPlace(M3Place place)
		{
			return Places.IndexOf(place);
		}
    }
}
