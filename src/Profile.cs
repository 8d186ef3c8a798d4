/*
 * A serializable player profile that holds currencies and per-location arrays. Cats use 9 slots
 * per location and king items use 5, indexed as location*slots+index. Each method that changes a
 * field then calls SaveProfile, which writes the whole object as JSON under "Profile" and
 * refreshes the top bar. LoadProfile restores every field from a deserialized copy, or builds
 * defaults when no save exists. It also rebuilds the TimeController's timers from the separate
 * entries that SaveTimers writes.
 */
using UnityEngine;

[System.Serializable]
public class Profile : IProfile
{
    [SerializeField] int _food;
    [SerializeField] int _money;
    [SerializeField] int _premiumCurrency;
    [SerializeField] bool[] _locationsUnlocked;
    [SerializeField] int[] _locationsPercent;
    [SerializeField] bool[] _catsUnlocked;
    [SerializeField] int[] _catsCount;
    [SerializeField] bool[] _kingsUnlocked;
    [SerializeField] bool[] _kingsItemsUnlocked;
    [SerializeField] bool[] _kingsItemsActive;
    [SerializeField] int _numberOfLocations;
    [SerializeField] bool[] _locationsInProgress;
    [SerializeField] bool[] _furnitureOpened;
    [SerializeField] string _currentFurniture;

    /// <summary>
    /// Runs only when no save exists, so these defaults and array sizes never change an existing
    /// save. Food starts at 0. Location 0 is unlocked at 100%, other locations start at 5%, king 0
    /// is open, and furniture slot 0 is open with the "Default" set.
    /// </summary>
    private void Initialize()
    {
        this._numberOfLocations = 2;
        this._money = 300;
        this._premiumCurrency = 15;
        _locationsPercent = new int[_numberOfLocations];
        _locationsInProgress = new bool[_numberOfLocations];
        _locationsUnlocked = new bool[_numberOfLocations];

        _kingsUnlocked = new bool[_numberOfLocations];
        _kingsItemsUnlocked = new bool[_numberOfLocations * 5];
        _kingsItemsActive = new bool[_numberOfLocations * 5];

        _kingsUnlocked[0] = true;
        _catsUnlocked = new bool[_numberOfLocations * 9];
        _catsCount = new int[_numberOfLocations * 9];
        _locationsUnlocked[0] = true;

        for (int i = 0; i < _numberOfLocations; i++)
        {
            _locationsPercent[i] = 5;
            // The first two cats of every location start unlocked with a count of 1. For location
            // 1, those are slots 9 and 10.
            _catsUnlocked[i * 9] = true;
            _catsUnlocked[i * 9 + 1] = true;
            _catsCount[i * 9] = 1;
            _catsCount[i * 9 + 1] = 1;
        }
        _locationsPercent[0] = 100;

        _furnitureOpened = new bool[3];
        _furnitureOpened[0] = true;
        _currentFurniture = "Default";

        // Saves at once, which needs ServiceLocator's SceneController to be available.
        SaveProfile();
    }

    public bool IsCatUnlocked(int locationID, int catID)
    {
        // For example, location 1 and cat 3 read slot 12. No bounds are checked beyond the array's
        // own.
        return _catsUnlocked[locationID * 9 + catID];
    }

    int IProfile.GetCatCount(int locationID, int catID)
    {
        return _catsCount[locationID * 9 + catID];
    }

    public bool IsLocationInProgress(int locationID)
    {
        return _locationsInProgress[locationID];
    }

    public void SaveProfile()
    {
        var data = JsonUtility.ToJson(this);
        SPlayerPrefs.SetString("Profile", data);
        ServiceLocator.Instance.SceneController.UpdateTopbar();
    }

    /// <summary>
    /// Writes the unfinished, non-null timers compactly from index 0. For example, [done, active,
    /// null, active] becomes Timer 0, Timer 1 and a count of 2.
    /// </summary>
    public void SaveTimers()
    {
        var timers = ServiceLocator.Instance.TimeController.GetTimers();
        int count = 0;

        // Only keys 0-9 are cleared first. Loading reads just up to the stored count, so stale
        // keys beyond it are never read.
        for (int i = 0; i < 10; i++)
        {
            SPlayerPrefs.DeleteKey($"Timer {i}");
        }

        for (int i = 0; i < timers.Count; i++)
        {
            if (timers[i] != null && !timers[i].Done)
            {
                SPlayerPrefs.SetString($"Timer {count}", timers[i].Serialize());
                count++;
            }
        }
        SPlayerPrefs.SetInt("Timer Count", count);
    }

    public void LoadProfile()
    {
        var data = SPlayerPrefs.GetString("Profile", string.Empty);
        // On a first run, defaults are created and saved, and no timers are loaded.
        if (data == string.Empty)
        {
            Initialize();
            return;
        }

        // Deserializes into a separate instance, then copies each field into this one.
        Profile profile = JsonUtility.FromJson<Profile>(data);

        this._food = profile._food;
        this._money = profile._money;
        this._premiumCurrency = profile._premiumCurrency;
        _locationsPercent = profile._locationsPercent;
        _locationsUnlocked = profile._locationsUnlocked;

        _catsUnlocked = profile._catsUnlocked;
        _catsCount = profile._catsCount;

        _kingsUnlocked = profile._kingsUnlocked;
        _kingsItemsUnlocked = profile._kingsItemsUnlocked;
        _kingsItemsActive = profile._kingsItemsActive;

        _numberOfLocations = profile._numberOfLocations;
        _locationsInProgress = profile._locationsInProgress;
        _furnitureOpened = profile._furnitureOpened;
        _currentFurniture = profile._currentFurniture;
      

        TimerObject timer = null;
        int timerCount = SPlayerPrefs.GetInt("Timer Count", 0);
        // Clearing first keeps repeated loads from adding duplicate timers. Empty entries and
        // entries that fail to deserialize are skipped.
        ServiceLocator.Instance.TimeController.ClearTimers();
        for (int i = 0; i < timerCount; i++)
        {
            string serializedTimer = SPlayerPrefs.GetString($"Timer {i}", string.Empty);
            if (serializedTimer != string.Empty)
            {
                timer = TimerObjectFactory.Deserialize(serializedTimer);
                if(timer != null) ServiceLocator.Instance.TimeController.AddTimer(timer);
            }            
        }

       
        ServiceLocator.Instance.SceneController.UpdateTopbar();
    }

    int IProfile.GetLocationPercent(int location)
    {
        return _locationsPercent[location];
    }

    bool IProfile.IsLocationOpened(int location)
    {
        return _locationsUnlocked[location];
    }

    void IProfile.UnlockLocation(int location)
    {
        _locationsUnlocked[location] = true;
        SaveProfile();
    }

    void IProfile.SetLocationPercent(int location, int percent)
    {
        _locationsPercent[location] = percent;
        SaveProfile();
    }

    void IProfile.SetLocationBusy(int location, bool busy)
    {
        _locationsInProgress[location] = busy;
        SaveProfile();
    }

    void IProfile.UnlockCat(int location, int cat)
    {
        _catsUnlocked[location * 9 + cat] = true;
        _catsCount[location * 9 + cat] = 1;
        SaveProfile();
    }

    void IProfile.AddCats(int location, int cat, int count)
    {
        _catsCount[location * 9 + cat] += count;
        SaveProfile();
    }

    int IProfile.CurrentMoney()
    {
        return _money;
    }

    int IProfile.CurrentFood()
    {
        return _food;
    }

    void IProfile.Spend(int money)
    {
        // There is no balance check here, so the result can go below zero unless the caller checks
        // first.
        _money -= money;
        SaveProfile();
    }

    void IProfile.SpendPremium(int amount)
    {
        _premiumCurrency -= amount;
        SaveProfile();
    }

    void IProfile.AddMoney(int money)
    {
        _money += money;
        SaveProfile();
    }

    void IProfile.AddFood(int amount)
    {
        _food += amount;
        SaveProfile();
    }

    void IProfile.AddPremium(int amount)
    {
        _premiumCurrency += amount;
        SaveProfile();
    }

    int IProfile.CurrentPremiumCurrency()
    {
        return _premiumCurrency;
    }

    int IProfile.NumberOfLocations()
    {
        return _numberOfLocations;
    }

    bool IProfile.IsKingOpened(int location)
    {
        return _kingsUnlocked[location];
    }

    bool IProfile.IsKingItemActive(int location, int item)
    {
        // King items use 5 slots per location. For example, location 1 and item 2 read slot 7.
        return _kingsItemsActive[location * 5 + item];
    }

    bool IProfile.IsKingItemOpened(int location, int item)
    {
        return _kingsItemsUnlocked[location * 5 + item];
    }

    void IProfile.OpenKingItem(int location, int item)
    {
        _kingsItemsUnlocked[location * 5 + item] = true;
        SaveProfile();
    }

    void IProfile.ToggleKingItem(int location, int item, bool active)
    {
        _kingsItemsActive[location * 5 + item] = active;
        SaveProfile();
    }

    bool IProfile.TryFeed()
    {
        // Food is only decremented and saved when some is left. Otherwise the method returns false
        // and nothing changes.
        if(_food > 0)
        {
            _food--;
            SaveProfile();
            return true;
        }
        return false;
    }

    bool IProfile.IsFurnitureOpened(int furniture)
    {
        return _furnitureOpened[furniture];
    }

    void IProfile.UnlockFurniture(int furniture)
    {
        _furnitureOpened[furniture] = true;
        SaveProfile();
    }

    string IProfile.GetCurrentFurnitureSet()
    {
        return _currentFurniture;
    }

    void IProfile.SetFutnitureSet(string table)
    {
        _currentFurniture = table;
        SaveProfile();
    }
}
