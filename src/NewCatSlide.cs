/*
 * Reward slide showing a cat's Spine skeleton, its name and an amount such as "x3".
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class NewCatSlide : RewardSlide 
{
	public SkeletonGraphic CatSpine;
	public LocalText CatName;
	public Text CatAmount;

	public override void SetValues(Cat cat, int amount)
	{
		CatSpine.skeletonDataAsset = cat.CatSkeleton;
		// Re-initializes the graphic so it rebuilds from the newly assigned skeleton data.
		CatSpine.Initialize(true);
		CatName.TextEnglish = cat.NameEng;
		CatName.TextRussian = cat.NameRu;
		CatAmount.text = string.Format("x{0}", amount.ToString());
	}
}
