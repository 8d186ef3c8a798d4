/*
 * Unity component holding the object's sprites plus its English and Russian display names.
 */
using UnityEngine;

public class KingObject : MonoBehaviour {
	public Sprite ObjectSprite;
	public Sprite IconSprite;
	public Sprite IconStrokeSprite;
	public string NameEnglish;
	public string NameRussian;
}
