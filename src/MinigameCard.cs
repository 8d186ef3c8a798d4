/*
 * Fills a minigame card from its MinigameInfo and shows or disables it. Hide only disables the
 * Button, so the card stays visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinigameCard : MonoBehaviour 
{
	public Image MinigameIcon;
	public LocalText NameText;
	public Text RewardText;
	public Text CostText;

	private float _y0;
	private Button _button;

	public void Initialize(MinigameInfo info)
	{
		// Nothing is filled when MinigameIcon is unassigned.
		if (MinigameIcon != null) {
			MinigameIcon.sprite = info.MinigameImage;
			NameText.TextEnglish = info.NameEnglish;
			NameText.TextRussian = info.NameRussian;
			string text = string.Empty;
			// A Reward of 0 falls back to the estimate: MaxEstimate 0 shows "???", and MinEstimate
			// 2 with MaxEstimate 5 shows "2-5". A nonzero Reward is shown as is.
			if (info.Reward == 0) {
				if (info.MaxEstimate == 0) {
					text = "???";
				}
				else {
					text = string.Format("{0}-{1}", info.MinEstimate, info.MaxEstimate);
				}
			}
			else {
				text = info.Reward.ToString();
			}
			RewardText.text = string.Format("- {0}{1}", text, LocalManager.Choose("min.", "мин."));
			CostText.text = string.Format("{0}", info.Cost);
		}
	}

	public void Show()
	{
		if (_button == null) {
			_button = GetComponent<Button>();
		}
		gameObject.SetActive(true);
		_button.enabled = true;
	}
	
	public void Hide()
	{
		if (_button == null) {
			_button = GetComponent<Button>();
		}
		if (!_button.enabled) {
			return;
		}
		_button.enabled = false;
	}
}
