/*
 * Asset describing a table: ID, names in two languages, price, shop icon and animation.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Table", menuName = "Custom Objects/New Table", order = 1)]
public class Table : ScriptableObject 
{
	public int ID;
	public string NameEng;
	public string NameRu;
	public int Price;
	public Sprite ShopIcon;
	public AnimationFile Animation;
}
