using AchievementService.Protocol;

/// <summary>
/// Platform achievements. A null callback is allowed; the outcome is then dropped.
/// </summary>
public interface IAchievementService
{
	bool authenticated { get; }
	void Authenticate(Authenticate.Request req, AsyncCallback<Authenticate.Response> callback);
	void SignOut(SignOut.Request req, AsyncCallback<SignOut.Response> callback);
	void ReportProgress(ReportProgress.Request req, AsyncCallback<ReportProgress.Response> callback);
	void ShowAchievementsUI(ShowAchievementsUI.Request req, AsyncCallback<ShowAchievementsUI.Response> callback);
	void LoadAchievementDescriptions(LoadAchievementDescriptions.Request req, AsyncCallback<LoadAchievementDescriptions.Response> callback);
}
