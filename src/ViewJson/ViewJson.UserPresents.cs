/*
 * Keeps the unreceived presents from a presents-info response and builds one page of the present
 * box at a time, filtered by category. The count it reports comes from the response, not from the
 * filtered list. It also maps a receive response's failed results back to the names of the
 * presents it holds.
 */
using System;
using System.Collections.Generic;
using ViewJson.Schema;

namespace ViewJson
{
	// プレゼントボックス内未受取プレゼント情報クラス
	// UserPresentsGetPresentsInfo.Responseをラップし、UserPresntsReceivedInfoと同じ頁分けで表示情報に変換する
	public class UserPresents
	{
		JalvoDex.JsonSchema.Response.UserPresentsGetPresentsInfo.Present[] presentArray = new JalvoDex.JsonSchema.Response.UserPresentsGetPresentsInfo.Present[0];
		int presentNum;
		/// <summary>
		/// Must stay above zero, because the page count divides by it.
		/// </summary>
		public int pageItemNum = 10;

		public UserPresents(JalvoDex.Protocol.UserPresentsGetPresentsInfo.Response res)
		{
			if (res.raw != null)
			{
				presentNum = res.raw.present_num;
				if (res.raw.presents != null)
				{
					presentArray = res.raw.presents;
				}
			}
		}

		public PresentBox GetPresentBoxSchema(int page, PlayerDataScript.UserPresentsCategory category)
		{
			var filtered = new List<JalvoDex.JsonSchema.Response.UserPresentsGetPresentsInfo.Present>();
			foreach (var present in presentArray)
			{
				if (CheckFilteredPresent(present.object_type, category))
				{
					filtered.Add(present);
				}
			}
			// 1件も無くても1頁
			int pageMax = Math.Max(1, (filtered.Count + pageItemNum - 1) / pageItemNum);
			// Example: 23 filtered presents at 10 per page give pageMax 3. Page 0 becomes 1 and
			// page 5 becomes 3, whose loop starts at index 20 and stops after three items.
			page = Math.Min(Math.Max(page, 1), pageMax);

			var schema = new PresentBox();
			// The response's total, whatever the category filter keeps.
			schema.num = presentNum;
			// Enum.GetName gives null for a value the enum does not define.
			schema.category = Enum.GetName(typeof(PlayerDataScript.UserPresentsCategory), category);
			schema.page = page;
			schema.page_max = pageMax;
			var items = new List<PresentBox.Item>();
			for (int i = (page - 1) * pageItemNum; i < filtered.Count && items.Count < pageItemNum; i++)
			{
				var raw = filtered[i];
				items.Add(new PresentBox.Item()
				{
					present_id = raw.present_no,
					num = raw.num,
					name_id = raw.name_id,
					icon_path = raw.icon_path,
					setumei_id = raw.setumei_id,
					get_date = raw.obtained_date,
				});
			}
			schema.items = items.ToArray();
			return schema;
		}

		/// <summary>Lists the presents whose result is not 0 (success).</summary>
		public PresentBoxReceiveFail GetPresentBoxReceiveFailSchema(JalvoDex.Protocol.UserPresentsReceive.Response response)
		{
			var ignore = new List<PresentBoxReceiveFail.IgnoreItem>();
			if (response.raw != null && response.raw.results != null)
			{
				foreach (var result in response.raw.results)
				{
					if (result.result == 0)
					{
						continue;
					}
					foreach (var present in presentArray)
					{
						// A present_no held twice adds its name twice; a present_no that is not
						// held adds nothing.
						if (present.present_no == result.present_no)
						{
							ignore.Add(new PresentBoxReceiveFail.IgnoreItem() { name_id = present.name_id });
						}
					}
				}
			}
			return new PresentBoxReceiveFail() { ignore_items = ignore.ToArray() };
		}

		// Car=1, Item=2, Parts=3; others match every present
		static bool CheckFilteredPresent(int objectType, PlayerDataScript.UserPresentsCategory category)
		{
			switch (category)
			{
			case PlayerDataScript.UserPresentsCategory.Car:
				return objectType == 1;
			case PlayerDataScript.UserPresentsCategory.Item:
				return objectType == 2;
			case PlayerDataScript.UserPresentsCategory.Parts:
				return objectType == 3;
			default:
				return true;
			}
		}
	}
}
