using UnityEngine;

/// <summary>
/// The in-app purchase window; it starts closed and sells nothing here (billing answers unpaid).
/// </summary>
public class InappScreen : MonoBehaviour
{
    public void Init()
    {
        gameObject.SetActive(false);
    }
}
