/*
 * Implements posting on Android by queuing one worker per Twitter or Facebook request and running
 * the workers one at a time. AddWorker enables and starts a worker at once only when the queue is
 * empty; otherwise the worker waits. Each worker subscribes to plugin events in OnEnable, begins
 * in Start and reports through Done, which invokes the caller's callback and raises its done flag.
 * The next Update then disables and removes that worker and enables and starts the following one.
 * Outcomes reach the caller as AsyncRequestError.Success, with failure carried only in
 * Response.result.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using ContributionService.Protocol;

public class ContributionServiceAndroid : MonoBehaviour, IContributionService {
	public interface IWorker {
		void Start();
		void Update();
		bool IsDone();
		void OnEnable();
		void OnDisable();
	}
	
	/// <summary>
	/// Base for queued jobs. It holds the request and the caller's callback, and Done is the only
	/// place that marks a job finished.
	/// </summary>
	protected abstract class Worker<Request,Response> : IWorker {
		protected Request request;
		protected AsyncCallback<Response> callback;
		private bool done;
		
		public abstract void Start();
		public Worker( Request request, AsyncCallback<Response> callback ) {
			this.request = request;
			this.callback = callback;
		}
		
		public virtual void Update() {
		}
		
		public bool IsDone() {
			return done;
		}
		
		public virtual void OnEnable() {
		}
		
		public virtual void OnDisable() {
		}
		
		/// <summary>
		/// The callback runs before the flag is set, and the callback may be null. The queue
		/// notices completion on its next Update, not immediately.
		/// </summary>
		protected void Done( AsyncRequestError err, Response response ) {
			if( callback != null ) {
				callback( response, err );
			}
			done = true;
		}

	}
	
	/// <summary>
	/// Index 0 is the active worker; it is the only entry that has been enabled and started, and
	/// later entries wait untouched.
	/// </summary>
	private List<IWorker> workerList = new List<IWorker>();
	
	/**
	 * Twitterにポストする
	 **/
	bool IContributionService.IsSupportTweet() {
		return true;
	}
	
	void IContributionService.ShowTweetComposer( ShowTweetComposer.Request req, AsyncCallback<ShowTweetComposer.Response> callback ) {
		AddWorker( new ShowTwitterComposerWaker( gameObject, req, callback ) );
	}
	
	void IContributionService.LogoutTwitter() {
		TwitterAndroid.logout();
	}
	
	/**
	 * Facebookにポストする
	 **/
	bool IContributionService.IsSupportFacebook() {
		return true;
	}
	
	void IContributionService.ShowFacebookComposer( ShowFacebookComposer.Request req, AsyncCallback<ShowFacebookComposer.Response> callback ) {
		
		AddWorker( new ShowFacebookComposerWaker(gameObject, req, callback) );
	}

	void IContributionService.LogoutFacebook() {
		FacebookAndroid.logout();
	}
	
	
	protected class ShowFacebookComposerWaker : Worker<ShowFacebookComposer.Request, ShowFacebookComposer.Response> {
		GameObject parent;
		private string postMessage;
		/// <summary>
		/// The set of permissions that CheckPermissionAndPostFeed requires to be present in the
		/// session.
		/// </summary>
		string[] publishPermissionArray = new string[] { "publish_actions" };
		
		public ShowFacebookComposerWaker( GameObject parent, ShowFacebookComposer.Request r, AsyncCallback<ShowFacebookComposer.Response> c)
											: base(r,c) {
			this.parent = parent;
		}
		
		public override void OnEnable() {
			FacebookManager.dialogCompletedWithUrlEvent	+=	DialogCompletedWithUrlEvent;
			FacebookManager.dialogFailedEvent			+=	DialogFailedEvent;
			FacebookManager.reauthorizationFailedEvent	+=	ReauthorizationFailedEvent;
			FacebookManager.reauthorizationSucceededEvent+=	ReauthorizationSucceededEvent;
			FacebookManager.loginFailedEvent			+=	LoginFailedEvent;
			FacebookManager.sessionOpenedEvent			+=	SessionOpenedEvent;
			FacebookManager.shareDialogSucceededEvent	+=	ShareDialogSucceedEvent;
			FacebookManager.shareDialogFailedEvent		+=	ShareDialogFailedEvent;
		}
		
		public override void OnDisable() {
			FacebookManager.reauthorizationFailedEvent	-=	ReauthorizationFailedEvent;
			FacebookManager.reauthorizationSucceededEvent-=	ReauthorizationSucceededEvent;
			FacebookManager.loginFailedEvent			-=	LoginFailedEvent;
			FacebookManager.sessionOpenedEvent			-=	SessionOpenedEvent;
			FacebookManager.dialogFailedEvent			-=	DialogFailedEvent;
			FacebookManager.dialogCompletedWithUrlEvent	-=	DialogCompletedWithUrlEvent;
			FacebookManager.shareDialogSucceededEvent	-=	ShareDialogSucceedEvent;
			FacebookManager.shareDialogFailedEvent		-=	ShareDialogFailedEvent;
		}
		
		/// <summary>
		/// Without a valid session, this worker only requests a login. The post then continues from
		/// SessionOpenedEvent, or ends with result false through LoginFailedEvent.
		/// </summary>
		public override void Start() {
			// ログインしていなければ
			if(FacebookAndroid.isSessionValid() == false) {
				// ログインしに行く
				FacebookAndroid.login();
				return;
			}
			
			PostFeed();
		}
		
		protected void PostFeed()
		{
			// Only the URL is sent, under "link", and request.message is not included. A null URL
			// becomes an empty string.
			Dictionary<string, object> dic = new Dictionary<string, object>
			{
				{ "link", request.url == null ? string.Empty : request.url },
			};
			
			FacebookAndroid.showFacebookShareDialog(dic);		
		}
		
		/// <summary>
		/// Each required permission must appear as a string entry in the session permission list.
		/// For example, ["public_profile","publish_actions"] lets the post proceed. Otherwise
		/// publish permissions are requested again, and the result arrives through the
		/// reauthorization events.
		/// </summary>
		protected void CheckPermissionAndPostFeed()
		{
			// get the current session permissions and if they dont contain "publish_actions", re-auth
			var permissionList = FacebookAndroid.getSessionPermissions();
			
			bool permission_flag = true;
			foreach(var publish_item in publishPermissionArray) {
				bool is_find_publish = false;
				foreach(var item in permissionList) {
					if(item.GetType() == typeof(string)) {
						string str = (string)item;
						if(str == publish_item) {
							is_find_publish = true;
							break;
						}
					}
				}
				if(!is_find_publish) {
					permission_flag = false;
					break;
				}
			}
			
			if(permission_flag)
				PostFeed();
			else
				FacebookAndroid.reauthorizeWithPublishPermissions( publishPermissionArray, FacebookSessionDefaultAudience.Everyone );
		}
		
		protected void SessionOpenedEvent() {
			PostFeed();
		}

		/// <summary>
		/// Failure handlers log out before finishing, so the next request starts from a fresh
		/// login.
		/// </summary>
		protected void LoginFailedEvent(P31Error e) {
			ShowFacebookComposer.Response res = new ShowFacebookComposer.Response();
			res.result = false;
			FacebookAndroid.logout();
			Done( AsyncRequestError.Success, res );
		}
		
		protected void ReauthorizationSucceededEvent() {
			PostFeed();
		}

		protected void ReauthorizationFailedEvent(P31Error e) {
			ShowFacebookComposer.Response res = new ShowFacebookComposer.Response();
			res.result = false;
			FacebookAndroid.logout();
			Done( AsyncRequestError.Success, res );
		}
		
		/// <summary>
		/// A null or empty completion URL counts as not posted.
		/// </summary>
		protected void DialogCompletedWithUrlEvent(string s) {
			ShowFacebookComposer.Response res = new ShowFacebookComposer.Response();
			if( string.IsNullOrEmpty(s) ) {
				res.result = false;
			}
			else {
				res.result = true;
			}
			
			Done( AsyncRequestError.Success, res );
		}
		
		protected void DialogFailedEvent(P31Error e) {
			ShowFacebookComposer.Response res = new ShowFacebookComposer.Response();
			res.result = false;
			FacebookAndroid.logout();
			Done( AsyncRequestError.Success, res );
		}
		
		protected void ShareDialogSucceedEvent(Dictionary<string, object> s) {
			ShowFacebookComposer.Response res = new ShowFacebookComposer.Response();
			
			string key = "com.facebook.platform.extra.COMPLETION_GESTURE";
			
			// The share counts as successful unless the completion gesture key is present and
			// equals "cancel". A missing key yields true.
			if( s.ContainsKey(key) && (string)s[key] == "cancel" ) {
				res.result = false;
			}
			else {
				res.result = true;
			}
			
			Done( AsyncRequestError.Success, res );
		}
		
		protected void ShareDialogFailedEvent(P31Error e) {
			ShowFacebookComposer.Response res = new ShowFacebookComposer.Response();
			res.result = false;
			FacebookAndroid.logout();
			Done( AsyncRequestError.Success, res );
		}
		
	}
	
	// Tweet用ワーカー
	protected class ShowTwitterComposerWaker : Worker<ShowTweetComposer.Request, ShowTweetComposer.Response> {
		GameObject parent;
		/// <summary>
		/// This component is added to the parent in OnEnable and destroyed in OnDisable, so it
		/// lives only while this worker is at the head of the queue.
		/// </summary>
		EditTextDaialog dialog;
		string postMessage;
		bool postReady;
		
		public ShowTwitterComposerWaker( GameObject parent, ShowTweetComposer.Request r, AsyncCallback<ShowTweetComposer.Response> c)
											: base(r,c) {
			this.parent = parent;
		}
		
		public override void OnEnable()
		{	
			TwitterManager.requestDidFinishEvent	+=	RequestDidFinishEvent;
			TwitterManager.requestDidFailEvent		+=	RequestDidFailEvent;
			
			TwitterManager.loginFailedEvent			+=	LoginFailedEvent;
			TwitterManager.loginSucceededEvent		+=	LoginSucceeded;
			
			// The edit dialog is created only when a parent GameObject was given.
			if(parent != null) {
				dialog = parent.AddComponent<EditTextDaialog>();
				dialog.name = GetType().FullName + "Dialog";
			}
		}

		public override void OnDisable()
		{
			TwitterManager.loginFailedEvent		-=	LoginFailedEvent;
			TwitterManager.loginSucceededEvent	-=	LoginSucceeded;
			
			TwitterManager.requestDidFailEvent	-=	RequestDidFailEvent;
			TwitterManager.requestDidFinishEvent-=	RequestDidFinishEvent;
			
			// ダイアログを閉じる
			if(dialog != null) {
				Object.DestroyImmediate(dialog);
			}
		}
		
		/// <summary>
		/// The cancel caption comes from text id 901001000, and an empty text is turned into null.
		/// The dialog is prefilled with request.message. A null or empty reply finishes with false;
		/// otherwise the text is stored and posting is deferred to Update.
		/// </summary>
		public override void Start() {
			string cancelText = GARRIREXRacing.service.errorDialog.GetText("901001000");
			if( string.IsNullOrEmpty(cancelText) ) {
				cancelText = null;
			}
			dialog.OpenDialog(EditTextDaialog.ButtonType.OkCancel, null, cancelText, request.message,
				delegate(string result) {
					if( string.IsNullOrEmpty(result) ) {
						ShowTweetComposer.Response response = new ShowTweetComposer.Response();
						response.result = false;
						Done( AsyncRequestError.Success, response );
					}
					else {
						// OKダイアログからですが、ここで直接Webへの投稿を行ってしまうとクライアント側処理の待ち時間でTwitterの処理待ちとなってしまうので、まずはダイアログを完全に閉じるために
						// 一旦、UpdateでTwitter実行まで待たせる
						postMessage = result;
						postReady = true;
					}
				});
		}

		/// <summary>
		/// The flag is consumed once. Without a Twitter login, the login dialog is shown, and
		/// LoginSucceeded performs the post afterwards.
		/// </summary>
		public override void Update() {
			if (postReady)
			{
				postReady = false;
				if(TwitterAndroid.isLoggedIn())
				{
					PostFeed();
				}
				else
				{
					TwitterAndroid.showLoginDialog(false);
				}
			}
		}
		
		protected void PostFeed() {
			// The status is the edited text, a space, then the URL. A null URL therefore leaves a
			// trailing space.
			TwitterAndroid.postStatusUpdate(postMessage + " " + request.url);
		}
		
		protected void LoginSucceeded(string s) {
			PostFeed();
		}

		protected void LoginFailedEvent(string e) {
			ShowTweetComposer.Response res = new ShowTweetComposer.Response();
			res.result = false;
			Done( AsyncRequestError.Success, res );
		}
		
		/// <summary>
		/// Any finished Twitter request is reported as a successful post.
		/// </summary>
		protected void RequestDidFinishEvent(object s) {
			ShowTweetComposer.Response res = new ShowTweetComposer.Response();
			res.result = true;
			Done( AsyncRequestError.Success, res );
		}
		
		protected void RequestDidFailEvent(string e) {
			ShowTweetComposer.Response res = new ShowTweetComposer.Response();
			res.result = false;
			TwitterAndroid.logout();
			Done( AsyncRequestError.Success, res );
		}

	}
	
	private void Awake() {
	}
	
	/// <summary>
	/// Only the head worker has been enabled, so only it has event subscriptions to remove.
	/// </summary>
	private void OnDestroy() {
		// 作成中のWorkerがあったら
		if( workerList.Count > 0 ) {
			// 無効にしていく
			workerList[0].OnDisable();
		}
	}
	
	private void OnEnable() {
	}
	
	private void OnDisable() {
	}

	private void Update() {
		
		if ( workerList.Count > 0 )
		{
			// 先頭を実行する
			IWorker worker = workerList[0];
			// Done is checked here, so a finished worker is removed one frame after it reports.
			// The next worker starts in that same frame.
			if( worker.IsDone() ) {
				// おわったので削除する
				worker.OnDisable();
				workerList.Remove(worker);
				
				// 終わったら次のWorkerの初回処理をハンドルする
				if( workerList.Count != 0 ) {
					worker = workerList[0];
					worker.OnEnable();
					worker.Start();
				}
			}
			else {
				worker.Update();
			}
		}
	}
	
	private void AddWorker( IWorker worker ) {
		// When the queue is empty, the worker is started before being added, so Start runs while
		// the list still has zero entries.
		if(workerList.Count == 0) {
			worker.OnEnable();
			worker.Start();
		}
		
		workerList.Add(worker);
	}
}
