using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the real-time timers. Time is wall-clock (Unix seconds), so searches and kings go on while the game is closed.
/// </summary>
public class TimeController : MonoBehaviour, ITimeController
{
    private List<TimerObject> _timers = new List<TimerObject>();
    private event Action<TimerObject> _timerEnded;

    public double GetCurrentTime()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;
    }

    /// <summary>
    /// Creates a timer of the given type that ends after <paramref name="seconds"/>; the type takes the arguments.
    /// </summary>
    public T CreateTimer<T>(double seconds, params object[] args) where T : TimerObject
    {
        var timer = (T)Activator.CreateInstance(typeof(T), args);
        timer.Begin(GetCurrentTime(), seconds);
        AddTimer(timer);
        return timer;
    }

    public List<TimerObject> GetTimers()
    {
        return _timers;
    }

    public void AddTimer(TimerObject timer)
    {
        _timers.Add(timer);
    }

    public void ClearTimers()
    {
        _timers.Clear();
    }

    /// <summary>
    /// A new subscriber (a location just opened) is handed the ended timers again, waiting ones too.
    /// </summary>
    public void SubscribeToEvent(Action<TimerObject> handler)
    {
        _timerEnded += handler;
        foreach (var timer in _timers)
        {
            timer.Resume();
        }
    }

    public void Unsubscribe(Action<TimerObject> handler)
    {
        _timerEnded -= handler;
    }

    /// <summary>
    /// Hands each ended timer that is neither done nor waiting to the subscribers; done timers leave the list.
    /// </summary>
    private void Update()
    {
        _timers.RemoveAll(timer => timer.Done);
        var now = GetCurrentTime();
        foreach (var timer in _timers.ToArray())
        {
            if (!timer.Done && !timer.IsWaiting && timer.TimeEnd <= now)
            {
                _timerEnded?.Invoke(timer);
            }
        }
    }
}
