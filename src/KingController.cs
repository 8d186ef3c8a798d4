using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each king has it's personal controller. 
/// It handles king states and feeding system.
/// </summary>
public class KingController : MonoBehaviour
{
    public GameObject King;
    public LocalText KingName;    
    public LocalText KingState;    
    public Text KingProgressText;    
    public Image KingProgress;    
    public SpriteRenderer Background;
    public Text CurrentFish;
    public GameObject HungryBubble;
    public GameObject ItemsMenu;
    public GameObject ItemsMenuButton;
    public GameObject[] KingItemGameObjects;
    public GameObject[] KingItemIcons;
    public Transform StuffContainer;
    public Transform FishContainer;
    public GameObject RewardPanel;
    public Image RewardImage;
    public LocalText RewardNameText;
    public Sprite CoinsSprite;
    public Sprite BottlesSprite;
    private KingAnimator _kingAnimator;
    private King _king;
    private float _menuY0;

    private bool _menuShown;
    private KingWorkTimer _timer;
    private int _id;
    private bool _isHungry;
    private bool _readyForFood;
    private Vector3 _fishInitialPosition;
    private LocationController _locationController;
    private RectTransform _itemMenuRect;
    private StringBuilder _stringBuilder = new StringBuilder();

    //Colors for hunger/work progress bar
    private Color Yellow = new Color(255.0f / 255.0f, 216.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f);
    private Color Red = new Color(178.0f / 255.0f, 3.0f / 255.0f, 20.0f / 255.0f, 255.0f / 255.0f);

    /// <summary>
    /// Initializes king after <c>King</c> object is opened. <br/>
    /// </summary>
    /// <param name="kingAsset">king asset: skeleton prefab, names, location reward and AI items</param>
    /// <param name="id">king id corresponds to location id</param>
    public void Initialize(King kingAsset, int id)
    {
        if (!ServiceLocator.Instance.Profile.IsKingOpened(id))
            return;
        _id = id;

        _king = kingAsset;      

        //intializing animations
        _kingAnimator = King.GetComponent<KingAnimator>();
        _kingAnimator.Initialize(kingAsset.KingSkeleton);

        _locationController = ServiceLocator.Instance.LocationLoader.GetLocationController();

        KingName.TextEnglish = _king.NameEn;
        KingName.TextRussian = _king.NameRu;

        _itemMenuRect = ItemsMenu.GetComponent<RectTransform>();
        _menuY0 = _itemMenuRect.anchoredPosition.y;

        KingProgressText.gameObject.SetActive(false);

        //King work timer initializing
        _timer = (KingWorkTimer)ServiceLocator.Instance.TimeController.GetTimers().Find(timer => timer.GetType() == typeof(KingWorkTimer) && ((KingWorkTimer)timer).LocationID == id);
        if (_timer == null)
        {
            //each king gives reward after 1800 secs
            _timer = ServiceLocator.Instance.TimeController.CreateTimer<KingWorkTimer>(1800, id);
        }

        _fishInitialPosition = FishContainer.position;

        ResizeBackgroundToScreen();
        
        //initializing king AI items and adjusting their related icons visibility
        foreach (Transform child in StuffContainer)
            Destroy(child.gameObject);
        var addedItem = false;
        
        for (int i = 0; i < _king.KingStuff.Length; i++)
        {            
            KingItemGameObjects[i] = Instantiate(_king.KingStuff[i], _king.KingStuff[i].transform.localPosition, Constants.IdentityQuaternion, StuffContainer).gameObject;
            KingItemGameObjects[i].SetActive(ServiceLocator.Instance.Profile.IsKingItemActive(id, i));
            KingItemIcons[i].SetActive(ServiceLocator.Instance.Profile.IsKingItemOpened(id, i));
            KingItemIcons[i].transform.GetChild(0).gameObject.SetActive(ServiceLocator.Instance.Profile.IsKingItemActive(id, i));
            if (!addedItem && ServiceLocator.Instance.Profile.IsKingItemOpened(id, i))
                addedItem = true;
        }
        ItemsMenuButton.SetActive(addedItem);

        //update fish
        CurrentFish.text = ServiceLocator.Instance.Profile.CurrentFood().ToString();
    }

    /// <summary>
    /// Performs when player opens king's personal window. <br/>
    /// Initialize
    /// </summary>
    public void Show()
    {
        CurrentFish.text = ServiceLocator.Instance.Profile.CurrentFood().ToString();
        if (ServiceLocator.Instance.TutorialController.CurrentStep() <= 15)
        {
            UIFinger.Instance.ShowFish();
        }
    }

    /// <summary>
    /// Handles time events related to kings. <paramref name="TimerObject">timer</paramref> may be related to any king. <br/>
    /// Resets work timer and closes rewarding elements.
    /// </summary>
    /// <param name="timer"> timer that triggered event </param>
    public void HandleKingWork(TimerObject timer)
    {
        //Null check = Location screen is opened.
        if (_king == null)
            return;

        if (timer is KingWorkTimer kingTimer && kingTimer.LocationID==_id)
        {
            if (!kingTimer.IsDone())
            {
                kingTimer.Wait();
                ShowHunger(true);
            }
            else
            {
                //king's work is done
                GiveGift();
                _kingAnimator.WaitWithGift(true);
                //reset timer
                kingTimer.Reset();
                ServiceLocator.Instance.Profile.SaveTimers();
            }
        }
    }

    /// <summary>
    /// Performs when player feeds current king. <br/>
    /// Handles feeding system logic.    
    /// </summary>
    public void Feed()
    {
        if (!_readyForFood)
            return;
        if (!_isHungry)
            return;

        if (ServiceLocator.Instance.Profile.TryFeed())
        {            
            if (_timer.IsWaiting)
            {
                if (_timer.FedTimes == 0 && ServiceLocator.Instance.TutorialController.CurrentStep() <= 16)
                {
                    _timer.RealEnd = ServiceLocator.Instance.TimeController.GetCurrentTime() + 10;
                    _timer.RealStart = ServiceLocator.Instance.TimeController.GetCurrentTime();
                }

                _timer.Feed();
                ServiceLocator.Instance.Profile.SaveTimers();
                CurrentFish.text = ServiceLocator.Instance.Profile.CurrentFood().ToString();
                ShowHunger(false);
                _readyForFood = false;

                _locationController.LocationTutorial.FeedKingEvent();
                UIFinger.Instance.Kill(true);
            }                        
        }
        else
            PopupController.Instance.ShowNotEnoughFish();                
    }

    /// <summary>
    /// Gives random reward after each king work cycle is done. <br/>
    /// If the player doesn't have enough gems returns coins.
    /// </summary>
    private void GiveGift()
    {
        int reward = Random.Range(0, 100);

        int currentStep = ServiceLocator.Instance.TutorialController.CurrentStep();

        _locationController.LocationTutorial.GetKingRewardEvent();

        //if king's reward is map
        if (currentStep == 15)
        {
            reward = 0;
        }
        if(currentStep==17 && !ServiceLocator.Instance.Profile.IsLocationOpened(_id+1))
        {
            GiveMap();
            var time = ServiceLocator.Instance.TimeController.GetCurrentTime();

            _timer.TimeStart = time;
            _timer.RealStart = time;

            _timer.RealEnd = time + 1800;
            _timer.TimeEnd = time + 900;
            ServiceLocator.Instance.Profile.SaveTimers();
            return;
        }

        if (reward>=35)
        {
            if (UnlockItem())
                return;
            reward = Random.Range(0, 35);
        }
        if (reward < 5)
        {
            int count = Random.Range(1, 4);

            if (currentStep == 15)
            {
                count = 8;
            }
            RewardNameText.TextEnglish = $"{count} Bottles of milk";
            RewardNameText.TextRussian = $"{count} Бутылок молока";
            RewardImage.sprite = BottlesSprite;
            RewardPanel.SetActive(true);
            ServiceLocator.Instance.Profile.AddPremium(count);
        }
        else if (reward < 35)
        {
            int count = Random.Range(10, 21);
            RewardNameText.TextEnglish = $"{count} Coins";
            RewardNameText.TextRussian = $"{count} Дублонов";
            RewardImage.sprite = CoinsSprite;
            RewardPanel.SetActive(true);
            ServiceLocator.Instance.Profile.AddMoney(count);
        }
    }

    public void CloseReward()
    {
        _locationController.LocationTutorial.FinishKingRewardEvent();
        RewardPanel.SetActive(false);

        //tutorial 17 lvl step
        if (ServiceLocator.Instance.TutorialController.CurrentStep() == 17)
            _locationController.Screens.HideKing();
     }

    /// <summary>
    /// Gives location that corresponds to king's position in locations array.
    /// </summary>
    private void GiveMap()
    {
        ServiceLocator.Instance.Profile.UnlockLocation(_id + 1);

        string locationName = string.Empty;
        //get location names
        if (LocalManager.Ru)
            locationName = ServiceLocator.Instance.ResourceLoader.GetLocation(_id + 1, 0).NameRu;
        else
            locationName = ServiceLocator.Instance.ResourceLoader.GetLocation(_id + 1, 0).NameEng;

        RewardNameText.TextEnglish = $"New Location : {locationName}";
        RewardNameText.TextRussian = $"Новая Локация : {locationName}";
        RewardImage.sprite = _king.NextLocation;
        RewardPanel.SetActive(true);
        ServiceLocator.Instance.LocationLoader.GetMapController().Builder.Build();
    }

    /// <summary>
    /// Checks if there are any unlocked king items in current location. <br/>
    /// If so - unlocks it.
    /// </summary>
    /// <returns>Returns true if there are any new items.</returns>
    private bool UnlockItem()
    {
        int start = Random.Range(0, _king.KingStuff.Length);
        KingObject unlocked = null;        
        for (int i = 0; i < _king.KingStuff.Length; i++)
        {
            if (!ServiceLocator.Instance.Profile.IsKingItemOpened(_id, start))
            {
                unlocked = _king.KingStuff[start];
                break;
            }
            start = (start + 1) % _king.KingStuff.Length;
        }

        if (unlocked != null)
        {
            RewardPanel.SetActive(true);
            RewardImage.sprite = unlocked.IconSprite;
            RewardNameText.TextEnglish = unlocked.NameEnglish;
            RewardNameText.TextRussian = unlocked.NameRussian;
            KingItemGameObjects[start].SetActive(true);
            KingItemIcons[start].SetActive(true);
            KingItemIcons[start].transform.GetChild(0).gameObject.SetActive(true);
            // AI object and it's icon become opened and active
            ServiceLocator.Instance.Profile.OpenKingItem(_id, start);
            ServiceLocator.Instance.Profile.ToggleKingItem(_id, start, true);
            ItemsMenuButton.SetActive(true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Changes visibility of AI item and related icon to opposite.
    /// </summary>
    public void ToggleItem(int item)
    {
        var icon = KingItemIcons[item].transform.GetChild(0).gameObject;
        bool active = icon.activeSelf;
        icon.SetActive(!active);
        KingItemGameObjects[item].SetActive(!active);
        ServiceLocator.Instance.Profile.ToggleKingItem(_id, item, !active);
    }

    /// <summary>
    /// Performs when player opens AI menu. <br/>
    /// Shows bunch of icons (related to king's items) and moves them using lean tween
    /// </summary>
    public void ToggleMenu()
    {
        _menuShown = !_menuShown;
        if (_menuShown)
        {
            LeanTween.value(ItemsMenu, v => _itemMenuRect.anchoredPosition = new Vector2(0, v), _menuY0, _menuY0 + 200, 1).setEase(LeanTweenType.easeInOutExpo);
            FishContainer.position += Constants.Up;
        }
        else
        {
            FishContainer.position = _fishInitialPosition;
            LeanTween.value(ItemsMenu, v => _itemMenuRect.anchoredPosition = new Vector2(0, v), _menuY0 + 200, _menuY0, 1).setEase(LeanTweenType.easeInOutExpo);
        }
    }

    /// <summary>
    /// Sets hunger status of current king object.
    /// </summary>
    /// <param name="isHungry"> New hunger state</param>
    public void ShowHunger(bool isHungry)
    {
        _isHungry = isHungry;
        if (_isHungry)
        {
            HungryBubble.gameObject.SetActive(true);
            HungryBubble.transform.localScale = Constants.VectorZero;
            LeanTween.scale(HungryBubble, Constants.VectorOne, .8f).setEaseOutElastic();
            KingState.TextEnglish = "hungry";
            KingState.TextRussian = "голоден";
            _kingAnimator.SetHungry(true);
        }
        else
        {
            KingState.TextEnglish = "busy";
            KingState.TextRussian = "работает";
            _kingAnimator.SetHungry(false);
            HungryBubble.gameObject.SetActive(false);
        }
    }

    //when player minigame is over - show new king hunger bubble
    public void SetFeedReady(bool ready)
    {
        _readyForFood = ready;
    }

    private void Update()
    {
        //Null check = Location screen is opened.
        if (_king == null)
            return;

        if (_timer != null && _timer.FedTimes > 0 && !_isHungry)
        {
            //player fed hunger - show progress bar and loading time
            KingProgressText.gameObject.SetActive(true);
            var currTime = ServiceLocator.Instance.TimeController.GetCurrentTime();
            float percent = (float)((currTime - _timer.TimeStart) / (_timer.TimeEnd - _timer.TimeStart));
            if (_timer.FedTimes == 1)
                percent = percent / 2;
            KingProgress.fillAmount = 1 - percent;
            KingProgress.color = Color.Lerp(Yellow, Red, percent);
            KingProgressText.text = _stringBuilder.Append(((int)(_timer.TimeEnd - currTime) / 60).ToString("00")).Append(":").Append(((int)(_timer.TimeEnd - currTime) % 60).ToString("00")).ToString();
            _stringBuilder.Clear();
        }
        else
        {
            KingProgressText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Resizes current background sprite to fit the screen in any orientation
    /// </summary>
    private void ResizeBackgroundToScreen()
    {
        if (Background?.sprite == null)
            return;

        Background.transform.localScale = Vector3.one;

        var width = Background.sprite.bounds.size.x;
        var height = Background.sprite.bounds.size.y;

        var worldScreenHeight = ServiceLocator.Instance.MainCamera.orthographicSize * 2.0f;
        var worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        var scale = Mathf.Max(worldScreenWidth / width, worldScreenHeight / height);
        Background.transform.localScale = new Vector3(scale, scale, 1f);
    }
}
