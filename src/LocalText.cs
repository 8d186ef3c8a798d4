using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows on its <c>Text</c> the English or the Russian text, as the current language is.
/// </summary>
public class LocalText : MonoBehaviour
{
    private string _english;
    private string _russian;

    public string TextEnglish
    {
        get { return _english; }
        set
        {
            _english = value;
            Refresh();
        }
    }

    public string TextRussian
    {
        get { return _russian; }
        set
        {
            _russian = value;
            Refresh();
        }
    }

    private void Refresh()
    {
        GetComponent<Text>().text = LocalManager.Choose(_english, _russian ?? _english);
    }
}
