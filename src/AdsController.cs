/*
 * Shows the plugin's rewarded videos and interstitials and keeps a PlayerPrefs count of successful
 * rewarded views. The count restarts on the first successful view of a new day. ShowAd checks the
 * count and shows no interstitial once it reaches six.
 */
using System;
using UnityEngine;
using Dordevel;

public class AdsController : MonoBehaviour
{
    public int SearchTimes { get => PlayerPrefs.GetInt("SearchTimes", 0); set => PlayerPrefs.SetInt("SearchTimes", value); }
    public int VATimes { get => PlayerPrefs.GetInt("VATimes", 0); set => PlayerPrefs.SetInt("VATimes", value); }
    /// <summary>
    /// Stores only DateTime.DayOfYear, so the year is never compared.
    /// </summary>
    int _lastVADay { get => PlayerPrefs.GetInt("_lastVADay", 0); set => PlayerPrefs.SetInt("_lastVADay", value); }

    public void ShowVA(Action<bool> callback)
    {
        DordevelLocator.getPlugin().ShowRewardedVideoAd((result) =>
        {
                // The caller's callback runs before the counter is updated.
                callback.Invoke(result);
                if (result)
                {
                    Debug.Log($"Day: {DateTime.Now.DayOfYear}");
                    
                    // The reset happens only when a successful view lands on a new day. Until
                    // then, VATimes keeps the previous day's total, so ShowAd still reads that
                    // total.
                    if(_lastVADay != DateTime.Now.DayOfYear)
                    {
                        _lastVADay = DateTime.Now.DayOfYear;
                        VATimes = 0;
                    }
                    VATimes++;
                }
        });
    }

    public void ShowAd()
    {
        if(VATimes < 6)
        {
            DordevelLocator.getPlugin().ShowInterstitial();
        }
    }
}
