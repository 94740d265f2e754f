using System;
using System.IO;

/// <summary>
/// A race recorded for replay by the ghost AI: the launch rpm, the drift judgement of every just
/// point (trigger, timing, distance) and the path rates where nitro was used. Binary, little
/// endian, base64: u16 version(1), u16 startRpm, u8 nitro count, f32 rates, u8 corner count,
/// { u8 trigger, u8 timing, f32 distance } per corner.
/// </summary>
public class CarGhostData
{
	const ushort VERSION = 1;

	public class Corner
	{
		public RaceCarInformation.JustPosData.TriggerType triggerType;
		public RaceCarInformation.DriftTiming driftTiming;
		public float dist;
	}

	public class InternalData
	{
		public int startRpm;
		public Corner[] corners = new Corner[0];
		public float[] nitroRatings = new float[0];
	}

	public InternalData internalData = new InternalData();

	public CarGhostData()
	{
	}

	public CarGhostData(RaceCarInformation info)
	{
		internalData.startRpm = (int)info.startRpm;
		internalData.corners = new Corner[info.JustPosDataList.Count];
		for (int i = 0; i < internalData.corners.Length; ++i)
		{
			RaceCarInformation.JustPosData data = info.JustPosDataList[i];
			Corner corner = new Corner();
			corner.triggerType = data.triggerType;
			corner.driftTiming = data.driftTiming;
			corner.dist = data.distance;
			internalData.corners[i] = corner;
		}
		internalData.nitroRatings = info.nitroUseHistory.ToArray();
	}

	public string ExportBase64()
	{
		MemoryStream stream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(stream);
		writer.Write(VERSION);
		writer.Write((ushort)internalData.startRpm);
		writer.Write((byte)internalData.nitroRatings.Length);
		foreach (float rate in internalData.nitroRatings)
		{
			writer.Write(rate);
		}
		writer.Write((byte)internalData.corners.Length);
		foreach (Corner corner in internalData.corners)
		{
			writer.Write((byte)corner.triggerType);
			writer.Write((byte)corner.driftTiming);
			writer.Write(corner.dist);
		}
		writer.Flush();
		return Convert.ToBase64String(stream.ToArray());
	}

	/// 壊れたデータ(base64でない、短い、版が違う)はfalseで、中身は変えない
	public bool ImportBase64(string base64)
	{
		try
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(Convert.FromBase64String(base64)));
			if (reader.ReadUInt16() != VERSION)
			{
				return false;
			}
			InternalData data = new InternalData();
			data.startRpm = reader.ReadUInt16();
			data.nitroRatings = new float[reader.ReadByte()];
			for (int i = 0; i < data.nitroRatings.Length; ++i)
			{
				data.nitroRatings[i] = reader.ReadSingle();
			}
			data.corners = new Corner[reader.ReadByte()];
			for (int i = 0; i < data.corners.Length; ++i)
			{
				Corner corner = new Corner();
				corner.triggerType = (RaceCarInformation.JustPosData.TriggerType)reader.ReadByte();
				corner.driftTiming = (RaceCarInformation.DriftTiming)reader.ReadByte();
				corner.dist = reader.ReadSingle();
				data.corners[i] = corner;
			}
			internalData = data;
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}
}
