/*
 * Asset pairing a numeric map type ID with its name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Map Type", menuName = "Custom Objects/New Map Type", order = 1)]
public class MapType : ScriptableObject 
{
	public int ID;
	public string Name;
}
