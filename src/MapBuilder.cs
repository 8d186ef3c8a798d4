/*
 * Puts the world texture of the highest-index opened location on a material, and maps screen taps
 * to locations. The mapping uses a byte grid at one third of the map's resolution, where each cell
 * holds a location index plus one and 0 means none. GetLocationByPixels reads _newMap, so Build
 * must have set it first.
 */
using UnityEngine;
using System.IO;

public class MapBuilder : MonoBehaviour
{
	public Texture2D[] Map;
	public Texture2D[] Pieces;
	public Vector2[] PiecePosition;
	public Material WorldMaterial;

	private Texture2D _newMap;
	private byte[] _locationsMap;
	
	private void Start () 
	{
		Build();
	}

	public void Build()
	{
		LoadMetadata();
		for (int i = 0; i < ServiceLocator.Instance.Profile.NumberOfLocations(); i++) {
			if (ServiceLocator.Instance.Profile.IsLocationOpened(i)) {
				_newMap = Map[i];
			}
		}
		if (_newMap == null) {
			Debug.Log("Empty");
			return;
		}
		WorldMaterial.SetTexture("_MainTex", _newMap);
	}

	private void CreateMetadata()
	{
		int width = Map[0].width/3;
		int height = Map[0].height/3;
		_locationsMap = new byte[height*width];
		for (int p = 0; p < Pieces.Length; p++) {
			Color[] parts = Pieces[p].GetPixels();
			for (int x = 0; x < Pieces[p].width; x++) {
				for (int y = 0; y < Pieces[p].height; y++) {
					// Piece pixels are centred on PiecePosition, divided by 3 and wrapped. For
					// example, a piece 90 pixels wide at x 30 puts pixel 0 at -15, which becomes
					// -5 and then width - 5.
					int _x = (int)(PiecePosition[p].x - Pieces[p].width/2 + x) / 3;
					int _y = (int)(PiecePosition[p].y - Pieces[p].height/2 + y) / 3;
					if (_x < 0) {
						_x = width + _x;
					}
					if (_y < 0) {
						_y = height + _y;
					}
					if (_x > width) {
						_x -= width;
					}
					if (_y > height) {
						_y -= height;
					}
					// Only fully opaque pixels are written, and later pieces overwrite earlier
					// ones with p + 1.
					if (parts[x+y*Pieces[p].width].a == 1) {
						_locationsMap[_x+_y*width] = (byte)(p+1);
					}
				}
			}
		}
		File.WriteAllBytes("D:/Downloads/metainfo.txt",_locationsMap);
	}

	private void LoadMetadata()
	{
		var ta = Resources.Load ("metainfo") as TextAsset;
		Stream s = new MemoryStream(ta.bytes);
		BinaryReader br = new BinaryReader(s);
		// Reading width * height / 9 bytes matches the grid of width/3 by height/3 cells.
		_locationsMap = br.ReadBytes(Map[0].width * Map[0].height / 9);
		br.Close();
		s.Close();
		System.GC.Collect();
	}

	public int GetLocationByPixels(int x, int y, Vector2 displacement)
	{
		// A tap at the screen centre with displacement 0.25 lands on the map centre. A tap at the
		// right edge adds (int)(225 * 1.5) = 337 pixels.
		int _x = (int)((x/(float)Screen.width - 0.5f) * 450);
		_x = (int)(_newMap.width/2 + _x*1.5f);
		_x = (int)(_x + (displacement.x-0.25f) * _newMap.width) % _newMap.width;
		if (_x < 0) {
			_x = _newMap.width - (Mathf.Abs(_x) % _newMap.width);
		}
		int _y = (int)((y/(float)Screen.height - 0.5f) * 800);
		_y = (int)(_newMap.height/2 + _y*1.5f);
		_y = (int)(_y + (displacement.y-0.25f) * _newMap.height) % _newMap.height;
		if (_y < 0) {
			_y = _newMap.height - (Mathf.Abs(_y) % _newMap.height);
		}
		_x /= 3;
		_y /= 3;
		// A cell value of 0 returns -1, meaning no location.
		return _locationsMap[_x + _y * _newMap.width/3] - 1;
	}
}
