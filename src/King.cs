/*
 * Editor-creatable asset with a king's bilingual names, next-location sprite, Spine skeleton and
 * KingObject list.
 */
using UnityEngine;
using Spine.Unity;

[CreateAssetMenu(fileName = "King", menuName = "Custom Objects/New King", order = 1)]
public class King : ScriptableObject {
	public string NameEn;
	public string NameRu;
	public Sprite NextLocation;
	public SkeletonDataAsset KingSkeleton;
	public KingObject[] KingStuff;
}
