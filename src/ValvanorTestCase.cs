using UnityEngine;

/// <summary>
/// Base for runnable tests; a subclass calls Success or Fail once and the suite polls isFinished.
/// </summary>
[System.Serializable]
public class ValvanorTestCase : MonoBehaviour
{
	bool _isSucceed;
	bool _isFailed;
	
	/// <summary>
	/// success or fail.
	/// </summary>
	public bool isFinished
	{
		get
		{
			return this._isSucceed || this._isFailed;
		}
	}

	/// <summary>
	/// 失敗時にtrue;
	/// </summary>
	/// <value><c>true</c> if is failed; otherwise, <c>false</c>.</value>
	public bool isFailed
	{
		get
		{
			return this._isFailed;
		}
	}

	/// <summary>
	/// 成功時にtrue;
	/// </summary>
	/// <value><c>true</c> if succeeded; otherwise, <c>false</c>.</value>
	public bool isScceed
	{
		get
		{
			return this._isSucceed;
		}
	}
	
	protected void Success ()
	{
		// The first outcome wins; later Success or Fail calls are ignored, so a test cannot flip
		// result.
		if (this._isSucceed || this._isFailed) {
			return;
		}
			
		this._isSucceed = true;
	}

	protected void Fail ()
	{
		if (this._isSucceed || this._isFailed) {
			return;
		}
			
		this._isFailed = true;
	}
}
