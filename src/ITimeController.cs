using System;
using System.Collections.Generic;

/// <summary>
/// Keeps the real-time timers and tells its subscribers when one ends.
/// </summary>
public interface ITimeController
{
    double GetCurrentTime();
    T CreateTimer<T>(double seconds, params object[] args) where T : TimerObject;
    List<TimerObject> GetTimers();
    void AddTimer(TimerObject timer);
    void ClearTimers();
    void SubscribeToEvent(Action<TimerObject> handler);
    void Unsubscribe(Action<TimerObject> handler);
}
