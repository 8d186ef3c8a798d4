using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles all logic related to current open location.
/// </summary>
public class LocationController : MonoBehaviour
{
    public KingController KingController;
    public Transform CatsContainer;
    public LocationChair[] Chairs;
    public CollectionScreen CollectionScreen;
    public CrystalController CrystalController;
    public Transform RewardSlideContainer;
    public GameObject[] Crystals;
    public LocationScreen Screens;
    private int _sceneID;
    private Location _location;
    private LocationGrid _grid;
    private Location _locationInfo;
    private LocationScene _composer;
    private List<LocationCat> _cats;
    public LocationTutorial LocationTutorial;
    private CatsWorkTimer _workTimer;
    private CatsMoveTimer _moveTimer;
    private GameObject _currentMinigame;
    public LocationChair ActiveChair { get; private set; }
    private RewardController _rewardController;
    private TutorialController _tutorial;
    private int _minigameIdex;

    private void Awake()
    {
        //pairs this controller with current controller static instance.
        ServiceLocator.Instance.LocationLoader.SetLocationController(this);

        ServiceLocator.Instance.MainCamera.orthographic = true;
    }

    private void Start()
    {
        _sceneID = ServiceLocator.Instance.LocationLoader.GetLocationId();
        _location = ServiceLocator.Instance.ResourceLoader.GetLocation(_sceneID, 0);

        _rewardController = GetComponent<RewardController>();
        _rewardController.Inititialize(this, _sceneID, _location.CatsList);

        KingController.Initialize(_location.King, _location.LocationID);

        _composer = GetComponent<LocationScene>();
        _composer.Initialize(_location);
        _composer.SetSprites();

        _composer.SetNavigationButtonsActive(true, true, true, ServiceLocator.Instance.Profile.IsKingOpened(_sceneID));             
        _grid = new LocationGrid();

        _grid.InitializeNodes();
        CreateCats();
        LoadWork();
        InitializeTutorial();

        Screens.Initialize(_location);
        ServiceLocator.Instance.TimeController.SubscribeToEvent(Handler);
    }

    //sets timer for wandering
    private void InitializeTutorial()
    {
        _tutorial = ServiceLocator.Instance.TutorialController;
        LocationTutorial = GetComponent<LocationTutorial>();
        LocationTutorial.Initialize(_cats, Chairs);
        LocationTutorial.StartTutorialEvent();
        if (_tutorial.CurrentStep() != 0)
            _moveTimer = ServiceLocator.Instance.TimeController.CreateTimer<CatsMoveTimer>(5);
    }

    /// <summary>
    /// Spawns each cat that is opened in profile save.
    /// </summary>
    private void CreateCats()
    {
        _cats = new List<LocationCat>();
        for (int i = 0; i < _location.CatsList.Length; i++)
        {
            if (_location.CatsList[i].IsLocked&&!ServiceLocator.Instance.Profile.IsCatUnlocked(_sceneID, i))
                continue;
            SpawnCat(i);
        }
    }

    /// <summary>
    /// If there is any timer related to searching cats clock task it and start animating timer on the sceene.
    /// </summary>
    private void LoadWork()
    {
        if (!ServiceLocator.Instance.Profile.IsLocationInProgress(_sceneID))
            return;

        _workTimer = (CatsWorkTimer)ServiceLocator.Instance.TimeController.GetTimers().Find(timer => timer.GetType() == typeof(CatsWorkTimer) && ((CatsWorkTimer)timer).LocationID == _sceneID);

        var currentWorkingCats = _workTimer.CatsID;

        for (int i = 0; i < currentWorkingCats.Length; i++)
        {
            ActiveChair = Chairs[i];
            _cats[currentWorkingCats[i]].SitInChair();
            _grid.LeaveNode(_cats[currentWorkingCats[i]].GetNodeIndex());
            _cats[currentWorkingCats[i]].Work(_composer.SpinGlobe);
        }

        ActiveChair = null;

        _composer.SetState(LocationScene.LocationState.InProgress);
        CrystalController.SetProbability(ServiceLocator.Instance.Profile.GetLocationPercent(_sceneID));
    }

    public void ShowCollection()
    {
        LocationTutorial.OpenCollectionsEvent();
        _composer.AccentNavigation(2,false);
        CollectionScreen.Show(_location);
        Amplitude.Instance.logEvent("Collection Open");
    }

    public void SetChairActive(LocationChair chair)
    {
        ActiveChair = chair;
    }

    /// <summary>
    /// Checks reference in order to prevent owerwriting active chair when one of the cats is finished its work.
    /// </summary>
    /// <param name="chair"> Compared object.</param>
    public void SetChairInactive(LocationChair chair)
    {
        if (ActiveChair == chair)
            ActiveChair = null;
    }

    /// <summary>
    /// Sets the state of current sceene depending if all the chairs are occupied.
    /// </summary>
    public void ChairsStateUpdate()
    {
        if (_workTimer != null)
            return;
        if (CheckChairs())
        {
            _composer.SetState(LocationScene.LocationState.WaitingToStart);
        }
        else
        {
            _composer.SetState(LocationScene.LocationState.Idle);
        }
    }

    public void CHEAT()
    {
    }

    private void Update()
    {
        //Watches for free cat nodes to manage wandering
        _grid.Update();
    }

    public void FinishRewards()
    {
        Amplitude.Instance.logEvent("Finish Rewards");
        LocationTutorial.FinishRewardEvent();
        if (_tutorial.SearchTimes() % 4 == 3)
            ServiceLocator.Instance.AdsController.ShowAd();
    }

    /// <summary>
    /// Checks chairs to start cats search.
    /// </summary>
    /// <returns> result of check.</returns>
    private bool CheckChairs()
    {
        bool start = true;
        if(_tutorial.CurrentStep()>=8&&_tutorial.CurrentStep()<12)
        {
            return false;
        }
        for (int i = 0; i < Chairs.Length; i++)
        {
            start = start && Chairs[i].GetCat() != null;
            if (!start)
                break;
        }
        if (start)
        {
            CrystalController.SetProbability(ServiceLocator.Instance.Profile.GetLocationPercent(_sceneID));
        }
        else
        {
            CrystalController.SetProbability(0);
        }
        LocationTutorial.ChairsCheckedEvent(start);
        return start;
    }

    private void Handler(TimerObject timer)
    {
        //handle cats wandering timer by time in  to 5 seconds     
        if (timer is CatsMoveTimer moveTimer)
        {
            int index = Random.Range(0, _cats.Count);
            if (_cats[index].IsIdle())
            {
                if (_cats[index].IsWorking())
                    _cats[index].Work(_composer.SpinGlobe);
                moveTimer.ResetTimer(5);
                return;
            }
            //Animates cats wandering ,so they are not stuck in one place
            int node = _grid.GetFreeNode(_cats);
            _grid.OccupyNode(node);
            _grid.LeaveNode(_cats[index].GetNodeIndex());
            _cats[index].MoveTo(_grid.GetNode(node), node);
            moveTimer.ResetTimer(5);
        }

        //handling timer that time cats need to find crystal
        else if (timer is CatsWorkTimer workTimer)
        {
            if (workTimer.LocationID == _sceneID && !workTimer.IsWaiting)
            {
                _composer.SetState(LocationScene.LocationState.WaitingToTake);
                _composer.ResetTimer();

                //cats end worki animation , reward player window appears
                for (int i = 0; i < workTimer.CatsID.Length; i++)
                {
                    _cats[workTimer.CatsID[i]].StopWork();
                }

                //save simple progress to save progress if user exits cell searching
                ServiceLocator.Instance.Profile.SetLocationBusy(_sceneID, true);

                //set timer to waitint to stop the animation of irleventworkig animatios
                workTimer.Wait();

                ServiceLocator.Instance.Profile.SaveTimers();
            }
        }
        else
            KingController.HandleKingWork(timer);
    }

    public void FreeGridNode(int node)
    {
        _grid.LeaveNode(node);
    }

    public void BackToMap()
    {
        LocationTutorial.BackToMapEvent();
        ServiceLocator.Instance.LocationLoader.CloseLocation();
        Unsubscribe();
    }

    /// <summary>
    /// Sets the backgrounds of current location.
    /// </summary>
    public void UpdateLocationObjects()
    {
        _composer.SetSprites();
    }

    /// <summary>
    /// Shows current king window.
    /// </summary>
    public void ShowKing()
    {
        KingController.Show();        
        _composer.SwitchToKing(true);
        _composer.AccentNavigation(1,false);
        LocationTutorial.OpenKingEvent();
    }

    /// <summary>
    /// Destroys last timer subscriptions.
    /// </summary>
    private void Unsubscribe()
    {
        ServiceLocator.Instance.TimeController.Unsubscribe(Handler);
        _moveTimer?.Stop();
    }

    public void SpawnCat(int cat)
    {
        int node = _grid.GetFreeNode(_cats);            
        LocationCat catObj = Instantiate(_location.CatsList[cat].CatPrefab, Constants.VectorZero, Constants.IdentityQuaternion).GetComponent<LocationCat>();
        catObj.transform.SetParent(CatsContainer, true);
        catObj.Initialize(this, _location.CatsList[cat], _grid.GetNode(node));
        _cats.Add(catObj);
        _grid.OccupyNode(node);
        catObj.SetNodeIndex(node);
        _composer.UpdateProgress(_cats.Count, _location.CatsList.Length);
    }

    /// <summary>
    /// Performs when player clicks start search button on scene.
    /// </summary>
    public void StartSearching()
    {
        _composer.SetState(LocationScene.LocationState.InProgress);
        int[] catsID = new int[Chairs.Length];

        for (int i = 0; i < catsID.Length; i++)
        {
            catsID[i] = Chairs[i].GetCat().CatID;

            _cats[catsID[i]].Work(_composer.SpinGlobe);            
        }

        _workTimer = ServiceLocator.Instance.TimeController.CreateTimer<CatsWorkTimer>(GetSearchLength(), _sceneID, catsID);
        ServiceLocator.Instance.Profile.SetLocationBusy(_sceneID, true);
        ServiceLocator.Instance.Profile.SaveTimers();
        LocationTutorial.StartSearchEvent();
        Amplitude.Instance.logEvent("Start Searching");
    }

    public int GetNumberOfOpenedCats()
    {
        return _cats.Count;
    }

    //can be changed depending on tutorial steps
    private int GetSearchLength()
    {
        if (_tutorial.SearchTimes() == 0)
            return 1200;
        return 3600;
    }

    /// <summary>
    /// Performs when player clicks take reward button on scene.
    /// </summary>
    public void TakeReward()
    {
        if (_workTimer != null)
        {
            _rewardController.GetReward(_workTimer.CatsID[0], _workTimer.CatsID[1]);
            _workTimer.Stop();
            _workTimer = null;
            _composer.SetState(LocationScene.LocationState.Idle);
        }
        for (int i = 0; i < Chairs.Length; i++)
        {
            var cat = Chairs[i].GetCat().CatID;
            int node = _grid.GetFreeNode(_cats);

            _cats[cat].LeaveChair();

            _grid.OccupyNode(node);
            _cats[cat].MoveTo(_grid.GetNode(node), node);
            Chairs[i].SetCat(null);
        }
        ServiceLocator.Instance.Profile.SetLocationBusy(_sceneID, false);
        ServiceLocator.Instance.Profile.SaveProfile();
        ServiceLocator.Instance.Profile.SaveTimers();
        LocationTutorial.TakeRewardEvent();
        CheckChairs();
    }

    /// <summary>
    /// Performs when user clicks on current location minigame panel. <br/>
    /// Runs minigame if the player bought it before.
    /// </summary>
    /// <param name="index"> index in minigames array </param>
    public void RunMinigame(int index)
    {
        var minigameInfo = _location.Minigames[index];

        if (minigameInfo.Cost <= ServiceLocator.Instance.Profile.CurrentMoney())
        {            
            bool buyed = !PlayerPrefs.HasKey(minigameInfo.NameEnglish);
            PlayerPrefs.SetInt(minigameInfo.NameEnglish, 1);
            _minigameIdex = index;
            if (!buyed)
            {
                Destroy(_currentMinigame);
                _currentMinigame = Instantiate(minigameInfo.MinigameObject);
                _currentMinigame.GetComponent<IMinigame>().Show(minigameInfo.Reward, OnMinigameEnd);
                _composer.HideForMiniGame(true, null);
                LocationTutorial.StartMinigameEvent();
                Amplitude.Instance.logEvent("Minigame Start", new Dictionary<string,object>() { { "Name", _location.Minigames[_minigameIdex].NameRussian } });
            }
            else
                _composer.HideForMiniGame(true, minigameInfo);
                
            ServiceLocator.Instance.Profile.Spend(minigameInfo.Cost);       
        }
        else
        {
            PopupController.Instance.ShowNotEnoughCoins(minigameInfo.Cost- ServiceLocator.Instance.Profile.CurrentMoney());
        }
    }

    /// <summary>
    /// Hides minigame panel.
    /// </summary>
    public void HideMinigame()
    {
        _currentMinigame.SetActive(false);
        _composer.HideForMiniGame(false,null);
    }

    /// <summary>
    /// Restarts the game
    /// </summary>
    public void RunMinigameAgain()
    {
        RunMinigame(_minigameIdex);
    }

    /// <summary>
    /// Performs when user clicks video ad in minigame panel. <br/>
    /// Adds 25% to current cat's founding nav. <br/>
    /// Percent may be changed by Constants in <c>Profile</c> instance.
    /// </summary>
    public void VAAddCrystal()
    {
        _composer.HideForMiniGame(true, null);
        ServiceLocator.Instance.AdsController.ShowVA(result => {
            if (result)
            {
                Amplitude.Instance.logEvent("VA Chance");
                CrystalController.AddCrystal(_sceneID);
            }
            _composer.HideForMiniGame(false, null);
        });
    }

    /// <summary>
    /// Performs when user clicks video ad in minigame panel. <br/>
    /// Skips end of search dialog. <br/>
    /// </summary>
    public void VAFinishSearch()
    {
        _composer.HideForMiniGame(true, null);
        ServiceLocator.Instance.AdsController.ShowVA(result => {
            if (result)
            {
                _composer.AnimateTimer(_workTimer.TimeEnd, ServiceLocator.Instance.TimeController.GetCurrentTime());
                Amplitude.Instance.logEvent("VA Skip");
                LeanTween.delayedCall(3f, () =>
                {
                    _workTimer.TimeEnd = ServiceLocator.Instance.TimeController.GetCurrentTime();
                });
            }            
            _composer.HideForMiniGame(false, null);
        });
    }

    /// <summary>
    /// Performs when user finishes minigame. <br/>
    /// Callback from minigame
    /// </summary>
    /// <param name="reward">Reward that player got for his minigame resuls</param>
    private void OnMinigameEnd(int reward)
    {
        _composer.AnimateTimer(_workTimer.TimeEnd, _workTimer.TimeEnd - reward*60);
        _workTimer.TimeEnd = _workTimer.TimeEnd - reward * 60;
        _composer.HideForMiniGame(false,null);
        _currentMinigame.SetActive(false);
        LocationTutorial.FinishMinigameEvent();

        ServiceLocator.Instance.Profile.SaveTimers();

        Amplitude.Instance.logEvent("Minigame End", new Dictionary<string, object>() { { "Name", _location.Minigames[_minigameIdex].NameRussian } });
    }

    /// <summary>
    /// Performs when player clicks skip button in finish search window. <br/>
    /// Requires premium currency.<br/>
    /// Cost is linear.<br/>
    /// Minimum 7, Max 14.<br/>
    /// </summary>
    public void SkipBreeding()
    {
        if (ServiceLocator.Instance.TutorialController.CurrentStep()<=5)
            return;

        if (_composer.IsTimerInProgress())
            return;

        double timeLeft = ServiceLocator.Instance.TimeController.GetCurrentTime();
        timeLeft = _workTimer.TimeEnd - timeLeft;

        int currency = 14 - (int)(7 * (60 - timeLeft / 60) / 60);

        //Check if player has enough currency.
        if (ServiceLocator.Instance.Profile.CurrentPremiumCurrency() >= currency)
        {
            _composer.AnimateSkipping(currency);
            _composer.AnimateTimer(_workTimer.TimeEnd, ServiceLocator.Instance.TimeController.GetCurrentTime());
            LeanTween.delayedCall(3f, () =>
            {
                _workTimer.TimeEnd = ServiceLocator.Instance.TimeController.GetCurrentTime();                
            });
            LocationTutorial.SkipBreedingEvent();
        }     
    }

    public TimerObject GetWorkTimer()
    {
        return _workTimer;
    }
}
