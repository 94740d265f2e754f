/*
 * Runs achievement requests against Unity's Social API one at a time through a queue of workers.
 * AddWorker appends a worker and starts it only if the queue was empty. Update later removes the
 * head once it reports done and starts the next worker. Each worker finishes by calling Done,
 * which invokes the caller's callback. Progress reports also share a static per-achievement cache,
 * so a value that was already reported successfully is not sent again.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections.Generic;
using AchievementService.Protocol;

public class AchievementServiceImpl : MonoBehaviour, IAchievementService{
	/// <summary>
	/// FIFO queue; only the entry at index 0 has been started.
	/// </summary>
	private List<IWorker> workerList = new List<IWorker>();
	public interface IWorker{
		void Start();
		void Update();
		bool IsDone();
		void OnEnable();
		void OnDisable();
	}

	/// <summary>
	/// Holds one request and its callback. Subclasses call Done exactly once, when the platform
	/// answers.
	/// </summary>
	protected abstract class Worker<Request, Response> : IWorker{
		public Request request;
		public AsyncCallback<Response> callback;
		private bool done;
		public Worker(Request request, AsyncCallback<Response> callback){
			this.request = request;
			this.callback = callback;
		}
		public abstract void Start();
		public virtual void Update(){}
		public bool IsDone(){
			return this.done;
		}
		public virtual void OnEnable(){}
		public virtual void OnDisable(){}
		/// <summary>
		/// The callback runs before done is set. The queue only advances on a later Update, so a
		/// new request added from inside the callback waits behind this worker.
		/// </summary>
		protected void Done(AsyncRequestError err, Response response){
			if(this.callback != null){
				this.callback(response, err);
			}
			this.done = true;
		}
	}
	bool IAchievementService.authenticated{
		get{
			return Social.localUser.authenticated;
		}
	}

	void IAchievementService.Authenticate(Authenticate.Request req, AsyncCallback<Authenticate.Response> callback){
		this.AddWorker(new AuthenticateWaker(req, callback));
	}
	
	protected class AuthenticateWaker : Worker<Authenticate.Request, Authenticate.Response>{
		public AuthenticateWaker(Authenticate.Request r, AsyncCallback<Authenticate.Response> c) 
			: base(r,c){
			
		}
		public override void OnEnable(){
		}
		public override void OnDisable(){
		}
		/// <summary>
		/// The returned error is always Success; whether sign-in worked is carried in
		/// response.result.
		/// </summary>
		public override void Start(){
			Social.localUser.Authenticate((bool success) => {
				var response = new Authenticate.Response();
				response.result = success;
				Done(AsyncRequestError.Success, response);
			});
		}
		public override void Update(){
		}
	}
	
	void IAchievementService.SignOut(SignOut.Request req, AsyncCallback<SignOut.Response> callback){
		this.AddWorker(new SignOutWorker(req, callback));
	}
	
	protected class SignOutWorker : Worker<SignOut.Request, SignOut.Response>{
		public SignOutWorker(SignOut.Request r, AsyncCallback<SignOut.Response> c) 
			: base(r,c){
		}
		public override void OnEnable(){
		}
		public override void OnDisable(){
		}
		/// <summary>
		/// If nobody is signed in, this succeeds at once without calling anything. If someone is
		/// signed in but the active platform is not PlayGamesPlatform, it reports
		/// NotSupportPlatform.
		/// </summary>
		public override void Start(){
			var response = new SignOut.Response();
			if(Social.localUser.authenticated){
				var activate = Social.Active as GooglePlayGames.PlayGamesPlatform;
				if(activate != null){
					activate.SignOut();
				}
				else{
					Done (AsyncRequestError.NotSupportPlatform, response);
					return;
				}
			}
			Done (AsyncRequestError.Success, response);
		}
		public override void Update(){
		}
	}
	
	void IAchievementService.ReportProgress(ReportProgress.Request req, AsyncCallback<ReportProgress.Response> callback){
		this.AddWorker (new ReportProgressWorker(req, callback));
	}
	
	protected class ReportProgressWorker : Worker<ReportProgress.Request, ReportProgress.Response>{
		/// <summary>
		/// Shared by every ReportProgressWorker. It maps an achievement id to the last Achievement
		/// object reported successfully for it.
		/// </summary>
		static private Dictionary<string, Achievement> cachedProgress = new Dictionary<string, Achievement>();
		/// <summary>
		/// Starts at MinValue, so the first Reports call sees a huge elapsed time and clears the
		/// empty cache.
		/// </summary>
		static private DateTime lastCacheClearDate = DateTime.MinValue;
		/// <summary>
		/// Index of the achievement currently being reported; results uses the same index.
		/// </summary>
		private int processIndex;
		private ReportProgress.Response response = new ReportProgress.Response();
		public ReportProgressWorker(ReportProgress.Request r, AsyncCallback<ReportProgress.Response> c) 
			: base(r,c){
		}
		public override void OnEnable(){
		}
		public override void OnDisable(){
		}
		public override void Start(){
			// A null or empty array completes at once with an empty results array.
			if(request.achievements != null && request.achievements.Length > 0){
				response.results = new bool[this.request.achievements.Length];
				this.Reports ();
			}
			else{
				this.response.results = new bool[0];
				this.Done(AsyncRequestError.Success, this.response);
			}
		}
		public override void Update(){
		}
		private void Reports(){
			// Days is the whole number of days, so the test passes only from 48 hours on. For
			// example, 47 hours gives Days = 1 and the cache is kept.
			TimeSpan elapsed = DateTime.Now - lastCacheClearDate;
			if (elapsed.Days > 1.0)
			{
				lastCacheClearDate = DateTime.Now;
				cachedProgress.Clear();
			}
			// If the new progress exactly equals the cached value, the platform call is skipped
			// and the item counts as a success. ReportCallback then goes on to the next item
			// synchronously.
			if (cachedProgress.ContainsKey(request.achievements[processIndex].achievementId)) {
				Achievement newAchievement = request.achievements[processIndex];
				Achievement cashedAchievement = cachedProgress[request.achievements[processIndex].achievementId];
				if (newAchievement.progress == cashedAchievement.progress) {
					ReportCallback(true);
					return;
				}
			}
			// Progress is a percentage (0..100), the scale Social.ReportProgress takes.
			double progress = request.achievements[processIndex].progress;
			Social.ReportProgress(request.achievements[processIndex].achievementId, progress, ReportCallback);
		}
		
		/// <summary>
		/// Records the outcome of the current item, then either reports the next item or completes.
		/// The overall error is always Success; per-item outcomes are in results. Once done is set,
		/// any further calls are ignored.
		/// </summary>
		private void ReportCallback(bool success){
			if(this.IsDone()){
				return;
			}
			Achievement achievement = request.achievements[processIndex];
			if (success) {
				// Only successful reports are cached, and a newer value replaces an older one.
				if (cachedProgress.ContainsKey(achievement.achievementId)) {
					cachedProgress[achievement.achievementId] = achievement;
				}
				else {
					cachedProgress.Add(achievement.achievementId, achievement);
				}
			}
			this.response.results[processIndex] = success;
			++processIndex;
			if(processIndex < request.achievements.Length){
				this.Reports();
			}
			else{
				this.Done(AsyncRequestError.Success, this.response);
			}
		}
	}
	
	/// <summary>
	/// Not queued: the UI is opened directly and Success is reported at once, even while other
	/// workers are pending.
	/// </summary>
	void IAchievementService.ShowAchievementsUI(ShowAchievementsUI.Request req, AsyncCallback<ShowAchievementsUI.Response> callback){
		Social.ShowAchievementsUI();
		if(callback != null){
			callback.Invoke(new ShowAchievementsUI.Response(), AsyncRequestError.Success);
		}
	}
	
	void IAchievementService.LoadAchievementDescriptions(LoadAchievementDescriptions.Request req, AsyncCallback<LoadAchievementDescriptions.Response> callback){
		this.AddWorker(new LoadAchievementDescriptionsWorker(req, callback));
	}
	
	protected class LoadAchievementDescriptionsWorker : Worker<LoadAchievementDescriptions.Request, LoadAchievementDescriptions.Response>{
		public LoadAchievementDescriptionsWorker(LoadAchievementDescriptions.Request r, AsyncCallback<LoadAchievementDescriptions.Response> c) 
			: base(r,c){
		}
		public override void OnEnable(){
		}
		public override void OnDisable(){	
		}
		public override void Start(){
			// The error is always Success; the platform's array is passed through as it is.
			Social.LoadAchievementDescriptions((IAchievementDescription[] descriptions) => {
				var response = new LoadAchievementDescriptions.Response();
				response.achievementDescriptions = descriptions;
				Done (AsyncRequestError.Success, response);
			});
		}
		public override void Update(){
		}
	}



	/// <summary>
	/// Makes Play Games the active Social platform, which SignOutWorker's cast depends on.
	/// </summary>
	void Awake(){
		GooglePlayGames.PlayGamesPlatform.Activate();
	}

	/// <summary>
	/// Only the head worker gets OnDisable. Queued workers are dropped without their callbacks
	/// running.
	/// </summary>
	void OnDestroy(){
		if(this.workerList.Count > 0){
			this.workerList[0].OnDisable();
		}
	}
	
	void OnEnable(){
	}
	
	void OnDisable(){
	}
	
	/// <summary>
	/// Does one step per frame. When the head is done it is removed and the next worker starts in
	/// the same frame. A worker that finishes inside Start, such as SignOut or an empty report, is
	/// removed on the following frame.
	/// </summary>
	void Update(){
		if(this.workerList.Count > 0){
			var worker = this.workerList[0];
			if(worker.IsDone()){
				worker.OnDisable();
				this.workerList.Remove(worker);
				if(this.workerList.Count != 0){
					worker = this.workerList[0];
					worker.OnEnable();
					worker.Start();
				}
			}
			else{
				worker.Update();
			}
		}
	}
	
	/// <summary>
	/// Starts the worker only when it is the sole entry. If its Start finishes synchronously, the
	/// callback fires before AddWorker returns.
	/// </summary>
	private void AddWorker(IWorker worker){
		this.workerList.Add(worker);
		if(this.workerList.Count == 1){
			worker.OnEnable();
			worker.Start();
		}
	}
}
