/*
 * Drives a manual achievement test screen through a small state machine, where each state is a
 * StateDelegate object whose OnGUI draws buttons and calls the achievement service. Assigning
 * stateDelegate only queues the new state. The next Update applies it and calls that state's Start
 * once. The flow runs authenticate, then a menu with list, system UI and sign-out. The list
 * reports progress for one achievement per button press.
 */
using UnityEngine;
using System;

public class ValvanorAchievementTest : MonoBehaviour {
	public class Achievement {
		public string name;
		public string ios_id;
		public string android_id;
		public string android_dev_id;
		
		public Achievement(
			string name
			, string ios_id
			, string android_id
			, string android_dev_id) {
			this.name = name;
			this.ios_id = ios_id;
			this.android_id = android_id;
			this.android_dev_id = android_dev_id;
		}
	}

	/// <summary>
	/// Nothing in this class assigns it. StateList iterates it with foreach, so it must be non-null
	/// whenever the list state draws.
	/// </summary>
	public Achievement[] achievements;

	/// <summary>
	/// Base state with empty hooks, so subclasses override only what they need. buttonOptions makes
	/// every state's buttons at least 100 high and 200 wide.
	/// </summary>
	public class StateDelegate {
		protected GUILayoutOption[] buttonOptions = {
			GUILayout.MinHeight(100.0f)
			,GUILayout.MinWidth(200.0f)
		};
		public virtual void Start(ValvanorAchievementTest parent) {
			
		}
		public virtual void Update(ValvanorAchievementTest parent) {
			
		}
		public virtual void OnGUI(ValvanorAchievementTest parent) {
			
		}
	}

	public class StateAuthenticate : StateDelegate {
		public override void Start(ValvanorAchievementTest parent) {
		}
		public override void OnGUI(ValvanorAchievementTest parent) {
			if (GUILayout.Button("認証", buttonOptions)) {
				AchievementService.Protocol.Authenticate.Request request
				= new AchievementService.Protocol.Authenticate.Request();

				GARRIREXRacing.service.achievementService.Authenticate(
				 request
				,(AchievementService.Protocol.Authenticate.Response response,AsyncRequestError err) => {
					// The state changes only when the request succeeded and the response also
					// reports success. Otherwise the screen stays here and the button can be
					// pressed again.
					if (err == AsyncRequestError.NoError && response.result) {
						parent.stateDelegate = new StateAuthenticated();
					}
				});

			}
		}
	}
	
	public class StateAuthenticated : StateDelegate {
		public override void OnGUI(ValvanorAchievementTest parent) {
			if (GUILayout.Button("リスト", buttonOptions)) {
				parent.stateDelegate = new StateList();
			}
			if (GUILayout.Button("システムUI", buttonOptions)) {
				AchievementService.Protocol.ShowAchievementsUI.Request request = new AchievementService.Protocol.ShowAchievementsUI.Request();
				GARRIREXRacing.service.achievementService.ShowAchievementsUI(request,(AchievementService.Protocol.ShowAchievementsUI.Response _r,AsyncRequestError _e) => {});
			}
			if (GUILayout.Button("サインアウト", buttonOptions)) {
				((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
				parent.stateDelegate = new StateAuthenticate();
			}
		}
	}
	
	public class StateList : StateDelegate {
		enum Mode {
			ios,
			android,
			android_dev
		}
		/// <summary>
		/// This is static and is overwritten with android at the start of every OnGUI, so the id
		/// shown and reported is android_id.
		/// </summary>
		static Mode mode;
		Vector2 listScrollPosition;

		/// <summary>
		/// Static, so the typed value survives leaving and re-entering the list, even though each
		/// entry into the list creates a new StateList.
		/// </summary>
		static string progress = "100.0";
		
		public override void OnGUI(ValvanorAchievementTest parent) {
			mode = Mode.android;
			if (GUILayout.Button("Return", buttonOptions)) {
				parent.stateDelegate = new StateAuthenticated();
			}
			GUILayout.Label("Progress(0.0～100.0):");
			progress = GUILayout.TextField(progress);

			GUILayout.Space(10);

			listScrollPosition = GUILayout.BeginScrollView(listScrollPosition);
			foreach(Achievement ach in parent.achievements) {
				string id = null;
				switch (mode) {
				case Mode.ios:
					id = ach.ios_id;
					break;
				case Mode.android:
					id = ach.android_id;
					break;
				case Mode.android_dev:
					id = ach.android_dev_id;
					break;

				}
				if (GUILayout.Button(ach.name+"("+id+")", buttonOptions)) {
					AchievementService.Protocol.ReportProgress.Request request = new AchievementService.Protocol.ReportProgress.Request();
					AchievementService.Protocol.Achievement achv = new AchievementService.Protocol.Achievement();
					request.achievements = new AchievementService.Protocol.Achievement[] {achv};
					achv.achievementId = id;
					// double.Parse throws FormatException if the field text is not a number, such
					// as an empty field. Typing "50" reports 50.0.
					achv.progress = double.Parse(progress);
					GARRIREXRacing.service.achievementService.ReportProgress(request,(AchievementService.Protocol.ReportProgress.Response r,AsyncRequestError e) => {});
				}
			}
			GUILayout.EndScrollView();
		}
	}

	private StateDelegate _stateDelegate;
	private StateDelegate _nextStateDelegate;
	/// <summary>
	/// The setter only queues the state, and the getter keeps returning the current one until
	/// Update swaps it in. A state that replaces itself inside its own OnGUI therefore finishes
	/// that pass undisturbed.
	/// </summary>
	public StateDelegate stateDelegate {
		get { return _stateDelegate; }
		set {
			_nextStateDelegate = value;
		}
	}

	private void Start() {
		stateDelegate = new StateAuthenticate();
	}

	/// <summary>
	/// The queued state is applied here, before its Update is called, so Start runs once per
	/// transition and before the state's first Update. Unity calls OnGUI after Update, so that
	/// frame's OnGUI already draws the new state.
	/// </summary>
	private void Update() {
		if (_nextStateDelegate != null) {
			_stateDelegate  = _nextStateDelegate;
			_nextStateDelegate = null;
			_stateDelegate.Start(this);
		}
		if (stateDelegate != null) {
			stateDelegate.Update(this);
		}
	}

	private void OnGUI() {
		if (stateDelegate != null) {
			stateDelegate.OnGUI(this);
		}
	}
}
