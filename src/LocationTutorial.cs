/*
 * Drives the tutorial inside a location. Scene code calls the public event methods, which finish
 * and start numbered steps on the shared TutorialController. Their callbacks slide the top or
 * bottom hint panel, fetch the step's message, toggle and accent navigation buttons, and tint the
 * scene with a grayscale material and a dark fade. Initialize must run before any event, because
 * it caches the sibling components, the cat and chair lists and the panels' resting heights.
 * Within a handler a step is finished before the next one is started, for example FinishStep(4)
 * and then StartStep(5).
 */
using System.Collections.Generic;
using UnityEngine;

public class LocationTutorial : MonoBehaviour 
{
	public GameObject TutorialContainerUp;
	public GameObject TutorialContainerDown;
	public LocalText TextUp;
	public LocalText TextDown;
	public Material GrayScale;
	public SpriteRenderer BlackFade;
	public GameObject[] Cards;
	public GameObject[] CardsSubInfo;
	public GameObject SkipBreedingButton;

	private TutorialController _tutorial;
	private LocationScene _composer;
	private LocationController _controller;
	private List<LocationCat> _cats;
	private LocationChair[] _chairs;
	/// <summary>
	/// Resting local Y of each panel: AnimateUp hides the top panel 600 units above it, and
	/// AnimateDown hides the bottom one 600 units below it.
	/// </summary>
	private float _upY0;
	private float _downY0;

	public void Initialize(List<LocationCat> cats, LocationChair[] chairs)
	{
		_composer = GetComponent<LocationScene>();
		_controller = GetComponent<LocationController>();
		_tutorial = ServiceLocator.Instance.TutorialController;
		_cats = cats;
		_chairs = chairs;
		_upY0 = TutorialContainerUp.transform.localPosition.y;
		_downY0 = TutorialContainerDown.transform.localPosition.y;
	}

	public void StartTutorialEvent()
	{
		// Grayscale is switched off before step 0 starts and set to full in its callback, which
		// also points the finger from the first cat to the first chair.
		GrayScale.SetFloat("_EffectAmount", 0f);
		_tutorial.StartStep (0, () => {
			AnimateUp(true);
			ServiceLocator.Instance.TutorialController.GetMessage(0, TextUp);
			GrayScale.SetFloat("_EffectAmount", 1f);
			_composer.HideForTutorial(true);
			Finger.Instance.Set(_cats[0].transform.localPosition,_chairs[0].transform.localPosition);
		});
		if (ServiceLocator.Instance.LocationLoader.GetLocationId() == 1) {
			_tutorial.StartStep(20, ()=>{
				AnimateUp(true);
				_tutorial.GetMessage(20, TextUp);
			});
		}
		// From step 20 on, navigation and progress are left as they are. Below it, the buttons
		// open by thresholds: step 11 gives (false, true, true, false) and step 18 enables all
		// four.
		if (_tutorial.CurrentStep () >= 20) {
			return;
		}
		if (_tutorial.CurrentStep() < 8) {
			_composer.SetNavigationButtonsActive(false, false, false, false);		
		}
		else if (_tutorial.CurrentStep() < 10) {
			_composer.SetNavigationButtonsActive(false, true,false, false);
		}
		else if (_tutorial.CurrentStep() < 13) {
			_composer.SetNavigationButtonsActive(false, true,true, false);
		}
		else if (_tutorial.CurrentStep() < 17) {
			_composer.SetNavigationButtonsActive(false, true,true, true);
		}	
		else{
			_composer.SetNavigationButtonsActive(true, true,true, true);			
		}
		// The progress bar stays hidden below step 12, and CloseShopEvent reactivates it when step
		// 12 starts.
		if (_tutorial.CurrentStep() < 12) {
			_composer.LocationProgress.SetActive(false);			
		}
	}

	public void StartSearchEvent()
	{	
		_tutorial.StartStep(2, ()=>{
			AnimateUp(true);
			_tutorial.GetMessage(2, TextUp);
			_composer.AllowMinigames(true);		
		BlackFade.gameObject.SetActive(true);
			// Over 3 seconds the fade's alpha rises from 0 to 0.8 while the grayscale amount drops
			// from 1 to 0.
			LeanTween.value(gameObject, (float val)=>{
				BlackFade.color = new Color(33f/255, 74f/255, 133f/255, val*0.8f);
				GrayScale.SetFloat("_EffectAmount", 1f-val);
			}, 0f, 1f, 3f).setEaseInOutExpo();
		});
		_tutorial.StartStep(6, ()=>{
			AnimateUp(true);
			_tutorial.GetMessage(6, TextUp);
		});
		_tutorial.FinishStep (12, ()=>{
			AnimateUp(false);
		});
		_tutorial.FinishStep (20, ()=>{
			AnimateUp(false);
			_tutorial.FinishTutorial();
		});
	}

	public void TakeRewardEvent()
	{
		// Step 2 is finished here only while it is current. The step 3 callback then fades the
		// overlay alpha from 0.8 to 0 over 2 seconds and deactivates the overlay when done.
		if (_tutorial.CurrentStep() == 2) {
			_tutorial.FinishStep (2);
			_tutorial.StartStep (3, ()=>{
				LeanTween.value(gameObject, (float val)=>{
					BlackFade.color = new Color(33f/255, 74f/255, 133f/255, val*0.8f);
				}, 1f, 0f, 2f).setEaseInOutExpo().setOnComplete(()=>{
					BlackFade.gameObject.SetActive(false);
				});
			});
		}
		_tutorial.FinishStep (3);
		// Step 4 swaps panels: the bottom one slides in with the message while the top one slides
		// out.
		_tutorial.StartStep (4, ()=>{
			AnimateDown(true);
			AnimateUp(false);
			_tutorial.GetMessage(4, TextDown);
		});
		if (_tutorial.CurrentStep() == 6) {
			_tutorial.FinishStep (6);
		}
		_tutorial.StartStep (7, ()=>{
			AnimateDown(true);
			AnimateUp(false);
			_tutorial.GetMessage(7, TextDown);
		});
	}

	public void FinishRewardEvent()
	{
		_tutorial.FinishStep (4);
		_tutorial.StartStep (5, ()=>{
			AnimateDown(false);
			AnimateUp(true);
			_tutorial.GetMessage(5, TextUp);
		});
		_tutorial.FinishStep (7);
		_tutorial.StartStep (8, ()=>{
			_tutorial.GetMessage(8, TextDown);
			// Step 8 pulses navigation child 2 once and leaves only the second navigation button
			// enabled.
			HighlightObject(_composer.Navigation.transform.GetChild(2).gameObject, delay: 0f);
			_composer.SetNavigationButtonsActive(false, true,false, false);
			_composer.AccentNavigation(2, true);
		});
			// Step 13 is started only when the controller reports 9 opened cats; it enables the
			// last three buttons and accents index 1.
			if (_controller.GetNumberOfOpenedCats() == 9) {
				_tutorial.StartStep (13, ()=>{
					AnimateDown(true);
					AnimateUp(false);
					_tutorial.GetMessage(13, TextDown);
					_composer.SetNavigationButtonsActive(false, true, true, true);
					_composer.AccentNavigation(1, true);
				});	
			}
	}

	public void FinishMinigameEvent()
	{
		// Same overlay fade-out as the step 3 callback in TakeRewardEvent, but this one also shows
		// the bottom panel with message 3.
		_tutorial.StartStep (3, ()=>{
			AnimateDown(true);
			_tutorial.GetMessage(3, TextDown);
			LeanTween.value(gameObject, (float val)=>{
				BlackFade.color = new Color(33f/255, 74f/255, 133f/255, val*0.8f);
			}, 1f, 0f, 2f).setEaseInOutExpo().setOnComplete(()=>{
				BlackFade.gameObject.SetActive(false);
			});
		});
	}

	public void OpenCollectionsEvent()
	{
		_tutorial.FinishStep (8);
		_tutorial.StartStep (9, ()=>{
			AnimateDown(true);
			_tutorial.GetMessage(9, TextDown);
		});
	}

	public void OpenKingEvent()
	{
		_tutorial.FinishStep (13);
		_tutorial.StartStep (14, ()=>{
			AnimateDown(true);
			_tutorial.GetMessage(14, TextDown);
		});
	}

	public void FeedKingEvent()
	{
		_tutorial.FinishStep (14, ()=>{
			AnimateDown(false);
		});
		_tutorial.FinishStep (16, ()=>{
			AnimateDown(false);
		});
	}

	public void GetKingRewardEvent()
	{
		_tutorial.StartStep (15, ()=>{
			AnimateDown(true);
			_tutorial.GetMessage(15, TextDown);
		});
	}

	public void FinishKingRewardEvent()
	{
		_tutorial.FinishStep (15);
		_tutorial.StartStep (16, ()=>{
			AnimateDown(true);
			_tutorial.GetMessage(16, TextDown);
		});
		// The step 17 callback enables all four navigation buttons and accents index 0.
		_tutorial.StartStep (17, ()=>{
			AnimateDown(true);
			_tutorial.GetMessage(17, TextDown);
			_composer.SetNavigationButtonsActive(true, true,true, true);
			_composer.AccentNavigation(0, true);
		});
	}

	public void OpenShopEvent()
	{
		_tutorial.FinishStep (10);
		_tutorial.StartStep (11, ()=>{
			ServiceLocator.Instance.TutorialController.GetMessage(11, TextDown);
			ServiceLocator.Instance.SceneController.ShopScreen.HighlightButton();
		});
	}

	public void CloseShopEvent()
	{
		// Pulses the progress bar after 1 second at power 2, so it grows to 2.4 times its size.
		_tutorial.StartStep (12, ()=>{
			AnimateDown(false);
			AnimateUp(true);
			_tutorial.GetMessage(12, TextUp);
			_composer.LocationProgress.SetActive(true);
			HighlightObject(_composer.LocationProgress, delay: 1f, power: 2f);
		});
	}

	public void StartMinigameEvent()
	{
		_tutorial.FinishStep (2, ()=>{
			AnimateUp(false);
		});
	}

	public void BackToMapEvent()
	{
		_tutorial.FinishStep (17, ()=>{
			AnimateUp(false);
			AnimateDown(false);
		});
	}

	public void CloseCollections()
	{
		_tutorial.FinishStep (9);
		_tutorial.StartStep (10, ()=>{
			ServiceLocator.Instance.TutorialController.GetMessage(10, TextDown);
			HighlightObject(_composer.Navigation.transform.GetChild(3).gameObject, delay: 0f);
			_composer.SetNavigationButtonsActive(false, true,true, false);
			_composer.AccentNavigation(3, true);
		});
	}

	public void SkipBreedingEvent()
	{
		_tutorial.FinishStep (6, ()=>{
			AnimateUp(false);
		});
	}
	
	public void ChairsCheckedEvent(bool ready)
	{
			// When ready, the finger hint is removed and steps 0, 12 and 5 are finished. Step 1
			// shows its message and then finishes itself inside its own callback.
			if (ready) {
				Finger.Instance.Kill();
				_tutorial.FinishStep (0);
				_tutorial.FinishStep (12, ()=>{
					AnimateUp(false);
				});
				_tutorial.FinishStep (5, ()=>{
					AnimateUp(false);
				});
				_tutorial.StartStep (1, ()=>{
					_tutorial.GetMessage(1, TextUp);
					_tutorial.FinishStep (1);
				});
			}
			else {
				// When not ready, the hint is refreshed only while the tutorial is at step 1 or
				// earlier.
				if (_tutorial.CurrentStep () > 1) {
					return;
				}
				HighlightNextCatChair();
				AnimateUp(true);
			}
	}

	public void FinishKingTutorial()
	{
		// Pulses navigation child 3 six times, one start per second from 0 to 5 seconds. Each
		// pulse lasts 0.4 seconds, so the pulses never overlap.
		_composer.SetNavigationButtonsActive(false, true,true, true);
		_composer.AccentNavigation(3, true);
		HighlightObject(_composer.Navigation.transform.GetChild(3).gameObject, delay: 0f);
		HighlightObject(_composer.Navigation.transform.GetChild(3).gameObject, delay: 1f);
		HighlightObject(_composer.Navigation.transform.GetChild(3).gameObject, delay: 2f);
		HighlightObject(_composer.Navigation.transform.GetChild(3).gameObject, delay: 3f);
		HighlightObject(_composer.Navigation.transform.GetChild(3).gameObject, delay: 4f);
		HighlightObject(_composer.Navigation.transform.GetChild(3).gameObject, delay: 5f);
	}

	public void AnimateUp(bool show)
	{
		// Cancelling first stops a pending hide tween from running its completion callback and
		// deactivating the panel just after it has been shown again.
		LeanTween.cancel(TutorialContainerUp);
		if (!show) {
			LeanTween.moveLocalY(TutorialContainerUp, _upY0 + 600f, 0.8f).setEaseInOutQuad().setOnComplete(()=>{
				TutorialContainerUp.SetActive(false);
			});
		}
		else {
			TutorialContainerUp.SetActive(true);
			LeanTween.moveLocalY(TutorialContainerUp, _upY0, 0.8f).setEaseInOutQuad();
		}
	}

	public void AnimateDown(bool show)
	{
		LeanTween.cancel(TutorialContainerDown);
		if (!show) {
			LeanTween.moveLocalY(TutorialContainerDown, _downY0 - 600f, 0.8f).setEaseInOutQuad().setOnComplete(()=>{
				TutorialContainerDown.SetActive(false);
			});
		}
		else {
			TutorialContainerDown.SetActive(true);
			LeanTween.moveLocalY(TutorialContainerDown, _downY0, 0.8f).setEaseInOutQuad();
		}
	}

	private void HighlightNextCatChair()
	{
		// Vector3.zero marks "not found". The code picks the first of the two chairs without a cat
		// and the first of the two cats that is not idle, and moves the finger only when both were
		// found.
		var catPos = Vector3.zero;
		var chairPos = Vector3.zero;
		if (_chairs[0].GetCat() == null) {
			chairPos = _chairs[0].transform.position;
		}
		else if (_chairs[1].GetCat() == null) {
			chairPos = _chairs[1].transform.position;
		}
		if (!_cats[0].IsIdle()) {
			catPos = _cats[0].transform.position;
		}
		else if (!_cats[1].IsIdle()) {
			catPos = _cats[1].transform.position;
		}
		if (catPos != Vector3.zero && chairPos != Vector3.zero) {
			LeanTween.cancel(Finger.Instance.gameObject);
			Finger.Instance.Set(catPos, chairPos);
		}
	}

	private void HighlightObject(GameObject gameobject, System.Action onComplete=null, float delay=0f, float power=1f)
	{
		// Scales to 1.2 times power over 0.2 seconds after the delay, then back to 1 over 0.2
		// seconds, and only then calls onComplete if one was given.
		LeanTween.scale(gameobject, Vector3.one*1.2f*power, 0.2f).setDelay(delay).setEaseInOutQuad().setOnComplete(()=>{
			LeanTween.scale(gameobject, Vector3.one, 0.2f).setEaseInOutQuad().setOnComplete(()=>{
				if (onComplete==null) {
					return;
				}
				onComplete();
			});
		});
	}
}
