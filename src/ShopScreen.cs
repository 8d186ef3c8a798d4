using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The furniture shop: tables bought with milk; the chosen one becomes the furniture set of every location.
/// </summary>
public class ShopScreen : MonoBehaviour
{
    public LocalText[] Names;
    public Text[] Prices;
    public Image[] Icons;
    public GameObject[] OwnedMarks;
    public GameObject[] InUseMarks;
    public GameObject[] Buttons;

    public void Open()
    {
        gameObject.SetActive(true);
        Refresh();
        var location = ServiceLocator.Instance.LocationLoader.GetLocationController();
        if (location != null)
            location.LocationTutorial.OpenShopEvent();
    }

    public void Close()
    {
        gameObject.SetActive(false);
        var location = ServiceLocator.Instance.LocationLoader.GetLocationController();
        if (location != null)
            location.LocationTutorial.CloseShopEvent();
    }

    /// <summary>
    /// Buys the table for its price in milk unless it is owned, then makes it the furniture set; too little milk buys nothing.
    /// </summary>
    public void Buy(int index)
    {
        var profile = ServiceLocator.Instance.Profile;
        var table = ServiceLocator.Instance.ResourceLoader.GetAllTables()[index];
        if (!profile.IsFurnitureOpened(table.ID))
        {
            if (profile.CurrentPremiumCurrency() < table.Price)
                return;
            profile.SpendPremium(table.Price);
            profile.UnlockFurniture(table.ID);
            //the tutorial's "Buy a new table!": nothing else finishes it, and closing the shop goes on to step 12 only after it
            ServiceLocator.Instance.TutorialController.FinishStep(11);
        }
        profile.SetFutnitureSet(table.name);
        ServiceLocator.Instance.ResourceLoader.SelectTable(table.name);
        var location = ServiceLocator.Instance.LocationLoader.GetLocationController();
        if (location != null)
            location.UpdateLocationObjects();
        Refresh();
    }

    /// <summary>
    /// Points at the first table not owned yet.
    /// </summary>
    public void HighlightButton()
    {
        var tables = ServiceLocator.Instance.ResourceLoader.GetAllTables();
        for (int i = 0; i < tables.Length; i++)
        {
            if (!ServiceLocator.Instance.Profile.IsFurnitureOpened(tables[i].ID))
            {
                var button = Buttons[i];
                LeanTween.scale(button, Constants.VectorOne * 1.2f, 0.3f).setEaseInOutQuad().setOnComplete(() =>
                {
                    LeanTween.scale(button, Constants.VectorOne, 0.3f).setEaseInOutQuad();
                });
                return;
            }
        }
    }

    private void Refresh()
    {
        var profile = ServiceLocator.Instance.Profile;
        var tables = ServiceLocator.Instance.ResourceLoader.GetAllTables();
        for (int i = 0; i < tables.Length; i++)
        {
            Names[i].TextEnglish = tables[i].NameEng;
            Names[i].TextRussian = tables[i].NameRu;
            Prices[i].text = tables[i].Price.ToString();
            Icons[i].sprite = tables[i].ShopIcon;
            OwnedMarks[i].SetActive(profile.IsFurnitureOpened(tables[i].ID));
            InUseMarks[i].SetActive(tables[i].name == profile.GetCurrentFurnitureSet());
        }
    }
}
