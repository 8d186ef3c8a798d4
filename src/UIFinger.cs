using UnityEngine;

/// <summary>
/// The tutorial's finger over the king's window: it points from the fish to the king.
/// </summary>
public class UIFinger : Finger
{
    public static new UIFinger Instance { get; private set; }

    public Vector3 FishPosition;
    public Vector3 KingPosition;

    private void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }

    public void ShowFish()
    {
        Set(FishPosition, KingPosition);
    }

    /// <summary>
    /// Hides the finger; with fade it shrinks away first.
    /// </summary>
    public void Kill(bool fade)
    {
        if (!fade)
        {
            Kill();
            return;
        }
        LeanTween.cancel(gameObject);
        LeanTween.scale(gameObject, Constants.VectorZero, 0.3f).setOnComplete(() =>
        {
            Kill();
            transform.localScale = Constants.VectorOne;
        });
    }
}
