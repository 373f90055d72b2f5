/*
 * Provides the shared helpers and the main service tests, imported by ServicesRulesTests through
 * its static import. Config writes an edited copy of the shipped app_config.json and returns its
 * file URL. Services then creates the AdServices object that loads that config, and RunUntil steps
 * frames until a condition holds. The tests cover loading the config from a file, loading and
 * showing an ad on each network, and a video closed early. They also cover the ad test scenes
 * switching back and forth, an analytics hit queued while its endpoint was down, starting the
 * Flurry session, and saved values after a reload. Each test starts with Engine.Reset, because
 * AdServices, AppConfig and SavedData keep static state.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using CalneNor;
using com.calnenor.ane.AirCalneNor.unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Saved data, app config, ads and analytics, driven through the game's scripts on the stand-ins.
public class ServicesTests
{
    /// <summary>
    /// The default analytics endpoint that Services uses when a test passes none.
    /// </summary>
    const string DEAD_COLLECT = "http://127.0.0.1:9/collect";

    // Steps frames, at least one, until _done holds (downloads run on other threads).
    internal static void RunUntil(Func<bool> _done, float _dt = 1f / 60f)
    {
        // The i == 0 test forces at least one step even if the condition already holds. The limit
        // is 2000 steps, so with the default 1/60 s step the game clock advances about 33.3 s. The
        // 1 ms sleep gives the download threads time to progress between steps.
        for (int i = 0; i == 0 || (i < 2000 && !_done()); i++) { Engine.Step(_dt); System.Threading.Thread.Sleep(1); }
        // Fails the test if the condition still does not hold after the step limit.
        Assert.True(_done());
    }

    // The shipped config with _edit applied, as a file URL.
    internal static string Config(Action<AppConfigData> _edit)
    {
        // Reads the shipped config from the test output folder and round-trips it through
        // JsonUtility, so edits apply to the typed fields.
        var data = JsonUtility.FromJson<AppConfigData>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "app_config.json")));
        _edit(data);
        // Every call writes the same config.json, so only the most recent Config result holds its
        // content.
        string path = Path.Combine(Application.persistentDataPath, "config.json");
        File.WriteAllText(path, JsonUtility.ToJson(data));
        return new Uri(path).AbsoluteUri;
    }

    /// <summary>
    /// Enables exactly the network whose id matches, for example Only(17) leaves 17 enabled and 1,
    /// 3 and 4 disabled.
    /// </summary>
    internal static string Only(int _network) => Config(d => d.ad_networks.ForEach(n => n.settings.enabled = n.ad_network_id == _network));

    internal static AdServices Services(string _config_url = null, string _collect_url = DEAD_COLLECT)
    {
        var services = new GameObject("AdServices").AddComponent<AdServices>();
        // When no URL is given, the component keeps its own config_url. Test 196 shows that this
        // loads the shipped config.
        if (_config_url != null) services.config_url = _config_url;
        // collect_url is always overwritten, so by default the tests send analytics to
        // DEAD_COLLECT.
        services.collect_url = _collect_url;
        return services;
    }

    [Fact]
    public void ConfigLoadsFromFileUrlAndMissingFileLeavesStateZero()
    {
        Engine.Reset();
        Services();
        RunUntil(() => AppConfig.state == AppConfig.STATE_VALID);
        // These values come from the shipped app_config.json.
        Assert.Equal(180f, AppConfig.settings.forced_ads_timeout);
        Assert.Equal("FLURRY-API-KEY", AppConfig.settings.flurry_id);
        Assert.Equal(new[] { 1, 3, 4, 17 }, AppConfig.data.ad_networks.Select(n => n.ad_network_id));
        // The ads list follows AdLocation.all_locations, which lets other tests index locations by
        // position.
        Assert.Equal(AdLocation.all_locations, AppConfig.data.ads.Select(l => l.keyword));

        Engine.Reset();
        // A file URL to a file that does not exist makes the download fail and leaves the config
        // unloaded.
        Services(new Uri(Path.Combine(Application.persistentDataPath, "none.json")).AbsoluteUri);
        RunUntil(() => Engine.logs.Any(l => l.StartsWith("AppConfig | download failed")));
        Assert.Equal(0, AppConfig.state);
        Assert.False(AdServices.CanShowAd("movie_theater"));
    }

    [Theory]
    [InlineData(17)]
    [InlineData(1)]
    [InlineData(3)]
    [InlineData(4)]
    public void EachNetworkLoadsAndShowsAVideo(int _network)
    {
        Engine.Reset();
        Services(Only(_network));
        RunUntil(() => AdServices.CanShowAd("movie_theater"));
        bool? completed = null;
        Assert.True(AdServices.ShowAd("movie_theater", _c => completed = _c));
        // While an ad plays, AdServices reports SHOWING_AD and refuses every other location.
        Assert.Equal(AdServices.AD_SERVICES_STATE.SHOWING_AD, AdServices.state);
        Assert.False(AdServices.CanShowAd("between_scenes"));
        RunUntil(() => completed != null);
        Assert.True(completed);
        Assert.True(AdServices.ad_completed);
        Assert.NotEqual(AdServices.AD_SERVICES_STATE.SHOWING_AD, AdServices.state);
        // Once the ad ends, its slot loads again.
        RunUntil(() => AdServices.CanShowAd("movie_theater"));
    }

    [Fact]
    public void VideoClosedEarlyReportsFalseEmptySlotRefusesAndStartPanelShowsOnce()
    {
        Engine.Reset();
        Services(Only(17));
        var panel = new GameObject("Panel").AddComponent<PanelAdController>();
        // The panel ad appears only after the config has loaded.
        RunUntil(() => UnityBridge.panel_showing && AdServices.CanShowAd("movie_theater"));
        // This setting reaches UnityBridge from the loaded config.
        Assert.Equal(15, UnityBridge.settings["InterstitialVideoDuration"]);

        bool? completed = null;
        // Makes the next video close before it ends, so the callback gets false.
        UnityBridge.close_next_video_early = true;
        Assert.True(AdServices.ShowAd("movie_theater", _c => completed = _c));
        RunUntil(() => completed != null);
        Assert.False(completed);
        Assert.False(AdServices.ad_completed);
        // The slot emptied by the early close refuses a show until it loads again.
        Assert.False(AdServices.ShowAd("movie_theater"));

        UnityEngine.Object.Destroy(panel.gameObject);
        // One step lets the destroy take effect, and with it the panel ad is hidden.
        Engine.Step();
        Assert.False(UnityBridge.panel_showing);
    }

    [Fact]
    public void AdTestScenesShowAdsAndSwitchScenes()
    {
        Engine.Reset();
        Scene1 scene1 = null;
        AdsTestSuite suite = null;
        Scene2 scene2 = null;
        Engine.RegisterScene("Scene 1", () => {
            Services();
            var go = new GameObject("Scene1");
            scene1 = go.AddComponent<Scene1>();
            scene1.int_empty = new GameObject("int_empty");
            scene1.int_loaded = new GameObject("int_loaded");
            scene1.video_empty = new GameObject("video_empty");
            scene1.video_loaded = new GameObject("video_loaded");
            scene1.config_text = new GameObject("config").AddComponent<Text>();
            suite = go.AddComponent<AdsTestSuite>();
            suite.forced_ads_timeout = new GameObject("timeout").AddComponent<Text>();
            suite.forced_location_branch_end_timeout = new GameObject("branch_timeout").AddComponent<Text>();
            suite.locations = new GameObject("locations").AddComponent<Dropdown>();
        });
        Engine.RegisterScene("Scene 2", () => scene2 = new GameObject("Scene2").AddComponent<Scene2>());
        SceneManager.LoadScene("Scene 1");
        Engine.Step();
        Assert.True(scene1.int_empty.activeSelf);
        RunUntil(() => scene1.int_loaded.activeSelf && scene1.video_loaded.activeSelf);
        Assert.Equal("Config loaded: True", scene1.config_text.text);
        Assert.False(scene1.int_empty.activeSelf || scene1.video_empty.activeSelf);
        Assert.Equal(AdLocation.all_locations, suite.locations.options.Select(o => o.text));

        foreach (string button in new[] { "ShowInterstitial", "ShowVideo" })
        {
            // ad_completed is cleared before each press, so the assert reflects this ad only.
            AdServices.ad_completed = false;
            Engine.Press(scene1.gameObject, button);
            Assert.Equal(AdServices.AD_SERVICES_STATE.SHOWING_AD, AdServices.state);
            RunUntil(() => AdServices.state != AdServices.AD_SERVICES_STATE.SHOWING_AD);
            Assert.True(AdServices.ad_completed);
        }

        // Index 2 of the dropdown is movie_theater, as the log checked below confirms.
        suite.locations.value = 2;
        RunUntil(() => AdServices.CanShowAd("movie_theater"));
        Engine.Press(suite.gameObject, "ShowAd");
        Assert.Contains("AdsTestSuite|Show Ad| Starting ad at location: movie_theater", Engine.logs);
        RunUntil(() => Engine.logs.Contains("AdsTestSuite|Show Ad| Closing ad with completed"));
        // The ShowAd press with index 0 shows the panel ad.
        suite.locations.value = 0;
        Engine.Press(suite.gameObject, "ShowAd");
        Assert.True(UnityBridge.panel_showing);
        Engine.Press(suite.gameObject, "HidePanelAd");
        Assert.False(UnityBridge.panel_showing);
        Engine.Run(60);
        // The forced-ads timeout starts at 180 s and counts down as frames pass. After the earlier
        // waits and 60 more frames it must lie between 170 and 179.5.
        Assert.InRange(AdServices.forced_ads_timeout, 170f, 179.5f);
        // The labels use the ".##" format of the current timeout values.
        Assert.Equal("Foreced Ads Timeout: " + AdServices.forced_ads_timeout.ToString(".##"), suite.forced_ads_timeout.text);
        Assert.Equal("Forced Location Branch End Timeout: " + AdServices.forced_location_branch_end_timeout.ToString(".##"), suite.forced_location_branch_end_timeout.text);

        Engine.Press(scene1.gameObject, "OpenScene2");
        Engine.Step();
        Engine.Press(scene2.gameObject, "LoadRewardedVideo");
        Engine.Press(scene2.gameObject, "ShowVideoAd");
        RunUntil(() => AdServices.state == AdServices.AD_SERVICES_STATE.SHOWING_AD);
        // Cleared after the show starts, so only this video's end can set it.
        AdServices.ad_completed = false;
        RunUntil(() => AdServices.state != AdServices.AD_SERVICES_STATE.SHOWING_AD);
        Assert.True(AdServices.ad_completed);

        Engine.Press(scene2.gameObject, "OpenScene1");
        // Two frames let Scene 1 rebuild before the AdServices objects are counted.
        Engine.Run(2);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<AdServices>());
        Assert.Equal("Config loaded: True", scene1.config_text.text);
    }

    [Fact]
    public void AnalyticsEventReachesLocalEndpointWithQueueTimeAfterItWasDown()
    {
        Engine.Reset();
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // Nothing listens on the probed port yet, so the first send fails and the hit stays
        // queued.
        Services(Config(d => { d.settings.ga_id = "UA-1-1"; d.ad_networks.ForEach(n => n.settings.enabled = false); }),
            "http://127.0.0.1:" + port + "/collect");
        RunUntil(() => AppConfig.state == AppConfig.STATE_VALID);
        GoogleAnalytics.TrackEvent("Shop Window", "Opened");
        RunUntil(() => Engine.logs.Any(l => l.StartsWith("GoogleAnalytics | send failed")));

        using var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        var hit = listener.GetContextAsync();
        // A 0.5 s step advances the game clock quickly while the hit waits to be sent again.
        RunUntil(() => hit.IsCompleted, 0.5f);
        var query = hit.Result.Request.QueryString;
        hit.Result.Response.Close();
        Assert.Equal("/collect", hit.Result.Request.Url.AbsolutePath);
        // Checks the Measurement Protocol fields of the hit: version, hit type, tracking id,
        // category and action.
        Assert.Equal(new[] { "1", "event", "UA-1-1", "Shop Window", "Opened" }, new[] { "v", "t", "tid", "ec", "ea" }.Select(k => query[k]));
        Assert.Equal(SavedData.GetString("ga_client_id"), query["cid"]);
        // qt is the queue time in milliseconds, and 5000 means the hit waited at least 5 s after
        // the failed send.
        Assert.True(long.Parse(query["qt"]) >= 5000);
    }

    [Fact]
    public void FlurrySessionStartsOnceConfigLoadedAndSkipsWithoutId()
    {
        Engine.Reset();
        Services();
        RunUntil(() => AppConfig.state == AppConfig.STATE_VALID);
        // The session starts on a later frame than the config load, so one more step is taken
        // first.
        Engine.Step();
        Assert.Contains("FlurryAnalytics | StartSession FLURRY-API-KEY crash reports True", Engine.logs);

        Engine.Reset();
        // With an empty flurry_id, the wrapper still initializes but no FlurryAnalytics session is
        // started.
        Services(Config(d => d.settings.flurry_id = ""));
        RunUntil(() => AppConfig.state == AppConfig.STATE_VALID);
        Engine.Run(3);
        Assert.Contains("FlurryWrappr initializing: ", Engine.logs);
        Assert.DoesNotContain(Engine.logs, l => l.StartsWith("FlurryAnalytics"));
    }

    [Fact]
    public void SavedValuesComeBackAfterReloadFromFile()
    {
        Engine.Reset();
        var refresh = new GameObject("Refresh").AddComponent<RefreshSavedData>();
        // The Refresh press sets REFRESH_KEY to 1, as checked after the reload.
        Engine.Press(refresh.gameObject, "Refresh");
        SavedData.SetString("Current_Car", "Truck");
        SavedData.SetJSON("Cow", "{\"x\":1}");
        SavedData.Save();
        SavedData.SetString("Current_Car", "Van");
        // Load replaces in-memory values with the saved file, so the unsaved "Van" gives way to
        // "Truck".
        SavedData.Load();
        Assert.Equal(1, SavedData.GetInt(RefreshSavedData.REFRESH_KEY, 0));
        Assert.Equal("Truck", SavedData.GetString("Current_Car"));
        Assert.Equal("{\"x\":1}", SavedData.GetJSON("Cow"));
        Assert.Null(SavedData.GetString("Missing"));
    }
}
