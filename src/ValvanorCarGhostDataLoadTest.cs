/*
 * Round-trip check for ghost data. Start builds a RaceCarInformation with twelve drift points,
 * three nitro entries and a start RPM, then exports it as Base64. It then compares the internal
 * data field by field with a CarGhostData imported from a fixed Base64 literal. Each mismatch just
 * returns early, so no result is reported either way.
 */
using UnityEngine;

public class ValvanorCarGhostDataLoadTest : MonoBehaviour {
	// Use this for initialization
	void Start () {
		RaceCarInformation info = new RaceCarInformation();
		RaceCarInformation.JustPosData.TriggerType[] justTypePool = { RaceCarInformation.JustPosData.TriggerType.DriftOn
			, RaceCarInformation.JustPosData.TriggerType.DriftOff};

		for (int i = 0; i < 12; i++) {
			// For i = 3 the point gets first argument 0.15, trigger DriftOff (odd index), distance
			// 15 and passedTime 33. Even indices get DriftOn.
			RaceCarInformation.JustPosData data = new RaceCarInformation.JustPosData(0.05f * i, justTypePool[i%2]);
			data.dirtyFlag		= true;
			data.distance		= i * 5.0f;
			data.driftTiming	= RaceCarInformation.DriftTiming.Early;
			data.passedTime		= 11.0f* i;
			data.playerRating	= 0.05f * i;
			info.JustPosDataList.Add(data);
		}
		info.nitroUseHistory = new System.Collections.Generic.List<float>();
		info.nitroUseHistory.Add( 0.2f );
		info.nitroUseHistory.Add( 0.3f );
		info.nitroUseHistory.Add( 0.4f );

		info.startRpm = 1200.0f;

		CarGhostData src = new CarGhostData(info);
		string base64json = src.ExportBase64();

		CarGhostData dst = new CarGhostData();
		dst.ImportBase64("AQCwBAPNzEw+mpmZPs3MzD4MAAEAAAAAAQEAACBBAAEAAKBBAQEAAPBBAAEAACBCAQEAAEhCAAEAAHBCAQEAAIxCAAEAAKBCAQEAALRCAAEAAMhCAQEAANxC");
		if (src.internalData.startRpm != dst.internalData.startRpm) {
			return;
		}
		// Corners are compared only by triggerType, driftTiming and dist. The other fields set
		// above are not checked.
		if (src.internalData.corners.Length != dst.internalData.corners.Length) {
			return;
		}
		for (int i = 0; i < src.internalData.corners.Length; i++) {
			if (src.internalData.corners[i].triggerType != dst.internalData.corners[i].triggerType) {
				return;
			}
			if (src.internalData.corners[i].driftTiming != dst.internalData.corners[i].driftTiming) {
				return;
			}
			if (src.internalData.corners[i].dist != dst.internalData.corners[i].dist) {
				return;
			}
		}
		if (src.internalData.nitroRatings.Length != dst.internalData.nitroRatings.Length) {
			return;
		}
		for (int i = 0; i < src.internalData.nitroRatings.Length; i++) {
			if (src.internalData.nitroRatings[i] != dst.internalData.nitroRatings[i]) {
				return;
			}
		}
}

	// Update is called once per frame
	void Update () {
	}
}
