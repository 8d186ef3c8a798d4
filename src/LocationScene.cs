using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Composes the open location's view: the room's sprites, the search panel and its countdown,
/// the navigation, the progress and the king's window.
/// </summary>
public class LocationScene : MonoBehaviour
{
    public enum LocationState
    {
        Idle,
        WaitingToStart,
        InProgress,
        WaitingToTake
    }

    //seconds the shown countdown takes to run to a new end
    private const float TimerAnimationTime = 3f;

    public GameObject Room;
    public SpriteRenderer Background;
    public SpriteRenderer Table;
    public SpriteRenderer TableShadow;
    public SpriteRenderer[] ChairShadows;
    public GameObject StartButton;
    public GameObject SearchPanel;
    public Text TimerText;
    public MinigameCard[] MinigameCards;
    public GameObject TakeButton;
    public GameObject Navigation;
    public GameObject LocationProgress;
    public Text ProgressText;
    public GameObject KingWindow;
    public GameObject MinigameInfoPanel;
    public LocalText MinigameName;
    public LocalText MinigameDescription;
    public Image MinigameImage;

    private LocationController _controller;
    private LocationState _state;
    private bool _minigamesAllowed = true;
    private bool _timerAnimating;
    private double _shownEnd;

    public void Initialize(Location location)
    {
        _controller = GetComponent<LocationController>();
        for (int i = 0; i < MinigameCards.Length && i < location.Minigames.Length; i++)
        {
            MinigameCards[i].Initialize(location.Minigames[i]);
        }
        SetState(LocationState.Idle);
    }

    /// <summary>
    /// Sets the room's background, table, chairs and their shadows from the current location and furniture set.
    /// </summary>
    public void SetSprites()
    {
        var loader = ServiceLocator.Instance.ResourceLoader;
        loader.GetLocation(ServiceLocator.Instance.LocationLoader.GetLocationId());
        Background.sprite = loader.GetBackgroundSprite();
        Table.sprite = loader.GetTableAnimation().Frames[0];
        TableShadow.sprite = loader.GetTableShadowSprite();
        foreach (var chair in _controller.Chairs)
        {
            chair.GetComponent<SpriteRenderer>().sprite = loader.GetChairSprite();
        }
        foreach (var shadow in ChairShadows)
        {
            shadow.sprite = loader.GetChairShadowSprite();
        }
    }

    /// <summary>
    /// Shows the start button, the search panel or the take-reward button, as the state asks.
    /// </summary>
    public void SetState(LocationState state)
    {
        _state = state;
        StartButton.SetActive(state == LocationState.WaitingToStart);
        SearchPanel.SetActive(state == LocationState.InProgress);
        TakeButton.SetActive(state == LocationState.WaitingToTake);
        if (state == LocationState.InProgress)
        {
            AllowMinigames(_minigamesAllowed);
        }
    }

    /// <summary>
    /// Navigation children: 0 map, 1 king, 2 collection, 3 shop.
    /// </summary>
    public void SetNavigationButtonsActive(bool map, bool collection, bool shop, bool king)
    {
        var buttons = Navigation.transform;
        buttons.GetChild(0).gameObject.SetActive(map);
        buttons.GetChild(1).gameObject.SetActive(king);
        buttons.GetChild(2).gameObject.SetActive(collection);
        buttons.GetChild(3).gameObject.SetActive(shop);
    }

    public void AccentNavigation(int index, bool accent)
    {
        Navigation.transform.GetChild(index).GetChild(0).gameObject.SetActive(accent);
    }

    public void UpdateProgress(int found, int total)
    {
        ProgressText.text = string.Format("{0}/{1}", found, total);
    }

    /// <summary>
    /// In the tutorial the minigames wait until it allows them.
    /// </summary>
    public void HideForTutorial(bool hide)
    {
        AllowMinigames(!hide);
    }

    public void AllowMinigames(bool allow)
    {
        _minigamesAllowed = allow;
        foreach (var card in MinigameCards)
        {
            if (allow)
                card.Show();
            else
                card.Hide();
        }
    }

    /// <summary>
    /// Hides the location while a minigame or a video runs; with an info, that minigame's info panel shows.
    /// </summary>
    public void HideForMiniGame(bool hide, MinigameInfo info)
    {
        Room.SetActive(!hide);
        Navigation.SetActive(!hide);
        MinigameInfoPanel.SetActive(hide && info != null);
        if (info != null)
        {
            MinigameName.TextEnglish = info.NameEnglish;
            MinigameName.TextRussian = info.NameRussian;
            MinigameDescription.TextEnglish = info.DescriptionEnglish;
            MinigameDescription.TextRussian = info.DescriptionRussian;
            MinigameImage.sprite = info.MinigameImage;
        }
    }

    public void SwitchToKing(bool king)
    {
        KingWindow.SetActive(king);
        Room.SetActive(!king);
    }

    /// <summary>
    /// Plays the table's animation once.
    /// </summary>
    public void SpinGlobe()
    {
        var frames = ServiceLocator.Instance.ResourceLoader.GetTableAnimation().Frames;
        LeanTween.cancel(Table.gameObject);
        LeanTween.value(Table.gameObject, v => Table.sprite = frames[Math.Min(frames.Length - 1, (int)(v * frames.Length))], 0f, 1f, 1f)
            .setOnComplete(() => Table.sprite = frames[0]);
    }

    /// <summary>
    /// The shown end of the search runs from one time to the other.
    /// </summary>
    public void AnimateTimer(double fromEnd, double toEnd)
    {
        _timerAnimating = true;
        _shownEnd = fromEnd;
        LeanTween.value(TimerText.gameObject, v => _shownEnd = fromEnd + (toEnd - fromEnd) * v, 0f, 1f, TimerAnimationTime)
            .setOnComplete(() => _timerAnimating = false);
    }

    public void ResetTimer()
    {
        LeanTween.cancel(TimerText.gameObject);
        _timerAnimating = false;
        TimerText.text = "00:00";
    }

    public bool IsTimerInProgress()
    {
        return _timerAnimating;
    }

    /// <summary>
    /// Takes the milk paid for finishing the search from the profile.
    /// </summary>
    public void AnimateSkipping(int milk)
    {
        ServiceLocator.Instance.Profile.SpendPremium(milk);
    }

    //countdown of the search
    private void Update()
    {
        var timer = _controller?.GetWorkTimer();
        if (_state != LocationState.InProgress || timer == null)
            return;
        double end = _timerAnimating ? _shownEnd : timer.TimeEnd;
        int left = Math.Max(0, (int)(end - ServiceLocator.Instance.TimeController.GetCurrentTime()));
        TimerText.text = string.Format("{0:00}:{1:00}", left / 60, left % 60);
    }
}
