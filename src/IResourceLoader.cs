using UnityEngine;

/// <summary>
/// Loads locations, tables and chairs, and the sprites of the open location and furniture set.
/// </summary>
public interface IResourceLoader
{
    void Initialize();
    Location GetLocation(int id, int mapType = 0);
    void SelectTable(string table);
    Table[] GetAllTables();
    Sprite GetBackgroundSprite();
    Sprite GetChairSprite();
    AnimationFile GetTableAnimation();
    Sprite GetChairShadowSprite();
    Sprite GetTableShadowSprite();
}
