using System.Collections.Generic;

namespace ViewJson
{
	/// <summary>
	/// Compares parts for list display, like CarSortComparer: the rules are written for Descending
	/// (larger first) and Ascending swaps the operands. Ties fall back to rarity, level and the part id.
	/// </summary>
	public class PartsSortComparer : IComparer<JalvoDex.JsonSchema.Response.Car.PartsSlot.Parts>
	{
		public PlayerDataScript.PartsSort sort;
		public PlayerDataScript.SortOrder sortOrder;

		public PartsSortComparer(PlayerDataScript.PartsSort sort, PlayerDataScript.SortOrder sortOrder)
		{
			this.sort = sort;
			this.sortOrder = sortOrder;
		}

		public int Compare(JalvoDex.JsonSchema.Response.Car.PartsSlot.Parts one, JalvoDex.JsonSchema.Response.Car.PartsSlot.Parts two)
		{
			var x = (sortOrder == PlayerDataScript.SortOrder.Ascending) ? two : one;
			var y = (sortOrder == PlayerDataScript.SortOrder.Ascending) ? one : two;
			if (x == null && y == null)
			{
				return 0;
			}
			if (x == null)
			{
				return -1;
			}
			if (y == null)
			{
				return 1;
			}

			int com = 0;
			switch (sort)
			{
			case PlayerDataScript.PartsSort.CorrectionValue:
				// 補正値の合計
				com = CorrectionValue(y) - CorrectionValue(x);
				break;
			default:
				break;
			}
			if (com == 0)
			{
				com = y.rarity - x.rarity;
			}
			if (com == 0 && x.possession != null && y.possession != null)
			{
				com = y.possession.level - x.possession.level;
			}
			if (com == 0)
			{
				com = y.id - x.id;
			}
			return com;
		}

		static int CorrectionValue(JalvoDex.JsonSchema.Response.Car.PartsSlot.Parts p)
		{
			return p.power + p.handling + p.dash + p.nitro_level;
		}
	}
}
