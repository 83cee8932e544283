/*
 * Keeps tank segments in order, finds one by name and reorders them by swapping neighbours in
 * place.
 */
using System.Collections;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
	public class TankSegmentCollection : CollectionBase<TankSegment>
	{
		/// <summary>
		/// Scans linearly and returns the first segment whose name matches exactly, or null when
		/// none does.
		/// </summary>
		public TankSegment GetItemByName(string name)
		{
			for (int i = 0; i < List.Count; i++)
			{
				if (List[i].Name == name)
				{
					return (List[i]);
				}
			}
			return (null);
		}

		public bool MoveUp(int index)
		{
			// Swaps the entry with the one before it; index 0 cannot move up and returns false.
			if (index > 0 && Count > 1)
			{
				TankSegment tmp = List[index];
				List[index] = List[index - 1];
				List[index - 1] = tmp;
				return (true);
			}
			else
			{
				return (false);
			}
		}

		public bool MoveDown(int index)
		{
			if (index < Count - 1 && Count > 1)
			{
				TankSegment tmp = List[index];
				List[index] = List[index + 1];
				List[index + 1] = tmp;
				return (true);
			}
			else
			{
				return (false);
			}
		}
	}
}
