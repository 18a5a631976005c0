// Stand-in for the game's ads plug-in AdsController: a video ad is always available and closes on the next frame
// (the game assigns OnAdsClosed right after ShowAds); no banner or interstitial shows here.
using System;
using UnityEngine;

public class AdsController : MonoBehaviour
{
    [NonSerialized] public Action OnAdsBannerLoaded;
    [NonSerialized] public Action OnAdsClosed;

    private bool m_showingVideo;

    public GoogleAnalyticsV4 GA { get; } = new GoogleAnalyticsV4();

    /// <summary>Number of videos shown (not the plug-in's API).</summary>
    public int VideosShown { get; private set; }

    public void Initialize() { }

    public bool HasVideoAds() { return true; }

    public void ShowAds()
    {
        VideosShown++;
        m_showingVideo = true;
    }

    public void ShowGoogleInterstitial() { }

    private void Update()
    {
        if (!m_showingVideo) return;
        m_showingVideo = false;
        if (OnAdsClosed != null) OnAdsClosed();
    }
}
