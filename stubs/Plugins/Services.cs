/*
 * Plain stand-ins for the outside services the game calls: the ad plugin (AdsAPI, found through
 * Dordevel.DordevelLocator; a rewarded video counts as watched at once and none is shown),
 * Amplitude analytics and the AudioManagement sound player. Each only logs a line.
 */
using System;
using System.Collections.Generic;

namespace AdsAPI
{
    public interface IAdsPlugin
    {
        void ShowRewardedVideoAd(Action<bool> callback);
        void ShowInterstitial();
        void HideBanner();
    }
}

namespace Dordevel
{
    public static class DordevelLocator
    {
        private static readonly AdsAPI.IAdsPlugin Plugin = new LoggingAds();

        public static AdsAPI.IAdsPlugin getPlugin() => Plugin;

        private class LoggingAds : AdsAPI.IAdsPlugin
        {
            public void ShowRewardedVideoAd(Action<bool> callback)
            {
                Console.WriteLine("Ads: rewarded video watched");
                callback(true);
            }

            public void ShowInterstitial() => Console.WriteLine("Ads: interstitial shown");

            public void HideBanner() => Console.WriteLine("Ads: banner hidden");
        }
    }
}

public class Amplitude
{
    public static Amplitude Instance { get; } = new Amplitude();

    public void logEvent(string eventName) => Console.WriteLine($"Analytics: {eventName}");

    public void logEvent(string eventName, IDictionary<string, object> properties)
    {
        var values = new List<string>();
        foreach (var pair in properties)
        {
            values.Add($"{pair.Key}={pair.Value}");
        }
        Console.WriteLine($"Analytics: {eventName} ({string.Join(", ", values)})");
    }
}

namespace AudioManagement
{
    public class AudioManager
    {
        public static AudioManager Instance { get; } = new AudioManager();

        public AudioTrack GetTrack(string name) => new AudioTrack(name);
    }

    public class AudioTrack
    {
        private readonly string _name;

        public AudioTrack(string name)
        {
            _name = name;
        }

        public void Play() => Console.WriteLine($"Audio: {_name} plays");
    }
}
