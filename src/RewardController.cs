/*
 * Builds and plays a sequence of reward slides. GetReward picks how many new-cat, known-cat and
 * resource slides to show, creates them in that order, applies each reward to the profile and
 * shows the first. NextSlide moves through them; after the last one it hides the panel and calls
 * FinishRewards on the controller. Inititialize must run first so that _catsOpened holds the count
 * of already unlocked cats.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardController : MonoBehaviour 
{
	public NewCatSlide NewCatSlidePrefab;
	public NewCatSlide OldCatSlidePrefab;
	public ResourceSlide ResourceSlidePrefab;
	public Transform SlidesContainer;
	public GameObject TutorialObject;
	public Text TutorialText;
	
	private LocationController _controller;
	private int _locationID;
	private Cat[] _cats;
	/// <summary>
	/// Also the index of the next cat to unlock, so cats unlock in array order.
	/// </summary>
	private int _catsOpened;
	private RewardSlide[] _slides;
	private int _currentSlide;
	private int _slidesTotal;
	/// <summary>
	/// The two cats passed to GetReward, in random order; known-cat slides read them by position.
	/// </summary>
	private Cat[] _catOpen = new Cat[2];
	private TutorialController _tutorial;

	public void Inititialize(LocationController controller, int location, Cat[] cats)
	{		
		_controller = controller;
		_locationID = location;
		_cats = cats;
		_tutorial = ServiceLocator.Instance.TutorialController;
		IProfile profile = ServiceLocator.Instance.Profile;
		for (int i = 0; i < _cats.Length; i++) {
			if (profile.IsCatUnlocked(_locationID, i)) {
				_catsOpened++;
			}
		}
	}

	public void GetReward(int catId1, int catId2)
	{
		Reset();
		int position = Random.Range(0,2);
		_catOpen[position] = _cats[catId1];
		_catOpen[(position+1)%2] = _cats[catId2];
		// Random.Range(0, 100) gives 0 to 99, so at a location percent of 10 a new cat needs 91 or
		// more, a 9% chance. The known-cat count is then 1 or 2 minus that.
		int newCatSlidesAmount = Random.Range(0, 100) > 100-ServiceLocator.Instance.Profile.GetLocationPercent(_locationID) ? 1 : 0;
		int catSlidesAmount = Random.Range(1, 3) - newCatSlidesAmount;
		int resourceSlidesAmount = 1;
		if (_tutorial.CurrentStep() == 3) {
			newCatSlidesAmount = 1;
			catSlidesAmount = 0;
			resourceSlidesAmount = 0;
		}
		if (_tutorial.CurrentStep() == 7) {
			newCatSlidesAmount = 0;
			catSlidesAmount = 1;
			resourceSlidesAmount = 0;
		}
		// Steps 3 and 7 force a single cat slide, 9 opened cats rule out new ones, and step 14 or
		// later gives two resource slides.
		if (_controller.GetNumberOfOpenedCats() == 9) {
			newCatSlidesAmount = 0;
		}
		if (_tutorial.CurrentStep () >= 14) {
			resourceSlidesAmount = 2;
		}
		if (_tutorial.CurrentStep() == 13 && _controller.GetNumberOfOpenedCats()==8 && newCatSlidesAmount == 1) {
			newCatSlidesAmount = 1;
			catSlidesAmount = 0;
			resourceSlidesAmount = 1;
		}
		_slidesTotal = newCatSlidesAmount + catSlidesAmount + resourceSlidesAmount;
		_slides = new RewardSlide[_slidesTotal];
		CreateSlides(newCatSlidesAmount, catSlidesAmount, resourceSlidesAmount);

		int value = Random.Range(20, 65);
		int food = Random.Range(2, 8);
		// Only one resource slide exists in this case. Money 0 makes SetSlideValues skip the money
		// entry, so that slide shows 5 food.
		if (_tutorial.CurrentStep () == 13 && _controller.GetNumberOfOpenedCats()==8 && newCatSlidesAmount == 1) {
			newCatSlidesAmount = 1;
			catSlidesAmount = 0;
			resourceSlidesAmount = 2;
			value = 0;
			food = 5;
		}
		SetSlideValues(new int[] {newCatSlidesAmount, catSlidesAmount, resourceSlidesAmount}, new int[] {value, food});
			// The percent grows by 10 after each search without a new cat and resets to 5 after a
			// search that finds one.
			if (newCatSlidesAmount == 0) {
				ServiceLocator.Instance.Profile.SetLocationPercent(_locationID, ServiceLocator.Instance.Profile.GetLocationPercent(_locationID) + 10);
			}
			else {
				ServiceLocator.Instance.Profile.SetLocationPercent(_locationID, 5);
			}
		_slides[0].Appear();
		ServiceLocator.Instance.TutorialController.CountSearchtime();
	}

	private void Reset()
	{
		_currentSlide = 0;
		SlidesContainer.parent.gameObject.SetActive(true);
		foreach (Transform child in SlidesContainer) {
			Destroy(child.gameObject);
		}
	}

	private void CreateSlides(int newCatSlides, int catSlides, int resourceSlides)
	{
		for (int i = 0; i < newCatSlides; i++) {
			_slides[i] = Instantiate(NewCatSlidePrefab);
		}
		for (int i = newCatSlides; i < catSlides + newCatSlides; i++) {
			_slides[i] = Instantiate(OldCatSlidePrefab);
		}
		for (int i = catSlides + newCatSlides; i < resourceSlides + catSlides + newCatSlides; i++) {
			_slides[i] = Instantiate(ResourceSlidePrefab);
		}

		for (int i = 0; i < _slidesTotal; i++) {
			_slides[i].Initialize(i, _slidesTotal);
			_slides[i].gameObject.SetActive(false);
			_slides[i].GetComponent<RectTransform>().SetParent(SlidesContainer);
			_slides[i].GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
			_slides[i].GetComponent<RectTransform>().sizeDelta = SlidesContainer.GetComponent<RectTransform>().sizeDelta;
			_slides[i].GetComponent<RectTransform>().localScale = Vector3.one;
		}
	}

	private void SetSlideValues(int[] slides, int[] amounts)
	{
		for (int i = 0; i < slides[0]; i++) {
			ServiceLocator.Instance.Profile.UnlockCat(_locationID, _catsOpened);
			_slides[i].SetValues(_cats[_catsOpened], 1);
			_controller.SpawnCat(_catsOpened);
			_catsOpened++;
		}
		for (int i = slides[0]; i < slides[1] + slides[0]; i++) {
			bool female = Random.Range(0, 100) > 50;
			// With one known-cat slide the amount is 2 to 6, and with two it is 1 to 5; step 7
			// forces 10.
			int amount = Random.Range(3-slides[1], 8-slides[1]);
			if (_tutorial.CurrentStep () == 7) {
				amount = 10;
			}
			_slides[i].SetValues(_catOpen[i - slides[0]], amount);
			ServiceLocator.Instance.Profile.AddCats(_locationID, _catOpen [i - slides[0]].CatID, amount);
		}
		int number = -1;
		for (int i = slides[1] + slides[0]; i < slides[2] + slides[1] + slides[0]; i++) {
			number++;
			if (number > 1) {
				return;
			}
			// A zero amount keeps i on the same slide while number moves on, so money 0 puts the
			// food in that slide. Once number passes 1, the method returns.
			if (amounts[number] == 0) {
				i--;
				continue;
			}
			if (number == 0) {
				var value = amounts[number];
				ServiceLocator.Instance.Profile.AddMoney(value);
				_slides[i].SetValues(type: 0, amount: value);
			}
			if (number == 1) {
				var food = amounts[number];
				ServiceLocator.Instance.Profile.AddFood(food);
				_slides[i].SetValues(type: 1, amount: food);
			}
		}
	}

	public void NextSlide()
	{
		_currentSlide++;
		// After the last slide the whole panel is hidden at once, without sliding the last slide
		// out.
		if (_currentSlide == _slidesTotal) {
			SlidesContainer.parent.gameObject.SetActive(false);
			_controller.FinishRewards();
			return;
		}
		_slides[_currentSlide-1].Hide();
		_slides[_currentSlide].Appear();
	}
}
