/*
 * Shows one location's cats from the player profile and hides again on Close. Show opens the
 * screen and, for each cat, sets portrait, lock, name and count according to whether the profile
 * has it unlocked; Close hides the screen and tells the current location's tutorial that the
 * collection was closed.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists a location's cats: each found one with its portrait, name and how many were met; the others locked.
/// </summary>
public class CollectionScreen : MonoBehaviour
{
    public Image[] Portraits;
    public LocalText[] Names;
    public Text[] Counts;
    public GameObject[] Locks;

    public void Show(Location location)
    {
        gameObject.SetActive(true);
        var profile = ServiceLocator.Instance.Profile;
        // Every array is indexed by cat index, so each must be at least as long as CatsList.
        for (int i = 0; i < location.CatsList.Length; i++)
        {
            var cat = location.CatsList[i];
            bool found = profile.IsCatUnlocked(location.LocationID, i);
            Portraits[i].sprite = cat.CatPortrait;
            Portraits[i].gameObject.SetActive(found);
            Locks[i].SetActive(!found);
            Names[i].TextEnglish = found ? cat.NameEng : "???";
            Names[i].TextRussian = found ? cat.NameRu : "???";
            // A locked cat shows "???" and an empty count; a found one met three times shows "x3".
            Counts[i].text = found ? string.Format("x{0}", profile.GetCatCount(location.LocationID, i)) : string.Empty;
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
        ServiceLocator.Instance.LocationLoader.GetLocationController().LocationTutorial.CloseCollections();
    }
}
