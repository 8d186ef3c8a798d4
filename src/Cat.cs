/*
 * Data asset for one cat: identifier, English and Russian names, prefab, Spine skeleton, portrait
 * and a lock flag.
 */
using UnityEngine;
using Spine.Unity;

public class Cat : ScriptableObject {
	public int TimesUsed { get; private set; }
	public int CatID;
	public string NameEng;
	public string NameRu;
	public GameObject CatPrefab;
	public SkeletonDataAsset CatSkeleton;
	public Sprite CatPortrait;
	public bool IsLocked;
}
