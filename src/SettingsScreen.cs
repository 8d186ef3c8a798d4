using UnityEngine;

/// <summary>
/// The settings window; it starts closed.
/// </summary>
public class SettingsScreen : MonoBehaviour
{
    public void Initialize()
    {
        gameObject.SetActive(false);
    }
}
