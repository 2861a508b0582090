/*
 * Endless-mode tests that play the game through GameRun as a player would: each test builds a flat
 * list of text commands (clicks, shows, waits, triggers), then reads the printed output back with
 * regexes. Cmds flattens single commands and prepared sequences such as Enter, Close and Clear
 * into that list. Texts, Timers and Grids pull labels, timer values and each shown grid's blocks
 * out of the output, and Level matches a grid to one of the level_N.xml files, so layouts and
 * rotations can be checked against the file. Some tests call Play twice on one GameRun and expect
 * what the first run saved, such as the seen tutorial or the high score, to carry over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

/// <summary>Endless mode (Infinity) and the components it shows, reached from the Title as a player.</summary>
public class EndlessTests
{
    /// <summary>
    /// Object paths under the camera as the commands take them: stages alternate between the G1 and
    /// G2 grids, Fail is the result panel and Cont the continue popup with its two buttons.
    /// </summary>
    const string Cam = "UIRoot/Camera/", G1 = Cam + "Blocks1/Grid", G2 = Cam + "Blocks2/Grid", Fail = Cam + "Fail/Child";
    const string Cont = Cam + "continuePopUP", Yes = Cont + "/Child/YesBtn", No = Cont + "/Child/NoBtn";
    /// <summary>
    /// Enter goes from the Title into endless mode; Close shuts the tutorial and waits 6 s, after
    /// which the tests expect stage 1 to be in play.
    /// </summary>
    static readonly string[] Enter = { C("Play"), "wait 1", C("InfinityMode"), "wait 2" };
    static readonly string[] Close = { C("Tutorial/close"), "wait 6" };

    static string S(string path) { return "show " + Cam + path; }
    static string C(string path) { return "click " + Cam + path; }
    /// <summary>
    /// Indexed by a level file's bolckid minus one (see Level): bolckid 1 is circle and 3 is
    /// quarter, the two shapes the turning test drags.
    /// </summary>
    static readonly string[] Names = { "circle", "half", "quarter", "bar", "cross", "corner" };

    /// <summary>
    /// A string stays one command and any other part is cast to IEnumerable and flattened again, so
    /// Cmds(Enter, "wait 1", Clear(2)) gives Enter's four commands, "wait 1" and Clear's two; a
    /// part that is neither throws at the cast.
    /// </summary>
    static string[] Cmds(params object[] parts)
    {
        return parts.SelectMany(p => p is string s ? new[] { s } : Cmds(((IEnumerable)p).Cast<object>().ToArray())).ToArray();
    }

    /// <summary>First endless start: the tutorial's close starts stage 1, which slides in.</summary>
    static string[] First(params object[] then) { return Cmds(Enter, Close, then); }

    /// <summary>The ball of stage n: odd stages are built in Blocks2, even ones in Blocks1.</summary>
    static string Ball(int stage) { return Cam + "Blocks" + (stage % 2 == 1 ? 2 : 1) + "/BallRoot/Ball"; }

    /// <summary>Stage n cleared: the ball reaches goal, rests, and the next stage slides in.</summary>
    static string[] Clear(int stage) { return new[] { "trigger " + Ball(stage) + " goal", "wait 8" }; }

    /// <summary>The text of the last shown label of that name.</summary>
    static string Text(string o, string name) { return Texts(o, name).LastOrDefault(); }

    static IEnumerable<string> Texts(string o, string name)
    {
        // Matches lines at any depth that start with optional spaces, the name, a space and quoted
        // text, so '  Level "STAGE 1" @…' yields STAGE 1.
        return Regex.Matches(o, "^ *" + name + " \"([^\"]*)\"", RegexOptions.Multiline).Select(m => m.Groups[1].Value);
    }

    static float[] Timers(string o)
    {
        // The second number is read as hundredths: "60:00" gives 60 and "49:50" gives 49.5.
        return Regex.Matches(o, "Timer \"(\\d+):(\\d+)\"").Select(m => int.Parse(m.Groups[1].Value) + int.Parse(m.Groups[2].Value) / 100f).ToArray();
    }

    /// <summary>Each shown Grid's blocks in order: name and z rotation.</summary>
    static List<List<(string name, int r)>> Grids(string o)
    {
        // "Grid @" opens a new grid, any unindented line closes it, and only lines indented
        // exactly two spaces count as blocks, so deeper lines such as a block's Shadow are
        // skipped; "  circle @10,20 r=-90" becomes (circle, -90) and a missing r= gives 0. A grid
        // shown with no blocks still adds an empty list.
        var grids = new List<List<(string, int)>>();
        List<(string, int)> grid = null;
        foreach (string l in o.Split('\n'))
        {
            if (l.StartsWith("Grid @")) grids.Add(grid = new List<(string, int)>());
            else if (!l.StartsWith(" ")) grid = null;
            else if (grid != null && !l.StartsWith("   "))
            {
                Match m = Regex.Match(l, @"^  (\w+) @\S+(?: r=(-?\d+))?");
                grid.Add((m.Groups[1].Value, m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0));
            }
        }
        return grids;
    }

    /// <summary>The blocks of level_N.xml: bolckid, colorid, angleid.</summary>
    static List<int[]> LevelFile(int n)
    {
        // Blocks in document order, read from Resources/Infinity beside the test binaries; a
        // missing file or attribute throws.
        XDocument x = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "Infinity", "level_" + n + ".xml"));
        return x.Descendants("block").Select(b => new[] { (int)b.Attribute("bolckid"), (int)b.Attribute("colorid"), (int)b.Attribute("angleid") }).ToList();
    }

    /// <summary>The level a shown grid was built from (the block name sequences of the 48 levels differ).</summary>
    static int Level(List<(string name, int r)> grid)
    {
        // Reads levels 1 to 48 in turn until one's block names equal the grid's, in order; First
        // throws when none match, failing the test.
        return Enumerable.Range(1, 48).First(n => LevelFile(n).Select(b => Names[b[0] - 1]).SequenceEqual(grid.Select(b => b.name)));
    }

    [Fact] // I1 Endless start
    public void FirstStartShowsTutorialAndItsCloseStartsStageOneWithARunningTimer()
    {
        var run = new GameRun();
        // Before Close the grid is shown (still empty) and, 2 s later, the timer, still 60 with
        // the tutorial open; after Close the grid and HUD show stage 1 running.
        string o = run.Play(Cmds(Enter, S("Tutorial/text"), "show " + G2, "wait 2", S("HUD/Timer"),
            Close, "show " + G2, "wait 2", S("HUD")));
        Assert.Contains("text \"Turn the blocks to guide the ball to the goal.\"", o);
        var grids = Grids(o);
        Assert.Empty(grids[0]);
        int level = Level(grids[1]);
        Assert.InRange(level, 1, 12);
        List<int[]> file = LevelFile(level);
        // r + angleid must be a multiple of 360, the double modulo keeping negative remainders in
        // 0..359: r = -90 with angleid 90 gives 0, but with angleid 0 gives 270 and fails.
        for (int i = 0; i < file.Count; i++) Assert.Equal(0, ((grids[1][i].r + file[i][2]) % 360 + 360) % 360);
        float[] t = Timers(o);
        Assert.Equal(60f, t[0]);
        // The timer has dropped by between 1 and 10 s since Close.
        Assert.InRange(t[1], 50f, 59f);
        Assert.Equal("STAGE 1", Text(o, "Level"));
        Assert.Equal("1", run.Saved("tutorial"));

        // Same GameRun again: with the tutorial saved, no Tutorial is shown and a level 1-12 stage
        // is in Blocks2 after 6 s.
        o = run.Play(Cmds(Enter, S("Tutorial"), "wait 6", "show " + G2));
        Assert.DoesNotContain("Tutorial @", o);
        Assert.InRange(Level(Grids(o)[0]), 1, 12);
    }

    [Fact] // I2 Turning blocks
    public void DraggingRoundABlockTurnsEveryBlockOfItsColourAndAClickStopsThem()
    {
        // On each of the first 12 stages (levels 1-12 once each) the first circle and quarter are dragged round.
        var cmds = new List<object>();
        // Four grid shows per stage: before the drags, after them, and twice after the clicks; 48
        // in all, taken four at a time below.
        for (int s = 1; s <= 12; s++)
        {
            string g = s % 2 == 1 ? G2 : G1;
            cmds.AddRange(new object[] { "show " + g, "press " + g + "/circle 360 1280", "move 360 0", "release",
                "press " + g + "/quarter 360 1280", "move 360 0", "release", "show " + g,
                "click " + g + "/circle", "click " + g + "/quarter", "show " + g, "show " + g, Clear(s) });
        }
        var grids = Grids(new GameRun().Play(First(cmds)));
        Assert.Equal(48, grids.Count);
        for (int s = 0; s < 12; s++)
        {
            var g = grids.Skip(4 * s).Take(4).ToArray();
            List<int[]> file = LevelFile(Level(g[0]));
            // The colorids of the level's first circle (bolckid 1) and first quarter (bolckid 3);
            // a level lacking one gives null, which is dropped.
            var colours = new[] { 1, 3 }.Select(id => file.FirstOrDefault(b => b[0] == id)).Where(b => b != null).Select(b => b[1]).ToList();
            for (int i = 0; i < file.Count; i++)
                Assert.Equal(colours.Contains(file[i][1]), (g[1][i].r - g[0][i].r) % 360 != 0);
            // The two shows after the clicks match block for block, so nothing is turning any
            // more.
            Assert.Equal(g[2], g[3]);
        }
    }

    [Fact] // I3 Stage clear
    public void BallReachingGoalRestsThenStageClearsToTheNextStage()
    {
        // Stage 1 runs 10 s before the goal; 8 s later the HUD, both grids and stage 2's ball in
        // Blocks1 are shown.
        string o = new GameRun().Play(First("show " + G2, "wait 10", "trigger " + Ball(1) + " goal", "show " + Ball(1),
            "wait 8", S("HUD"), "show " + G1, "show " + G2, "show " + Ball(2)));
        Assert.Contains("Ball <ball_basic> @0,-556", o);
        Assert.Equal("STAGE 2", Text(o, "Level"));
        Assert.Equal("13", Text(o, "Score")); // 3 stars + 10 for the new stage
        Assert.InRange(Timers(o).Last(), 56f, 60f); // about 49 s were left on stage 1
        var g = Grids(o);
        Assert.Equal(2, g.Count); // Blocks2 has left
        Assert.NotEqual(Level(g[0]), Level(g[1]));
        Assert.Contains("Ball <ball_basic> @0,620", o);
    }

    [Theory] // I3 stars by clear time: under 28 s 2, else 1 (under 20 s 3 above)
    [InlineData(22, "12")]
    [InlineData(30, "11")]
    public void SlowerClearsGiveFewerStars(int seconds, string score)
    {
        // Score is stars plus 10 for the new stage: 12 means 2 stars, 11 means 1.
        string o = new GameRun().Play(First("wait " + seconds, Clear(1), S("HUD/Score")));
        Assert.Equal(score, Text(o, "Score"));
    }

    [Fact] // I3 combo
    public void FastClearsInARowAddAComboBonusUntilASlowOne()
    {
        string combo = S("Combo");
        // Stages 1-3 are cleared as soon as each is in, 22 s on stage 4 make it slow, stage 5 is
        // fast again; Combo is shown 1 s after each goal.
        string o = new GameRun().Play(First(
            Clear(1), "trigger " + Ball(2) + " goal", "wait 1", combo, "wait 7",
            "trigger " + Ball(3) + " goal", "wait 1", combo, "wait 7", S("HUD/Score"),
            "wait 22", "trigger " + Ball(4) + " goal", "wait 1", combo, "wait 7",
            "trigger " + Ball(5) + " goal", "wait 1", combo, "wait 7", S("HUD/Score")));
        // Only the Combo shows after stages 2 and 3 print; the slow stage 4 and the fast stage
        // after it show none.
        Assert.Equal(new[] { "COMBO X 1", "COMBO X 2" }, Regex.Matches(o, "Combo \"([^\"]*)\"").Select(m => m.Groups[1].Value));
        // 13, +3+2+10, +3+2+10; then 2 stars +10 ends the run of fast clears, and a fast one +3+10
        Assert.Equal(new[] { "43", "68" }, Regex.Matches(o, "Score \"(\\d+)\"").Select(m => m.Groups[1].Value));
    }

    [Fact] // I1 level bands
    public void EachBandOfTwelveLevelsIsPlayedWithoutRepeatsBeforeTheNextBand()
    {
        // Both grids are shown after each of 24 clears; empty grids are dropped below, leaving 1 +
        // 24 = 25 built stages.
        var cmds = new List<object> { "show " + G2 };
        for (int s = 1; s < 25; s++) cmds.AddRange(new object[] { Clear(s), "show " + G1, "show " + G2 });
        string o = new GameRun().Play(First(cmds));
        int[] levels = Grids(o).Where(g => g.Count > 0).Select(Level).ToArray();
        Assert.Equal(25, levels.Length);
        // Stages 1-12 use levels 1-12 once each, stages 13-24 levels 13-24, and stage 25 comes
        // from 25-36.
        Assert.Equal(Enumerable.Range(1, 12), levels.Take(12).OrderBy(l => l));
        Assert.Equal(Enumerable.Range(13, 12), levels.Skip(12).Take(12).OrderBy(l => l));
        Assert.InRange(levels[24], 25, 36);
    }

    [Fact] // I4 Fail, continue and result
    public void FailingOffersAVideoContinueOfTheSameLayoutThenTheResult()
    {
        var run = new GameRun();
        // Stage 2 fails at its end line, a video continue brings the same layout back in Blocks2,
        // and after 61 s time runs out, the popup returns and No leads to the result.
        string o = run.Play(First(Clear(1), "show " + G1, "trigger " + Ball(2) + " endline",
            S("bottomLine"), "show " + Cont, "click " + Yes, "wait 8", "show " + G2, S("HUD"),
            "wait 61", S("HUD/Timer"), "show " + Cont, "click " + No, "wait 1", "show " + Fail, "show " + Fail + "/Gold/num", "show " + Fail + "/Ball/num"));
        Assert.Contains("bottomLine <bottom_line>", o);
        Assert.Equal(2, Regex.Matches(o, "Label \"Watch a video to continue\\?\"").Count);
        Assert.Contains("ad: rewarded video shown", o);
        var g = Grids(o);
        Assert.Equal(g[0].Select(b => b.name), g[1].Select(b => b.name));
        Assert.Equal("STAGE 2", Text(o, "Level"));
        Assert.Equal("00:00", Text(o, "Timer"));
        Assert.Equal("TIME OVER", Text(o, "Label"));
        Assert.Equal("CURRENT SCORE 13", Text(o, "Current"));
        Assert.Equal("HIGH SCORE 13", Text(o, "High"));
        // 13 becomes the high score, so it is marked NEW, saved and sent to the phone as leader2.
        Assert.Equal("NEW", Text(o, "new"));
        Assert.Contains("phone: ToNative leader2 13", o);
        Assert.Contains("Image <ball_basic>", o);
        Assert.Equal(new[] { "3", "29" }, Texts(o, "num").TakeLast(2)); // gold, balls
        Assert.Equal("13", run.Saved("infinityhighscore"));

        // Second run: stage 1 fails at score 0, so 13 stays the high score, Text finds no "new"
        // label (null) and no leader2 message goes out.
        o = run.Play(Cmds(Enter, "wait 6", "trigger " + Ball(1) + " endline", "click " + No, "wait 1", "show " + Fail));
        Assert.Equal("GAME OVER", Text(o, "Label"));
        Assert.Equal("HIGH SCORE 13", Text(o, "High"));
        Assert.Null(Text(o, "new"));
        Assert.DoesNotContain("leader2", o);
    }

    [Fact] // I4 three continues at most
    public void TheFourthFailGoesToTheResultWithoutAContinue()
    {
        var cmds = new List<object>();
        // Four stages fail and each continue is accepted; only the first three fails show the
        // popup and a video, the fourth goes to GAME OVER.
        for (int s = 1; s <= 4; s++) cmds.AddRange(new object[] { "trigger " + Ball(s) + " endline", "show " + Cont, "click " + Yes, "wait 8" });
        string o = new GameRun().Play(First(cmds, "show " + Fail));
        Assert.Equal(3, Regex.Matches(o, "^continuePopUP @", RegexOptions.Multiline).Count);
        Assert.Equal(3, Regex.Matches(o, "ad: rewarded video shown").Count);
        Assert.Equal("GAME OVER", Text(o, "Label"));
    }

    [Fact] // I5 Result buttons
    public void ResultButtonsShareOpenTheBallShopRetryAndGoToTheMap()
    {
        var run = new GameRun();
        string[] fail = { "trigger " + Ball(1) + " endline", "click " + No, "wait 1" };
        string o = run.Play(First(fail, "click " + Fail + "/FACEBOOK", "show " + Fail + "/Gold/num",
            C("GetGoldPopUp/Child/CloseBtn"), "click " + Fail + "/BALL", S("Ball_Popup/Bg/title"),
            C("Ball_Popup/close"), "click " + Fail + "/RETRY", "wait 7", fail,
            "click " + Fail + "/BALL", C("Ball_Popup/View/Table/ball2/select"), C("Ball_Popup/close"),
            "click " + Fail + "/RETRY", S("gotoPreviousPopUp/Child/Label"),
            C("gotoPreviousPopUp/Child/YesBtn"), S("Ball_Popup/Bg/title"),
            C("Ball_Popup/close"), "click " + Fail + "/MAP", "wait 1"));
        Assert.Contains("phone: ToNative facebookshare " + Path.Combine(run.DataPath, "screenshot.png") + "&&", o);
        Assert.True(File.Exists(Path.Combine(run.DataPath, "screenshot.png")));
        Assert.Equal("13", Text(o, "num")); // 3 + 10 for the first share
        Assert.Equal(2, Regex.Matches(o, "title \"BALL SHOP\"").Count);
        Assert.Equal("28", run.Saved("ball1"));
        // Infinity loads only twice: the second RETRY, with ball2 selected, opens the
        // not-enough-balls popup, whose Yes leads to the ball shop.
        Assert.Equal(2, Regex.Matches(o, "scene: Infinity").Count);
        Assert.Equal("Not enough balls. Do you want to get more?", Text(o, "Label"));
        Assert.EndsWith("scene: Map", Regex.Matches(o, "scene: \\w+").Last().Value);
    }

    [Fact] // I6 Pause
    public void PauseButtonBackKeyAndAppPauseOpenPauseOrBackPopups()
    {
        var run = new GameRun();
        string timer = S("HUD/Timer"), pause = S("PAUSE");
        // Timers: t0 and t1 1 s apart in the pause popup, t2 after RESUME, t3 and t4 1 s apart in
        // the back popup; then an app pause opens PAUSE and escape closes it, the next escape
        // opens the back popup and its Yes goes to Map.
        string o = run.Play(First(C("HUD/pause"), pause, timer, "wait 1", timer,
            C("PAUSE/Child/YesBtn"), timer, "key escape", S("gotoPreviousPopUp/Child/Label"),
            timer, "wait 1", timer, C("gotoPreviousPopUp/Child/CloseBtn"), "pause", pause,
            "key escape", pause, "key escape", C("gotoPreviousPopUp/Child/YesBtn"), "wait 1"));
        Assert.Contains("    Label \"PAUSE\"", o);
        Assert.Contains("text \"RESUME\"", o);
        Assert.Contains("text \"HOME\"", o);
        // PAUSE prints for the button and the app pause, not after the escape that closed it.
        Assert.Equal(2, Regex.Matches(o, "^PAUSE @", RegexOptions.Multiline).Count);
        float[] t = Timers(o);
        Assert.Equal(t[0], t[1]);
        Assert.True(t[2] < t[1]);
        Assert.Equal(t[3], t[4]);
        Assert.Contains("Label \"Do you want to go back to the previous scene?\"", o);
        Assert.EndsWith("scene: Map", Regex.Matches(o, "scene: \\w+").Last().Value);

        o = run.Play(Cmds(Enter, "wait 6", C("HUD/pause"), C("PAUSE/Child/CloseBtn"), "wait 1"));
        Assert.EndsWith("scene: Title", Regex.Matches(o, "scene: \\w+").Last().Value);
    }

    [Fact] // C1 Ball, C2 BlockShadow
    public void BallTakesTheChosenBallAndBlocksHaveShadowsExceptWithDough()
    {
        var run = new GameRun();
        // Only 3 s follow the close here, so the first goal trigger comes before the stage runs;
        // the one 4 s later counts.
        string o = run.Play(Cmds(Enter, C("Tutorial/close"), "wait 3", "show " + G2,
            "trigger " + Ball(1) + " goal", "wait 4", "show " + G2, "show " + Ball(1), S("HUD/Level"),
            "trigger " + Ball(1) + " goal", "show " + Ball(1)));
        // A shadow 4 right and 6 below each block, also while they slide in
        string blocks = @"block <(?:circle|half|quarter|bar|cross|corner)> @(-?\d+),(-?\d+)\r?\n *Shadow <\w+> @(-?\d+),(-?\d+)";
        MatchCollection pairs = Regex.Matches(o, blocks);
        // As many block-Shadow pairs as shown blocks, so each block line is followed by its
        // Shadow.
        Assert.Equal(Grids(o).Sum(g => g.Count), pairs.Count);
        foreach (Match m in pairs)
        {
            Assert.Equal(int.Parse(m.Groups[1].Value) + 4, int.Parse(m.Groups[3].Value));
            Assert.Equal(int.Parse(m.Groups[2].Value) - 6, int.Parse(m.Groups[4].Value));
        }
        Assert.Contains("Ball <ball_basic> @0,-590", o); // on the goal before the stage ran: nothing happened
        Assert.Equal("STAGE 1", Text(o, "Level"));
        Assert.Contains("Ball <ball_basic> @0,-556", o); // rest height by size 2

        // No tutorial this time: a video adds gold, ball2 is taken and selected in the ball shop,
        // after which the Ball shows ball_dough.
        o = run.Play(C("Play"), "wait 1", C("top/Gold"), C("Gold_Popup/video/btn"),
            C("Gold_Popup/close"), C("top/Ball"), C("Ball_Popup/View/Table/ball2/btn"),
            C("Ball_Popup/View/Table/ball2/select"), C("Ball_Popup/close"),
            C("InfinityMode"), "wait 8", "collide " + Ball(1) + " 2", "collide " + Ball(1) + " 5",
            "show " + G2, "trigger " + Ball(1) + " goal", "show " + Ball(1));
        Assert.NotEmpty(Grids(o)[0]);
        Assert.DoesNotContain("Shadow", o);
        Assert.Contains("Ball <ball_dough> @0,-545", o); // size 2.4
        Assert.Single(Regex.Matches(o, "sound: ball_collide[1-8]\\b")); // only above speed 3
    }

    [Fact] // C3 IncreasingNum
    public void GoldCounterCountsUpAndDownWithThousandsCommas()
    {
        string gold = S("top/Gold/num");
        var cmds = new List<object> { C("Play"), "wait 1", C("top/Gold") };
        for (int i = 0; i < 34; i++) cmds.Add(C("Gold_Popup/video/btn"));
        var run = new GameRun();
        // The gold counter is shown mid-count and at rest after 34 video rewards, then again after
        // ball6's button takes 300, ending at the saved 720.
        string o = run.Play(Cmds(cmds, gold, "wait 2", gold, C("Gold_Popup/close"), C("top/Ball"),
            C("Ball_Popup/View/Table/ball6/btn"), gold, "wait 2", gold));
        string[] shown = Regex.Matches(o, "num \"([\\d,]+)\"").Select(m => m.Groups[1].Value).ToArray();
        Assert.Matches("^1,0[01]\\d$", shown[0]); // on its way from 990
        Assert.Equal("1,020", shown[1]);
        Assert.InRange(int.Parse(shown[2].Replace(",", "")), 721, 1019);
        Assert.Equal("720", shown[3]);
        Assert.Equal("720", run.Saved("gold"));
    }

    [Fact] // C4 LocalText
    public void LabelsSpeakThePhonesKoreanLanguage()
    {
        var run = new GameRun();
        // The stub's Application.systemLanguage parses GAME_LANGUAGE by enum name, giving
        // SystemLanguage.Korean.
        run.Environment["GAME_LANGUAGE"] = "Korean";
        string o = run.Play(Cmds(C("Play"), "wait 1", C("InfinityMode"), S("readyText"),
            S("Tutorial"), Close, S("HUD/Level"), "trigger " + Ball(1) + " endline", "show " + Cont, "click " + No, "wait 1", "show " + Fail));
        foreach (string s in new[] { "readyText \"준비\"", "text \"블록을 돌려 공을 골인 지점으로 보내세요.\"", "text \"닫기\"",
            "Label \"동영상을 보고 계속하시겠습니까?\"", "text \"예\"", "text \"아니요\"", "Label \"게임 오버\"",
            "Current \"현재 점수 0\"", "text \"지도\"", "text \"공유\"", "text \"다시 하기\"" })
            Assert.Contains(s, o);
        Assert.Matches("readyText \"준비\" @\\S+ font=NanumGothic 63", o); // LocalText: 70 x 0.9
        Assert.Matches("Level \"STAGE 1\" @\\S+ font=NanumGothic 27", o); // LocalFont: 30 x 0.9
    }

    [Fact] // C7 CoolingBtn
    public void PauseButtonSendsItsMessageThenCoolsDownForASecond()
    {
        string pause = S("PAUSE");
        // A pause click right after RESUME shows nothing; one after 1 s opens PAUSE again.
        string o = new GameRun().Play(First(C("HUD/pause"), pause, C("PAUSE/Child/YesBtn"),
            C("HUD/pause"), pause, "wait 1", C("HUD/pause"), pause));
        Assert.Equal(2, Regex.Matches(o, "^PAUSE @", RegexOptions.Multiline).Count);
    }

    [Fact] // C9 ImageRotator, LineDraw, FadeInOut, DelayDestroy, CFX_AutoDestructShuriken, MovePouUp
    public void SceneEffectsSwingStretchFadeExpireAndSlideIn()
    {
        var cmds = new List<object>();
        for (int i = 0; i < 12; i++) cmds.Add(S("logo"));
        // Of flash, ready, flash, readyText, ready, readyText only the first of each name prints,
        // each gone by its next show.
        string o = new GameRun().Play(Cmds(cmds, C("Play"), "wait 1", C("InfinityMode"),
            S("flash"), S("ready"), S("flash"), S("readyText"),
            S("ready"), S("readyText"), S("HUD/line"), Close,
            "trigger " + Ball(1) + " endline", "click " + No, "show " + Fail, "show " + Fail, "wait 1", "show " + Fail));
        int[] r = Regex.Matches(o, "^logo <logo> @\\S+(?: r=(-?\\d+))?", RegexOptions.Multiline)
            .Select(m => m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0).ToArray();
        Assert.Equal(12, r.Length);
        Assert.All(r, a => Assert.InRange(a, -5, 5));
        // The swing comes within a degree of both ends and takes more than four angles over the 12
        // shows.
        Assert.True(r.Min() <= -4 && r.Max() >= 4 && r.Distinct().Count() > 4);
        // shows half a second apart from about 0.2 s after the load: flash lasts 0.6 s, ready 1.5-2 s, readyText 2 s
        Assert.Equal(new[] { "flash", "ready", "readyText" },
            Regex.Matches(o, "^(flash|ready|readyText)\\b", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
        Assert.Contains("line <line> @0,520", o); // midway between lineL and lineR
        int[] y = Regex.Matches(o, "^Child <popup_bg> @0,(-?\\d+)", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        Assert.Equal(2, y.Length); // shown about 0.6 s after No
        Assert.InRange(y[0], -60, -20); // 0.4 s into the slide down from 800 above, overshooting its rest
        Assert.Equal(0, y[1]);
    }
}
