/*
 * Keeps a game clock fixed at Init. It takes UTC from UnbiasedTime once, records
 * Time.realtimeSinceStartup, and later adds elapsed real time, so changing the device clock after
 * Init doesn't move it. Before Init it falls back to the device clock and raw
 * realtimeSinceStartup.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class TimerMgr : Singleton<TimerMgr>
{
	private bool mInitialized = false;
	private bool mIsServerTime = false;
	private DateTime mUnbiasedStartTime;
	/// <summary>
	/// ObscuredFloat keeps the value obscured in memory.
	/// </summary>
	private ObscuredFloat mInitOffset;
	public ObscuredFloat mTimeScale = 1.0f;

	public bool IsInitialised
	{
		get { return mInitialized; }
	}

	public bool IsServerTime
	{
		get { return mIsServerTime; }
	}

	public void Init()
	{
		mUnbiasedStartTime = DateTime.SpecifyKind(Singleton<UnbiasedTime>.Instance.UtcNow(), DateTimeKind.Utc);
		mIsServerTime = Singleton<UnbiasedTime>.Instance.IsServerTime;
		mInitOffset = Time.realtimeSinceStartup;

		mInitialized = true;

		// Clears UnbiasedTime's update flag now that its time has been read.
		Singleton<UnbiasedTime>.Instance.HasTimeUpdated = false;
	}

	public float TimeSinceStartup
	{
		get
		{
			if (!mInitialized)
			{
				return Time.realtimeSinceStartup;
			}

			// Seconds elapsed since Init, not since the app started.
			return Time.realtimeSinceStartup - mInitOffset;
		}
	}

	///<summary>usage of this function does not give the current time, use GetCurrentTime() instead</summary>
	public System.DateTime GetUtcTime()
	{
		if (!mInitialized)
		{
			return DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Utc);
		}
		// Example: anchor 12:00:00 UTC taken when realtime was 30 s; at realtime 90 s this returns
		// 12:01:00.
		return mUnbiasedStartTime.AddSeconds((double)(Time.realtimeSinceStartup - mInitOffset));
	}

	public System.DateTime GetCurrentTime()
	{
		return GetUtcTime().ToLocalTime();
	}

	public void IncrementTime(float seconds)
	{
	}

	public float DeltaTime
	{
		// Frame time scaled by mTimeScale, e.g. 0.02 s at scale 2 gives 0.04 s.
		get { return Time.deltaTime * mTimeScale; }
	}
}
