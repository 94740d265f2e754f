/*
 * Wraps a received-presents response in an array of Present entries and serves it one
 * category-filtered page at a time. GetSchema clamps the requested page to the range GetMaxPage
 * reports, takes that page's slice from GetPresents, and copies each present's fields into a
 * PresentBoxReceivedInfo. Both paging methods count only the presents that CheckFilteredPresent
 * accepts. That filter turns the category into an object_type code through
 * GetObjectTypeFromCategory. Both methods also read pageItemNum, so changing it between calls
 * moves the page boundaries.
 */
using System;
using System.Collections.Generic;
using JalvoDex.JsonSchema.Response;
using ViewJson.Schema;
using JalvoDex.Protocol;

namespace ViewJson
{
	// プレゼントボックス内受け取り済みプレゼント情報クラス
	// UserPresentsGetReceivedInfo.Responseをラップしこのゲーム用の表示情報クラスに変換する
	public class UserPresntsReceivedInfo
	{
		public class Present
		{
			public JalvoDex.JsonSchema.Response.UserPresentsGetReceivedInfo.Receive raw;
			
			public Present(JalvoDex.JsonSchema.Response.UserPresentsGetReceivedInfo.Receive raw)
			{
				this.raw = raw;
			}
		}
		
		Present[] presentArray;
		int numPresents;
		/// <summary>
		/// Items per page, shared by GetMaxPage and GetPresents; it must be positive because both
		/// divide by it.
		/// </summary>
		public int pageItemNum = 10;
		
		public UserPresntsReceivedInfo(JalvoDex.Protocol.UserPresentsGetReceivedInfo.Response res)
		{
			numPresents = res.raw.receives.Length;
			presentArray = new Present[numPresents];
			for(int i = 0; i < presentArray.Length; i++)
			{
				presentArray[i] = new Present(res.raw.receives[i]);
			}
		}
		
		public PresentBoxReceivedInfo GetSchema(int page, PlayerDataScript.UserPresentsCategory category)
		{
			var schema = new PresentBoxReceivedInfo();
			schema.category = Enum.GetName(typeof(PlayerDataScript.UserPresentsCategory), category);
			int pageMax = GetMaxPage(category);
			// Clamps to 1..pageMax, so page 0 becomes 1, and page 9 with pageMax 3 becomes 3;
			// pageMax is at least 1, so an empty list yields page 1 with no items.
			page = Math.Max(page, 1);
			page = Math.Min(page, pageMax);
			schema.page = page;
			schema.page_max = pageMax;
			var presents = GetPresents(page, category);
			schema.items = new PresentBoxReceivedInfo.Item[presents.Length];
			for(int i = 0; i < schema.items.Length; i++)
			{
				var item = new PresentBoxReceivedInfo.Item();
				schema.items[i] = item;
				item.name_id = presents[i].raw.name_id;
				item.icon_path = presents[i].raw.icon_path;
				item.setumei_id = presents[i].raw.setumei_id;
				item.num = presents[i].raw.num;
				item.get_date = presents[i].raw.obtained_date;
				item.receive_date = presents[i].raw.received_date;
			}
			return schema;
		}
		
		int GetMaxPage(PlayerDataScript.UserPresentsCategory category)
		{
			int numFilteredPresents = 0;
			foreach (var present in presentArray)
			{
				if (CheckFilteredPresent(present, category))
				{
					numFilteredPresents++;
				}
			}
			
			// Ceiling division with a floor of one page: 0 matches give 1 page, 10 give 1, and 11
			// give 2, because 11 / 10 = 1 with remainder 1, which adds a page.
			int maxPage = numFilteredPresents / pageItemNum;
			if (maxPage < 1)
			{
				maxPage = 1;
			}
			else if (numFilteredPresents % pageItemNum != 0)
			{
				maxPage++;
			}
			return maxPage;
		}
		
		Present[] GetPresents(int page, PlayerDataScript.UserPresentsCategory category)
		{
			var filteredPresents = new List<Present>();
			
			int maxPage = GetMaxPage(category);
			page = Math.Max(page, 1);
			page = Math.Min(page, maxPage);
			int filteredIndex = 0;
			foreach (var present in presentArray)
			{
				if (CheckFilteredPresent(present, category))
				{
					// filteredIndex counts only matching presents, so with pageItemNum 10, page 2
					// collects matches 10 through 19 and the loop stops once ten are gathered.
					if (filteredIndex / pageItemNum == page - 1)
					{
						filteredPresents.Add(present);
						if (filteredPresents.Count == pageItemNum)
						{
							break;
						}
					}
					
					filteredIndex++;
				}
			}
			
			return filteredPresents.ToArray();
		}
		
		int GetObjectTypeFromCategory(PlayerDataScript.UserPresentsCategory category)
		{
			// Car maps to 1, Parts to 3 and Item to 2; any other category gives -1, which
			// CheckFilteredPresent treats as matching every present.
			var ret = -1;
			if (category == PlayerDataScript.UserPresentsCategory.Car)
			{
				ret = 1;
			}
			else if (category == PlayerDataScript.UserPresentsCategory.Parts)
			{
				ret = 3;
			}
			else if (category == PlayerDataScript.UserPresentsCategory.Item)
			{
				ret = 2;
			}
			return ret;
		}
		
		bool CheckFilteredPresent(Present present, PlayerDataScript.UserPresentsCategory category)
		{
			int objectTypeInt = GetObjectTypeFromCategory(category);
			
			if (objectTypeInt >= 0)
			{
				if (objectTypeInt == present.raw.object_type)
				{
					return true;
				}
			}
			else
			{
				return true;
			}
			
			return false;
		}
	}
}
