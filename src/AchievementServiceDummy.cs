/*
 * Implements the achievement service interface without contacting any platform. Every operation
 * builds an empty or negative response and, if a callback was given, invokes it before returning
 * with NotSupportPlatform. Callers therefore get their answer synchronously, inside the call
 * itself.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using AchievementService.Protocol;

public class AchievementServiceDummy : MonoBehaviour, IAchievementService{
	/// <summary>
	/// Always reports not signed in, whatever Authenticate returned.
	/// </summary>
	bool IAchievementService.authenticated{
		get {
			return false;
		}
	}
	
	void IAchievementService.Authenticate(Authenticate.Request req, AsyncCallback<Authenticate.Response> callback){
		Authenticate.Response response = new Authenticate.Response();
		response.result = false;
		if(callback != null){
			callback.Invoke(response, AsyncRequestError.NotSupportPlatform);
		}
	}
	
	void IAchievementService.SignOut(SignOut.Request req, AsyncCallback<SignOut.Response> callback){
		SignOut.Response response = new SignOut.Response();
		if(callback != null){
			callback.Invoke(response, AsyncRequestError.NotSupportPlatform);
		}
	}
	void IAchievementService.ReportProgress(ReportProgress.Request req, AsyncCallback<ReportProgress.Response> callback){
		ReportProgress.Response response = new ReportProgress.Response();
		// An empty array rather than null, so callers can loop over results without a null check.
		response.results = new bool[0];
		if(callback != null){
			callback.Invoke(response, AsyncRequestError.NotSupportPlatform);
		}
	}
	
	void IAchievementService.ShowAchievementsUI(ShowAchievementsUI.Request req, AsyncCallback<ShowAchievementsUI.Response> callback){
		ShowAchievementsUI.Response response = new ShowAchievementsUI.Response();
		if(callback != null){
			callback.Invoke(response, AsyncRequestError.NotSupportPlatform);
		}
	}
	
	void IAchievementService.LoadAchievementDescriptions(LoadAchievementDescriptions.Request req, AsyncCallback<LoadAchievementDescriptions.Response> callback){
		// achievementDescriptions stays null here, so callers must check it before reading
		// descriptions.
		LoadAchievementDescriptions.Response response = new LoadAchievementDescriptions.Response();
		if(callback != null){
			callback.Invoke(response, AsyncRequestError.NotSupportPlatform);
		}
	}
}
