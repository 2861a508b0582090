/*
 * These tests drive the title screen through a GameRun harness and check its text output. Each
 * Play call runs script commands (click, show, type, key, wait) and returns log lines such as
 * "scene: X", "phone: ToNative …", "ad: …", "name <sprite>" and "name \"text\"". Saved reads a
 * stored value, and the tests expect null for a key that was never written. One GameRun keeps its
 * saved values across Play calls, so a later call in the same test sees the purchases, settings
 * and resets from earlier calls.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Title (TitleScene, GameManager), share and banner, played through the start.</summary>
public class TitleTests
{
    /// <summary>
    /// C is the title camera's path, and T is the table inside the settings popup; the scripts
    /// append child names to either one.
    /// </summary>
    const string C = "UIRoot/Camera/", T = C + "settingPopup/child/menu/tableView/SubPanel/Table/";
    /// <summary>
    /// Setting opens the settings popup, Code is followed by the coupon text to type, and Ok
    /// submits the coupon.
    /// </summary>
    const string Setting = "click " + C + "setting", Code = "type " + T + "coupon/code ", Ok = "click " + T + "coupon/ok";

    /// <summary>
    /// Regex.Escape makes characters such as "&lt;", "@" and "." match literally, so this counts
    /// non-overlapping literal occurrences; for example, a log with two title loads gives Count(o,
    /// "scene: Title") == 2.
    /// </summary>
    static int Count(string s, string part) { return Regex.Matches(s, Regex.Escape(part)).Count; }

    // T1 Start
    [Theory]
    [InlineData(null, "10")]
    [InlineData("Korean", "23")]
    public void FirstStartSavesLanguageAndBallsHandsKeySignsInAndShowsDayOrNight(string phoneLanguage, string language)
    {
        GameRun run = new GameRun();
        // A null case leaves GAME_LANGUAGE unset, so the run falls back to its default and saves
        // "10".
        if (phoneLanguage != null) run.Environment["GAME_LANGUAGE"] = phoneLanguage;
        // The expected picture comes from the local clock: hours 6 through 17 expect title_day,
        // and any other hour expects title_night.
        string picture = DateTime.Now.Hour >= 6 && DateTime.Now.Hour < 18 ? "title_day" : "title_night";
        string o = run.Play("show " + C + "bg");
        Assert.Contains("bg <" + picture + ">", o);
        Assert.Equal(language, run.Saved("Launguage"));
        Assert.Equal("30", run.Saved("ball1"));
        Assert.Contains("phone: ToNative key GOOGLE_PLAY_LICENSE_PUBLIC_KEY", o);
        Assert.Contains("phone: ToNative SessionTicket ", o);
        Assert.Contains("ad: banner shown", o);
        Assert.DoesNotContain("Exception", o);
    }

    // T2 Play
    [Fact]
    public void PlayFadesToTheMap()
    {
        // The one-second wait lets the scene change finish before the map's cards are shown.
        string o = new GameRun().Play("click " + C + "Play", "wait 1", "show " + C + "cards");
        Assert.Contains("scene: Map", o);
        Assert.Contains("MapIndex1 <card1>", o);
    }

    // T3 Achievements and leaderboards
    [Fact]
    public void AchievementAndLeaderboardGoToThePhone()
    {
        string o = new GameRun().Play("click " + C + "achievement", "click " + C + "leaderboard");
        Assert.Contains("phone: ToNative achievements", o);
        Assert.Contains("phone: ToNative leaderboards", o);
    }

    // T4 Settings
    [Fact]
    public void SettingsOpenShowingSavedSoundLanguageAndRemoveAds()
    {
        GameRun run = new GameRun();
        run.Environment["GAME_LANGUAGE"] = "Japanese";
        // The sound panel is shown before the Music click, so both toggles read as on by default.
        string first = run.Play(Setting, "show " + T + "sound", "click " + T + "sound/Music");
        Assert.Contains("Music <sound_on>", first);
        Assert.Contains("Effect <sound_on>", first);
        // This second Play starts from the saved values and shows that the Music change persisted
        // while Effect kept its value.
        string o = run.Play(Setting, "show " + C + "settingPopup");
        Assert.Contains("Music <sound_off>", o);
        Assert.Contains("Effect <sound_on>", o);
        Assert.Contains("name \"日本語\"", o);
        Assert.Contains("Japanese <lang_on>", o);
        Assert.Contains("English <lang_off>", o);
        Assert.Contains("remove_ads <btn_wide>", o);
    }

    // T5 Language
    [Fact]
    public void LanguageButtonSavesRelabelsAndLaterPopupsSpeakIt()
    {
        GameRun run = new GameRun();
        // The Korean label on the quit popup shows that a popup opened after the change also uses
        // the new language.
        string o = run.Play(Setting, "click " + T + "language/child/Korean", "show " + C + "settingPopup",
            "key escape", "show " + C + "quitPopUp/Child/Label");
        Assert.Equal("23", run.Saved("Launguage"));
        Assert.Contains("name \"한국어\"", o);
        Assert.Contains("Korean <lang_on>", o);
        Assert.Contains("English <lang_off>", o);
        Assert.Contains("title \"설정\"", o);
        Assert.Contains("Label \"게임을 종료하시겠습니까?\"", o);
    }

    // T6 Music and effects
    [Fact]
    public void MusicAndEffectToggleAndSave()
    {
        GameRun run = new GameRun();
        string o = run.Play(Setting, "click " + T + "sound/Music", "click " + T + "sound/Effect", "show " + T + "sound",
            "click " + C + "settingPopup/child/close", "click " + C + "Play", "wait 1");
        Assert.Contains("sound: title_bg", o);
        Assert.Contains("Music <sound_off>", o);
        Assert.Contains("Effect <sound_off>", o);
        Assert.Contains("scene: Map", o);
        // Nothing after the muted display may log a sound: the close and Play clicks make none,
        // and the Map scene plays none.
        Assert.DoesNotContain("sound:", o.Substring(o.IndexOf("Effect <sound_off>"))); // no clicks, no chapter_bg
        // Clicking Music again turns it back on, so the saved music becomes "1" while effect stays
        // "0".
        o = run.Play(Setting, "click " + T + "sound/Music", "show " + T + "sound/Music");
        Assert.Equal("1", run.Saved("music"));
        Assert.Equal("0", run.Saved("effect"));
        Assert.Contains("Music <sound_on>", o);
        Assert.DoesNotContain("sound:", o); // muted as saved from the start: no title_bg, no clicks
    }

    // T7 Remove ads, enough gold (and C5: no banner once removed)
    [Fact]
    public void RemoveAdsWithEnoughGoldTakesCostReloadsAndStopsAds()
    {
        GameRun run = new GameRun();
        // The coupon adds 500 gold and removing ads costs 300, which leaves the 200 checked below.
        string o = run.Play(Setting, Code + "GOLD500", Ok, Setting, "click " + T + "remove_ads",
            "click " + C + "remove_ad_popup/Child/yes", "wait 1", Setting, "show " + T + "remove_ads");
        Assert.Equal("200", run.Saved("gold"));
        Assert.Equal("1", run.Saved("removeadd"));
        // There are two Title loads: the first start, and the reload after the purchase.
        Assert.Equal(2, Count(o, "scene: Title"));
        // Only the part after the last reload is searched, because the banner was still shown
        // before the purchase.
        Assert.DoesNotContain("ad: banner shown", o.Substring(o.LastIndexOf("scene: Title")));
        Assert.DoesNotContain("remove_ads <", o);
        // The run goes on through map, chapter and stage, checking that neither banner nor
        // interstitial ads appear in the game.
        o = run.Play("click " + C + "Play", "wait 1", "click " + C + "cards/MapIndex1", "wait 2",
            "click " + C + "View/grid/Chapter1/Table/StageBtn1", "wait 1");
        Assert.Contains("scene: Game", o);
        Assert.DoesNotContain("ad: banner shown", o);
        Assert.DoesNotContain("ad: interstitial shown", o);
    }

    // T7 Remove ads, not enough gold
    [Fact]
    public void RemoveAdsWithoutEnoughGoldOffersTheGoldShop()
    {
        GameRun run = new GameRun();
        // With no gold, choosing yes asks to buy gold, and choosing yes there leads to the gold
        // shop.
        string o = run.Play(Setting, "click " + T + "remove_ads", "show " + C + "remove_ad_popup",
            "click " + C + "remove_ad_popup/Child/yes", "show " + C + "YesNoPopUp/Child/Label",
            "click " + C + "YesNoPopUp/Child/YesBtn", "show UIRoot/Camera");
        Assert.Contains("GoldNum \"0\"", o);
        Assert.Contains("costNum \"300\"", o);
        Assert.Contains("Label \"You need more Gold. Do you want to get more?\"", o);
        Assert.Contains("Gold_Popup @", o);
        // The popup appears only in its own show; the final camera listing lacks it, so it has
        // closed by then.
        Assert.Equal(1, Count(o, "remove_ad_popup @"));
        Assert.DoesNotContain("YesNoPopUp @", o);
        // A failed purchase leaves the removeadd key unwritten.
        Assert.Null(run.Saved("removeadd"));
    }

    // T8 Coupon: a good code once
    [Fact]
    public void CouponAddsItsGoldOnceAndCountsItUp()
    {
        GameRun run = new GameRun();
        string num = "show " + C + "GetGoldPopUp/Child/AddGold/num";
        // The amount is read once while it is still counting up and again after three seconds; the
        // second use of the same code must open no popup.
        string o = run.Play(Setting, Code + "GOLD1000", Ok, num, "wait 3", num,
            "click " + C + "GetGoldPopUp/Child/CloseBtn", Setting, Code + "GOLD1000", Ok, "show " + C + "GetGoldPopUp");
        // Each match captures the displayed digits with their thousands commas.
        MatchCollection shown = Regex.Matches(o, "num \"([0-9,]+)\"");
        Assert.Equal(2, shown.Count);
        // The commas are stripped before parsing, so a mid-count display like "523" falls inside 1
        // to 999.
        Assert.InRange(int.Parse(shown[0].Groups[1].Value.Replace(",", "")), 1, 999);
        Assert.Equal("1,000", shown[1].Groups[1].Value);
        Assert.DoesNotContain("GetGoldPopUp @", o);
        // The gold is stored without separators and counted once, although the code was entered
        // twice.
        Assert.Equal("1000", run.Saved("gold"));
    }

    // T8 Coupon: short and unknown codes
    [Fact]
    public void ShortOrUnknownCouponAddsNothing()
    {
        GameRun run = new GameRun();
        // GOLD5 is too short and NOSUCHCODE is unknown; neither adds gold nor closes settings.
        string o = run.Play(Setting, Code + "GOLD5", Ok, Code + "NOSUCHCODE", Ok, "show UIRoot/Camera");
        Assert.DoesNotContain("GetGoldPopUp @", o);
        Assert.Contains("settingPopup @", o);
        Assert.Null(run.Saved("gold"));
        Assert.DoesNotContain("Exception", o);
    }

    // T9 Reset
    [Fact]
    public void ResetClearsSavedValuesAndReloadsTitle()
    {
        GameRun run = new GameRun();
        // Sharing first writes gold and screenshot values so that the reset has something to
        // clear; the 1.5-second wait covers the reload.
        string o = run.Play("click " + C + "share", "wait 1", Setting, "click " + T + "reset", "wait 1.5", "show " + C + "bg");
        Assert.Equal(2, Count(o, "scene: Title"));
        Assert.Contains("bg <title_", o);
        foreach (string key in new[] { "gold", "screenshot", "ball1", "Launguage", "deviceUniqueIdentifier" })
            Assert.Null(run.Saved(key));
        // An empty Play starts the game again, and the first-start defaults write ball1 back to
        // 30.
        run.Play();
        Assert.Equal("30", run.Saved("ball1"));
    }

    // T10 Tutorial and credits
    [Fact]
    public void TutorialOpensAndClosesAndCreditsScrollTheList()
    {
        // Tutorial is shown before and after its close, so a count of one proves it closed; after
        // one second the credit button sits at 0,-50.
        string o = new GameRun().Play(Setting, "click " + T + "tutorial", "show " + C + "Tutorial",
            "click " + C + "Tutorial/close", "show " + C + "Tutorial", "click " + T + "credit/btn", "wait 1", "show " + T + "credit/btn");
        Assert.Equal(1, Count(o, "Tutorial @"));
        Assert.Contains("close <btn_yes>", o);
        Assert.Contains("btn <btn_wide> @0,-50", o);
    }

    // T11 Back key
    [Fact]
    public void BackKeyClosesTutorialTogglesQuitPopupAndYesQuits()
    {
        string q = "show " + C + "quitPopUp";
        // The first escape closes the tutorial, and each later escape toggles the quit popup. Only
        // the middle of the three shows finds it, and Yes then quits with no camera objects left
        // to draw.
        string o = new GameRun().Play(Setting, "click " + T + "tutorial", "key escape", "show " + C + "Tutorial",
            q, "key escape", q, "key escape", q, "key escape", "click " + C + "quitPopUp/Child/YesBtn", "show UIRoot/Camera");
        Assert.DoesNotContain("Tutorial @", o);
        Assert.Equal(1, Count(o, "quitPopUp @"));
        Assert.Contains("Label \"Do you want to quit the game?\"", o);
        Assert.DoesNotContain("no active object", o);
        Assert.DoesNotContain("bg <", o);
    }

    // S3 Share
    [Fact]
    public void ShareSavesScreenshotHandsItToPhoneAndGivesGoldOnce()
    {
        GameRun run = new GameRun();
        // The screenshot is expected under the run's own DataPath.
        string png = Path.Combine(run.DataPath, "screenshot.png");
        string o = run.Play("click " + C + "share", "wait 2", "show " + C + "GetGoldPopUp/Child/AddGold/num");
        // The first four bytes of the saved file must equal this fixed header.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png)[..4]);
        // The share request passes the file path followed by "&&".
        Assert.Contains("phone: ToNative share " + png + "&&", o);
        Assert.Contains("num \"10\"", o);
        Assert.Equal("10", run.Saved("gold"));
        // A second share still hands the file to the phone but adds no gold.
        o = run.Play("click " + C + "share", "wait 1", "show " + C + "GetGoldPopUp");
        Assert.Contains("phone: ToNative share " + png, o);
        Assert.DoesNotContain("GetGoldPopUp @", o);
        Assert.Equal("10", run.Saved("gold"));
    }

    // C5 ADMobBanner
    [Fact]
    public void BannerShowsWhileEnabledAndHidesWhenItsSceneGoes()
    {
        string o = new GameRun().Play("click " + C + "Play", "wait 1");
        int map = o.IndexOf("scene: Map");
        int shown = o.IndexOf("ad: banner shown");
        Assert.InRange(shown, 0, map);
        // The backward search from the Map position finds a hide that comes after the first show.
        Assert.True(o.LastIndexOf("ad: banner hidden", map) > shown);
        // A new banner is shown once the Map scene has loaded.
        Assert.True(o.IndexOf("ad: banner shown", map) > map);
    }

    // Saved values carry a check: a hand edit reads as the default
    [Fact]
    public void HandEditedGoldReadsAsZero()
    {
        GameRun run = new GameRun();
        run.Play("click " + C + "share", "wait 1");
        Assert.Equal("10", run.Saved("gold"));
        // Writing the raw value breaks its stored check, so the game reads gold as the default of
        // zero.
        run.EditSaved("gold", "9999");
        string o = run.Play(Setting, "click " + T + "remove_ads", "show " + C + "remove_ad_popup/Child/GoldNum");
        Assert.Contains("GoldNum \"0\"", o);
    }
}
