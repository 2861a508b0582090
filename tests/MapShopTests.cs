/*
 * Each test starts a fresh GameRun, types one command list into a new start of the game, then
 * checks the printed text and the saved values. The printed text is checked with InOrder and
 * Count, and the saved values with GameRun.Saved. Most lists go through Map first, so they begin
 * on the map scene, and the helpers Video and ChooseBall add ready-made shop steps. A GameRun
 * keeps its data folder between Play calls. So when a test plays more than once, as the
 * interstitial timing test does, the later starts see what the earlier ones saved.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Map (MapScene, StageBtn) and the shops (BuyBall, BuyGold), played through the start.</summary>
public class MapShopTests
{
    const string C = "UIRoot/Camera/", Ch1 = C + "View/grid/Chapter1/Table/", Shop = C + "Ball_Popup/View/Table/";
    /// <summary>
    /// These are whole printed lines, so a shown label must match both its node name and its quoted
    /// text.
    /// </summary>
    const string Ad = "ad: interstitial shown", NoBalls = "Label \"Not enough balls. Do you want to get more?\"";

    /// <summary>
    /// Clicks Play on the title and waits a second, so the caller's commands start on the map.
    /// </summary>
    static string[] Map(params string[] commands)
    {
        return new[] { "click UIRoot/Camera/Play", "wait 1" }.Concat(commands).ToArray();
    }

    /// <summary>
    /// Opens the gold shop, watches the video `times` times, then closes the shop. In these tests
    /// each video adds 30 gold, so Video(10) gives 300 and Video(35) gives 1050.
    /// </summary>
    static string[] Video(int times)
    {
        return new[] { "click " + C + "top/Gold" }.Concat(Enumerable.Repeat("click " + C + "Gold_Popup/video/btn", times))
            .Concat(new[] { "wait 1", "click " + C + "Gold_Popup/close" }).ToArray();
    }

    /// <summary>
    /// Selects ball n in the ball shop. The tests use ball 2, which starts with a count of 0, to
    /// reach the no-balls popup.
    /// </summary>
    static string[] ChooseBall(int n)
    {
        return new[] { "click " + C + "top/Ball", "click " + Shop + "ball" + n + "/select", "click " + C + "Ball_Popup/close" };
    }

    /// <summary>
    /// The escape makes quotes, angle brackets and dots in the part match literally. Matches are
    /// counted without overlap.
    /// </summary>
    static int Count(string s, string part) { return Regex.Matches(s, Regex.Escape(part)).Count; }

    /// <summary>Asserts that the parts appear in this order.</summary>
    static void InOrder(string s, params string[] parts)
    {
        // The search resumes after the end of each match. So a part listed twice, such as "scene:
        // Map", has to be printed twice.
        int at = 0;
        foreach (string p in parts)
        {
            int i = s.IndexOf(p, at, StringComparison.Ordinal);
            Assert.True(i >= 0, "not found in order: " + p + "\n" + s);
            at = i + p.Length;
        }
    }

    // M1 Map opens with gold, the chosen ball, day/night and the stage buttons
    [Fact]
    public void MapShowsGoldBallsDayNightAndStageButtons()
    {
        var run = new GameRun();
        // The expected picture is the day one for hours 6 through 17 and the night one otherwise.
        int hour = DateTime.Now.Hour;
        string o = run.Play(Map(Video(1).Concat(new[] { "click " + C + "top/home", "wait 1", "click UIRoot/Camera/Play", "wait 1",
            "show " + C + "top", "show " + C + "InfinityMode/icon", "click " + C + "cards/MapIndex1", "wait 2", "show " + C + "View/grid" }).ToArray()));
        // The same num "30" shows up before and after the trip to Title and back, so the gold from
        // one video is kept.
        InOrder(o, "scene: Map", "scene: Title", "scene: Map", "num \"30\"", "Image <ball_basic>", "num \"30\"",
            hour >= 6 && hour < 18 ? "<infinite_day>" : "<infinite_night>");
        // Only the last dump of the grid is counted. Its 80 buttons sit in 4 tables, and all but
        // chapter 1's first button are locked.
        string grid = o.Substring(o.LastIndexOf("grid @"));
        Assert.Equal(4, Count(grid, "Table @"));
        Assert.Equal(80, Regex.Matches(grid, @"StageBtn\d+ @").Count);
        Assert.Equal(79, Count(grid, "<stage_locked>"));
        InOrder(grid, "Chapter1", "StageBtn1 @", "Bg <stage_open>", "Star1 <star_empty>", "Star2 <star_empty>", "Star3 <star_empty>", "StageBtn2 @");
    }

    // M2 A chapter card opens its grid, the grid scrolls with the cards following, the card closes it
    [Fact]
    public void ChapterCardOpensScrollsAndClosesGrid()
    {
        var run = new GameRun();
        string btn = "show " + C + "View/grid/Chapter2/Table/StageBtn1/Bg";
        // The drag runs from x 400 to x 40, 360 to the left. The stage background moves the full
        // 360 (-260 to -620), while each card moves only 180 (-1080 to -1260).
        string o = run.Play(Map("click " + C + "cards/MapIndex2", "wait 2", "show " + C + "cards", btn,
            "press UIRoot/Camera/View 400 600", "move 40 600", "release", "show " + C + "cards", btn,
            "click " + C + "cards/MapIndex2", "wait 3", "show " + C + "cards", "show " + C + "View"));
        InOrder(o, "MapIndex1 <card1> @-1080,-536", "MapIndex2 <card2> @-360,-536", "MapIndex3 <card3> @0,-536",
            "MapIndex4 <card4> @720,-536", "Bg <stage_locked> @-260,300",
            "MapIndex1 <card1> @-1260,-536", "MapIndex2 <card2> @-540,-536", "MapIndex3 <card3> @-180,-536",
            "MapIndex4 <card4> @540,-536", "Bg <stage_locked> @-620,300",
            "MapIndex1 <card1> @-210,-170", "MapIndex2 <card2> @-75,-130", "MapIndex3 <card3> @75,-130", "MapIndex4 <card4> @210,-170");
        // After the second click on the card, the view no longer holds any chapter table.
        Assert.DoesNotContain("Table", o.Substring(o.LastIndexOf("View @")));
    }

    // M3 An open stage costs a ball, shows an interstitial and loads the stage scene
    [Fact]
    public void OpenStageCostsBallShowsAdAndLoadsGame()
    {
        var run = new GameRun();
        string o = run.Play(Map("click " + C + "cards/MapIndex1", "wait 2", "click " + Ch1 + "StageBtn1", "wait 1"));
        InOrder(o, "scene: Map", Ad, "scene: Game");
        // Ball 1 starts at 30, so playing one stage leaves 29.
        Assert.Equal("29", run.Saved("ball1"));
    }

    // M3 rules: a locked stage does nothing; with no balls, a popup whose yes opens the ball shop
    [Fact]
    public void LockedStageDoesNothingAndNoBallsOffersBallShop()
    {
        var run = new GameRun();
        // StageBtn2 is locked, so its click spends nothing. StageBtn1 is then clicked with ball 2
        // chosen, which has no balls, and that brings up the popup instead of the stage.
        string o = run.Play(Map(new[] { "click " + C + "cards/MapIndex1", "wait 2", "click " + Ch1 + "StageBtn2", "wait 1" }
            .Concat(ChooseBall(2)).Concat(new[] { "click " + Ch1 + "StageBtn1", "wait 1", "show " + C + "gotoPreviousPopUp/Child/Label",
            "click " + C + "gotoPreviousPopUp/Child/YesBtn", "show " + C + "Ball_Popup/Bg/title" }).ToArray()));
        Assert.DoesNotContain("scene: Game", o);
        Assert.DoesNotContain(Ad, o);
        // Neither click spent a ball.
        Assert.Equal("30", run.Saved("ball1"));
        InOrder(o, NoBalls, "title \"BALL SHOP\"");
    }

    // M4 Endless costs a ball and loads Infinity; the first time achievement 2 and 3 gold; no balls, the popup
    [Fact]
    public void EndlessCostsBallFirstTimeGivesAchievementAndGold()
    {
        var run = new GameRun();
        string back = "click " + C + "gotoPreviousPopUp/Child/YesBtn";
        // Endless is left twice by escape and the back popup's yes, then tried a third time with
        // the empty ball 2.
        string o = run.Play(Map(new[] { "click " + C + "InfinityMode", "wait 1", "key escape", back, "wait 1.5",
            "click " + C + "InfinityMode", "wait 1", "key escape", back, "wait 1.5" }.Concat(ChooseBall(2))
            .Concat(new[] { "click " + C + "InfinityMode", "wait 1", "show " + C + "gotoPreviousPopUp/Child/Label" }).ToArray()));
        InOrder(o, "phone: ToNative achieve 2", "scene: Infinity", "scene: Map", "scene: Infinity", "scene: Map", NoBalls);
        // The achievement and its 3 gold come only from the first endless run. Two runs take ball
        // 1 from 30 to 28.
        Assert.Equal(1, Count(o, "achieve 2"));
        Assert.Equal(2, Count(o, "scene: Infinity"));
        Assert.Equal("3", run.Saved("gold"));
        Assert.Equal("28", run.Saved("ball1"));
    }

    // M5 Shop buttons, back key and Home
    [Fact]
    public void ShopButtonsBackKeyAndHome()
    {
        var run = new GameRun();
        string gold = "show " + C + "Gold_Popup/Bg/title", ball = "show " + C + "Ball_Popup/Bg/title", ask = "show " + C + "gotoPreviousPopUp/Child/Label";
        // Escape closes an open shop. On the bare map it opens the back popup, and a second escape
        // closes that popup. So each title and the popup label are shown only once before yes goes
        // to Title.
        string o = run.Play(Map("click " + C + "top/Gold", gold, "key escape", gold, "click " + C + "top/Ball", ball, "key escape", ball,
            "key escape", ask, "key escape", ask, "key escape", "click " + C + "gotoPreviousPopUp/Child/YesBtn", "wait 1.5",
            "click UIRoot/Camera/Play", "wait 1", "click " + C + "top/home", "wait 1.5"));
        Assert.Equal(1, Count(o, "title \"GOLD SHOP\""));
        Assert.Equal(1, Count(o, "title \"BALL SHOP\""));
        Assert.Equal(1, Count(o, "Label \"Do you want to go back to the previous scene?\""));
        InOrder(o, "scene: Map", "scene: Title", "scene: Map", "scene: Title");
    }

    // S1 Ball shop: list, buy, not enough gold, choose
    [Fact]
    public void BallShopListsBuysAndChooses()
    {
        var run = new GameRun();
        // The 30 gold from the video buys one ball 1 for 10, which leaves 20 gold and 31 balls.
        // Ball 6 costs more than that, and yes on its popup swaps the ball shop for the gold shop.
        string o = run.Play(Map(Video(1).Concat(new[] { "click " + C + "top/Ball", "show " + Shop + "ball2",
            "click " + Shop + "ball1/btn", "wait 2", "show " + Shop + "ball1", "show " + C + "top",
            "click " + Shop + "ball6/btn", "show " + C + "YesNoPopUp/Child/Label", "click " + C + "YesNoPopUp/Child/YesBtn",
            "show " + C + "Gold_Popup/Bg/title", "show " + C + "Ball_Popup", "click " + C + "Gold_Popup/close" })
            .Concat(ChooseBall(3)).Concat(new[] { "wait 1", "show " + C + "top/Ball" }).ToArray()));
        InOrder(o, "ball2", "bg <list_bg>", "size \"SIZE 1.2\"", "elasticity \"ELASTICITY 0.4\"", "weight \"WEIGHT 1.3\"", "num \"30\"", "num \"0\"",
            "ball1", "bg <list_bg_on>", "num \"10\"", "num \"31\"",
            "Gold <bar_bg>", "num \"20\"", "Ball <bar_bg>", "num \"31\"",
            "Label \"You need more Gold. Do you want to get more?\"", "title \"GOLD SHOP\"",
            "Ball <bar_bg>", "Image <ball_rubber>", "num \"0\"");
        // Opening the gold shop from the popup closed the ball shop.
        Assert.DoesNotContain("Ball_Popup @", o);
        Assert.Equal("31", run.Saved("ball1"));
        Assert.Equal("20", run.Saved("gold"));
        Assert.Equal("3", run.Saved("currentball"));
    }

    // S1 on a phone set to German: the ball data reads alike, and the gold counts on past 1.000
    [Fact]
    public void GermanPhoneReadsBallDataAndCountsGoldPastThousand()
    {
        var run = new GameRun();
        // German formatting uses a dot to group thousands and a comma as the decimal mark, so 1050
        // gold reads "1.050" and size 1.2 reads "1,2".
        run.Environment["LC_ALL"] = "de_DE.UTF-8";
        string o = run.Play(Map(Video(35).Concat(new[] { "show " + C + "top/Gold/num", "click " + C + "top/Ball", "show " + Shop + "ball2/size" }).ToArray()));
        InOrder(o, "num \"1.050\"", "size \"SIZE 1,2\"");
    }

    // S2 Gold shop: the store answers unpaid (also after the 30 s timeout); a video adds the gold beside it
    [Fact]
    public void GoldShopBuyStaysUnpaidAndVideoAddsGold()
    {
        var run = new GameRun();
        // The wait of 31 seconds runs past the 30 second store timeout. Both the store's reply and
        // the timeout log a BILLING error, and the purchase adds no gold.
        string o = run.Play(Map("click " + C + "top/Gold", "click " + C + "Gold_Popup/List/Inapp1/btn", "wait 31",
            "show " + C + "Gold_Popup/Waiting", "show " + C + "top/Gold/num", "show " + C + "Gold_Popup/video/number",
            "click " + C + "Gold_Popup/video/btn", "wait 2", "show " + C + "top/Gold/num"));
        InOrder(o, "phone: ToNative BILLING gold_1000", "log: BILLING error", "log: BILLING error", "num \"0\"",
            "number \"X 30\"", "ad: rewarded video shown", "num \"30\"");
        Assert.DoesNotContain("Waiting", o);
        Assert.Equal("30", run.Saved("gold"));
    }

    // Interstitials at most once per 180 s (addseetime)
    [Fact]
    public void InterstitialShownAtMostOncePer180Seconds()
    {
        var run = new GameRun();
        string[] stage = Map("click " + C + "cards/MapIndex1", "wait 2", "click " + Ch1 + "StageBtn1", "wait 1");
        // The first start shows an interstitial on entering endless and saves the time in
        // addseetime.
        Assert.Equal(1, Count(run.Play(Map("click " + C + "InfinityMode", "wait 1")), Ad));
        string again = run.Play(stage);
        Assert.Contains("scene: Game", again);
        Assert.DoesNotContain(Ad, again);
        // The saved time is moved 181 seconds into the past, beyond the 180 second gap, so the
        // next stage shows the ad again.
        run.EditSaved("addseetime", (long.Parse(run.Saved("addseetime")) - 181).ToString());
        Assert.Contains(Ad, run.Play(stage));
    }

    // No interstitial once ads are removed (300 gold from ten videos, Title's remove ads)
    [Fact]
    public void NoInterstitialAfterAdsRemoved()
    {
        var run = new GameRun();
        string t = C + "settingPopup/child/menu/tableView/SubPanel/Table/";
        // Ten videos give the 300 gold spent on remove ads in Title's settings, and that purchase
        // saves removeadd as "1".
        string o = run.Play(Map(Video(10).Concat(new[] { "click " + C + "top/home", "wait 1.5", "click " + C + "setting",
            "click " + t + "remove_ads", "click " + C + "remove_ad_popup/Child/yes", "click UIRoot/Camera/Play", "wait 1",
            "click " + C + "InfinityMode", "wait 1" }).ToArray()));
        Assert.Equal("1", run.Saved("removeadd"));
        Assert.Contains("scene: Infinity", o);
        Assert.DoesNotContain(Ad, o);
    }
}
