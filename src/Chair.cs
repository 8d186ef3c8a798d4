/*
 * Editor-creatable chair asset holding English and Russian names, a price and a sprite.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Chair", menuName = "Custom Objects/Chair", order = 1)]
public class Chair : ScriptableObject {
	public string NameEng;
	public string NameRu;
	public int Price;
	public Sprite ChairSprite;
}
