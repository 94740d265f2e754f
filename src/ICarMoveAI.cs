/*
 * Race AI contract: Setup binds an implementation to a car, ChangeState moves it through the
 * RaceAiState phases, and the getters expose its button presses, rocket start result and drift
 * timing for the car to read.
 */
using UnityEngine;
public enum RaceAiRocketStartState
{
	Normal,
	Success,
	WheelSpin,
}
public enum RaceAiState
{
	None,
	Ready,
	Straight,
	Curve,
	Goal,
}
public interface ICarMoveAI
{
	bool isOnDriftButton
	{
		get;
	}
	bool isOnAccelButton
	{
		get;
	}
	bool isOnNitroButton
	{
		get;
	}
	RaceAiRocketStartState rocketStartState
	{
		get;
	}
	bool isUltimateLottery
	{
		get;
	}
	float scheduledDriftOnDist
	{
		get;
	}
	bool forceUltimateDriftOn
	{
		get;
	}
	float scheduledDriftOffDist
	{
		get;
	}
	bool forceUltimateDriftOff
	{
		get;
	}
	void Setup(CarScript _carScript);
	void ChangeState(RaceAiState newState);
	void SetCurrentMoveScript(CarMoveComponentScript scr);
}
