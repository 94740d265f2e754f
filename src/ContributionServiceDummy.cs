/*
 * Stands in on platforms without posting support. Both support queries return false, and both
 * composer calls answer at once with result false and AsyncRequestError.NotSupportPlatform. Both
 * logout calls do nothing.
 */
using UnityEngine;
using ContributionService.Protocol;
using Prime31;

public class ContributionServiceDummy : MonoBehaviour, IContributionService {
	/**
	 * Twitterにポストする
	 **/
	bool IContributionService.IsSupportTweet() {
		return false;
	}
	
	void IContributionService.ShowTweetComposer( ShowTweetComposer.Request req, AsyncCallback<ShowTweetComposer.Response> callback ) {
		ShowTweetComposer.Response res = new ShowTweetComposer.Response();
		res.result = false;
		// The callback runs synchronously, before the composer call returns.
		if( callback != null ) {
			callback( res, AsyncRequestError.NotSupportPlatform );
		}
	}

	void IContributionService.LogoutTwitter() {
	}
	
	
	/**
	 * Facebookにポストする
	 **/
	bool IContributionService.IsSupportFacebook() {
		return false;
	}
	
	void IContributionService.ShowFacebookComposer( ShowFacebookComposer.Request req, AsyncCallback<ShowFacebookComposer.Response> callback ) {
		ShowFacebookComposer.Response res = new ShowFacebookComposer.Response();
		res.result = false;
		if( callback != null ) {
			callback( res, AsyncRequestError.NotSupportPlatform );
		}
	}

	void IContributionService.LogoutFacebook() {
	}
}
