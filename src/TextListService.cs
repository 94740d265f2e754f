using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The text table (id to text) of the current language, loaded from its text bundle.
/// </summary>
public class TextListService : MonoBehaviour
{
	private Dictionary<string, string> textDic;

	/// <summary>
	/// None while a load runs, then Success or the load's error.
	/// </summary>
	public AsyncRequestError lastLoadError { get; private set; }

	public void LoadText()
	{
		lastLoadError = AsyncRequestError.None;
		var req = new AssetBundleTextFactoryService.RequestContext();
		req.language = GARRIREXRacing.instance.gameLanguage.language;
		GARRIREXRacing.service.assetBundleTextFactory.Request(req, (AssetBundleTextFactoryService.ResultContext result, AsyncRequestError err) =>
		{
			if (err == AsyncRequestError.Success)
			{
				textDic = result.textDic;
			}
			lastLoadError = err;
		});
	}

	/// <summary>
	/// null when the table is not loaded or has no such id.
	/// </summary>
	public string GetText(string id)
	{
		string text = null;
		if (textDic != null && id != null)
		{
			textDic.TryGetValue(id, out text);
		}
		return text;
	}
}
