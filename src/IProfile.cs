/// <summary>
/// The player's saved progress: currencies, locations, cats, kings, furniture and timers.
/// </summary>
public interface IProfile
{
    bool IsCatUnlocked(int locationID, int catID);
    int GetCatCount(int locationID, int catID);
    bool IsLocationInProgress(int locationID);
    void SaveProfile();
    void SaveTimers();
    void LoadProfile();
    int GetLocationPercent(int location);
    bool IsLocationOpened(int location);
    void UnlockLocation(int location);
    void SetLocationPercent(int location, int percent);
    void SetLocationBusy(int location, bool busy);
    void UnlockCat(int location, int cat);
    void AddCats(int location, int cat, int count);
    int CurrentMoney();
    int CurrentFood();
    void Spend(int money);
    /// <summary>
    /// ShopScreen.Buy compares CurrentPremiumCurrency with the price before it calls this, and buys
    /// nothing when that is too little. LocationScene.AnimateSkipping calls it with no such check.
    /// </summary>
    void SpendPremium(int amount);
    void AddMoney(int money);
    void AddFood(int amount);
    void AddPremium(int amount);
    int CurrentPremiumCurrency();
    int NumberOfLocations();
    bool IsKingOpened(int location);
    bool IsKingItemActive(int location, int item);
    bool IsKingItemOpened(int location, int item);
    void OpenKingItem(int location, int item);
    void ToggleKingItem(int location, int item, bool active);
    bool TryFeed();
    /// <summary>
    /// Keyed by a table's ID, while the furniture set is keyed by the table's name; ShopScreen.Buy
    /// uses both for the same table.
    /// </summary>
    bool IsFurnitureOpened(int furniture);
    void UnlockFurniture(int furniture);
    /// <summary>
    /// ShopScreen marks as in use the table whose name equals this value. Buy sets it through
    /// SetFutnitureSet, then passes the same name to ResourceLoader.SelectTable.
    /// </summary>
    string GetCurrentFurnitureSet();
    void SetFutnitureSet(string table);
}
