/*
 * Shows error and wait messages from a per-language JSON text table. Start requests
 * "error-<language>.txt" from StreamingAssets through the WWW request service and creates a child
 * AlertDialogScript. Once the text is parsed and the dialog exists, the button captions are pushed
 * into the dialog and isReady becomes true. Error numbers are offset by 900000000 to form message
 * keys, with a fallback key when a number is absent. The resource script decides whether a title
 * is shown and whether Retry is offered. Every dialog goes through the one AlertDialogScript, so
 * only one can be pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 900000000番台のエラーメッセージを表示する処理
// 特化したかったのでＰ３１系以外の処理
public class ErrorDialogService : MonoBehaviour {
	// 押されたボタン
	public enum ButtonResult {
		Cancel,
		OK,
		Retry,
	}
	
	private const int messageNoOffset = 900000000;
	private const string defaultMessageNo = "900999999";
	private const string titleTextNo      = "901000000";
	private const string btnOKTextNo      = "000000013";
	private const string btnCancelTextNo  = "000000014";
	private const string btnRetryTextNo   = "000000015";
	/// <summary>
	/// For this error number, appUpdateUrl is opened after the dialog is answered.
	/// </summary>
	private const int errorNoNeedUpdate = (int)AsyncRequestError.GARRIREXRacingErrorVersionTooOld;

	private Dictionary<string, string> textDictionary;
	/// <summary>
	/// Counts reload attempts; ReloadText stops after three.
	/// </summary>
	private int numLoadError;
	
	// 既存の表示ダイアログを再利用
	private AlertDialogScript alertDialog;
	private ErrorDialogResourceScript resourceScript;

	public bool isReady { get; private set; }
	
	// エラーNOから、メッセージ番号と、メッセージを表示する
	public void ShowErrorMessage( int errno, System.Action<ButtonResult> callback ) {
		// The text table must already be loaded, since GetMessageNo reads it without a null check.
		string msgNo  = GetMessageNo(errno);
		string message = GetErrorMessage(msgNo);
		string title   = GetErrorTitle(msgNo, errno);
		AlertDialogScript.ButtonType buttonType = GetButtonType(msgNo);
		
		alertDialog.OpenAlertDialog(buttonType, title, message, 
			(ButtonResult btn) => {
				openAppStore(errno);
				callback(btn);
			}
		);
	}
	
	// メッセージを表示
	public void ShowErrorMessage( string title, string message, System.Action callback ) {
		alertDialog.OpenAlertDialog(AlertDialogScript.ButtonType.OK, title, message, 
			(ButtonResult btn) => {
				callback();
			}
		);
	}
	
	// メッセージを表示
	public void ShowErrorMessage( string title, string message, AlertDialogScript.ButtonType type, System.Action<ButtonResult> callback ) {
		alertDialog.OpenAlertDialog(type, title, message, callback);
	}

	// ボタンが1つだけ
	public void ShowErrorMessageOneButton(int errno, System.Action callback, ButtonResult button)
	{
		string msgNo = GetMessageNo(errno);
		string message = GetErrorMessage(msgNo);
		string title = GetErrorTitle(msgNo, errno);
		AlertDialogScript.ButtonType buttonType;
		switch(button)
		{
			case ButtonResult.Cancel:	buttonType = AlertDialogScript.ButtonType.Cancel;	break;
			case ButtonResult.OK:		// break through
			default:					buttonType = AlertDialogScript.ButtonType.OK;		break;
		}

		alertDialog.OpenAlertDialog(buttonType, title, message, 
			(ButtonResult btn) => {
				openAppStore(errno);
				callback();
			}
		);
	}

	// 待機メッセージ
	public void ShowWaitMessage( int errno, System.Action<ButtonResult> callback ) {
		string msgNo  = GetMessageNo(errno);
		string message = GetErrorMessage(msgNo);
		alertDialog.OpenAlertDialog(AlertDialogScript.ButtonType.Cancel, string.Empty, message, callback);
	}
	
	// 最後のメッセージを閉じる
	public void CloseMessage() {
		alertDialog.CloseAlertDialog();
	}
	
	// テキストを取得する
	public string GetText( string textid ) {
		string text = null;
		if( textDictionary != null && textDictionary.ContainsKey(textid) ) {
			text = textDictionary[textid];
		}
		return text;
	}
	
	private string GetMessageNo( int err ) {
		// For example, err 101 gives "900000101", which is listed for Retry and so gets
		// RetryCancel. A number with no text gives "900999999".
		int no  = err + messageNoOffset;
		string messageNo = no.ToString();
		if( !textDictionary.ContainsKey(messageNo) ) {
			messageNo = defaultMessageNo;
		}
		
		return messageNo;
	}
	
	private string GetErrorMessage( string msgNo ) {
		string message;
		if(!textDictionary.TryGetValue(msgNo,out message)) {
			msgNo = defaultMessageNo;
			// The fallback key must exist in the table, or this indexer throws
			// KeyNotFoundException.
			message = textDictionary[msgNo];
		}
		
		return message;
	}
	
	private string GetErrorTitle( string msgNo, int err ) {
		if( resourceScript.IsNonTitleMessageNo(msgNo) ) {
			return string.Empty;
		}

		string title = textDictionary[titleTextNo];
		// The title template receives the error number padded to five digits, so 101 becomes
		// "00101".
		return string.Format( title, err.ToString("00000") );
	}
	
	private AlertDialogScript.ButtonType GetButtonType( string msgNo ) {
		if( resourceScript.IsRetryMessageNo(msgNo) ) {
			return AlertDialogScript.ButtonType.RetryCancel;
		}
		else {
			return AlertDialogScript.ButtonType.OK;
		}
	}
	
	// テキストのロード
	public void LoadText() {
		System.Text.StringBuilder url = new System.Text.StringBuilder(128);
		url.Append(Application.streamingAssetsPath).Append("/Text/");
		url.Append("error-").Append(GARRIREXRacing.instance.gameLanguage.GetISO639alpha2Code()).Append(".txt");
		
		WwwRequestService.RequestContext req = new WwwRequestService.RequestContext();
		req.url = url.ToString();
		req.form = null;
		GARRIREXRacing.service.wwwRequest.Request(req, loadTextCallback);
	}
	
	private void loadTextCallback(WwwRequestService.ResultContext result, AsyncRequestError err) {
		if(err == AsyncRequestError.Success) {
			string s = result.www.text;
			
			// If parsing throws, a reload is scheduled, and setupButtonText still runs with the
			// previous table, which is null on the first load.
			try {
				textDictionary = JsonHelper.Deserialize<Dictionary<string, string>>(s);
			}
			catch(System.Exception) {
				StartCoroutine(ReloadText());
			}
			setupButtonText();
		}
		else {
			StartCoroutine(ReloadText());
		}
	}
	
	private IEnumerator ReloadText() {
		// The post-increment lets counts 0, 1 and 2 through, so at most three reloads run, each
		// one frame later. After that, failures stop silently and isReady stays false.
		if(numLoadError++ < 3) {
			yield return null;
			LoadText();
		}
	}
	
	private void CreateDialogBox() {
		// 表示ダイアログはここで生成しておく
		GameObject alertDialogObj = new GameObject();
		alertDialogObj.name = "AlertDialog";
		alertDialogObj.transform.parent = transform;
		alertDialog = alertDialogObj.AddComponent<AlertDialogScript>();

		// リソースのロード
		resourceScript = ScriptableObject.CreateInstance<ErrorDialogResourceScript>();

		// ボタンの文言データのロード
		setupButtonText();
	}

	/// <summary>
	/// Runs both after the text loads and after the dialog is created. Whichever call finds both
	/// present sets isReady, so either arrival order works.
	/// </summary>
	private void setupButtonText()
	{
		if(textDictionary != null)
		{
			// Each caption key must be in the table, or the indexer throws before isReady is set.
			string okMessage = textDictionary[btnOKTextNo];
			string cancelMessage = textDictionary[btnCancelTextNo];
			string retryMessage = textDictionary[btnRetryTextNo];

			if(alertDialog != null)
			{
				alertDialog.SetButtonText(okMessage, cancelMessage, retryMessage);
				isReady = true;
			}
		}
	}

	// エラーによってはApprStoreを開くURLに接続する
	private void openAppStore(int err)
	{
		if (err == errorNoNeedUpdate) {
			string url = GARRIREXRacing.instance.appUpdateUrl;
			if (!string.IsNullOrEmpty(url)) {
				Application.OpenURL(url);
			}
		}
	}
	
	/// <summary>
	/// The text load is asynchronous, so the dialog created next normally exists before the text
	/// arrives.
	/// </summary>
	private void Start() {
		// テキストのロード
		LoadText();
		// エラーダイアログボックスのロード
		CreateDialogBox();
	}
	
	void Awake()
	{
		isReady = false;
		numLoadError = 0;
	}

	void OnDestroy()
	{
		// Destroys the instance made with CreateInstance in CreateDialogBox.
		Destroy(resourceScript);
	}
}
