// Stand-in for the AdMob ad service, which is not rebuilt: it prints what an ad would show.
using System;

public static class AdmobUtils
{
    /// <summary>Each third call of showInterstitialByPlayCount shows the interstitial.</summary>
    const int PLAYS_PER_INTERSTITIAL = 3;

    static bool interstitialLoaded;
    static int playCount;

    public static bool isInterstitialLoaded()
    {
        return interstitialLoaded;
    }

    public static void loadInterstitial()
    {
        interstitialLoaded = true;
    }

    public static void showInterstitial()
    {
        Console.WriteLine("ad: interstitial");
    }

    public static void showInterstitialByPlayCount()
    {
        playCount++;
        if (playCount % PLAYS_PER_INTERSTITIAL == 0)
        {
            showInterstitial();
        }
    }

    public static void showAdmobBanner()
    {
        Console.WriteLine("ad: banner");
    }
}
