/*
 * Fills a location pin from the loaded location data and the player profile, then pops it in with
 * a scale tween; Hide shrinks it to zero scale but leaves the object active.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPin : MonoBehaviour 
{
	public LocalText LocationName;
	public Text CatsCountText;
	public Image KingCrownIcon;
	public Sprite[] CrownSprites;
	
	public void Show(int location)
	{
		gameObject.SetActive(true);
		var info = ServiceLocator.Instance.ResourceLoader.GetLocation(location);
		LocationName.TextEnglish = info.NameEng;
		LocationName.TextRussian = info.NameRu;
		// CrownSprites needs at least two entries: index 1 when the location's king is opened,
		// index 0 otherwise.
		if (ServiceLocator.Instance.Profile.IsKingOpened(location)) {
			KingCrownIcon.sprite = CrownSprites[1];
		}
		else {
			KingCrownIcon.sprite = CrownSprites[0];
		}
		// Counts unlocked cat indices, so 3 of 9 unlocked shows "3/9".
		int counter = 0;
		for (int i = 0; i < info.CatsList.Length; i++) {
			if (ServiceLocator.Instance.Profile.IsCatUnlocked(location, i)) {
				counter++;
			}
		}
		CatsCountText.text = string.Format("{0}/{1}", counter, info.CatsList.Length);
		transform.localScale = Constants.VectorZero;
		LeanTween.scale(gameObject, Constants.VectorOne, 0.8f).setEaseInOutExpo();
	}

	public void Hide()
	{
		LeanTween.scale(gameObject, Constants.VectorZero, 0.5f).setEaseInOutExpo();
	}
}
