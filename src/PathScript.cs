/*
 * Holds a race path's serializable data: control points with left and right half-widths, and
 * events placed at a spline rate from 0 to 1. PathScript turns that data into a spline that
 * callers sample by rate and side offset, where -1 and 1 reach the left and right edges. The
 * spline is rebuilt from the point positions on Awake, OnEnable and Deserialize. Each PathScript
 * registers itself in a static dictionary keyed by the lower-cased path name, so GetPath can find
 * it. In the editor, gizmos draw the centre line coloured by curve events, plus drift and handle
 * zones read from the rate-sorted event list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class PathDataScript
{
	public string name = string.Empty;

	public List<Point> pointList = new List<Point>();					// コントロールポイントリスト

	public List<EventsPoint> eventsPointList = new List<EventsPoint>();	// イベントポイントリスト
	/// <summary>
	/// Once set, the getter returns this as is, so changes to eventsPointList after the first read
	/// do not show up in the sorted list.
	/// </summary>
	private List<EventsPoint> sortedEventsPointList_;					// rateでソートしたイベントポイント

	public List<EventsPoint> sortedEventsPointList {					// rateでソートしたイベントポイント
		get {
			if (sortedEventsPointList_ != null){
				return sortedEventsPointList_;
			}
			// Without a source list nothing is cached, so a later read tries again.
			if (eventsPointList == null){
				return null;
			}

			// ソートしたイベント配列作成
			List<EventsPoint> sortedEventsPointList = new List<EventsPoint>(eventsPointList);
			// The sort works on a copy, ordered by rate ascending; eventsPointList itself keeps
			// its order.
			sortedEventsPointList.Sort(new EventsPointRateComparer());

			foreach (EventsPoint eventsPoint in sortedEventsPointList) {
				// Pairing is only tried where one point holds two or more events.
				if (eventsPoint.events.Count > 1) {
					foreach (Event evt in eventsPoint.events) {
						// The scan of a point's events stops at the first event that already has a
						// partner. For [ChangeCamera, OnJust], the first pass links both, and the
						// second pass stops here.
						if (evt.partner != null) {
							break;
						}
						// パートナーがいない場合は検索してパートナー化する(現在チェンジカメラとオンジャストのみ)
						EventID partnerID = EventID.None;
						if (evt.id == EventID.ChangeCamera) {
							partnerID = EventID.OnJust;
						}
						else if (evt.id == EventID.OnJust) {
							partnerID = EventID.ChangeCamera;
						}
						else{
							// Any other id also ends the scan for this point. For [Nitro,
							// ChangeCamera, OnJust], nothing is paired.
							break;
						}
						// Links both ways with the first event of the opposite id; if there is
						// none, partner stays null.
						foreach (Event evt1 in eventsPoint.events) {
							if (evt1.id == partnerID) {
								evt.partner = evt1;
								evt1.partner = evt;
								break;
							}
						}
					}
				}
			}
			// Caching the result means the sort and pairing run only once per data object.
			sortedEventsPointList_ = sortedEventsPointList;
			return sortedEventsPointList;
		}
	}

	// イベント
	public enum EventID
	{
		None,
		ChangeCamera	= 10,
		StartLeftCurve	= 20,
		StartRightCurve = 30,
		EndCurveMode	= 40,

		OnJust			= 50,
		OffJust			= 90,

		Nitro			= 200,
		
		SlowMotionIn	= 300,
		SlowMotionOut	= 310,

		TutorialMessage			= 500,
		TutorialBeginPlayerAI	= 510,
		TutorialEndPlayerAI		= 520,

		HandleHoldBegin		= 600,
		HandleHoldEnd		= 610,
		HandleReleaseBegin	= 620,
		HandleReleaseEnd	= 630,

		Start				= 1010,
		Goal				= 1000,
	};

	[System.Serializable]
	public class Event
	{
		public enum Direction
		{
			Left = 0,
			Right,
		};

		public EventID id;
		/// <summary>
		/// Set by sortedEventsPointList, in both directions, between a ChangeCamera event and an
		/// OnJust event at the same point.
		/// </summary>
		public Event partner;

		// チェンジカメラ
		public bool		productionCamera = false;
		public string	cameraName;

		// チュートリアル
		public int tutorialMessageNo = 0;
		public bool tutorialDisplayFinger = false;
		public enum ToturialMessageTrigger {
			None,
			Down,
			Release,
		}
		/// <summary>
		/// Stores a ToturialMessageTrigger value as a byte.
		/// </summary>
		public byte tutorialMessageTrigger = (byte)ToturialMessageTrigger.None;

		// オンジャスト
		public float driftMaxOptimumAngle = 30f;
		public float outsideBrakeMax = 0.5f;
		public float underSteerCoeff = 0.5f;
		/// <summary>
		/// DrawDriftArea uses goodLength and excellentLength as half-lengths of the boxes drawn
		/// around the event point, measured along the path direction.
		/// </summary>
		public float goodLength = 5f;
		public float excellentLength = 2f;

		// スロー
		public float slowMotionInitialSpeed = 30f;		// 初速　(スローの力の稼働開始)
		public float slowMotionThrottleRate = 0.975f;	// 時速減少割合				(スローの力の減少具合)
		public float slowMotionInEdge = 1.0f;			// 力進入境界	(時速がほげほげ以下の時にスロー有効)
		public float slowMotionOutEdge = 0.15f;			// 力離脱境界			(やっぱスロー解除)
		public float tutorialMessageTime = 1f;			// メッセージ表示時間
		public float tutorialMessageSlowRatio = Mathf.Epsilon;	// メッセージ表示時間当たりの時間進行割合
		public string tutorialMessageEnableAllowName = string.Empty;

		// 何も設定しないコンストラクタ
		public Event(){

		}
		
		// イベントIDがセットされているコンストラクタ
		public Event(EventID id){
			this.id = id;
		}
	}

	/// <summary>
	/// Control point whose position is kept as three floats and exposed as a Vector3 through
	/// GetPosition and SetPosition.
	/// </summary>
	[System.Serializable]
	public class Point
	{
		// アクセス高速化のためpublic、でも書き換えちゃダメよ
		public float positionX, positionY, positionZ;

		public float widthRight = 3f;		// 右幅半分
		public float widthLeft = 3f;		// 左幅半分

		// 何も設定しない普通のコンストラクタ
		public Point(){

		}

		// 座標だけを設定するコンストラクタ
		public Point(Vector3 pos){
			SetPosition(pos);
		}

		public void SetPosition(Vector3 value)
		{
			positionX = value.x;
			positionY = value.y;
			positionZ = value.z;
		}

		public Vector3 GetPosition()
		{
			return new Vector3(positionX, positionY, positionZ);
		}

		/// <summary>
		/// A negative side means left; zero and positive values both pick the right half-width.
		/// </summary>
		public float getWidth(float side)
		{
			if (side < 0){
				return widthLeft;
			}
			return widthRight;
		}
	}

	[System.Serializable]
	public class EventsPoint
	{
		public float rate;			// スプライン座標

		public List<Event> events = new List<Event>();

		public EventsPoint()
		{
		}

		public EventsPoint(float ratio)
		{
			rate = ratio;
		}

		/// <summary>
		/// Returns the first event with this id, or null when none matches or events is null.
		/// </summary>
		public Event FindEvent(EventID id)
		{
			if (events != null) {
				foreach (Event evt in events) {
					if (id == evt.id) {
						return evt;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null rather than an empty array when nothing matches.
		/// </summary>
		public Event[] FindEvents(EventID id)
		{
			List<Event> list = new List<Event>();
			if (events != null) {
				foreach (Event evt in events) {
					if (id == evt.id) {
						list.Add(evt);
					}
				}
			}
			if (list.Count == 0) {
				return null;
			}
			return list.ToArray();
		}
	}

	/// ソート用比較クラス
	public class EventsPointRateComparer : IComparer<EventsPoint>
	{
		/// <summary>
		/// Nulls sort first. For non-null points it returns -1 when x.rate is smaller and 1
		/// otherwise, so rates 0.3 and 0.3 also give 1.
		/// </summary>
		public int Compare(EventsPoint x, EventsPoint y) {
			if ((x == null) && (y == null)) {
				return 0;
			}
			else if (x == null) {
				return -1;
			}
			else if (y == null) {
				return 1;
			}
			else if (x.rate - y.rate < 0) {
				return -1;
			}
			return 1;
		}
	}
}

/// <summary>
/// パス
/// </summary>
public class PathScript : MonoBehaviour, IMonoBehaviorJsonSerializable
{
	public PathDataScript pathSource = new PathDataScript();

	public MSplineScript centerSpline = new MSplineScript();

	public Color pathColor		= Color.green;
	public Color leftCurveColor	= Color.red;
	public Color rightCurveColor = Color.blue;

	public string	initialName = string.Empty;

	public PathScript()
	{
	}

	/// <summary>
	/// Static registry shared by all PathScript instances, keyed by lower-cased path name;
	/// RegistPath replaces any existing entry with the same name.
	/// </summary>
	public static Dictionary<string, PathScript> paths = new Dictionary<string, PathScript>();

	public static PathScript GetPath(string name)
	{
		// Lookup ignores case because keys are stored lower-cased; a missing key throws inside the
		// try and ends as null.
		string lName = name.ToLower();

		try{
			return paths[lName];
		}
		catch (Exception){
		}
		return null;
	}

	// 指定区間に存在するイベントのイベントポイントをすべて取得する
	public PathDataScript.EventsPoint[] FindPointSubsRateBetween(float start, float end)
	{
		if (centerSpline == null) {
			return null;
		}
		// Both bounds must lie in 0..1 and start must be below end, otherwise the result is null;
		// the filter below includes both ends.
		if ((start < 0 || 1 < start) || (end < 0 || 1 < end) || (start >= end)) {
			return null;
		}
		List<PathDataScript.EventsPoint> list = new List<PathDataScript.EventsPoint>();
		foreach (PathDataScript.EventsPoint evtPt in pathSource.eventsPointList) {
			if (evtPt.rate >= start && evtPt.rate <= end) {
				list.Add(evtPt);
			}
		}
		return list.ToArray();
	}

	// 現在地から指定の距離だけ進めた際の現在地のレートを求める
	public float IteratePathPosisionRatio(float nowRate, float sideOffset, float length)
	{
		// The first guess treats rate as proportional to arc length. For example, length 10 on a
		// spline of length 500 gives a step of 0.02.
		float diffRate = length / centerSpline.Length;

		Vector3 nowPos = GetPoint(nowRate, sideOffset);
		// Up to ten rounds measure the straight distance the current step covers at this side
		// offset, then rescale the step toward the wanted length.
		for (int i = 0;i < 10;i++){
			// 微妙に意味のあるようなないような誤差調整を行ってます
			Vector3 nextPos = GetPoint(nowRate + diffRate, sideOffset);
			Vector3 sub = nextPos - nowPos;
			// A zero distance skips the adjustment and leaves the loop with the current step.
			if (sub.magnitude != 0){
				float distRatio = length / sub.magnitude;

				// 調整していく
				const float ADJUSTMENT = 0.05f;

				// The loop stops once the step is within 5 percent of the wanted length. Otherwise
				// it moves 75 percent of the way: distRatio 1.2 scales the step by 1.15.
				if (Mathf.Abs(distRatio - 1) > ADJUSTMENT){
					diffRate *= ((distRatio - 1) * 0.75f + 1);
					continue;
				}
			}
			// 範囲内に入ったからはね
			break;
		}
		// 結果を適用だぜいやっほーい
		float resultRate = nowRate + diffRate;

		// 変な値は入ってきてると思うので
		resultRate = Mathf.Min(1, resultRate);

		// The result was capped at 1 above, so the end of the path is never passed; it is not
		// floored.
		return resultRate;
	}

	// スプラインを作りなまーす
	public void MakeSpline()
	{
		int count = pathSource.pointList.Count;
		// At least two control points are needed; with fewer, the spline is left as it was.
		if (count < 2){
			return;
		}
		int index = 0;
		Vector3[] poses = new Vector3[pathSource.pointList.Count];
		foreach (PathDataScript.Point pt in pathSource.pointList) {
			poses[index++] = pt.GetPosition();
		}
		// Make only receives positions; widths are read later from pointList by section index.
		centerSpline.Make(poses);
	}

	// パスポイント取得
	public Vector3 GetPoint(int section, float sectionRate, float sideOffsetRate)
	{
		Vector3 pt;
		if (sideOffsetRate == 0){
			// ゑゑ 真ん中ノーマルだぃ
			pt = centerSpline.GetPoint(section, sectionRate);
		}
		else {
			Vector3 dir = centerSpline.GetSlope(section, sectionRate).normalized;
			// For a path heading along +z, Cross(up, dir) is +x. A negative sideOffsetRate then
			// moves toward -x by the left half-width, and a positive one toward +x by the right
			// half-width.
			Vector3 leftVector = Vector3.Cross(Vector3.up, dir);
			float sideOffset = GetWidth(section, sectionRate, sideOffsetRate) * sideOffsetRate;
			pt = leftVector * sideOffset + centerSpline.GetPoint(section, sectionRate);
		}
		
		// Height is forced to 0.1 for every returned point, whatever the control point heights
		// are.
		pt.y = 0.100f;
		
		return pt;
	}

	// パスポイント取得
	public Vector3 GetPoint(float rate, float sideOffsetRate)
	{
		int section;
		float sectionRate;
		// Converts an overall rate into a section index and a rate within that section, then
		// delegates.
		centerSpline.GetAllRateToSectionRate(rate, out section, out sectionRate);
		return GetPoint(section, sectionRate, sideOffsetRate);
	}

	// 幅取得
	public float GetWidth(int section, float rate, float side)
	{
		// Starts from the half-width at the section's first point and blends linearly toward the
		// next point's; widths 3 and 5 at rate 0.5 give 4.
		float width = pathSource.pointList[section].getWidth(side);

		// When section is the last index of centerSpline.posTbl there is no following point, so
		// the width is used without blending.
		if (section < centerSpline.posTbl.Length - 1)
		{
			width = Mathf.Lerp(width, pathSource.pointList[section + 1].getWidth(side), rate);
		}
		return width;
	}

	// 幅取得
	public float GetWidth(float rate, float side)
	{
		int section;
		float sectionRate;
		centerSpline.GetAllRateToSectionRate(rate, out section, out sectionRate);
		return GetWidth(section, sectionRate, side);
	}

    // 方向ベクトルゲット
    public Vector3 GetSlope(float rate)
    {
		return centerSpline.GetSlope(rate);
    }

	public float GetLength()
	{
		return centerSpline.Length;
	}

	/// <summary>
	/// スタートからゴールまでの距離を取得する
	/// </summary>
	public float GetLengthOfStartToGoal()
	{
		// The defaults span the whole path. If several points carry Start or Goal, the last one in
		// list order wins.
		float start = 0;
		float goal = 1;
		foreach (PathDataScript.EventsPoint evtPt in pathSource.eventsPointList) {
			if (evtPt.FindEvent(PathDataScript.EventID.Start) != null) {
				start = evtPt.rate;
			}
			if (evtPt.FindEvent(PathDataScript.EventID.Goal) != null) {
				goal = evtPt.rate;
			}
		}
		// For example, Start at 0.1 and Goal at 0.9 on a spline of length 1000 give 800.
		return (goal - start) * centerSpline.Length;
    }

	void Awake(){
		MakeSpline();
	}

	void OnEnable(){
		// Registration runs on every enable, replacing any path already registered under the same
		// name.
		MakeSpline();
		RegistPath();
	}

	public string Serialize()
	{
		string json = JsonHelper.Serialize(pathSource, false);
		return json;
	}

	public void Deserialize(string json)
	{
		initialName = "Dummy";
		// Replaces the whole data object, so the old object's sorted event cache is dropped with
		// it.
		pathSource = JsonHelper.Deserialize<PathDataScript>(json);
		MakeSpline();
		RegistPath();
	}

	private void RegistPath() {
		string pathName = pathSource.name.ToLower();
		
		MakeSpline();
		// Removing the old entry before adding keeps the latest PathScript for a name; any
		// exception from Add is swallowed.
		if (paths.ContainsKey(pathName)) {
			paths.Remove(pathName);
		}
		try {
			paths.Add(pathSource.name.ToLower(), this);
		}
		catch (Exception) {}
	}
		
	void OnDrawGizmos(){
		if (!this.enabled){
			return;
		}
		// Nothing is drawn until the spline has been built.
		if (!centerSpline.isMaked){
			return;
		}
		DrawPathGizmos();
	}

	protected void DrawPathGizmos()
	{
		Stack<Color> colorStack = new Stack<Color>();

		Gizmos.color = pathColor;

		// Two base entries let one unmatched EndCurveMode and the final pop at the end both still
		// find a colour.
		colorStack.Push(pathColor);
		colorStack.Push(pathColor);
		
		// カーブ開始地点記録
		float startPointMarker = 0;
		// ハンドル切り開始地点記録
		float changePathMarker = 0;
		
		foreach (PathDataScript.EventsPoint eventsPoint in pathSource.sortedEventsPointList) {

			if (eventsPoint.events.Count == 0) {
				continue;
			}
			
			// Only the first event of each point decides what is drawn; other events at the same
			// rate are ignored.
			PathDataScript.Event evt = eventsPoint.events[0];

			switch (evt.id) {

				case PathDataScript.EventID.StartLeftCurve:
					// The stretch up to the curve start is drawn in the colour currently on top;
					// the curve colour is then pushed for the stretch that follows.
					this.DrawCenterLine(startPointMarker, eventsPoint.rate, colorStack.Peek());
					colorStack.Push(this.leftCurveColor);
					startPointMarker = eventsPoint.rate;
					break; 
	
				case PathDataScript.EventID.StartRightCurve:
					this.DrawCenterLine(startPointMarker, eventsPoint.rate, colorStack.Peek());
					colorStack.Push(this.rightCurveColor);
					startPointMarker = eventsPoint.rate;
					break;
	
				case PathDataScript.EventID.EndCurveMode:
					// The curve stretch is drawn in the popped curve colour, after which the
					// colour below it becomes current again.
					this.DrawCenterLine(startPointMarker, eventsPoint.rate, colorStack.Pop());
					startPointMarker = eventsPoint.rate;
					break;
					
				case PathDataScript.EventID.OnJust:
					DrawDriftArea(eventsPoint.rate, evt.goodLength, Color.cyan);
					DrawDriftArea(eventsPoint.rate, evt.excellentLength, Color.yellow);
					break;
					
				case PathDataScript.EventID.OffJust:
					DrawDriftArea(eventsPoint.rate, evt.goodLength, Color.cyan);
					DrawDriftArea(eventsPoint.rate, evt.excellentLength, Color.yellow);
					break;

				case PathDataScript.EventID.HandleHoldBegin:
					// HandleHoldBegin and HandleReleaseBegin share this marker, and each End event
					// draws stripes from it.
					changePathMarker = eventsPoint.rate;
					break;
				
				case PathDataScript.EventID.HandleHoldEnd:
					DrawMessageArea(changePathMarker, eventsPoint.rate, Color.magenta);
					break;
					
				case PathDataScript.EventID.HandleReleaseBegin:
					changePathMarker = eventsPoint.rate;
					break;

				case PathDataScript.EventID.HandleReleaseEnd:
					DrawMessageArea(changePathMarker, eventsPoint.rate, Color.grey);
					break;
			}
		}
		// Closes the drawing from the last curve marker to the end of the path.
		this.DrawCenterLine(startPointMarker, 1f, colorStack.Pop());
	}

	// 中央線を表示する
	private void DrawCenterLine(float start, float end, Color color)
	{
		Gizmos.color = color;

		float lengthPart = 5;			// プレビュー上で描画する際の線の 1 区切り長 
		// Counts 5-unit segments in the range; a spline of length 1000 from 0.2 to 0.3 gives 20.
		int drawPartCount = Mathf.RoundToInt(centerSpline.Length * (end - start) / lengthPart);

		float lastDrawRate = start;

		// Centre points come straight from the spline and keep its height, while edge points from
		// GetPoint sit at y 0.1.
		Vector3 p1c = centerSpline.GetPoint(start);
		Vector3 p1l = GetPoint(start, -1f);
		Vector3 p1r = GetPoint(start, 1f);

		for (int i = 1; i <= drawPartCount; ++i) {

			var t = start + ((end - start) / drawPartCount) * i;
            var p2c = centerSpline.GetPoint(t);
            var p2l = GetPoint(t, -1f);
            var p2r = GetPoint(t, 1f);
            
			Gizmos.DrawLine(p1c, p2c);

			// Edges are drawn in gray, then the section colour is restored for the next centre
			// segment.
			Color befor = Gizmos.color;
            Gizmos.color = Color.gray;
            Gizmos.DrawLine(p1l, p2l);
            Gizmos.DrawLine(p1r, p2r);
            Gizmos.color = befor;

			p1c = p2c;
			p1l = p2l;
			p1r = p2r;
			
			// Draws a cross tie from the centre to each edge at every sample; GetPoint with offset
			// 0 is also flattened to y 0.1.
			Vector3 p = GetPoint(t, 0f);
			Vector3 pl = GetPoint(t, -1f);
			Vector3 pr = GetPoint(t, 1f);
			Gizmos.DrawLine(p, pl);
			Gizmos.DrawLine(p, pr);
		}
		// Draws the remaining piece up to end; when drawPartCount rounds to 0, this is the only
		// centre line drawn.
		var last = centerSpline.GetPoint(end);
		Gizmos.DrawLine(p1c, last);
	}

	// ジャススタートイベントのエリアを表示する
	private void DrawDriftArea(float justPosRate, float length, Color col)
	{
		Vector3 start_l = GetPoint(justPosRate, -1f);
		Vector3 start_r = GetPoint(justPosRate, 1f);
		// The box runs length units before and after the event along the path direction, between
		// the two edges; goodLength 5 gives a box 10 units long.
		Vector3 start_add = GetSlope(justPosRate).normalized * length;
		Gizmos.color = col;
		Gizmos.DrawLine(start_l - start_add, start_r - start_add);
		Gizmos.DrawLine(start_l + start_add, start_r + start_add);
		Gizmos.DrawLine(start_l - start_add, start_l + start_add);
		Gizmos.DrawLine(start_r - start_add, start_r + start_add);
	}

	// チュートリアルメッセージのエリアを表示する
	private void DrawMessageArea(float start, float end, Color color)
	{
		var lengthPart = 0.5f;		// プレビュー上で描画する際の線を描く間隔 
		// Draws stripes across the path every 0.5 units between the two rates, starting one step
		// after start.
		int drawPartCount = Mathf.RoundToInt(centerSpline.Length * (end - start) / lengthPart);
		
		for (var i = 1; i <= drawPartCount; ++i) {
			var t = start + ((end - start) / drawPartCount) * i;
            var pl = GetPoint(t, -1f);
            var pr = GetPoint(t, 1f);
			Gizmos.color = color;
            Gizmos.DrawLine(pl, pr);
		}
	}
	
	void Reset (){
		// なんもしない
	}
}
