/*
 * Checks how ads, config, analytics, saved data and the shop handle refusals, ordering and errors.
 * The ad tests cover which enabled network wins, that a second show is refused while one is open,
 * and that a failed load is tried again. The other tests cover a bad config leaving
 * AppConfig.state at 0, analytics hits going out one at a time and in order, how absent saved
 * values read, and a shop opened away from locations offering no ad. Each test starts with
 * Engine.Reset and builds AdServices through the helpers imported from ServicesTests. It then
 * steps frames with RunUntil or Engine.Run until the threaded downloads and the network classes
 * settle.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CalneNor;
using ChartboostSDK;
using KidozSDK;
using UnityEngine;
using Xunit;
using tv.superawesome.sdk.publisher;
using static ServicesTests;

// Refusals, ordering and error paths of the services and the shop.
public class ServicesRulesTests
{
    [Fact]
    public void ShowAdTakesHighestPriorityOfEnabledNetworksAndRefusesASecondWhileOpen()
    {
        Engine.Reset();
        // CalneNor (listed first) below Chartboost; Kidoz highest but disabled.
        Services(Config(d => {
            // Only networks 1 and 17 stay enabled, so network 4 cannot be picked even with the
            // highest priority.
            d.ad_networks.ForEach(n => n.settings.enabled = n.ad_network_id == 1 || n.ad_network_id == 17);
            // ads[2] is the movie_theater entry, because the ads list follows
            // AdLocation.all_locations. Network 1 gets priority 5 and network 4 gets 9, and other
            // entries keep their priority.
            d.ads[2].ad.ForEach(a => a.priority = a.ad_network_id == 1 ? 5 : a.ad_network_id == 4 ? 9 : a.priority);
        }));
        RunUntil(() => AdServices.CanShowAd("movie_theater") && AdServices.CanShowAd("between_scenes"));
        Engine.Run(10);
        // Counts loads before the show, so the later wait can spot exactly one new load of the
        // emptied slot.
        int cb_loads = Engine.logs.Count(l => l == "Chartboost loading interstitial: movie theater");
        bool? first = null, second = null;
        Assert.True(AdServices.ShowAd("movie_theater", _c => first = _c));
        // Only one ad may be open at a time, so this call returns false while the first ad plays.
        Assert.False(AdServices.ShowAd("between_scenes", _c => second = _c));
        RunUntil(() => first != null);
        Assert.True(first);
        // A refused show never calls its callback, so second stays null.
        Assert.Null(second);
        // the shown Chartboost slot was emptied and loads again
        RunUntil(() => Engine.logs.Count(l => l == "Chartboost loading interstitial: movie theater") == cb_loads + 1);
        // No open callback from the CalneNor wrapper shows that the lower-priority network was not
        // the one shown.
        Assert.DoesNotContain(Engine.logs, l => l.StartsWith("CalneNorWrapper | On") && l.Contains("Opened"));
    }

    [Theory]
    [InlineData(1)]
    [InlineData(3)]
    [InlineData(4)]
    public void AnAdThatFailsToLoadIsLoadedAgain(int _network)
    {
        Engine.Reset();
        // Sets the no-fill flags before AdServices starts, so every first load attempt fails.
        Chartboost.no_fill = AwesomeAds.no_fill = Kidoz.no_fill = true;
        Services(Only(_network));
        RunUntil(() => AppConfig.state == AppConfig.STATE_VALID);
        Engine.Run(10);
        bool loaded = AdServices.CanShowAd("between_scenes") || AdServices.CanShowAd("movie_theater");
        // The flags are cleared before the assert, so a failing assert cannot leave them set for
        // the later retries.
        Chartboost.no_fill = AwesomeAds.no_fill = Kidoz.no_fill = false;
        Assert.False(loaded);
        // Both locations fill only because the failed loads are tried again once the networks
        // return ads.
        RunUntil(() => AdServices.CanShowAd("between_scenes") && AdServices.CanShowAd("movie_theater"));
    }

    [Fact]
    public void UnreadableOrIncompleteConfigLeavesStateZeroAndLogsWhy()
    {
        // Pairs each bad input with the log prefix it must produce: text that is not JSON, and
        // valid JSON that lacks required parts.
        foreach (var (text, why) in new[] { ("{ not json", "AppConfig | unreadable config"), ("{\"ads\":[]}", "AppConfig | config lacks") })
        {
            Engine.Reset();
            string path = Path.Combine(Application.persistentDataPath, "bad.json");
            File.WriteAllText(path, text);
            Services(new System.Uri(path).AbsoluteUri);
            RunUntil(() => Engine.logs.Any(l => l.StartsWith(why)));
            // A few extra frames let any late state change show before the state is checked.
            Engine.Run(5);
            Assert.Equal(0, AppConfig.state);
            Assert.False(AdServices.CanShowAd("movie_theater"));
        }
    }

    [Fact]
    public void AnalyticsSendsQueuedHitsOneAtATimeInOrder()
    {
        Engine.Reset();
        // Binding to port 0 lets the OS choose a free port. The probe is stopped so that
        // HttpListener can take the port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Services(Config(d => { d.settings.ga_id = "UA-1-1"; d.ad_networks.ForEach(n => n.settings.enabled = false); }),
            "http://127.0.0.1:" + port + "/collect");
        RunUntil(() => AppConfig.state == AppConfig.STATE_VALID);
        GoogleAnalytics.TrackEvent("Test", "First");
        GoogleAnalytics.TrackEvent("Test", "Second");
        var first = listener.GetContextAsync();
        RunUntil(() => first.IsCompleted);
        var second = listener.GetContextAsync();
        // The first response is held open for 30 frames. The second hit not arriving in that time
        // shows the sender waits for each reply before sending the next.
        for (int i = 0; i < 30; i++) { Engine.Step(); Thread.Sleep(5); }
        Assert.False(second.IsCompleted);
        // Closing the first response completes that request, which frees the queue to send the
        // next hit.
        first.Result.Response.Close();
        RunUntil(() => second.IsCompleted);
        second.Result.Response.Close();
        // "ea" carries the event action given to TrackEvent, so the order of the values shows the
        // send order.
        Assert.Equal(new[] { "First", "Second" }, new[] { first, second }.Select(h => h.Result.Request.QueryString["ea"]));
    }

    [Fact]
    public void AbsentOrOtherPlayersSavedValuesGiveNullOrDefault()
    {
        Engine.Reset();
        SavedData.SetString("Current_Car", "Car1");
        SavedData.SetString("word", "x");
        SavedData.Save();
        Assert.Equal(5, SavedData.GetInt("absent", 5));
        // "word" holds a non-number, so GetInt falls back to the default 7.
        Assert.Equal(7, SavedData.GetInt("word", 7));
        Engine.Reset();
        // The value saved before Engine.Reset reads back as null afterwards.
        Assert.Null(SavedData.GetString("Current_Car"));
    }

    [Fact]
    public void ShopButtonWaitsForStoreAndShopAwayFromLocationsOffersNoAd()
    {
        Engine.Reset();
        new IAPTests().Build();
        var popup = GameObject.Find("ShopPopUp").GetComponent<IAPShopPopUp>();
        Engine.Step();
        // The shop button is still hidden on the first frame and appears only once the store is
        // ready.
        Assert.False(popup.shop_btn.activeSelf);
        RunUntil(() => popup.shop_btn.activeSelf);
        Engine.Run(150);
        RunUntil(() => AdServices.CanShowAd("purchase_branch"));
        // Moves the view to x = -40, which the test treats as away from the ad locations.
        Camera.main.GetComponent<CameraMovement>().MoveCameraTo(-40);
        Engine.Run(60);

        // a car's popup, closed, leaves no car behind for the shop button's popup
        var car = GameObject.Find("CarButton2").GetComponent<CarButton>();
        // Unlocking a locked car opens the popup with its ad container shown.
        Engine.Press(car.gameObject, "TryToUnlockCar");
        Engine.Run(3);
        Assert.True(popup.ad_cont.activeSelf);
        Engine.Press(popup.gameObject, "Hide");
        RunUntil(() => popup.state == IAPShopPopUp.STATE_DISABLED);
        // Reopening through Show must not reuse the car from the earlier popup, so the ad
        // container stays hidden and the short table is used.
        Engine.Press(popup.gameObject, "Show");
        Engine.Run(3);
        Assert.Equal(IAPShopPopUp.STATE_ENABLED, popup.state);
        Assert.False(popup.ad_cont.activeSelf);
        Assert.True(popup.short_table_ren.enabled && !popup.table_ren.enabled);
        Engine.Press(popup.gameObject, "ShowAd");
        // Pressing ShowAd here starts nothing, so AdServices stays IDLE.
        Assert.Equal(AdServices.AD_SERVICES_STATE.IDLE, AdServices.state);
        Engine.Run(10);
        Assert.Equal(CarButton.STATE_LOCKED, car.state);
    }
}
