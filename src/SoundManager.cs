/**
 * @file SoundManager.cs
 * @brief サウンドマネージャ
 *
 * サウンドの読み込み、再生、停止、フェードを制御する。
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;


/// <summary>
/// Plays, stops and fades the game's sounds through one component instance, which the static
/// methods reach via instance. Awake wraps two kinds of sound in AudioSourceEx objects, stores them
/// in srcxs and indexes them by id in sid2srcx. The first kind is each AudioSource under the
/// "sources" child whose clip name matches a sid2fn regex. The second is one native-backed entry
/// per BGM id. The play and stop calls only start fades, and Update advances them; Update also
/// starts a queued BGM once the current one is silent, plays a queued SE after looping 3D sounds
/// finish fading, and applies changed master volumes. Only one BGM is tracked as current, in
/// playingBGM.
/// </summary>
public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// サウンドＩＤ
	/// </summary>
	public enum SoundID
	{
		NONE,

		SE_DECIDE,
		SE_CANCEL,
		SE_SELL,
		SE_GARAGE_SET_ENGINE,
		SE_GARAGE_SET_TRANSMIT,
		SE_GARAGE_SET_TIRE,
		SE_NITRO_ON_2D,
		SE_GARAGE_SET_PARTS_ECU,
		SE_GARAGE_SET_PARTS_FREE,
		SE_MENU_OPEN,
		SE_USE_ITEM,
		SE_IGNITION_START_ENGINE,

		SE_ITEM_GET_NORMAL,
		SE_ITEM_GET_RARE,
		SE_ITEM_GET_SPECIAL_RAREL,

		SE_ENGINE_1P,
		SE_ENGINE_2P,

		SE_ROCKET_START,
		SE_SIGNAl_COUNTDOWN,
		SE_SIGNAL_START,
		SE_SLOW_MODE,

		SE_DRIFT_GOOD,
		SE_DRIFT_EXCELENT,
		SE_DRIFT_ULTIMATE,
		SE_COUNT_UP_LOOP,
		SE_DRIFT_SKID_1P,
		/// <summary>
		/// Explicit values keep every id distinct. sid2fn is filled by a collection initializer,
		/// which throws on a duplicate key. Here SE_DRIFT_SKID_2P is 60 and counting restarts at
		/// 27, so SE_SCROLL_MOVE_CLICK through SE_GOAL_PASS run 27 to 35, clear of 50 and 60; SE
		/// ids must also stay below JNGTOP.
		/// </summary>
		SE_DRIFT_SKID_2P = 60,
		SE_SCROLL_MOVE_CLICK = 27,
		SE_NEXT,
		SE_ITEM_GET,
		SE_CHECK,
		SE_TOUCH,

		SE_NITRO_LOOP,

		SE_INFORMATION,

		SE_TRUCK_DELIVERY,
		SE_GOAL_PASS,

		SE_NITRO_ON_3D = 50,

		JNG_RESULT_ITEM_GET = 100,
		JNG_LEVELUP,
		JNG_GOAL_WIN,
		JNG_GOAL_LOSE,

		/// <summary>
		/// BGM ids must stay contiguous from BGMTOP up to BGM_END_, because Awake builds their
		/// entries by counting BGMTOP + i.
		/// </summary>
		BGM_RACE_BOSS = 200,
		BGM_MENU01,
		BGM_MENU02,
		BGM_RACE_STORY,
		BGM_RACE_VS,
		BGM_EX1,
		BGM_EX2,
		BGM_EX3,
		BGM_EX4,

		BGM_END_,
	};

	public enum SoundType
	{
		NONE,
		SE,
		JNG,
		BGM,
	};


	/// <summary>
	/// Range bounds used by GetSoundType, isJINGLE and isBGM.
	/// </summary>
	public const int JNGTOP = 100;
	public const int BGMTOP = 200;
	public const float DEFAULT_FADE_TIME = 0.5f;
	public const float BGM_FADE_TIME = 2f;	///< BGMフェード時間[s]
	public const float ENGINE_FADE_TIME = 2f;	///< エンジン音フェード時間[s]


	/// <summary>
	/// Set in Awake and cleared in OnDestroy; the static entry points skip their work while it is
	/// null, and fadeUpdate reads bezierPoints through it.
	/// </summary>
	static SoundManager instance;

	/// <summary>
	/// Regex alternation matched anywhere in a cloned object's clip name; a match puts the wrapper
	/// in obj3dLoopSrcxs, so MuteLoopSe fades it and Update advances that fade.
	/// </summary>
	private const string LOOP_PAT = "_SKID_|_ENGINE_|_NITRO_LOOP";

	private static float BGMMasterVolume_ = 1f;

	/// <summary>BGMマスターボリューム</summary>
	public static float BGMMasterVolume
	{
		get
		{
			return BGMMasterVolume_;
		}
		set
		{
			// Only a real change raises the flag; on its next run Update reapplies volume to every
			// native-backed entry in srcxs.
			if (BGMMasterVolume_ != value)
			{
				BGMMasterVolume_ = value;
				toSetBGMVolume = true;
			}
		}
	}
	private static bool toSetBGMVolume;

	private static float SEMasterVolume_ = 1f;

	/// <summary>SEマスターボリューム</summary>
	public static float SEMasterVolume
	{
		get
		{
			return SEMasterVolume_;
		}
		set
		{
			// A change here is reapplied in Update to every AudioSource-backed entry, jingles and
			// cloned 3D sounds included.
			if (SEMasterVolume_ != value)
			{
				SEMasterVolume_ = value;
				toSetSEVolume = true;
			}
		}
	}
	private static bool toSetSEVolume;


	/// <summary>
	/// Set at the end of Awake; the instance methods return early while it is false.
	/// </summary>
	bool ready;
	/// <summary>
	/// BGM_END_ (209) minus BGM_RACE_BOSS (200) gives 9 BGM ids.
	/// </summary>
	public static readonly int N_BGM = SoundID.BGM_END_ - SoundID.BGM_RACE_BOSS;

	int nSound;

	/// <summary>
	/// Every wrapper created in Awake; Update advances their fades and OnDestroy stops them. Cloned
	/// 3D sounds are kept in the obj3d lists instead.
	/// </summary>
	AudioSourceEx[] srcxs;

	/// <summary>
	/// Clones made by InstantiateObj_. obj3dSrcxs holds each clone that has a clip, obj3dLoopSrcxs
	/// the subset matching LOOP_PAT, and obj3d2srcx maps a clone to its wrapper for remove3D.
	/// </summary>
	List<GameObject> obj3ds = new List<GameObject>();
	List<AudioSourceEx> obj3dSrcxs = new List<AudioSourceEx>();
	List<AudioSourceEx> obj3dLoopSrcxs = new List<AudioSourceEx>();
	Dictionary<GameObject,AudioSourceEx> obj3d2srcx = new Dictionary<GameObject,AudioSourceEx>();

	/// <summary>
	/// Each value is a regex matched against AudioSource clip names in Awake, and also a plain name
	/// used for BGM file paths and template child objects. For example, ^SE\d\d_DECIDE$ matches a
	/// clip named SE01_DECIDE but not SE01_DECIDE_2. Awake skips values starting with "SE_", so
	/// those ids play only through cloned objects.
	/// </summary>
	Dictionary<SoundID, string> sid2fn = new Dictionary<SoundID, string>()
	{
		{SoundID.NONE, null},

		{SoundID.SE_DECIDE,						@"^SE\d\d_DECIDE$"},
		{SoundID.SE_CANCEL,						@"^SE\d\d_CANCEL$"},
		{SoundID.SE_SELL,						@"^SE\d\d_SELL$"},
		{SoundID.SE_GARAGE_SET_ENGINE,			@"^SE\d\d_GARAGE_SET_ENGINE$"},
		{SoundID.SE_GARAGE_SET_TRANSMIT,		@"^SE\d\d_GARAGE_SET_TRANSMIT$"},
		{SoundID.SE_GARAGE_SET_TIRE,			@"^SE\d\d_GARAGE_SET_TIRE$"},
		{SoundID.SE_NITRO_ON_2D,				@"^SE\d\d_.*NITRO_ON.*2D"},
		{SoundID.SE_GARAGE_SET_PARTS_ECU,		@"^SE\d\d_GARAGE_SET_PARTS_ECU$"},
		{SoundID.SE_GARAGE_SET_PARTS_FREE,		@"^SE\d\d_GARAGE_SET_PARTS_FREE$"},
		{SoundID.SE_MENU_OPEN,					@"^SE\d\d_MENU_OPEN$"},
		{SoundID.SE_USE_ITEM,					@"^SE\d\d_USE_ITEM$"},
		{SoundID.SE_IGNITION_START_ENGINE,		@"^SE\d\d_IGNITION_START_ENGINE$"},

		{SoundID.SE_ITEM_GET_NORMAL,			@"^SE\d\d_ITEM_GET_NORMAL$"},
		{SoundID.SE_ITEM_GET_RARE,				@"^SE\d\d_ITEM_GET_RARE$"},
		{SoundID.SE_ITEM_GET_SPECIAL_RAREL,		@"^SE\d\d_ITEM_GET_SPECIAL_RAREL$"},
		{SoundID.SE_ENGINE_1P,					@"SE_ENGINE_1P"},
		{SoundID.SE_ENGINE_2P,					@"SE_ENGINE_2P"},

		{SoundID.SE_ROCKET_START,				@"SE_ROCKET_START"},
		{SoundID.SE_SIGNAl_COUNTDOWN,			@"^SE\d\d_SIGNAl_COUNTDOWN$"},
		{SoundID.SE_SIGNAL_START,				@"^SE\d\d_SIGNAL_START$"},
		{SoundID.SE_SLOW_MODE,					@"^SE\d\d_SLOW_MODE$"},

		{SoundID.SE_DRIFT_GOOD,					@"^SE\d\d_DRIFT_GOOD$"},
		{SoundID.SE_DRIFT_EXCELENT,				@"^SE\d\d_DRIFT_EXCELENT$"},
		{SoundID.SE_DRIFT_ULTIMATE,				@"^SE\d\d_DRIFT_ULTIMATE$"},
		{SoundID.SE_COUNT_UP_LOOP,				@"^SE\d\d_COUNT_UP_LOOP$"},
		{SoundID.SE_DRIFT_SKID_1P,				@"SE_DRIFT_SKID_1P"},
		{SoundID.SE_DRIFT_SKID_2P,				@"SE_DRIFT_SKID_2P"},
		{SoundID.SE_SCROLL_MOVE_CLICK,			@"^SE\d\d_SCROLL_MOVE_CLICK$"},
		{SoundID.SE_NEXT,						@"^SE\d\d_NEXT$"},
		{SoundID.SE_ITEM_GET,					@"^SE\d\d_ITEM_GET$"},
		{SoundID.SE_CHECK,						@"^SE\d\d_CHECKBOX$"},
		{SoundID.SE_TOUCH,						@"^SE\d\d_TOUCH$"},

		{SoundID.SE_NITRO_LOOP,					@"SE_NITRO_LOOP"},

		{SoundID.SE_INFORMATION,				@"^SE\d\d_INFORMATION$"},

		{SoundID.SE_TRUCK_DELIVERY,				@"^SE\d\d_TRUCK_DELIVERY$"},
		{SoundID.SE_GOAL_PASS,					@"^SE\d\d_GOAL_PASS$"},

		{SoundID.SE_NITRO_ON_3D,				@"SE_NITRO_ON_3D"},

		{SoundID.JNG_RESULT_ITEM_GET,			@"^JNG\d\d_RESULT_ITEM_GET$"},
		{SoundID.JNG_LEVELUP,					@"^JNG\d\d_LEVELUP$"},
		{SoundID.JNG_GOAL_WIN,					@"^JNG\d\d_GOAL_WIN$"},
		{SoundID.JNG_GOAL_LOSE,					@"^JNG\d\d_GOAL_LOSE$"},
		
		{SoundID.BGM_RACE_BOSS,					@"BGM_BOSS"},
		{SoundID.BGM_MENU01,					@"BGM_MENU01"},
		{SoundID.BGM_MENU02,					@"BGM_MENU02"},
		{SoundID.BGM_RACE_STORY,				@"BGM_RACE1"},
		{SoundID.BGM_RACE_VS,					@"BGM_RACE2"},
		{SoundID.BGM_EX1,						@"BGM_EX1"},
		{SoundID.BGM_EX2,						@"BGM_EX2"},
		{SoundID.BGM_EX3,						@"BGM_EX3"},
		{SoundID.BGM_EX4,						@"BGM_EX4"},
	};

	
	/// <summary>
	/// pendingBGM waits for playingBGM to fade out; pendingSE waits for looping 3D fades to end.
	/// </summary>
	SoundID playingBGM;
	SoundID pendingBGM;
	SoundID pendingSE;

	/// <summary>
	/// Control points of the easing curve that fadeUpdate passes fade progress through; the default
	/// points lie on y = x.
	/// </summary>
	public Vector2[] bezierPoints = new Vector2[]{new Vector2(0,0), new Vector2(0.333f,0.333f), new Vector2(0.667f,0.667f), new Vector2(1,1)};
	/// <summary>
	/// Ids whose clip was not found have no key; the KeyNotFoundException catches in the static
	/// methods absorb lookups for them.
	/// </summary>
	Dictionary<SoundID, AudioSourceEx> sid2srcx = new Dictionary<SoundID, AudioSourceEx>();



	/**
	  * @brief 音情報クラス
	  */
	public class AudioSourceEx
	{
		/// <summary>
		/// The backing is either an AudioSource (isSrc) or a NativeSoundObject created lazily on
		/// Play. fn holds the clip name in the first case and, in the second, the sid2fn name that
		/// forms SoundRes/&lt;fn&gt;.sfd.
		/// </summary>
		public readonly string fn;
		public readonly AudioSource src;
		public readonly bool isSrc;
		public NativeSoundObject nso;
		public readonly SoundID sid;

		public float prefabVolume;	///< AudioSourceのボリュームを上書きされないように別途保存する

		public float nowVolume;

		/// <summary>
		/// time counts up to maxTime while nowVolume moves from startVolume to targetVolume; toStop
		/// makes a fade that reaches zero stop the sound.
		/// </summary>
		public float startVolume;
		public float targetVolume;
		public float time;
		public float maxTime;
		public bool fading;
		public bool toStop;


		public AudioSourceEx(string fn_,AudioSource src_,SoundID sid_)
		{
			fn = fn_;
			src = src_;
			isSrc = src_ != null;
			prefabVolume = isSrc ? src_.volume : 1.0f;
			sid = sid_;
			// Applies the master volume at once; a native entry has no object yet, so nothing is
			// set.
			setVolume(1f);
		}


		/**
		 * @brief ボリュームを指定
		 */
		public void	setVolume(float vol)
		{
			nowVolume = vol;
			setVolume();
		}

		/**
		 * @brief ボリュームを適用
		 * プリセットボリューム・マスターボリュームを適用する。
		 */
		public void setVolume()
		{
			float masterVol = isSrc ? SEMasterVolume : BGMMasterVolume;
			// The backing picks the master: AudioSource entries use the SE master, native ones the
			// BGM master. Example: prefab 0.8, nowVolume 0.5 and master 1 give 0.4.
			float vol = Mathf.Clamp01(nowVolume * prefabVolume * masterVol);
			if (isSrc)
			{
				src.volume = vol;
			}
			else
			{
				if (nso != null)
				{
					nso.SetVolume(vol);
				}
			}
		}
		public bool	isPlaying()
		{
			if (isSrc)
			{
				return src.isPlaying;
			}
			else
			{
				// A native entry that has not played yet, or was stopped, has no object and
				// reports false.
				if (nso != null)
				{
					return nso.IsPlaying();
				}
			}
			return false;
		}
		public void Play()
		{
			if (isSrc)
			{
				src.Play();
			}
			else
			{
				if (nso == null)
				{
					// In this branch isSrc is false, so the BGM master applies. If Prepare fails,
					// nso stays null, this call does nothing, and the next Play retries.
					float masterVol = isSrc ? SEMasterVolume : BGMMasterVolume;
					float vol = Mathf.Clamp01(prefabVolume * masterVol);
					nso = CreateSoundObject("SoundRes/"+fn+".sfd", true, vol);
				}
				if (nso != null)
				{
					nso.Play();
				}
			}
		}
		public void Stop()
		{
			if (isSrc && src != null)
			{
				src.Stop();
			}
			else {
				// A native stop disposes the object, so the next Play loads the file again through
				// CreateSoundObject.
				if (nso != null)
				{
					nso.Stop();
					nso.Dispose();
					nso = null;
				}
			}
		}
		private NativeSoundObject CreateSoundObject(string path, bool loop, float vol)
		{
			NativeSoundObject nso = new NativeSoundObject();
			if (nso == null)
			{
				return null;
			}
			if (nso.Prepare(path, loop, vol))
			{
				return nso;
			}
			nso.Dispose();
			return null;
		}



		/**
		 * @brief フェードイン
		 * @param[in] fadeTime_ フェードイン時間。0 = 一瞬
		 */
		public void	fadeIn(float fadeTime_, bool toPlay=false)
		{
			// With toPlay the sound starts silent and then rises; otherwise only a sound already
			// playing is faded. fadeIn(0f, true) therefore plays at full volume at once.
			if (toPlay)
			{
				setVolume(0.0f);
				Play();
			}
			else
			{
				if (!isPlaying())
				{
					return;
				}
			}
			fade_InOut(0.0f, 1.0f, fadeTime_, toStop_:false);
		}

		/**
		 * @brief フェードアウト
		 * @param[in] fadeTime_ フェードアウト時間。0 = 一瞬
		 * @param[in] toStop_ フェードアウト後にストップするかどうか
		 */
		public void	fadeOut(float fadeTime_, bool toStop_=false)
		{
			// A sound that is not playing is left untouched, with its fade state as it was.
			if (!isPlaying())
			{
				return;
			}
			fade_InOut(1.0f, 0.0f, fadeTime_, toStop_);
		}


		public void fade_InOut(
			float startVolume_,
			float targetVolume_,
			float fadeTime_,
			bool toStop_=false
		)
		{
			// A zero time, or a volume already at the target, finishes at once. Stop(sid) with its
			// default time of 0 ends here. A target of 0 stops even with toStop_ false, for
			// example when muting a source whose nowVolume is already 0.
			if (fadeTime_ <= 0.0f || nowVolume == targetVolume_)
			{
				setVolume(targetVolume_);

				// フェードインとみなしてToStop=false、フェードアウトとみなしてToStop=true
				if (targetVolume_ <= 0f)
				{
					Stop();
				}
				fading = false;
			}
			else
			{
				// The volume jumps to startVolume_ instead of fading from the current level:
				// fadeOut on a sound at 0.4 restarts at 1.0 and falls to 0.
				nowVolume = startVolume = startVolume_;
				targetVolume = targetVolume_;
				setVolume();
				time = 0;
				maxTime = fadeTime_;
				fading = true;
				toStop = toStop_;
			}
		}



		/**
		 * @brief 同期更新
		 */
		public bool	fadeUpdate()
		{
			// A sound that ended on its own also ends its fade, which Update reads as finished.
			if (!isPlaying())
			{
				fading = false;
				return fading;
			}
			// Each call adds a fixed 0.0333, not the frame time, so a BGM_FADE_TIME of 2 takes
			// about 60 Update calls.
			time += 0.033333333f;
			if (time >= maxTime)
			{
				nowVolume = targetVolume;
				fading = false;

				// フェードアウト終了・ストップON？
				if (targetVolume <= 0f && toStop)
				{
					Stop();
				}
			}
			else
			{
				// Linear progress, e.g. 0.25 when time is 0.5 of a maxTime of 2; it is reshaped by
				// the curve's y before the Lerp.
				float rt = Mathf.Clamp01(time / maxTime);
				rt = Mathf.Clamp01(SoundManager.instance.bezierPoints.CubicBezier2(rt).y);
				nowVolume = Mathf.Lerp(startVolume, targetVolume, rt);
			}
			setVolume();

			// True while the fade still has steps to go.
			return fading;
		}
	};



	void Awake()
	{
		instance = this;

		// Only AudioSource components on the "sources" child are considered.
		GameObject sources = UtilValsarel.FindPartByName(gameObject, "sources");
		AudioSource[] srcs = sources.GetComponents<AudioSource>();
		if (srcs != null)
		{
			List<AudioSourceEx> srcxList = new List<AudioSourceEx>();

			foreach (AudioSource src in srcs)
			{
				if (src == null)
				{
					continue;
				}
				if (src.clip == null)
				{
					continue;
				}

				// The first key whose pattern matches claims the source, so each clip maps to one
				// id. If two sources match the same id, the later one replaces the earlier in
				// sid2srcx while both stay in srcxs.
				foreach (SoundID sid in sid2fn.Keys)
				{
					string fn = sid2fn[sid];
					if (fn == null)
					{
						continue;
					}
					if (fn.StartsWith("SE_"))
					{
						continue;
					}
					if (!Regex.IsMatch(src.clip.name, fn))
					{
						continue;
					}
					AudioSourceEx srcx = new AudioSourceEx(src.clip.name, src, sid);
					srcxList.Add(srcx);
					sid2srcx[sid] = srcx;
					break;
				}
			}

			// Every BGM id gets a native-backed wrapper (ids 200 to 208), added after the loop
			// above so it replaces any map entry the loop made for that id.
			for (int i = 0;i < N_BGM;++i)
			{
				SoundID sid = (SoundID)(BGMTOP + i);
				string fn = sid2fn[sid];
				AudioSourceEx srcx = new AudioSourceEx(fn, null, sid);
				srcxList.Add(srcx);
				sid2srcx[sid] = srcx;
			}

			srcxs = srcxList.ToArray();
			nSound = srcxs.Length;
			if (nSound == 0)
			{
				return;
			}
		}
		ready = true;
	}

	void Start()
	{
		if (nSound == 0)
		{
			return;
		}
		if (nSound != sid2srcx.Count) { return; };
	}







	/******************************************************************/
	/// @name static関数
	///@{
	/******************************************************************/

	/**
	 * @brief 再生
	 * @param[in] sid サウンドID
	 */
	static public void Play(SoundID sid)
	{
		try
		{
			// Ids without an entry are ignored silently.
			if (instance != null)
			{
				instance.Play_(sid);
			}
		}
		catch (KeyNotFoundException) { }	// ない場合はスルー
	}
	void Play_(SoundID sid)
	{
		if (!ready)
		{
			return;
		}

		try
		{
			bool toSetPendingBGM = false;

			bool isBgm = isBGM(sid);
			AudioSourceEx srcx = sid2srcx[sid];

			// 同時に複数のBGMが流れることはない
			if (isBgm)
			{
				// The current BGM is not restarted by the same id. A queued change is cancelled,
				// and a fade in progress is replaced by full volume at once.
				if (playingBGM != SoundID.NONE)
				{
					if (playingBGM == sid)
					{
						pendingBGM = SoundID.NONE;
						if (srcx.fading)
						{
							// フェードアウトを取り消して再今の設定に戻す
							srcx.fadeIn(0f, true);
						}
						return;
					}
					else {
						// For a different BGM, the current one fades out over BGM_FADE_TIME with
						// the new id queued. Example: MENU01 is playing and Play(BGM_RACE_VS) is
						// called; MENU01 fades out and Update then starts RACE_VS.
						toSetPendingBGM = true;
						// 再生中のBGMを止める→止め終わったら再生する
						StopBGM_(sid);
					}
				}

			}

			// 再生中のBGMがない場合だけ今回のBGMの再生をかける
			if (!toSetPendingBGM)
			{
				if (isBgm)
				{
					playingBGM = sid;
					// Stopping first disposes any native object, so Play creates a fresh one.
					srcx.Stop();	//再生前に一度停止
				}

				// SEs and jingles go through here on every call and play again at full volume.
				srcx.fadeIn(0f, true);
			}
		}
		catch (KeyNotFoundException)
		{
			// Rethrown so the static wrapper absorbs it; Update calls Play_ directly for queued
			// ids, outside that catch.
			throw;
		}
	}



	/**
	 * @brief 停止
	 * @param[in] sid サウンドID
	 * @param[in] fadeTime フェードアウト時間[s]
	 */
	static public void Stop(SoundID sid, float fadeTime=0)
	{
		try
		{
			if (instance != null)
			{
				instance.Stop_(sid, fadeTime);
			}
		}
		catch (KeyNotFoundException) { }	// ない場合はスルー
	}

	void Stop_(SoundID sid, float fadeTime=0)
	{
		if (!ready)
		{
			return;
		}
		try
		{
			Stop_(sid2srcx[sid], fadeTime);
		}
		catch (KeyNotFoundException)
		{
			throw;
		}
	}

	void Stop_(AudioSourceEx srcx, float fadeTime=0)
	{
		// フェードアウト中の場合は中断しない。
		if (srcx.fading && srcx.targetVolume == 0.0f)
		{
			return;
		}

		// A sound already fading out is left alone, so a repeated call does not restart its fade
		// from 1.
		srcx.fadeOut(fadeTime, true);
		// If the stop finished at once (time 0, or not playing), the BGM is released now;
		// otherwise Update clears playingBGM when the fade ends.
		if (!srcx.fading && srcx.sid == playingBGM)
		{
			playingBGM = SoundID.NONE;
		}
	}


	/// <summary>
	/// BGMを停止
	/// </summary>
	static public void StopBGM()
	{
		try
		{
			if (instance != null)
			{
				instance.StopBGM_(SoundID.NONE);
			}
		}
		catch (KeyNotFoundException) { }	// ない場合はスルー
	}

	void StopBGM_(SoundID pendingBGM_)
	{
		// Nothing happens when no BGM is current. StopBGM passes NONE, which cancels any queued
		// BGM.
		if (playingBGM != SoundID.NONE)
		{
			pendingBGM = pendingBGM_;
			Stop_(playingBGM, BGM_FADE_TIME);
		}
	}


	/// <summary>
	/// 全て停止
	/// </summary>
	static public void StopAll()
	{
		try
		{
			if (instance != null)
			{
				instance.StopAll_();
			}
		}
		catch (KeyNotFoundException) { }	// ない場合はスルー
	}
	void StopAll_()
	{
		if (!ready)
		{
			return;
		}
		// Each Awake entry stops at once, except entries already fading out, which finish their
		// fade; cloned 3D sounds are not touched.
		foreach (AudioSourceEx srcx in srcxs)
		{
			Stop_(srcx, 0f);
		}
	}


	/// <summary>
	/// BGMをミュート
	/// ミュート中に再生されたBGMはフェードアウトする。
	/// </summary>
	/// <param name="mute"></param>
	static public void MuteBGM(bool mute)
	{
		try
		{
			if (instance != null)
			{
				instance.MuteBGM_(mute);
			}
		}
		catch (KeyNotFoundException) { }	// ない場合はスルー
	}
	void MuteBGM_(bool mute)
	{
		SoundID sid = playingBGM;

		if (!ready || sid == SoundID.NONE)
		{
			return;
		}
		try
		{
			AudioSourceEx srcx = sid2srcx[sid];
			// A mute during a fade, such as a BGM switch, is ignored.
			if (!srcx.isPlaying()	// BGM再生してない
			|| srcx.fading)			// フェード中
			{
				return;
			}

			if (mute)
			{
				// The BGM fades to 0 without stopping and stays in playingBGM. A Play of another
				// BGM while muted then stops this one at once and starts the new one at full
				// volume.
				srcx.fadeOut(BGM_FADE_TIME, toStop_: false);
			}
			else
			{
				srcx.fadeIn(DEFAULT_FADE_TIME, toPlay: false);
			}
		}
		catch (KeyNotFoundException)
		{
			throw;
		}
	}

	/// <summary>
	/// サウンド再生中か
	/// </summary>
	/// <param name="sid"></param>
	/// <returns></returns>
	static public bool	isPlaying(SoundID sid)
	{
		try
		{
			if (instance != null)
			{
				// False when there is no instance or no entry for the id.
				return instance.sid2srcx[sid].isPlaying();
			}
		}
		catch (KeyNotFoundException) { }	// ない場合はスルー
		return false;
	}
	/// <summary>
	/// いずれかのサウンドが再生中か。
	/// </summary>
	/// <returns></returns>
	static public bool	isPlayingAny()
	{
		if (instance != null)
		{
			return instance.isPlayingAny_();
		}
		return false;
	}
	bool isPlayingAny_()
	{
		if (!ready)
		{
			return false;
		}
		// Only Awake entries are checked, not cloned 3D sounds.
		foreach (AudioSourceEx srcx in srcxs)
		{
			if (srcx.isPlaying())
			{
				return true;
			}
		}
		return false;
	}


	static public void MuteLoopSe(bool mute, SoundID pendingSE_ = SoundID.NONE)
	{
		if (instance != null)
		{
			instance.MuteLoopSe_(mute, pendingSE_);
		}
	}
	void MuteLoopSe_(bool mute, SoundID pendingSE_)
	{
		// Update plays pendingSE in the pass where the last running loop fade ends. If no loop
		// sound is playing, no fade starts, and the id stays queued until the next call replaces
		// it.
		pendingSE = pendingSE_;
		foreach (AudioSourceEx srcx in obj3dLoopSrcxs)
		{
			if (mute)
			{
				float fadeTime = (srcx.sid == SoundID.SE_ENGINE_1P || srcx.sid == SoundID.SE_ENGINE_2P) ? ENGINE_FADE_TIME : DEFAULT_FADE_TIME;
				srcx.fadeOut(fadeTime, toStop_: false);
			}
			else
			{
				srcx.fadeIn(DEFAULT_FADE_TIME, toPlay:false);
			}
		}
	}

	/// <summary>
	/// サウンドオブジェクトを複製する
	/// </summary>
	/// <param name="sid"></param>
	/// <returns>複製したGameObject</returns>
	static public GameObject InstantiateObj(SoundID sid)
	{
		GameObject gobj = null;
		try
		{
			if (instance != null)
			{
				gobj = instance.InstantiateObj_(sid);
			}
		}
		catch (KeyNotFoundException) { }	// ない場合はスルー
		return gobj;
	}

	GameObject InstantiateObj_(SoundID sid)
	{
		if (!ready)
		{
			return null;
		}
		GameObject gobj = null;
		try
		{
			// The sid2fn string is used as the name of a template child; a missing template
			// returns null.
			GameObject go = UtilValsarel.FindPartByName(gameObject, sid2fn[sid], false);
			if (go == null)
			{
				return null;
			}
			gobj = Instantiate(go) as GameObject;
		}
		catch (KeyNotFoundException)
		{
			throw;
		}
		if (gobj != null)
		{
			// Every clone is tracked, even one with no AudioSource or clip.
			obj3ds.Add(gobj);

			AudioSource src = gobj.GetComponent<AudioSource>();
			if (src != null && src.clip != null)
			{
				src.dopplerLevel = 0;
				// Clones get SoundID.NONE, so they cannot be reached by id through Play or Stop.
				AudioSourceEx srcx = new AudioSourceEx(src.clip.name, src, SoundID.NONE);
				
				obj3dSrcxs.Add(srcx);
				obj3d2srcx.Add(gobj, srcx);

				if (Regex.IsMatch(src.clip.name, LOOP_PAT))
				{
					obj3dLoopSrcxs.Add(srcx);
				}
			}
		}
		return gobj;
	}

	static public void remove3D(GameObject obj)
	{
		if (instance != null)
		{
			// Call this instead of Destroy so the lists drop the clone's wrapper; the object is
			// destroyed even without a manager.
			instance.obj3ds.Remove(obj);
			try
			{
				AudioSourceEx srcx = instance.obj3d2srcx[obj];
				if (srcx != null)
				{
					instance.obj3dSrcxs.Remove(srcx);
					instance.obj3dLoopSrcxs.Remove(srcx);
				}
			}
			catch (KeyNotFoundException) { }
		}
		Destroy(obj);
	}
	///@}


	/******************************************************************/
	/// @name MonoBehaviour
	///@{
	/******************************************************************/
	void Update()
	{
		if (!ready)
		{
			return;
		}
		foreach (AudioSourceEx srcx in srcxs)
		{
			if (srcx.fading)
			{
				// When a BGM fade ends with toStop set, playingBGM is cleared so a queued BGM can
				// start below.
				if (!srcx.fadeUpdate())
				{
					if (isBGM(srcx.sid) && srcx.toStop)
					{
						playingBGM = SoundID.NONE;
					}
				}
			}
		}

		// BGMペンディング
		if (pendingBGM != SoundID.NONE)
		{
			// The current BGM counts as finished once its volume is 0, which covers a muted BGM as
			// well as a finished stop fade.
			if (playingBGM != SoundID.NONE)
			{
				AudioSourceEx srcx = sid2srcx[playingBGM];
				if (srcx.nowVolume == 0f)
				{
					srcx.Stop();

					playingBGM = SoundID.NONE;
				}
			}

			if (playingBGM == SoundID.NONE)
			{
				SoundID sid = pendingBGM;
				// Cleared before Play_ so the queued id runs only once.
				pendingBGM = SoundID.NONE;
				Play_(sid);
			}
		}

		// fading means some loop sound was fading at the start of this pass; fade means one still
		// is after it. True then false marks the pass where the last fade ended.
		bool fading = false;
		bool fade = false;
		foreach (AudioSourceEx srcx in obj3dLoopSrcxs)
		{
			bool fadingNow = srcx.fading;
			fading = fading || fadingNow;
			if (fadingNow)
			{
				bool fadeNow = srcx.fadeUpdate();
				fade = fade || fadeNow;
			}
		}
		if (fading && !fade && pendingSE != SoundID.NONE)
		{
			Play_(pendingSE);
			pendingSE = SoundID.NONE;
		}


		// Runs after the fades, which set their own volume at each step; this pass reaches sources
		// that are not fading.
		if (toSetBGMVolume || toSetSEVolume)
		{
			foreach (AudioSourceEx srcx in srcxs)
			{
				if (srcx != null)
				{
					if (srcx.isSrc)
					{
						if (toSetSEVolume)
						{
							srcx.setVolume();
						}
					}
					else
					{
						if (toSetBGMVolume)
						{
							srcx.setVolume();
						}
					}
				}
			}
			if (toSetSEVolume)
			{
				foreach (AudioSourceEx srcx in obj3dSrcxs)
				{
					if (srcx != null)
					{
						srcx.setVolume();
					}
				}
			}
			toSetBGMVolume = toSetSEVolume = false;
		}
	}

	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			// The BGM is stopped but kept in playingBGM, so resuming plays the same one; a native
			// entry is recreated from its file.
			if (ready && playingBGM != SoundID.NONE)
			{
				AudioSourceEx srcx = sid2srcx[playingBGM];
				if (srcx != null)
				{
					srcx.Stop();
				}
			}
		}
		else if (ready && playingBGM != SoundID.NONE)
		{
			AudioSourceEx srcx = sid2srcx[playingBGM];
			if (srcx != null)
			{
				srcx.Play();
			}
		}
	}

	void OnDestroy()
	{
		foreach (AudioSourceEx srcx in srcxs)
		{
			if (srcx != null)
			{
				srcx.Stop();
			}
		}
		// Cleared only if it still points here, so a newer manager keeps its reference.
		if (instance == this)
		{
			instance = null;
		}
	}
	///@}


	/// <summary>
	/// SE種類を取得
	/// </summary>
	/// <param name="sid_"></param>
	/// <returns></returns>
	static public SoundType	GetSoundType(SoundID sid_)
	{
		// Example: 50 gives SE, 101 gives JNG, 209 (BGM_END_) gives BGM, and 0 gives NONE.
		SoundType rt = SoundType.SE;

		int sid = (int)sid_;
		if (sid >= BGMTOP)
		{
			rt = SoundType.BGM;
		}
		else if (sid >= JNGTOP)
		{
			rt = SoundType.JNG;
		}
		else if (sid_ == SoundID.NONE)
		{
			rt = SoundType.NONE;
		}

		return rt;
	}

	/// <summary>
	/// ジングルか
	/// </summary>
	/// <param name="sid_"></param>
	/// <returns></returns>
	static public bool isJINGLE(SoundID sid_)
	{
		int sid = (int)sid_;
		// True for 100 through 199.
		return JNGTOP <= sid && sid < BGMTOP;
	}

	/// <summary>
	/// BGMか
	/// </summary>
	/// <param name="sid_"></param>
	/// <returns></returns>
	static public bool isBGM(SoundID sid_)
	{
		// Any value from 200 up counts, BGM_END_ included.
		return BGMTOP <= (int)sid_;
	}
}
