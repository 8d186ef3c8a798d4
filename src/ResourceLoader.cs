/*
 * Loads Location, MapType and Table assets from Resources at Initialize. It indexes locations and
 * map types by ID and sorts tables by ID. GetLocation records the current location and caches its
 * background and shadow sprites for one map type, reloading them when another type is requested.
 * The sprite getters read that current entry, while SelectTable loads the chair and table that the
 * chair and table getters use.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceLoader : IResourceLoader
{
	MapType[] _mapTypes;
	Dictionary<int, string> _locationNames = new Dictionary<int, string>();
	Dictionary<int, string> _mapTypeNames = new Dictionary<int, string>();
	Dictionary<int, Location> _locations = new Dictionary<int, Location>();
	LocationContent[] _contentCache;

	Table[] _allTables;
	Chair _currentChair;
	Table _currentTable;

	private int _locationID;

	void IResourceLoader.Initialize()
	{
		var locations = Resources.LoadAll<Location>("Locations");

		if (locations.Length == 0)
		{
			// With no locations the cache stays unset, so GetLocation would then fail.
			Debug.LogError("No Locations");
		}
		else
		{
			// The cache is sized by count but indexed by LocationID, so IDs must run from 0 to
			// count-1.
			_contentCache = new LocationContent[locations.Length];

			for (int i = 0; i < locations.Length; i++)
			{
				// Dictionary.Add throws on a duplicate ID.
				_locations.Add(locations[i].LocationID, locations[i]);
				_locationNames.Add(locations[i].LocationID, locations[i].NameEng);
			}
		}

		_mapTypes = Resources.LoadAll<MapType>("Map/Types");

		if (_mapTypes.Length == 0)
		{
			Debug.LogError("No Map Types");
		}
		else
		{
			for (int i = 0; i < _mapTypes.Length; i++)
			{
				_mapTypeNames.Add(_mapTypes[i].ID, _mapTypes[i].Name);
			}
		}

		_allTables = Resources.LoadAll<Table>("Tables");
		// Sorting makes GetAllTables return the tables in ID order.
		System.Array.Sort(_allTables, (t1, t2) => t1.ID.CompareTo(t2.ID));
	}

	public void SelectTable(string table)
	{
		Debug.Log(table);
		// Resources.Load returns null when nothing is at the path, and GetChairSprite and
		// GetTableAnimation read members of these results.
		_currentChair = Resources.Load<Chair>($"Chairs/{table}");
		_currentTable = Resources.Load<Table>($"Tables/{table}");
	}

	public Table GetTable(string table)
	{
		// Loads a fresh asset each call and leaves the current selection untouched.
		return Resources.Load<Table>($"Tables/{table}");
    }

    public Table[] GetAllTables()
    {
        return _allTables;
    }

    struct LocationContent
	{
		public int MapType;
		public bool Initialized;
		public Sprite Chair;
		public Sprite Table;
		public Sprite Background;
	}

	Location IResourceLoader.GetLocation(int id, int mapType)
	{
		_locationID = id;
		// A default struct has Initialized false, so the first request loads. Each location caches
		// one map type, so switching types reloads the sprites.
		if (!_contentCache[id].Initialized || _contentCache[id].MapType != mapType)
		{
			// The path is built from the location's English name and the map type's name, as
			// Locations/<name>/<type>/Chair Shadow.
			_contentCache[id].Chair = Resources.Load<Sprite>($"Locations/{_locationNames[id]}/{_mapTypeNames[mapType]}/Chair Shadow");
			_contentCache[id].Table = Resources.Load<Sprite>($"Locations/{_locationNames[id]}/{_mapTypeNames[mapType]}/Table Shadow");
			_contentCache[id].Background = Resources.Load<Sprite>($"Locations/{_locationNames[id]}/{_mapTypeNames[mapType]}/Background");
			_contentCache[id].Initialized = true;
			_contentCache[id].MapType = mapType;
		}

		return _locations[id];
	}

	Sprite IResourceLoader.GetBackgroundSprite()
	{
		// Reads the entry for the id most recently passed to GetLocation.
		return _contentCache[_locationID].Background;
	}

	Sprite IResourceLoader.GetChairSprite()
	{
		return _currentChair.ChairSprite;
	}

	AnimationFile IResourceLoader.GetTableAnimation()
	{
		return _currentTable.Animation;
	}

	Sprite IResourceLoader.GetChairShadowSprite()
	{
		return _contentCache[_locationID].Chair;
	}

	Sprite IResourceLoader.GetTableShadowSprite()
	{
		return _contentCache[_locationID].Table;
	}
}
