/*
 * Social posting: IsSupportTweet and IsSupportFacebook report whether each service is available,
 * each composer reports its outcome through an AsyncCallback, and separate calls log out of each
 * service.
 */
using System;
using UnityEngine;
using P31RestKit;
using ContributionService.Protocol;


public interface IContributionService
{
    bool IsSupportTweet();

    bool IsSupportFacebook();

    void ShowTweetComposer(ContributionService.Protocol.ShowTweetComposer.Request req, AsyncCallback<ContributionService.Protocol.ShowTweetComposer.Response> callback);

    void ShowFacebookComposer(ContributionService.Protocol.ShowFacebookComposer.Request req, AsyncCallback<ContributionService.Protocol.ShowFacebookComposer.Response> callback);

    void LogoutTwitter();

    void LogoutFacebook();
}
