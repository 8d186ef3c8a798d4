using System;

/// <summary>
/// A minigame that cuts a search short: the callback gets the reward in minutes.
/// </summary>
public interface IMinigame
{
    void Show(int reward, Action<int> callback);
}
