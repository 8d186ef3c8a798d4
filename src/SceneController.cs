/*
 * Drives the top bar: UpdateTopbar writes both currency amounts from the profile cached by
 * Initialize, which must run first. HideTopbar and ShowTopbar toggle this whole object, and Start
 * initializes the settings and in-app screens.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneController : MonoBehaviour {

	public Text MoneyText;
	public Text PremiumText;
	public SettingsScreen Settings;
	public InappScreen ShopInApp;
	public ShopScreen ShopScreen;
	
	private IProfile _profile;

	public void Initialize() {
		_profile = ServiceLocator.Instance.Profile;	
	}

	private void Start() {
		Settings.Initialize();
		ShopInApp.Init();
	}

	public void UpdateTopbar() {
		MoneyText.text = _profile.CurrentMoney().ToString();
		PremiumText.text = _profile.CurrentPremiumCurrency().ToString();
	}

	public void HideTopbar() {
		gameObject.SetActive(false);
	}

	public void ShowTopbar() {
		gameObject.SetActive(true);
	}

	public void CHEAT() {
	}

}
