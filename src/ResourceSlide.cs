/*
 * Reward slide showing a resource. The type indexes both sprite arrays, and RewardController
 * passes 0 for money and 1 for food.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceSlide : RewardSlide 
{
	public Image ResourceImage;
	public Image ResourceIconImage;
	public Text ResourceAmountText;
	public Sprite[] ResourceSprites;
	public Sprite[] ResourceIconSprites;

	public override void SetValues(int type, int amount)
	{
		ResourceImage.sprite = ResourceSprites[type];
		ResourceIconImage.sprite = ResourceIconSprites[type];
		ResourceAmountText.text = string.Format("{0}", amount.ToString());
	}
}
