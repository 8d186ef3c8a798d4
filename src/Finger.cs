using UnityEngine;

/// <summary>
/// The tutorial's pointing finger: it moves from one point to another again and again until killed.
/// </summary>
public class Finger : MonoBehaviour
{
    //seconds of one move from the first point to the second
    private const float MoveTime = 1.5f;

    public static Finger Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }

    public void Set(Vector3 from, Vector3 to)
    {
        gameObject.SetActive(true);
        LeanTween.cancel(gameObject);
        Move(from, to);
    }

    private void Move(Vector3 from, Vector3 to)
    {
        LeanTween.value(gameObject, v => transform.position = from + (to - from) * v, 0f, 1f, MoveTime)
            .setEaseInOutQuad()
            .setOnComplete(() => Move(from, to));
    }

    public void Kill()
    {
        LeanTween.cancel(gameObject);
        gameObject.SetActive(false);
    }
}
