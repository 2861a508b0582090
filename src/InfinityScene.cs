/*
 * Runs an endless series of timed stages, each a level layout picked at random from a pool and
 * read from an XML resource into one of two block containers that take turns sliding into view.
 * setStage builds each stage and tweens the containers. Update counts down a 60-second timer while
 * GameManager.Instance.game_over is false. GameEnd, which Update also calls on timeout, leads
 * either to resultSuccess, which scores and builds the next stage, or to the continue popup and
 * resultFail. VideoRewarded clears the board and rebuilds the same level through setStage(true);
 * after three continues a failure goes straight to the result panel.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class InfinityScene : MonoBehaviour
{
    public Loading loading;
    public GameObject trail;
    /// <summary>
    /// The two stage containers; at each setStage the higher one is treated as the outgoing stage
    /// and the other as the incoming one.
    /// </summary>
    public Transform[] BlockTrasforms;
    public Transform Combo;

    /// <summary>
    /// Grid size in tiles and tile edge in pixels, all set from the level's info element on a
    /// 720x1280 board.
    /// </summary>
    private int tileWidth = 0;
    private int tileHeight = 0;
    private int blocksize = 0;

    public GameObject Fail;
    public GameObject bottomLine;
    public GameObject continuePopUP;

    private Transform grid;

    public Transform currentBlocksT;
    public Transform NextBlockT;

    public Transform ballT;

    public Transform departureT;
    public Transform destinationT;
    public Rigidbody2D departureRigidbody;

    public UILabel LevelText;
    public UILabel TimerText;
    public UILabel ScoreText;

    /// <summary>
    /// Tween targets: the departure and destination positions are captured in Start, and ballPos
    /// after the first transition, before any later stage uses it.
    /// </summary>
    private Vector3 departurePos;
    private Vector3 destinationPos;
    private Vector3 ballPos;

    private float elapsedTime = 0.0f;

    private int score = 0;

    private int comboNum = 0;
    /// <summary>
    /// Continues taken; once this exceeds 2, a failure skips the continue popup.
    /// </summary>
    private int continueCount = 0;

    /// <summary>
    /// Level numbers not yet drawn from the current tier; refilled only when empty.
    /// </summary>
    private List<int> InfinityList = new List<int>();
    /// <summary>
    /// During play this is one more than the shown stage, because each transition's completion
    /// increments it.
    /// </summary>
    private int wave = 1;

    private int currentLevel;

    /// <summary>
    /// Clearing in under TargetSecs earns 3 points, under 1.4 times TargetSecs earns 2, and
    /// otherwise 1; TimeOutSecs is the countdown length.
    /// </summary>
    private float TargetSecs = 20;
    private float TimeOutSecs = 60;

    // Use this for initialization
    private void Start()
    {
        // The int overload of Random.Range excludes its upper bound, so one of game_bg1 to
        // game_bg3 plays.
        GameManager.Instance.Bg_sound(Resources.Load("Sounds/game_bg" + Random.Range(1, 4), typeof(AudioClip)) as AudioClip);
        ScoreText.text = "0";
        LevelText.text = string.Format("STAGE {0}", 1);
        departurePos = departureT.localPosition;
        destinationPos = destinationT.localPosition;

        // Holds the timer until a stage transition finishes.
        GameManager.Instance.game_over = true;

        // On the first run the tutorial is shown and the flag is set at once; its close button
        // leads to TutorialCloseClick, which starts the first stage.
        if (EncryptedPlayerPrefs.GetInt("tutorial", 0) == 0)
        {
            var g = (GameObject)Instantiate(Resources.Load("Prefabs/Tutorial"));
            g.name = "Tutorial";
            // Setting parent keeps the world position, so the prefab's local position is saved and
            // restored after reparenting.
            var pos = g.transform.localPosition;
            g.transform.parent = Camera.main.transform;
            g.transform.localScale = Vector3.one;
            g.transform.localPosition = pos;
            g.GetComponentInChildren<SpongeBtn>().target = gameObject;

            EncryptedPlayerPrefs.SetInt("tutorial", 1);
        }
        else
        {
            setStage(false);
        }
    }

    private void setStage(bool continueplay)
    {
        // Shows the full countdown, "60:00", until play starts.
        TimerText.text = string.Format("{0:00}:{1:00}", TimeOutSecs, 0);
        trail.SetActive(false);

        // The outgoing container ends below the screen at y = -1280 after each transition, so the
        // two containers swap roles every stage.
        if (BlockTrasforms[0].localPosition.y > BlockTrasforms[1].localPosition.y)
        {
            currentBlocksT = BlockTrasforms[0];
            NextBlockT = BlockTrasforms[1];
        }
        else
        {
            currentBlocksT = BlockTrasforms[1];
            NextBlockT = BlockTrasforms[0];
        }

        elapsedTime = 0.0f;
        // The timer stays frozen until the completion callback at the end of the slide.
        GameManager.Instance.game_over = true;

        float animStartDelay = 0;

        // Skipped on the very first stage, which has no previous stage to slide away from.
        if (wave > 1)
        {
            // On a continue, wave is stepped back so the completion's increment leaves it
            // unchanged; for example, a continue during stage 2 (wave 3) shows "STAGE 2" again and
            // adds no stage bonus.
            if (continueplay)
            {
                wave--;
            }
            else
            {
                score += 10;
            }

            ScoreText.text = score.ToString();
            LevelText.text = string.Format("STAGE {0}", wave);

            animStartDelay = 1;

            destinationT.localPosition = departureT.localPosition;
            destinationT.localRotation = departureT.localRotation;
            // The target equals the current position, so destinationT stays put for three seconds
            // before the callback moves it into the incoming container.
            HOTween.To(destinationT, 3, new TweenParms().Prop("localPosition", destinationT.localPosition).OnComplete(delegate ()
            {
                destinationT.parent = NextBlockT;
                NGUITools.MarkParentAsChanged(destinationT.gameObject);
                destinationT.localPosition = destinationPos;
                destinationT.localRotation = Quaternion.identity;
            }));

            NextBlockT.gameObject.SetActive(true);
            departureT.parent = NextBlockT;
            NGUITools.MarkParentAsChanged(departureT.gameObject);
            // The departure block starts 78 units above its resting spot inside the incoming
            // container and eases down after the delay.
            var dpos = departurePos;
            dpos.y = dpos.y + 78;
            departureT.localPosition = dpos;
            departureT.localRotation = Quaternion.identity;
            HOTween.To(departureT, 5, new TweenParms().Prop("localPosition", departurePos).Ease(EaseType.EaseOutQuart).Delay(animStartDelay));

            // The ball's parent is moved into the incoming container with its local position
            // restored, and the ball drops 78 units into ballPos just as the departure block does.
            Vector3 pos = ballT.parent.localPosition;
            ballT.parent.parent = NextBlockT;
            NGUITools.MarkParentAsChanged(ballT.parent.gameObject);
            ballT.parent.localPosition = pos;
            pos = ballPos;
            pos.y = pos.y + 78;
            ballT.localPosition = pos;
            HOTween.To(ballT, 5, new TweenParms().Prop("localPosition", ballPos).Ease(EaseType.EaseOutQuart).Delay(animStartDelay));
        }

        // The outgoing container slides up off-screen to y = 1280 while the incoming one settles
        // at y = 0.
        var bpos = NextBlockT.localPosition;
        bpos.y = 1280;
        HOTween.To(currentBlocksT, 5, new TweenParms().Prop("localPosition", bpos).Ease(EaseType.EaseOutQuart).Delay(animStartDelay));

        bpos.y = 0;
        HOTween.To(NextBlockT, 5, new TweenParms().Prop("localPosition", bpos).Ease(EaseType.EaseOutQuart).Delay(animStartDelay).OnComplete(delegate ()
        {
            trail.SetActive(true);
            // Stops any tweens on these transforms that are still running, so they cannot move
            // them after the reset below.
            HOTween.Kill(departureT);
            HOTween.Kill(currentBlocksT);
            HOTween.Kill(ballT);

            // Parks the outgoing container below the screen and clears its grid, ready to be the
            // incoming container next stage.
            var pos = currentBlocksT.localPosition;
            pos.y = -1280;
            currentBlocksT.localPosition = pos;
            SpongeUtils.DestroyAllChild(currentBlocksT.Find("Grid"));
            currentBlocksT.gameObject.SetActive(false);

            GameManager.Instance.game_over = false;
            if (wave == 1)
            {
                // Captures the ball's resting spot once, after the first stage settles; later
                // transitions tween back to it.
                ballPos = ballT.localPosition;
            }
            wave++;
        }));

        grid = NextBlockT.Find("Grid");
        SpongeUtils.DestroyAllChild(grid);

        // Tiers of twelve levels are chosen by wave at refill time; without continues, draws at
        // waves 1 to 12 empty the pool of levels 1 to 12, so wave 13 refills it with levels 13 to
        // 24.
        if (InfinityList.Count == 0)
        {
            if (wave > 30)
            {
                for (int i = 37; i < 49; i++)
                {
                    InfinityList.Add(i);
                }
            }
            else if (wave > 20)
            {
                for (int i = 25; i < 37; i++)
                {
                    InfinityList.Add(i);
                }
            }
            else if (wave > 10)
            {
                for (int i = 13; i < 25; i++)
                {
                    InfinityList.Add(i);
                }
            }
            else
            {
                for (int i = 1; i < 13; i++)
                {
                    InfinityList.Add(i);
                }
            }
        }

        // A continue keeps currentLevel, so the same layout is rebuilt.
        if (!continueplay)
        {
            currentLevel = InfinityList[Random.Range(0, InfinityList.Count)];
            InfinityList.Remove(currentLevel);
        }

        var path = "Infinity/level_" + currentLevel;
        var xmlText = (TextAsset)Resources.Load(path, typeof(TextAsset));
        var textReader = new XmlTextReader(new StringReader(xmlText.text));

        while (textReader.Read())
        {
            if (textReader.NodeType == XmlNodeType.Element)
            {
                if (textReader.Name.ToLower().Equals("info"))
                {
                    blocksize = System.Convert.ToInt32(textReader.GetAttribute("blocksize"));
                    // For example, blocksize 60 gives 12 columns and 21 rows.
                    tileWidth = 720 / blocksize;
                    tileHeight = 1280 / blocksize;

                    int bgidx = System.Convert.ToInt32(textReader.GetAttribute("bgidx"));
                    if (wave == 1)
                    {
                        // Only the first stage colours the current container too, since no earlier
                        // stage has coloured it; bgidx is 1-based.
                        currentBlocksT.Find("BG/BG").GetComponent<UI2DSprite>().color = GameScene.HexToColor(GameScene.colorArray[bgidx - 1]);
                    }
                    NextBlockT.Find("BG/BG").GetComponent<UI2DSprite>().color = GameScene.HexToColor(GameScene.colorArray[bgidx - 1]);

                    // Centres the grid in the leftover space: with blocksize 60, xpadding is 0,
                    // ypadding is (1280 - 1260) / 2 = 10, and the grid's top-left sits at (-360,
                    // 630).
                    float xpadding = (720 - (tileWidth * blocksize)) / 2.0f;
                    float ypadding = (1280 - (tileHeight * blocksize)) / 2.0f;
                    grid.localPosition = new Vector3(-360 + xpadding, 640 - ypadding, 0);
                }
                else if (textReader.Name.ToLower().Equals("block"))
                {
                    var newTile = (GameObject)Instantiate(Resources.Load("Prefabs/BlockPrfab"));

                    var tile = newTile.GetComponent<Block>();
                    newTile.transform.parent = grid;
                    newTile.transform.localScale = Vector3.one;

                    var tile_pos = System.Convert.ToInt32(textReader.GetAttribute("pos"));
                    // Integer division runs before the float conversion; with 12 columns, pos 25
                    // gives row 2, column 1.
                    float tile_row = tile_pos / tileWidth;
                    float tile_column = tile_pos % tileWidth;


                    tile.speed = 4;
                    tile.bolckid = System.Convert.ToInt32(textReader.GetAttribute("bolckid"));
                    tile.colorid = System.Convert.ToInt32(textReader.GetAttribute("colorid"));
                    tile.wtimesid = System.Convert.ToInt32(textReader.GetAttribute("wtimesid"));
                    tile.htimesid = System.Convert.ToInt32(textReader.GetAttribute("htimesid"));
                    tile.angleid = System.Convert.ToInt32(textReader.GetAttribute("angleid"));

                    // Places the tile centre; row 2, column 1 at blocksize 60 lands at (90, -150)
                    // under the grid's top-left corner.
                    newTile.transform.localPosition = new Vector3(tile_column * blocksize + blocksize / 2, tile_row * -blocksize - blocksize / 2, 0);

                    // bolckid and colorid are 1-based indexes into GameScene's arrays.
                    newTile.name = GameScene.imageArray[tile.bolckid - 1];
                    var sprite = newTile.GetComponentInChildren<UI2DSprite>();
                    sprite.sprite2D = (Sprite)Resources.Load("BlockImage/" + newTile.name, typeof(Sprite));
                    sprite.MakePixelPerfect();
                    sprite.color = GameScene.HexToColor(GameScene.colorArray[tile.colorid - 1]);
                    // Scales the sprite so it spans wtimesid by htimesid tiles.
                    sprite.transform.localScale = new Vector3(blocksize * tile.wtimesid / GameScene.imagesize, blocksize * tile.htimesid / GameScene.imagesize, 1);
                    // angleid is applied as a clockwise rotation in degrees on the sprite's
                    // parent.
                    sprite.transform.parent.localRotation = Quaternion.Euler(0, 0, -tile.angleid);
                }
            }
        }
    }

    private void TutorialCloseClick(GameObject g)
    {
        // The tutorial root is the parent of the clicked object.
        Destroy(g.transform.parent.gameObject);
        setStage(false);
    }

    /**
	 * Update is called once per frame
	 * It used to count the time and display it as a timer
	 */

    private void Update()
    {
        if (GameManager.Instance.game_over == false)
        {
            elapsedTime += Time.deltaTime;
            // Clamping to exactly TimeOutSecs lets resultFail recognise a timeout by equality;
            // GameEnd sets game_over, so this branch runs only once.
            if (elapsedTime > TimeOutSecs)
            {
                elapsedTime = TimeOutSecs;
                GameEnd(false);
            }

            // Shows whole seconds and hundredths left, e.g. 12.345 s elapsed gives 47.655 left and
            // "47:65".
            float lSecs = TimeOutSecs - elapsedTime;
            int intSecs = (int)lSecs;
            int intPart = (int)((lSecs - intSecs) * 100);

            TimerText.text = string.Format("{0:00}:{1:00}", intSecs, intPart);
        }
        else
        {
            // While play is stopped, any upward ball velocity is cancelled.
            if (ballT.GetComponent<Rigidbody2D>().velocity.y > 0)
            {
                ballT.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape closes an open pause or back popup and resumes; otherwise it freezes time,
            // pauses the music and opens the back-to-map popup.
            if (GameObject.Find("PAUSE") != null)
            {
                Time.timeScale = 1;
                GameManager.Instance.BgAudio.Play();
                Destroy(GameObject.Find("PAUSE"));
            }
            else if (GameObject.Find("gotoPreviousPopUp") != null)
            {
                Time.timeScale = 1;
                GameManager.Instance.BgAudio.Play();
                Destroy(GameObject.Find("gotoPreviousPopUp"));
            }
            else
            {
                Time.timeScale = 0;
                GameManager.Instance.BgAudio.Pause();
                var g = (GameObject)Instantiate(Resources.Load("Prefabs/YesNoPopUp"));
                g.name = "gotoPreviousPopUp";
                var pos = g.transform.localPosition;
                g.transform.parent = Camera.main.transform;
                g.transform.localScale = Vector3.one;
                g.transform.localPosition = pos;
                var popup = g.GetComponent<UIPopup>();
                var title = g.transform.Find("Child/Label").GetComponent<UILabel>();
                title.text = GameManager.Instance.getString("Do you want to go back to the previous scene?");
                var yes = g.transform.Find("Child/YesBtn/text").GetComponent<UILabel>();
                yes.text = GameManager.Instance.getString("YES");
                var no = g.transform.Find("Child/CloseBtn/text").GetComponent<UILabel>();
                no.text = GameManager.Instance.getString("NO");
                // Yes leaves for the Map scene; No resumes music and time.
                popup.OnYesCallback = (g2) =>
                {
                    Time.timeScale = 1;
                    GameManager.Instance.showInterstitial();
                    AutoFade.LoadLevel("Map", 0.5f, 0.5f, Color.black);
                };
                popup.OnCloseCallback = (g2) =>
                {
                    GameManager.Instance.BgAudio.Play();
                    Time.timeScale = 1;
                };
                popup.objectdestoy = true;
            }
        }
    }

    /// <summary>
    /// The popup reuses the yes/no prefab: the yes button resumes and the close button goes to the
    /// Title scene.
    /// </summary>
    private void pauseClick(GameObject obj)
    {
        Time.timeScale = 0;
        GameManager.Instance.BgAudio.Pause();
        var g = (GameObject)Instantiate(Resources.Load("Prefabs/YesNoPopUp"));
        g.name = "PAUSE";
        var pos = g.transform.localPosition;
        g.transform.parent = Camera.main.transform;
        g.transform.localScale = Vector3.one;
        g.transform.localPosition = pos;
        var popup = g.GetComponent<UIPopup>();
        var title = g.transform.Find("Child/Label").GetComponent<UILabel>();
        title.text = GameManager.Instance.getString("PAUSE");
        var yes = g.transform.Find("Child/YesBtn/text").GetComponent<UILabel>();
        yes.text = GameManager.Instance.getString("RESUME");
        var no = g.transform.Find("Child/CloseBtn/text").GetComponent<UILabel>();
        no.text = GameManager.Instance.getString("HOME");
        popup.OnYesCallback = (g2) =>
        {
            Time.timeScale = 1f;
            GameManager.Instance.BgAudio.Play();
        };
        popup.OnCloseCallback = (g2) =>
        {
            Time.timeScale = 1;
            GameManager.Instance.showInterstitial();
            AutoFade.LoadLevel("Title", 0.5f, 0.5f, Color.black);
        };
        popup.objectdestoy = true;
    }

    private void ResultClick(GameObject gg)
    {
        // Dispatches on the clicked button's object name.
        switch (gg.name)
        {
            case "MAP":
                AutoFade.LoadLevel("Map", 0.5f, 0.5f, Color.black);
                break;
            case "FACEBOOK":
                GameManager.Instance.Screenshot("facebook");
                break;
            case "BALL":
                showBallPopup();
                break;
            case "RETRY":
                // A retry costs one ball of the currently selected kind, stored under "ball" plus
                // its number; with none left, a popup offers more.
                int current = EncryptedPlayerPrefs.GetInt("currentball", 1);
                int ball = EncryptedPlayerPrefs.GetInt("ball" + current, 0);
                if (ball > 0)
                {
                    ball--;
                    EncryptedPlayerPrefs.SetInt("ball" + current, ball);
                    GameManager.Instance.showInterstitial();
                    loading.NextScene = "Infinity";
                    loading.gameObject.SetActive(true);
                }
                else
                {
                    var g = (GameObject)Instantiate(Resources.Load("Prefabs/YesNoPopUp"));
                    g.name = "gotoPreviousPopUp";
                    g.transform.parent = Camera.main.transform;
                    g.transform.localScale = Vector3.one;
                    var popup = g.GetComponent<UIPopup>();
                    var title = g.transform.Find("Child/Label").GetComponent<UILabel>();
                    title.text = GameManager.Instance.getString("Not enough balls. Do you want to get more?");
                    popup.OnYesCallback = (g2) =>
                    {
                        showBallPopup();
                    };
                    popup.objectdestoy = true;
                }
                break;
        }
    }

    private void showBallPopup()
    {
        var g = (GameObject)Instantiate(Resources.Load("Prefabs/Ball_Popup"));
        g.name = "Ball_Popup";
        var pos = g.transform.localPosition;
        g.transform.parent = Camera.main.transform;
        g.transform.localScale = Vector3.one;
        g.transform.localPosition = pos;
    }

    private void resultSuccess()
    {
        // With TargetSecs 20: under 20 s earns 3, under 28 s earns 2, otherwise 1.
        int success = 1;
        if (elapsedTime < TargetSecs)
        {
            success = 3;
        }
        else if (elapsedTime < TargetSecs * 1.4f)
        {
            success = 2;
        }

        // comboNum counts consecutive 3-point clears; any slower clear resets it.
        if (success == 3)
        {
            comboNum++;
        }
        else {
            comboNum = 0;
        }

        // The banner appears from the second fast clear in a row: it slides in from x = -720 over
        // 1.1 s, waits, then slides out to 720 and hides.
        if (comboNum > 1)
        {
            Combo.gameObject.SetActive(true);
            var combopos = Combo.localPosition;
            combopos.x = -720;
            Combo.localPosition = combopos;
            combopos.x = 0;
            HOTween.To(Combo, 1.1f, new TweenParms().Prop("localPosition", combopos).Ease(EaseType.EaseInQuart));
            combopos.x = 720;
            HOTween.To(Combo, 1, new TweenParms().Prop("localPosition", combopos).Delay(2).Ease(EaseType.EaseOutQuart).OnComplete(delegate ()
            {
                Combo.gameObject.SetActive(false);
            }));
            Combo.GetComponent<UILabel>().text = string.Format("{0} {1}", "COMBO X", comboNum - 1);
            // Bonus is 2 * 1.2^(comboNum - 1), truncated: comboNum 2 gives 2, comboNum 3 gives 2
            // (2.88), comboNum 4 gives 3 (3.456).
            score += (int)(2 * Mathf.Pow(1.2f, comboNum - 1));
        }

        score += success;
        // Stage points are added after any combo bonus, then the next stage is built.
        setStage(false);
    }

    private void resultFail()
    {
        GameManager.Instance.BgAudio.Stop();
        GameManager.Instance.Effect_sound(Resources.Load("Sounds/ball_gameover", typeof(AudioClip)) as AudioClip);
        Fail.SetActive(true);

        var highscore = EncryptedPlayerPrefs.GetInt("infinityhighscore", 0);
        var highscore_new = Fail.transform.Find("Child/High/new");
        // elapsedTime equals TimeOutSecs only after Update's timeout clamp.
        if (elapsedTime == TimeOutSecs)
        {
            Fail.transform.Find("Child/Label").GetComponent<UILabel>().text = "TIME OVER";
        }
        Fail.transform.Find("Child/Current").GetComponent<UILabel>().text = string.Format("{0} {1}", GameManager.Instance.getString("CURRENT SCORE"), score);
        // A new high score is saved, sent through ToMobileNative with the key "leader2", and
        // flagged with the "new" marker placed just right of the label's text.
        if (score > highscore)
        {
            // new high score
            highscore = score;

            GameManager.Instance.ToMobileNative("leader2", highscore.ToString());

            Fail.transform.Find("Child/High").GetComponent<UILabel>().text = string.Format("{0} {1}", GameManager.Instance.getString("HIGH SCORE"), highscore);
            EncryptedPlayerPrefs.SetInt("infinityhighscore", highscore);

            var pos = highscore_new.localPosition;
            pos.x = Fail.transform.Find("Child/High").GetComponent<UILabel>().width / 2 + 30;
            highscore_new.localPosition = pos;
        }
        else
        {
            Fail.transform.Find("Child/High").GetComponent<UILabel>().text = string.Format("{0} {1}", GameManager.Instance.getString("HIGH SCORE"), highscore);
            highscore_new.gameObject.SetActive(false);
        }

        updateGold("update");

        updateBall();
    }

    private void updateBall()
    {
        // Only refreshes the ball image and count while the fail panel is showing.
        if (Fail.activeInHierarchy)
        {
            int current = EncryptedPlayerPrefs.GetInt("currentball", 1);
            int ball = EncryptedPlayerPrefs.GetInt("ball" + current, 0);
            Fail.transform.Find("Child/Ball/Image").GetComponent<UI2DSprite>().sprite2D = (Sprite)Resources.Load("Ball/" + GameManager.Instance.ballInfoList[current].name, typeof(Sprite));
            Fail.transform.Find("Child/Ball/num").GetComponent<UILabel>().text = ball.ToString();
        }
    }

    private void updateGold(string result)
    {
        // Shows the stored gold only while the fail panel is active.
        if (Fail.activeInHierarchy)
        {
            Fail.transform.Find("Child/Gold/num").GetComponent<UILabel>().text = EncryptedPlayerPrefs.GetInt("gold").ToString();
        }
    }
    public void GameEnd(bool success)
    {
        // Stops the timer and all block rotation before either outcome.
        GameManager.Instance.game_over = true;
        departureT.GetComponent<Block>().rotateDirection = 0;
        Rigidbody2D[] blocks = grid.GetComponentsInChildren<Rigidbody2D>();
        if (success == true)
        {
            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i].transform.parent.GetComponent<Block>().rotateDirection = 0;
            }
            Invoke("resultSuccess", 1.0f);
        }
        else
        {
            // On failure the blocks become non-kinematic so physics drops them, along with the
            // departure block in BlockDown.
            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i].transform.parent.GetComponent<Block>().rotateDirection = 0;
                blocks[i].isKinematic = false;
            }

            BlockDown();
            // After three continues the result panel follows after 2 s; otherwise the continue
            // popup is shown.
            if (continueCount > 2)
            {
                Invoke("resultFail", 2);
            }
            else
            {
                continuePopUP.SetActive(true);
            }

        }
    }

    private void ContinueClick(GameObject gg)
    {

        switch (gg.name)
        {
            case "YesBtn":
                // If no rewarded video is loaded, one is requested instead and the popup stays
                // open.
                if (GoogleMobileAds.Api.RewardBasedVideoAd.Instance.IsLoaded())
                {
                    GoogleMobileAds.Api.RewardBasedVideoAd.Instance.Show();
                }
                else
                {
                    GameManager.Instance.RequestRewardBasedVideo();
                }
                break;
            case "NoBtn":
                continuePopUP.SetActive(false);
                Invoke("resultFail", 0.5f);
                break;
        }
    }


    /// <summary>
    /// Counts the continue, clears the failed board and reverses BlockDown: the departure block
    /// goes back to the hidden container, kinematic and unrotated, the ball is stopped and the
    /// bottom line hidden.
    /// </summary>
    public void VideoRewarded()
    {
        continueCount++;
        continuePopUP.SetActive(false);

        // After a transition NextBlockT holds the board in play; setStage(true) then finds it
        // higher and slides in the other container with the same level.
        SpongeUtils.DestroyAllChild(NextBlockT.Find("Grid"));

        departureT.parent = currentBlocksT;
        departureRigidbody.transform.localPosition = Vector3.zero;
        departureT.localRotation = Quaternion.identity;
        departureRigidbody.transform.localRotation = Quaternion.identity;
        departureRigidbody.isKinematic = true;

        ballT.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        ballT.GetComponent<Rigidbody2D>().angularVelocity = 0;
        bottomLine.SetActive(false);

        setStage(true);
    }

    private void BlockDown()
    {
        GameManager.Instance.Effect_sound(Resources.Load("Sounds/shape_fall", typeof(AudioClip)) as AudioClip);
        departureRigidbody.isKinematic = false;
        bottomLine.SetActive(true);
    }

    /// <summary>
    /// Leaving the app while running at normal time scale opens the pause popup; a timeScale of 0
    /// means a popup is already open, and the continue popup is left as it is.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if(continuePopUP.activeInHierarchy)
        {
            return;
        }

        if (pause && Time.timeScale == 1)
        {
            pauseClick(null);
        }
    }
}
