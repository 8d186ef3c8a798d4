/*
 * Opens the popup and puts a message on it in both languages, and LocalText picks the one shown.
 * The static Instance points to the component whose Awake ran last.
 */
using UnityEngine;

/// <summary>
/// A message window over the game: not enough coins, not enough fish.
/// </summary>
public class PopupController : MonoBehaviour
{
    /// <summary>
    /// Set only in Awake, so callers that run before any Awake find it null.
    /// </summary>
    public static PopupController Instance { get; private set; }

    public GameObject Popup;
    public LocalText Message;

    private void Awake()
    {
        Instance = this;
    }

    public void ShowNotEnoughCoins(int missing)
    {
        Show($"Not enough coins: {missing} more needed", $"Не хватает монет: нужно ещё {missing}");
    }

    public void ShowNotEnoughFish()
    {
        Show("Not enough fish", "Не хватает рыбы");
    }

    private void Show(string english, string russian)
    {
        Popup.SetActive(true);
        Message.TextEnglish = english;
        Message.TextRussian = russian;
    }
}
