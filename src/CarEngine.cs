using UnityEngine;

/// <summary>
/// Engine and transmission of a race car. CarScript hands it the wheel speed each frame; it keeps
/// the engine rpm and the gear, and gives the force the driven wheels put on the road.
/// In gear the engine turns with the wheels (a little above them while the throttle is open, at
/// least the launch rpm while the car is slow); in neutral it revs freely with the engine response.
/// </summary>
public class CarEngine
{
	public enum ShiftState
	{
		NONE,		// 自動変速
		NEUTRAL,
		UP,
		DOWN,
	}

	public class ShiftControlInput
	{
		public ShiftState mtShiftState;
		public float deltaTime;
		public float shiftChangeTime;	// 変速後、次の自動変速までの時間
		public float wheelOmega;		// [rad/s]
	}

	public class UpdateInput
	{
		public float accel;
		public float deltaTime;
		public float gravity;
		public float wheelWidth;
		public bool isWheelGround;
		public float wheelOmega;		// [rad/s]
		public float speedMs;
	}

	/// 性能(CarParameterから)
	public class Performance
	{
		/// トルク[Nm] torqueTableRpmStep毎、0rpmから
		public float[] torqueTable = { 120f, 180f, 230f, 260f, 280f, 290f, 285f, 260f, 220f };
		public float torqueTableRpmStep = 1000f;
		public float[] gearRatios = { 3.5f, 2.2f, 1.6f, 1.25f, 1.0f, 0.85f };
		public float finalGearRatio = 4f;
		public float idleRpm = 1000f;
		public float launchRpm = 3000f;		// 発進時のクラッチ回転数
		public float slipRpm = 300f;		// アクセル時に車輪より上回る回転数
		public float maxRpm = 8000f;		// レブリミット
		public float shiftUpRpm = 7000f;
		public float shiftDownRpm = 3000f;

		public void Setup(float[] torque, float[] gears, int gearNum, float finalGear)
		{
			if (torque != null && torque.Length > 1)
			{
				torqueTable = torque;
			}
			if (gears != null && gears.Length > 0)
			{
				int num = (gearNum > 0 && gearNum <= gears.Length) ? gearNum : gears.Length;
				gearRatios = new float[num];
				System.Array.Copy(gears, gearRatios, num);
			}
			if (finalGear > 0f)
			{
				finalGearRatio = finalGear;
			}
		}
	}

	/// 4輪のグリップの摩擦係数(タイヤ幅0.38mで)
	const float GRIP_COEFF = 1.0f;
	const float STANDARD_WHEEL_WIDTH = 0.38f;

	readonly CarScript owner;
	public Performance performance = new Performance();

	public float EngineRpm { get; private set; }
	public int ShiftPos { get; private set; }
	bool isNeutral;
	public float WheelOutForce { get; private set; }
	float shiftWait;

	public CarEngine(CarScript owner)
	{
		this.owner = owner;
		EngineRpm = performance.idleRpm;
	}

	/// [rad/s]
	public float EngineOmega
	{
		get { return EngineRpm * 2f * Mathf.PI / 60f; }
	}

	public float totalGearRatio
	{
		get { return performance.gearRatios[ShiftPos] * performance.finalGearRatio; }
	}

	// 車輪の回転に合わせたエンジン回転数
	float WheelRpm(float wheelOmega)
	{
		return wheelOmega * totalGearRatio * 60f / (2f * Mathf.PI);
	}

	public void ShiftControl(ShiftControlInput input)
	{
		isNeutral = (input.mtShiftState == ShiftState.NEUTRAL);
		if (shiftWait > 0f)
		{
			shiftWait -= input.deltaTime;
		}
		int last = performance.gearRatios.Length - 1;
		int pos = ShiftPos;
		switch (input.mtShiftState)
		{
		case ShiftState.UP:
			pos = Mathf.Min(pos + 1, last);
			break;
		case ShiftState.DOWN:
			pos = Mathf.Max(pos - 1, 0);
			break;
		case ShiftState.NONE:
			if (shiftWait <= 0f)
			{
				float rpm = WheelRpm(input.wheelOmega);
				if (rpm > performance.shiftUpRpm && pos < last)
				{
					++pos;
				}
				else if (rpm < performance.shiftDownRpm && pos > 0)
				{
					--pos;
				}
			}
			break;
		}
		if (pos != ShiftPos)
		{
			ShiftPos = pos;
			shiftWait = input.shiftChangeTime;
		}
	}

	public void Update(UpdateInput input)
	{
		float accel = Mathf.Clamp01(input.accel);
		if (isNeutral)
		{
			// 空ぶかし
			float target = performance.idleRpm + accel * (performance.maxRpm - performance.idleRpm);
			EngineRpm += (target - EngineRpm) * Mathf.Clamp01(owner.engineResponse * input.deltaTime);
			WheelOutForce = 0f;
			return;
		}

		float rpm = WheelRpm(input.wheelOmega) + performance.slipRpm * accel;
		rpm = Mathf.Max(rpm, performance.launchRpm * accel);
		EngineRpm = Mathf.Clamp(rpm, performance.idleRpm, performance.maxRpm);

		float force = 0f;
		if (input.isWheelGround && EngineRpm < performance.maxRpm)
		{
			force = GetTorque(EngineRpm) * accel * totalGearRatio / owner.wheelRadius;
			float grip = owner.mass * input.gravity * GRIP_COEFF * input.wheelWidth / STANDARD_WHEEL_WIDTH;
			force = Mathf.Min(force, grip);
		}
		WheelOutForce = force;
	}

	// トルクテーブルの線形補間
	float GetTorque(float rpm)
	{
		float[] table = performance.torqueTable;
		float pos = Mathf.Clamp(rpm / performance.torqueTableRpmStep, 0f, table.Length - 1);
		int i = Mathf.Min((int)pos, table.Length - 2);
		return Mathf.Lerp(table[i], table[i + 1], pos - i);
	}
}
