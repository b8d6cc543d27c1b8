using UnityEngine;
using System;
using System.Collections;
using IQ;

namespace BriraVel {
public static class TimeManager {
	public delegate void TimeSyncDelegate(int timestamp);
	public static TimeSyncDelegate SyncEvent;

	/// <summary>
	/// -1 marks "never synced"; Loaded and the guard in StartSyncing both rely on it, so no real
	/// timestamp may be -1.
	/// </summary>
	static int _syncedTime = -1;
	static int _incrementedTime;

	static DateTime _epochTime = new DateTime(1970, 1, 1, 0, 0, 0);

	static TimeModel.ChangedDelegate _timeChangedHandler;
	
	public static bool Loaded
	{
		get { return _syncedTime != -1; }
	}

	public static void StartSyncing()
	{
		// Repeat calls return early once a sync has landed; calls made before the first sync
		// register the handler with the current connection's model, and the coroutines, which
		// always ask the current connection, start only on the first call.
		if (_syncedTime != -1)
			return;
		
		// The handler reads the model it listens to: an answer that reaches it after a reload
		// must not read the new connection's model, which has no time yet.
		TimeModel timeModel = IQLogic.GetInstance().IQF.timeModel;
		bool started = _timeChangedHandler != null;
		timeModel.ChangedEvent -= _timeChangedHandler;
		_timeChangedHandler = () =>
		{
			_syncedTime = timeModel.UnixTime;
			// The local second counter restarts at each sync, so the current time is the server
			// time plus seconds since that sync.
			_incrementedTime = 0;
			if (SyncEvent != null) SyncEvent(_syncedTime);
		};
		timeModel.ChangedEvent += _timeChangedHandler;
		if (started)
			return;
		
		Loom.Current.StartCoroutine(SyncTimeRoutine());
		Loom.Current.StartCoroutine(IncrementTime());
	}
	
	static IEnumerator SyncTimeRoutine()
	{
		while(true)
		{
			SyncTime();

			yield return new WaitForRealSeconds(29.99f);
		}
	}
	
	static IEnumerator IncrementTime()
	{
		while (true)
		{
			_incrementedTime++;

			yield return new WaitForRealSeconds(0.99f);
		}
	}
	public static void SyncTime()
	{
		IQLogic.GetInstance().IQF.GetController<IQTimeController>().Time();
	}

	/// <summary>
	/// Returns -1 plus elapsed seconds until the first sync arrives, so check Loaded first.
	/// </summary>
	public static int GetCurrentTime()
	{
		return _syncedTime + _incrementedTime;
	}

	public static DateTime GetCurrentTimeInDateTime()
	{
		return _epochTime.AddSeconds(GetCurrentTime());
	}

	public static int GetDiff(int oldTimeStamp)
	{
		return GetCurrentTime() - oldTimeStamp;
	}

	public static bool IsTimeStampInFuture(int timeStamp)
	{
		// A negative difference means the stamp lies ahead of the synced clock.
		return GetDiff(timeStamp) < 0;
	}
} 
}
