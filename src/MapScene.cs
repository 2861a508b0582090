/*
 * Runs a chapter-select screen. Awake picks a day or night tint from the local hour, records where
 * each map card starts, and shows the gold and ball counts from encrypted prefs. Start builds 20
 * stage buttons into each of four chapter tables and hides them. Clicking a card runs GotoChapter,
 * which tweens the cards into a straight row; showStage then slides one chapter's buttons in and
 * enables the scroll view. Clicking again reverses this and tweens the cards back to their
 * recorded positions. The shared flags onAnimation and lineStraight, set inside tween callbacks,
 * gate these transitions and record which layout is showing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;

public class MapScene : MonoBehaviour
{
    public Loading loading;
    /// <summary>
    /// Holds the localPosition of each MapIdex entry, in the same index order, as captured in
    /// Awake. The fold-back tween in GotoChapter returns the cards to these positions.
    /// </summary>
    public List<Vector3> orizinPosList = new List<Vector3>();
    public IncreasingNum GoldNum;
    public IncreasingNum BallNum;
 
    public UIGrid grid;
    /// <summary>
    /// GotoChapter expects the clicked object's name to be "MapIndex" followed by a number. That
    /// number minus one becomes the chapter index it passes to showStage.
    /// </summary>
    public Transform[] MapIdex;
    public Transform downBg;
    public Transform InfinityMode;
    public UI2DSprite upBgSprite;
    public UI2DSprite Infinite_icon;
    
    public Sprite[] InfiniteImage;
    /// <summary>
    /// Index 0 is used from 6:00 to 17:59 and index 1 at other hours. InfiniteImage is chosen with
    /// the same index.
    /// </summary>
    private string[] colorArray = new string[]{"479570", "3D6D8C"};
    
    private UIScrollView sv;
    /// <summary>
    /// Start fills one table per chapter, at slot chapter minus one.
    /// </summary>
    private UITable[] chapterTable = new UITable[4];
    
    private float cellwidth;
    private int mapindex;
    /// <summary>
    /// Stays true while a GotoChapter transition runs, and GotoChapter ignores clicks during that
    /// time. It is cleared in showStage's final tween callback or in the fold-back's final
    /// callback.
    /// </summary>
    private bool onAnimation = false;
    /// <summary>
    /// Becomes true once the cards are laid straight and the stage buttons are shown. GotoChapter
    /// uses it to choose its branch.
    /// </summary>
    private bool lineStraight = false; 
    void Awake()
    {
        GameManager.Instance.Bg_sound(Resources.Load("Sounds/chapter_bg", typeof(AudioClip)) as AudioClip);
        // The local hour runs from 0 to 23. For example, 18 falls into the night branch.
        int time = DateTime.Now.Hour;
        if(time >= 6 && time < 18)
        {
            upBgSprite.color = GameScene.HexToColor(colorArray[0]);
            Infinite_icon.sprite2D = InfiniteImage[0];
        }
        else
        {
            upBgSprite.color = GameScene.HexToColor(colorArray[1]);
            Infinite_icon.sprite2D = InfiniteImage[1];
        }
        sv = grid.transform.parent.GetComponent<UIScrollView>();
        // The scroll view stays off until showStage finishes. LateUpdate moves the cards only
        // while it is enabled.
        sv.enabled = false;
        for(int i = 0; i < MapIdex.Length; i++)
        {
            orizinPosList.Add(MapIdex[i].localPosition);
        }

        GoldNum.SetInitNum(EncryptedPlayerPrefs.GetInt("gold"));
        // The current ball type defaults to 1, and its count is stored under "ball" plus that
        // index, defaulting to 0. gotoInfinity, gotoStage and updateBall repeat this same lookup.
        int ballIndex = EncryptedPlayerPrefs.GetInt("currentball", 1);
        int ball = EncryptedPlayerPrefs.GetInt("ball" + ballIndex, 0);
        BallNum.SetInitNum(ball);
        // The ball icon is loaded from Resources under the name that ballInfoList holds at
        // ballIndex.
        BallNum.transform.parent.Find("Image").GetComponent<UI2DSprite>().sprite2D = (Sprite)Resources.Load("Ball/" + GameManager.Instance.ballInfoList[ballIndex].name, typeof(Sprite)); 
        
    }

    // Use this for initialization
    void Start()
    {
        // This is the width of one chapter page. showStage scrolls by chapter times this value.
        cellwidth = 720;
        // Gives the zero-based chapter of the current stage, with 20 stages per chapter. For
        // example, stage 21 gives 20 / 20 = 1. gotoStage later recomputes it from the scroll
        // position.
        mapindex = (GameManager.Instance.currentstage - 1) / 20;
        for(int chapter = 1; chapter < 5; ++chapter)
        {
            // Chapters 1 to 4 go to slots 0 to 3, which requires children named Chapter1 to
            // Chapter4 under the grid.
            chapterTable[chapter - 1] = grid.transform.Find("Chapter" + chapter + "/Table").GetComponent<UITable>();
            for(int j = 1; j < 21; ++j) //num of stage in each chapter
            {
                GameObject StageBtn = (GameObject)Instantiate(Resources.Load("Prefabs/StageBtn"));
                // StageBtn.Start and gotoStage parse the number back out of this name.
                // StageBtn.Start also reads the chapter from the table's parent name, so this
                // parenting must be kept.
                StageBtn.name = "StageBtn" + j;
                StageBtn.transform.Find("num").GetComponent<UILabel>().text = j.ToString();
                StageBtn.transform.parent = chapterTable[chapter - 1].transform;
                StageBtn.transform.localScale = Vector3.one;
                StageBtn.transform.localPosition = Vector3.zero;
                // Clicks on the button are sent with SendMessage to this object, using the message
                // name set on StageBtn.
                StageBtn.GetComponent<StageBtn>().target = gameObject;
            }
            // The layout is computed once here, while the table is active. The table is then
            // hidden and its component disabled; showStage later reactivates it and tweens each
            // child around these laid-out positions.
            chapterTable[chapter - 1].Reposition();
            chapterTable[chapter - 1].gameObject.SetActive(false);
            chapterTable[chapter - 1].enabled = false;
        }
    }

    void LateUpdate()
    {
        // Escape closes the first popup it finds, in this order: YesNoPopUp, Gold_Popup,
        // Ball_Popup, gotoPreviousPopUp. If none is open, it opens the leave confirmation, so
        // pressing Escape twice opens and then closes that confirmation.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(GameObject.Find("YesNoPopUp") != null)
            {
                Destroy(GameObject.Find("YesNoPopUp").gameObject);
            }
            else if(GameObject.Find("Gold_Popup") != null)
            {
                Destroy(GameObject.Find("Gold_Popup").gameObject);
            }
            else if(GameObject.Find("Ball_Popup") != null)
            {
                Destroy(GameObject.Find("Ball_Popup").gameObject);
            }
            else if(GameObject.Find("gotoPreviousPopUp") != null)
            {
                // Background audio resumes when the leave confirmation is dismissed this way.
                GameManager.Instance.BgAudio.Play();
                Destroy(GameObject.Find("gotoPreviousPopUp"));
            }
            else
            {
                GameObject gotoPreviousPopUp = (GameObject)Instantiate(Resources.Load("Prefabs/YesNoPopUp"));
                gotoPreviousPopUp.name = "gotoPreviousPopUp";
                // The prefab's local position is saved before reparenting under the camera and
                // restored afterwards.
                Vector3 pos = gotoPreviousPopUp.transform.localPosition;
                gotoPreviousPopUp.transform.parent = Camera.main.transform;
                gotoPreviousPopUp.transform.localScale = Vector3.one;
                gotoPreviousPopUp.transform.localPosition = pos;
                UIPopup popup = gotoPreviousPopUp.GetComponent<UIPopup>();
                gotoPreviousPopUp.transform.Find("Child/Label").GetComponent<UILabel>().text = GameManager.Instance.getString("Do you want to go back to the previous scene?");
                gotoPreviousPopUp.transform.Find("Child/YesBtn/text").GetComponent<UILabel>().text = GameManager.Instance.getString("YES");
                gotoPreviousPopUp.transform.Find("Child/CloseBtn/text").GetComponent<UILabel>().text = GameManager.Instance.getString("NO");
                popup.OnYesCallback = delegate(GameObject g){
                    AutoFade.LoadLevel("Title", 0.5f, 0.5f, Color.black);
                    return;
                };
                popup.objectdestoy = true;
            }
        }
        else if(sv.enabled)
        {
            // Parallax: each card follows half of the scroll view's x offset. The first card sits
            // one 360 step further left and the last card one step further right. For example,
            // with the scroll view at x = -720, card 0 goes to -720 - 360 = -1080 and card 1 to 0
            // - 360 = -360.
            for(int i = 0; i < MapIdex.Length; i++)
            {
                Vector3 pos= MapIdex[i].localPosition;
                if(i == 0)
                {
                    pos.x = (i - 2) * 360 + sv.transform.localPosition.x * 0.5f;
                }
                else if(i == MapIdex.Length - 1)
                {
                    pos.x = i * 360 + sv.transform.localPosition.x * 0.5f;
                }
                else
                {
                    pos.x = (i - 1) * 360 + sv.transform.localPosition.x * 0.5f;
                }
                MapIdex[i].localPosition = pos;
            }
        }
       
    }

    void showStage(int chapter)
    {
        // Moving the panel by -cellwidth * chapter while raising clipOffset by the same amount
        // keeps the clip window in place over that page. For chapter 2, x becomes -1440 and the
        // offset becomes 1440.
        sv.transform.localPosition = new Vector3(- cellwidth * chapter, sv.transform.localPosition.y, 0);
        Vector2 offset = sv.GetComponent<UIPanel>().clipOffset;
        offset.x = cellwidth * chapter;
        sv.GetComponent<UIPanel>().clipOffset = offset;
        chapterTable[chapter].gameObject.SetActive(true);
        // This assumes each table holds the 20 buttons built in Start.
        for(int i = 0; i < 20; i++)
        {
            Transform t = chapterTable[chapter].transform.GetChild(i);
            Vector3 pos = t.localPosition;
            Vector3 backpos = pos;
            // Each button starts one page width to the left and tweens back to its laid-out spot.
            // Integer division staggers the buttons in rows of five: i 0 to 4 get no delay, 5 to 9
            // get 0.04 s, and 15 to 19 get 0.12 s.
            pos.x -= cellwidth;
            t.localPosition = pos;
            if(i == 19)
            {
            // The last button belongs to the group that finishes last, so its completion ends the
            // transition. It activates all tables so neighbouring pages are visible while
            // scrolling, then enables scrolling.
            HOTween.To (t, 0.3f, new TweenParms().Prop ("localPosition", backpos).Delay(0.04f * (i / 5))
                              .OnComplete(() => 
                              {                                  
                                  onAnimation = false;
                                  lineStraight = true;
                                  showAllStage(true);
                                  sv.enabled = true;
                              }));
            }
            else
            {
            HOTween.To (t, 0.3f, new TweenParms().Prop ("localPosition", backpos).Delay(0.04f * (i / 5)));
            }
        }
    }

    /// <summary>
    /// Shows or hides all four chapter tables together.
    /// </summary>
    void showAllStage(bool show)
    {
        for(int i = 0; i < chapterTable.Length; i++)
        {
            chapterTable[i].gameObject.SetActive(show);
        }   
    }
        
    void GotoChapter(GameObject obj)
    {
        // Ignores clicks while a transition is running. The flag is set before any tween starts.
        if(onAnimation == true)
        {
            return;
        }
        onAnimation = true;
        if(lineStraight == false)
        {
            // Tilts downBg to -16 degrees and lowers InfinityMode by 200. The other branch tweens
            // back to +16 degrees and raises it by 200.
            HOTween.To(downBg, 1.5f, new TweenParms().Prop("localRotation", Quaternion.Euler(0, 0, -16f)));
            Vector3 pos = InfinityMode.localPosition;
            pos.y -= 200;
            HOTween.To(InfinityMode, 1.5f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseOutQuint));
            // For example, "MapIndex3" gives index 2.
            int index = int.Parse(obj.name.Replace("MapIndex", string.Empty)) - 1;
            // v walks from right to left. The last card goes to x = 500 + cellwidth = 1220, y =
            // -536. v.x is then reset to 500, each earlier card sits 360 further left, and card 0
            // gets an extra 360. With six cards, this gives 140, -220, -580, -940 and -1660 for
            // cards 4 down to 0.
            Vector3 v = Vector3.zero;
            v.x = 500;
            v.x += cellwidth;
            v.y = -536;
            // count grows only for i > 2, so cards 2, 1 and 0 share the longest duration and
            // delay. With six cards, card 4 gets 0.5 s with no delay, card 3 gets 0.8 s with a 0.1
            // s delay, and cards 2 to 0 get 1.1 s with a 0.2 s delay.
            int count = 0;
            MapIdex[MapIdex.Length - 1].localPosition = v;
            v.x -= cellwidth;
            for(int i = MapIdex.Length - 2; i >= 0; i--)
            {
                v.x -= 360;
                // The lambda captures this per-iteration copy rather than the shared loop
                // variable.
                int cardIndex = i;
                if(i == 0) //add one card
                {
                    v.x -= 360;
                }
                // Card 2 is in the last-finishing group, so its completion starts phase two. Every
                // card j moves to x = (j - 1 - index) * 360, keeping the y read from card 2, which
                // puts card index + 1 at x 0. Durations are 0.1 * (5 - index): 0.5 s for index 0
                // and 0.2 s for index 3. Card 0's completion then opens the chosen chapter.
                if(i == 2)
                {
                    HOTween.To(MapIdex[i], 0.5f + count * 0.3f, new TweenParms().Prop("localPosition", v).Ease(EaseType.EaseOutQuint).Delay(count * 0.1f)
                        .OnComplete(() => 
                        {
                            Vector3 vec = MapIdex[cardIndex].localPosition;
                            for(int j = 0; j < MapIdex.Length; j++)
                            {
                                vec.x = (j - 1 - index) * 360;
                                if(j == 0)
                                {
                                    HOTween.To(MapIdex[j], 0.1f * (5 - index), new TweenParms().Prop("localPosition", vec)
                                        .OnComplete(() => 
                                        {                                  
                                            showStage(index);
                                        }));
                                }
                                else
                                {
                                    HOTween.To(MapIdex[j], 0.1f * (5 - index), new TweenParms().Prop("localPosition", vec));
                                }
                            }                                  
                        }));    
                }
                else
                {
                    HOTween.To(MapIdex[cardIndex], 0.5f + count * 0.3f, new TweenParms().Prop("localPosition", v).Ease(EaseType.EaseOutQuint).Delay(count * 0.1f)); 
                }
                if(i > 2)
                {
                    count ++;
                }
            }            
        }
        else
        {
            HOTween.To(downBg, 1.5f, new TweenParms().Prop("localRotation", Quaternion.Euler(0, 0, 16f)));
            Vector3 pos = InfinityMode.localPosition;
            pos.y += 200;
            HOTween.To(InfinityMode, 1.5f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseInQuint));
            // Scrolling stops first so LateUpdate no longer moves the cards and the user cannot
            // drag during the fold-back.
            sv.enabled = false;
            // Recovers the page from the scroll offset. x = -1440 gives 1440 / 716 ≈ 2.01, so page
            // 2. Dividing by slightly less than cellwidth keeps a slightly short offset on its
            // page: -1438 still gives 2, where dividing by 720 would give 1.
            int index = (int)(-sv.transform.localPosition.x / (cellwidth - 4));
            // The buttons slide one page width left, with the same rows-of-five stagger as
            // showStage.
            for(int i = 0; i < 20; i++)
            {
                Transform t = chapterTable[index].transform.GetChild(i);
                Vector3 pos1 = t.localPosition;
                pos1.x -= cellwidth;
                if(i == 19)
                {
                    HOTween.To (t, 0.3f, new TweenParms().Prop ("localPosition", pos1).Delay(0.04f * (i / 5))
                        .OnComplete(() => 
                            {                                  
                                // After the last button slides out, Reposition restores the layout
                                // for the next showStage and all tables are hidden. Every card
                                // then shifts by the same amount so card 0 ends at x = -1300. The
                                // tween takes 0.0006 s per unit, so a shift of 1000 takes 0.6 s.
                                chapterTable[index].Reposition();
                                showAllStage(false);
                                float shift = - MapIdex[0].localPosition.x - 1300;
                                for(int j = 0; j < MapIdex.Length; j++)
                                {
                                    Vector3 vec = MapIdex[j].localPosition;
                                    vec.x += shift;
                                    if(j == MapIdex.Length - 1)
                                    {
                                        HOTween.To(MapIdex[j], 0.0006f * Mathf.Abs (shift), new TweenParms().Prop("localPosition", vec)
                                            .OnComplete(() => 
                                                {                                  
                                                    // The last card snaps back to its recorded spot. The
                                                    // others tween back from right to left with growing
                                                    // delay, and card 1's completion clears both flags.
                                                    MapIdex[MapIdex.Length - 1].localPosition = orizinPosList[MapIdex.Length - 1];
                                                    int count = 0;
                                                    for(int k = MapIdex.Length - 2; k >= 0; k--)
                                                    {
                                                        if(k == 1)
                                                        {
                                                            HOTween.To(MapIdex[k], 0.5f + count * 0.3f, new TweenParms().Prop("localPosition", orizinPosList[k]).Ease(EaseType.EaseOutQuint).Delay(count * 0.1f)
                                                                .OnComplete(() => 
                                                                    {
                                                                        onAnimation = false;
                                                                        lineStraight = false;                                                                 
                                                                    }));
                                                        }
                                                        else
                                                        {
                                                            HOTween.To(MapIdex[k], 0.5f + count * 0.3f, new TweenParms().Prop("localPosition", orizinPosList[k]).Ease(EaseType.EaseOutQuint).Delay(count * 0.1f)); 
                                                        }
                                                        count ++;
                                                    }
                                                }));
                                    }
                                    else
                                    {
                                        HOTween.To(MapIdex[j], 0.0006f * Mathf.Abs (shift), new TweenParms().Prop("localPosition", vec));
                                    }
                                }
                            }));
                }
                else
                {
                    HOTween.To (t, 0.3f, new TweenParms().Prop ("localPosition", pos1).Delay(0.04f * (i / 5)));
                }
            }
        }
    }

    /// <summary>
    /// Fades to the Title scene, the same scene the Escape confirmation loads.
    /// </summary>
    public void gotoHome(GameObject obj)
    {
        AutoFade.LoadLevel("Title", 0.5f, 0.5f, Color.black);        
    }
    
    /// <summary>
    /// Entering Infinity costs one ball of the current type. Without balls, a popup offers the ball
    /// shop instead.
    /// </summary>
    public void gotoInfinity(GameObject obj)
    {
        int ballIndex = EncryptedPlayerPrefs.GetInt("currentball", 1);
        int ball = EncryptedPlayerPrefs.GetInt("ball" + ballIndex, 0);
        if(ball > 0)
        {
            --ball;
            EncryptedPlayerPrefs.SetInt("ball" + ballIndex, ball);
            GameManager.Instance.showInterstitial();
            loading.NextScene = "Infinity";
            loading.gameObject.SetActive(true);
            // On the first entry only, the achieve2 flag is set and sent to native code, and 3
            // gold is granted. updateGold is then broadcast so the gold counter refreshes.
            if(EncryptedPlayerPrefs.GetInt("achieve2", 0) == 0)
            {
                EncryptedPlayerPrefs.SetInt("achieve2", 1);
                GameManager.Instance.ToMobileNative ("achieve", "2");
                EncryptedPlayerPrefs.SetInt ("gold", EncryptedPlayerPrefs.GetInt ("gold") + 3);
                SpongeUtils.BroadcastAll ("updateGold", "update");
            }
        }
        else
        {
            GameObject gotoPreviousPopUp = (GameObject)Instantiate(Resources.Load("Prefabs/YesNoPopUp"));
            gotoPreviousPopUp.name = "gotoPreviousPopUp";
            gotoPreviousPopUp.transform.parent = Camera.main.transform;
            gotoPreviousPopUp.transform.localScale = Vector3.one;
            UIPopup popup = gotoPreviousPopUp.GetComponent<UIPopup>();
            gotoPreviousPopUp.transform.Find("Child/Label").GetComponent<UILabel>().text = GameManager.Instance.getString("Not enough balls. Do you want to get more?");
            popup.OnYesCallback = delegate(GameObject g){
                GameObject Ball_Popup = (GameObject)Instantiate(Resources.Load("Prefabs/Ball_Popup"));
                Ball_Popup.name = "Ball_Popup";
                Vector3 pos = Ball_Popup.transform.localPosition;
                Ball_Popup.transform.parent = Camera.main.transform;
                Ball_Popup.transform.localScale = Vector3.one;
                Ball_Popup.transform.localPosition = pos;
                return;
            };
            popup.objectdestoy = true;
            return;
        }
    }
    
    /// <summary>
    /// Chooses a popup by the clicked object's name; other names do nothing.
    /// </summary>
    void shopClick(GameObject g)
    {
        switch(g.name)
        {
        case "Gold":
            GameObject Gold_Popup = (GameObject)Instantiate(Resources.Load("Prefabs/Gold_Popup"));
            Gold_Popup.name = "Gold_Popup";
            Vector3 goldPos = Gold_Popup.transform.localPosition;
            Gold_Popup.transform.parent = Camera.main.transform;
            Gold_Popup.transform.localScale = Vector3.one;
            Gold_Popup.transform.localPosition = goldPos;
            break;
        case "Ball":
            GameObject Ball_Popup = (GameObject)Instantiate(Resources.Load("Prefabs/Ball_Popup"));
            Ball_Popup.name = "Ball_Popup";
            Vector3 ballPos = Ball_Popup.transform.localPosition;
            Ball_Popup.transform.parent = Camera.main.transform;
            Ball_Popup.transform.localScale = Vector3.one;
            Ball_Popup.transform.localPosition = ballPos;
            break;
        }

    }
    
    public void gotoStage(GameObject obj)
    {
        // Computes the page the same way as GotoChapter.
        mapindex = (int)(-sv.transform.localPosition.x / (cellwidth - 4));
        int i = int.Parse(obj.name.Replace("StageBtn", string.Empty));
        // Converts to a global stage number. For example, StageBtn7 on page 2 gives 7 + 40 = 47.
        // Stages above highstage do nothing.
        i += mapindex * 20;
        if(i <= GameManager.Instance.highstage)
        {
            int ballIndex = EncryptedPlayerPrefs.GetInt("currentball", 1);
            int ball = EncryptedPlayerPrefs.GetInt("ball" + ballIndex, 0);
            if(ball > 0)
            {
                --ball;
                EncryptedPlayerPrefs.SetInt("ball" + ballIndex, ball);
                GameManager.Instance.showInterstitial();
                loading.NextScene = "Game";
                loading.gameObject.SetActive(true);
                // Stores the chosen stage. Start uses it to compute mapindex when this scene loads
                // again.
                GameManager.Instance.currentstage = i;
            }
            else
            {
                GameObject gotoPreviousPopUp = (GameObject)Instantiate(Resources.Load("Prefabs/YesNoPopUp"));
                gotoPreviousPopUp.name = "gotoPreviousPopUp";
                gotoPreviousPopUp.transform.parent = Camera.main.transform;
                gotoPreviousPopUp.transform.localScale = Vector3.one;
                UIPopup popup = gotoPreviousPopUp.GetComponent<UIPopup>();
                gotoPreviousPopUp.transform.Find("Child/Label").GetComponent<UILabel>().text = GameManager.Instance.getString("Not enough balls. Do you want to get more?");
                popup.OnYesCallback = delegate(GameObject g){
                    GameObject Ball_Popup = (GameObject)Instantiate(Resources.Load("Prefabs/Ball_Popup"));
                    Ball_Popup.name = "Ball_Popup";
                    Vector3 pos = Ball_Popup.transform.localPosition;
                    Ball_Popup.transform.parent = Camera.main.transform;
                    Ball_Popup.transform.localScale = Vector3.one;
                    Ball_Popup.transform.localPosition = pos;
                    return;
                };
                popup.objectdestoy = true;
                return;
            }
        }
    }
    
    
    /// <summary>
    /// Called by name through the broadcast in gotoInfinity, and re-reads the stored gold.
    /// </summary>
    void updateGold(string result)
    {
        GoldNum.SetNum(EncryptedPlayerPrefs.GetInt("gold"));
    }
    
    /// <summary>
    /// Re-reads the current ball type and its count and refreshes the icon, the same way Awake
    /// does.
    /// </summary>
    void updateBall()
    {
        int ballIndex = EncryptedPlayerPrefs.GetInt("currentball", 1);
        int ball = EncryptedPlayerPrefs.GetInt("ball" + ballIndex, 0);
        BallNum.SetInitNum(ball);
        BallNum.transform.parent.Find("Image").GetComponent<UI2DSprite>().sprite2D = (Sprite)Resources.Load("Ball/" + GameManager.Instance.ballInfoList[ballIndex].name, typeof(Sprite)); 
    }
}
