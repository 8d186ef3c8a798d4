/*
 * Sets up a persistent registry of game services: Awake finds scene components or creates objects,
 * initializes them in dependency order and publishes them through Instance; Start plays the "Main"
 * track and hides the banner.
 */
using AdsAPI;
using AudioManagement;
using UnityEngine;
using Dordevel;

public class ServiceLocator : MonoBehaviour
{
    public Camera MainCamera;
    public static ServiceLocator Instance { get; private set; }
    public ILocationLoader LocationLoader { get;private set; }
    public IResourceLoader ResourceLoader { get;private set; }
    public ITimeController TimeController { get;private set; }
    public AdsController AdsController { get;private set; }
    public SceneController SceneController { get;private set; }
    public TutorialController TutorialController { get;private set; }
    public IProfile Profile { get; private set; }

    private void Awake()
    {
        // Survives scene loads, so Instance and its services stay reachable after a scene change.
        DontDestroyOnLoad(this);
        Instance = this;
        MainCamera = Camera.main;
        TimeController = FindObjectOfType<TimeController>();
        // Adds a TimeController to this object when the scene has none, so TimeController is never
        // null afterwards.
        if(TimeController == null)
        {
            TimeController = gameObject.AddComponent<TimeController>();
        }
        ResourceLoader = new ResourceLoader();
        ResourceLoader.Initialize();
        LocationLoader = new LocationLoader();
        TutorialController = FindObjectOfType<TutorialController>();
        SceneController = FindObjectOfType<SceneController>();
        AdsController = FindObjectOfType<AdsController>();
        Profile = new Profile();
        SceneController?.Initialize();
        Profile.LoadProfile();

        // Must follow LoadProfile so that the saved furniture set picks the table.
        ResourceLoader.SelectTable(Profile.GetCurrentFurnitureSet());
    }

    public void Start()
    {
        // Runs in Start, after the Awake calls of the objects in the loaded scene.
        AudioManager.Instance.GetTrack("Main").Play();
        DordevelLocator.getPlugin().HideBanner();
    }
}
