/*
 * Manages AdMob ads through a lazily created singleton, using either a rewarded video or an
 * interstitial depending on _myUseRewarded. Initialize stores four caller callbacks and wires the
 * SDK events to handlers. It must run before PedirPropaganda or MostrarPropaganda while ads are
 * on, because those use the ad objects it sets up. PedirPropaganda loads an ad, and
 * MostrarPropaganda shows it if loaded, or otherwise a notice. The handlers forward the SDK events
 * to the stored callbacks, log view time to analytics on close, and re-request after a load
 * failure while fewer than three requests have been made. With _myUseAds off, both public calls
 * fire the loaded or closed callback at once.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class ControladorPropaganda : MonoBehaviour
{
    // Atributos e Propriedades:
    private static ControladorPropaganda _myInstance;
    /// <summary>
    /// Set true when an interstitial loads; nothing in this class sets it back to false.
    /// </summary>
    public static bool temVideo = false;
    private bool _myUseRewarded = false;
    private bool _myUseAds = true;
    private bool _myIsInitialized = false;
    private RewardBasedVideoAd _myRewardVideoController;
    private InterstitialAd _myInterstitial;
    private string _myAdUnitId;
    /// <summary>
    /// Time.time when MostrarPropaganda last ran, used by the close handlers to measure viewing
    /// time.
    /// </summary>
    private float _myTempoPropaganda = 0;
    /// <summary>
    /// Counts every PedirPropaganda call, including retries and calls made while ads are off; it is
    /// never reset here.
    /// </summary>
    private int tentativasPegarPropaganda = 0;

    private Delegates.EmptyDelegate _myOnAdLoaded;
    private Delegates.EmptyDelegate _myOnAdOpened;
    private Delegates.EmptyDelegate _myOnAdClosed;
    private Delegates.EmptyDelegate _myOnAdFailed;

    public static ControladorPropaganda instance
    {
        get
        {
            if (_myInstance == null)
            {
                GameObject controlador = new GameObject("Controlador Propaganda");
                _myInstance = controlador.AddComponent<ControladorPropaganda>();
            }

            return _myInstance;
        }
    }

    // Metodos:
    public void Initialize(Delegates.EmptyDelegate onAdLoaded, Delegates.EmptyDelegate onAdOpened, Delegates.EmptyDelegate onAdClosed, 
                           Delegates.EmptyDelegate onAdFailed)
    {
        if (!_myIsInitialized)
        {
            _myOnAdLoaded = onAdLoaded;
            _myOnAdOpened = onAdOpened;
            _myOnAdClosed = onAdClosed;
            _myOnAdFailed = onAdFailed;

            // The rewarded path uses the shared RewardBasedVideoAd.Instance and passes the unit id
            // at load time. The interstitial gets its unit id when it is constructed.
            if (_myUseRewarded)
            {
                if (_myRewardVideoController == null)
                    _myRewardVideoController = RewardBasedVideoAd.Instance;
                
                _myAdUnitId = ConfiguracaoTime.instance.adMobAndroidRewarded;
                Debug.Log("--> Rewarded ad unit id: " + _myAdUnitId);
                _myRewardVideoController.OnAdLoaded += HandleRewardBasedVideoLoaded;
                _myRewardVideoController.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
                _myRewardVideoController.OnAdOpening += HandleRewardBasedVideoOpened;
                _myRewardVideoController.OnAdStarted += HandleRewardBasedVideoStarted;
                _myRewardVideoController.OnAdRewarded += HandleRewardBasedVideoRewarded;
                _myRewardVideoController.OnAdClosed += HandleRewardBasedVideoClosed;
                _myRewardVideoController.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
                
                _myIsInitialized = true;
            }
            else
            {
                string myAdUnitInter = ConfiguracaoTime.instance.adMobAndroidInter;
                Debug.Log("--> interst ad unit id: " + myAdUnitInter);

                _myInterstitial = new InterstitialAd(myAdUnitInter);
                _myInterstitial.OnAdLoaded += OnInterstitialLoaded;
                _myInterstitial.OnAdFailedToLoad += OnInterstitialFailedToLoad;
                _myInterstitial.OnAdOpening += OnInterstitialOpened;
                _myInterstitial.OnAdClosed += OnInterstitialClosed;
                _myInterstitial.OnAdLeavingApplication += OnInterstitialLeftApplication;
            }
        }
    }

    public void PedirPropaganda()
    {
        Debug.Log("--> Pedir propagandas");

        tentativasPegarPropaganda += 1;

        // With ads off, the loaded callback is reported right away, so callers waiting for an ad
        // continue as normal.
        if (!_myUseAds)
        {
            Debug.LogWarning("Propagandas desligadas");

            if (_myOnAdLoaded != null)
                _myOnAdLoaded();

            return;
        }

        AdRequest request = new AdRequest.Builder()
        .AddTestDevice("TEST_DEVICE_ID_1")
        .AddTestDevice("TEST_DEVICE_ID_2")
        .Build();

        if (_myUseRewarded)
        {
            _myRewardVideoController.LoadAd(request, _myAdUnitId);
        }
        else
        {
            _myInterstitial.LoadAd(request);
        }
    }

    public void MostrarPropaganda()
    {
        if (!_myUseAds)
        {
            Debug.LogWarning("Propagandas desligadas");
            
            if (_myOnAdClosed != null)
                _myOnAdClosed();

            return;
        }

        // Recorded before the IsLoaded check, so it is also updated when only the notice is shown.
        _myTempoPropaganda = UnityEngine.Time.time;

        if (_myUseRewarded)
        {
            if (_myRewardVideoController.IsLoaded())
            {
                _myRewardVideoController.Show();
            }
            else
            {
                PopupController.instance.MostrarAviso("Não há vídeos no momento. Tente mais tarde.");
            }
        }
        else
        {
            if (_myInterstitial.IsLoaded())
            {
                _myInterstitial.Show();
            }
            else
            {
                PopupController.instance.MostrarAviso("Não há vídeos no momento. Tente mais tarde.");
            }
        }
    }

    #region REWARDED
    void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        Debug.Log("--> video reward loaded");

		if (_myOnAdLoaded != null)
			_myOnAdLoaded();
    }

    void HandleRewardBasedVideoFailedToLoad(object sender, EventArgs args)
    {
        Debug.Log("--> video reward failed to load, asking new ad");
		if (_myOnAdFailed != null)
			_myOnAdFailed();

        // Retries stop once three requests have been made in total. For example: request 1 fails
        // and is retried as request 2, request 2 fails and is retried as request 3, request 3
        // fails and no further retry is made. _myOnAdFailed fires on every failure.
        if(tentativasPegarPropaganda < 3)
            PedirPropaganda();
    }

    void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        Debug.Log("--> video reward opened");

		if (_myOnAdOpened != null)
			_myOnAdOpened();
    }

    void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        Debug.Log("--> video reward started");
    }

    /// <summary>
    /// Grants nothing itself; it only logs.
    /// </summary>
    void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        Debug.Log("--> video reward rewarded");
    }

    void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        Debug.Log("--> video reward closed");
        // Logs the seconds since MostrarPropaganda. For example, shown at 12.0 and closed at 42.5
        // logs 30.5.
        ControladorAnalytics.RegistrarEvento(ControladorAnalytics.Propagandas.TempoVisualizandoVideoAdMob, UnityEngine.Time.time - _myTempoPropaganda);
        _myTempoPropaganda = 0;
		
		if (_myOnAdClosed != null)
			_myOnAdClosed();
    }

    void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("--> video reward left app");
    }
    #endregion
    #region INTERSTITIAL
    void OnInterstitialLoaded(object sender, EventArgs args)
    {
        // Publishes availability both in AppData and in the static temVideo.
        AppData.StaticData.temPropaganda = AppData.StaticData.StatusPropaganda.TemPropaganda;
        temVideo = true;
        
        Debug.Log("--> video inter loaded");

		if (_myOnAdLoaded != null)
			_myOnAdLoaded();
    }

    void OnInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // Marks no ad in AppData, but leaves temVideo as it was.
        AppData.StaticData.temPropaganda = AppData.StaticData.StatusPropaganda.NaoTemPropaganda;

        Debug.Log("--> video inter failed to load, asking new ad");
		if (_myOnAdFailed != null)
			_myOnAdFailed();

        if(tentativasPegarPropaganda < 3)
            PedirPropaganda();
    }

    void OnInterstitialOpened(object sender, EventArgs args)
    {
        Debug.Log("--> video inter opened");

		if (_myOnAdOpened != null)
			_myOnAdOpened();
    }

    void OnInterstitialClosed(object sender, EventArgs args)
    {
        Debug.Log("--> video inter closed");
        ControladorAnalytics.RegistrarEvento(ControladorAnalytics.Propagandas.TempoVisualizandoVideoAdMob, UnityEngine.Time.time - _myTempoPropaganda);
        _myTempoPropaganda = 0;
		
		if (_myOnAdClosed != null)
			_myOnAdClosed();
    }

    void OnInterstitialLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("--> video inter left app");
    }
    #endregion
}
