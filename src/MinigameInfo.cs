/*
 * Asset describing one minigame: its prefab, icon, names and descriptions in two languages, fixed
 * reward or estimate range, and cost.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Minigame Info", menuName = "Custom Objects/Minigame Info", order = 1)]
public class MinigameInfo : ScriptableObject 
{
	public GameObject MinigameObject;
	public Sprite MinigameImage;
	public string NameEnglish;
	public string NameRussian;
	public string DescriptionEnglish;
	public string DescriptionRussian;
	public int Reward;
	public int MinEstimate;
	public int MaxEstimate;
	public int Cost;
}
