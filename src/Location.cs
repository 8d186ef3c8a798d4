/*
 * Asset holding one location's data: English and Ru names, numeric ID, cats, king and minigames.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Location Info", menuName = "Custom Objects/New Location", order = 1)]
public class Location : ScriptableObject
{
	public string NameEng;
	public string NameRu;
	public int LocationID;
	public Cat[] CatsList;
	public King King;
	public MinigameInfo[] Minigames;
	public bool IsLocked { get; private set; }
	
}
