/*
 * Runs the title screen: it starts the title music, picks a day or night background from the local
 * hour, and answers the Escape key with a quit confirmation. Handlers that receive the clicked
 * GameObject open the settings popup and sync its sound, language and remove-ads controls with
 * values kept through EncryptedPlayerPrefs and GameManager. Buying ad removal spends stored gold
 * and reloads the scene, and coupon codes are redeemed through a PlayFab request whose reply adds
 * gold. A language choice is saved, applied through GameManager and broadcast so other objects can
 * refresh their text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class TitleScene : MonoBehaviour {
    public GameObject settingPopup;
    public GameObject remove_ad_popup;
    public GameObject remove_ad_btn;
    public GameObject CouponTable;
    public Sprite[] selectBG;
    public Sprite[] homeBG;
    public UILabel Launguagetext;
    public Sprite SoundOn;
    public Sprite SoundOff;
    public UI2DSprite music2DSprite;
    public UI2DSprite effect2DSprite;
    public UI2DSprite HomeBgSprite;

    /// <summary>
    /// Maps the SystemLanguage names used as language button object names to the label text shown
    /// for each; looking up a name not listed throws KeyNotFoundException.
    /// </summary>
    Dictionary<string, string> supportlaunguage = new Dictionary<string, string> {
        { "English", "English" },
        { "Chinese", "简体中文"},
			{ "Japanese", "日本語"},
		    { "Korean", "한국어" }
    };

    void Start() {
        GameManager.Instance.Bg_sound(Resources.Load("Sounds/title_bg", typeof(AudioClip)) as AudioClip);
        int time = System.DateTime.Now.Hour;
        // Hours 6 through 17 use the first background and all other hours the second; at 18:00,
        // for example, homeBG[1] is shown.
        if (time >= 6 && time < 18) {
            HomeBgSprite.sprite2D = homeBG[0];
        } else {
            HomeBgSprite.sprite2D = homeBG[1];
        }
    }
    void Update() {
        // Escape closes the most recent layer first: an open tutorial, then an open quit popup,
        // and only with neither open does it create the quit popup.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (GameObject.Find("Tutorial") != null) {
                GameObject.Destroy(GameObject.Find("Tutorial"));
            } else {
                if (GameObject.Find("quitPopUp") != null) {
                    GameObject.Destroy(GameObject.Find("quitPopUp"));
                } else {
                    GameObject YesNoPopUp = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/YesNoPopUp"));
                    YesNoPopUp.name = "quitPopUp";
                    // Setting transform.parent keeps the world position, so the prefab's local
                    // position is saved before reparenting under the main camera and written back
                    // after it.
                    Vector3 tempPos = YesNoPopUp.transform.localPosition;
                    YesNoPopUp.transform.parent = Camera.main.transform;
                    YesNoPopUp.transform.localScale = Vector3.one;
                    YesNoPopUp.transform.localPosition = tempPos;
                    UIPopup thePopUpScript = YesNoPopUp.GetComponent<UIPopup>();
                    YesNoPopUp.transform.Find("Child/Label").GetComponent<UILabel>().text = GameManager.Instance.getString("Do you want to quit the game?");
                    thePopUpScript.OnYesCallback = delegate (GameObject g) {
                        Application.Quit();
                    };
                    thePopUpScript.objectdestoy = true;
                }
            }
        }
    }
    void launguageSelect(GameObject obj) {
        obj.GetComponent<UI2DSprite>().sprite2D = selectBG[1];
        Launguagetext.text = supportlaunguage[obj.transform.name];
        // Scans SystemLanguage values 0 to 41 for the one whose name matches the clicked object;
        // if none matches, the current language is left as it was.
        for (int i = 0; i < 42; i++) {
            SystemLanguage language = (SystemLanguage)i;
            if (language.ToString() == obj.transform.name) {
                GameManager.Instance.Launguage = language;
                break;
            }
        }

        // Highlights each sibling whose name matches the language now set and resets the rest, so
        // the marked item follows GameManager's value, not just the click.
        UI2DSprite[] childList = obj.transform.parent.GetComponentsInChildren<UI2DSprite>();

        foreach (UI2DSprite childObj in childList) {
            if (childObj.transform.gameObject.name == GameManager.Instance.Launguage.ToString()) {
                childObj.sprite2D = selectBG[1];
                childObj.transform.GetComponentInChildren<UILabel>().color = Color.gray;
            } else {
                childObj.sprite2D = selectBG[0];
                childObj.transform.GetComponentInChildren<UILabel>().color = Color.white;
            }
        }

        // Persists the choice as its enum integer, then calls lanuageInit before broadcasting
        // langChange, so receivers run after GameManager has the new language.
        EncryptedPlayerPrefs.SetInt("Launguage", (int)GameManager.Instance.Launguage);
        GameManager.Instance.lanuageInit();
        SpongeUtils.BroadcastAll("langChange");
    }
    void resetClick(GameObject g) {
        // Clears all PlayerPrefs, then fades back into the Title scene so it restarts from the
        // emptied stored state.
        PlayerPrefs.DeleteAll();
        AutoFade.LoadLevel("Title", 0.5f, 0.5f, Color.black);
    }

    void TutorialClick(GameObject g) {
        GameObject Tutorial = (GameObject)Instantiate(Resources.Load("Prefabs/Tutorial"));
        Tutorial.name = "Tutorial";
        // Same reparenting pattern as the quit popup, keeping the prefab's own local position.
        Vector3 tempLocalPos = Tutorial.transform.localPosition;
        Tutorial.transform.parent = Camera.main.transform;
        Tutorial.transform.localScale = Vector3.one;
        Tutorial.transform.localPosition = tempLocalPos;
        // Makes this object the tutorial button's target; TutorialCloseClick below destroys the
        // clicked button's parent.
        Tutorial.GetComponentInChildren<SpongeBtn>().target = this.gameObject;
    }
    void TutorialCloseClick(GameObject g) {
        GameObject.Destroy(g.transform.parent.gameObject);
    }
    void CreditClick(GameObject g) {
        UIPanel settingTableView = settingPopup.transform.Find("child/menu/tableView/SubPanel").GetComponent<UIPanel>();
        // Acts only when the sibling arrow has positive y scale and the item's y position divided
        // by its y scale is below -180. The table then springs so the item sits 50 units below the
        // panel origin, and any axis the scroll view cannot move keeps its current value.
        if (g.transform.parent.Find("arrow").localScale.y > 0) {
            if ((g.transform.position.y / g.transform.lossyScale.y) < -180) {
                UIScrollView scrollView = settingTableView.GetComponent<UIScrollView>();
                Vector3 pos = -settingTableView.cachedTransform.InverseTransformPoint(g.transform.position);
                pos.y += -50f;
                if (!scrollView.canMoveHorizontally)
                    pos.x = settingTableView.cachedTransform.localPosition.x;
                if (!scrollView.canMoveVertically)
                    pos.y = settingTableView.cachedTransform.localPosition.y;
                pos.z = 0f;
                SpringPanel.Begin(settingTableView.cachedGameObject, pos, 4f);
            }
        }
    }

    void BtnClick(GameObject g) {
        switch (g.name) {
            case "Play":
                AutoFade.LoadLevel("Map", 0.5f, 0.5f, Color.black);
                break;
            case "achievement":
                GameManager.Instance.ToMobileNative("achievements", string.Empty);
                break;
            case "leaderboard":
                GameManager.Instance.ToMobileNative("leaderboards", string.Empty);
                break;
            case "setting":
                settingPopup.SetActive(true);
                if (EncryptedPlayerPrefs.GetInt("removeadd", 0) == 1) {
                    remove_ad_btn.SetActive(false);
                } else {
                    remove_ad_btn.SetActive(true);
                }
                UIPanel settingTableView = settingPopup.transform.Find("child/menu/tableView/SubPanel").GetComponent<UIPanel>();
                // Every opening resets the table's clip offset and position to the same fixed
                // values, so it always starts from one scroll state.
                settingTableView.clipOffset = new Vector2(0,-270);
                settingTableView.transform.localPosition = Vector3.zero;

                // Missing music or effect keys default to 1, which is shown as on.
                if (EncryptedPlayerPrefs.GetInt("music", 1) > 0) {
                    music2DSprite.sprite2D = SoundOn;
                } else {
                    music2DSprite.sprite2D = SoundOff;
                }
                if (EncryptedPlayerPrefs.GetInt("effect", 1) > 0) {
                    effect2DSprite.sprite2D = SoundOn;
                } else {
                    effect2DSprite.sprite2D = SoundOff;
                }
                Launguagetext.text = supportlaunguage[(GameManager.Instance.Launguage.ToString())];
                UI2DSprite[] childList = settingTableView.transform.Find("Table/language/child").GetComponentsInChildren<UI2DSprite>();
                foreach (UI2DSprite childObj in childList) {
                    if (childObj.transform.gameObject.name == GameManager.Instance.Launguage.ToString()) {
                        childObj.sprite2D = selectBG[1];
                        childObj.transform.GetComponentInChildren<UILabel>().color = Color.gray;
                    } else {
                        childObj.sprite2D = selectBG[0];
                        childObj.transform.GetComponentInChildren<UILabel>().color = Color.white;
                    }
                }
                break;
            case "remove_ads":
                settingPopup.SetActive(false);
                remove_ad_popup.SetActive(true);
                // Shows the player's current stored gold inside the purchase popup.
                remove_ad_popup.transform.Find("Child/GoldNum").GetComponent<UILabel>().text = EncryptedPlayerPrefs.GetInt("gold").ToString();
                break;
        }
    }

    void Remove_ad_yes(GameObject g) {
        // The price comes from the popup's cost label, so that text must hold a plain integer or
        // long.Parse throws.
        long cost = long.Parse(remove_ad_popup.transform.Find("Child/yes/image/costNum").GetComponent<UILabel>().text);
        int gold = EncryptedPlayerPrefs.GetInt("gold");
        // Since gold >= cost here, the difference lies between 0 and gold and fits back into int:
        // 500 gold and a cost of 300 leave 200.
        if (gold >= cost) {
            // Restores normal time before reloading Title; from then on the settings popup hides
            // the remove-ads button because removeadd is 1.
            Time.timeScale = 1f;
            EncryptedPlayerPrefs.SetInt("gold", (int)(gold - cost));
            EncryptedPlayerPrefs.SetInt("removeadd", 1);
            remove_ad_popup.SetActive(false);
            UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
        } else {
            GameObject YesNoPopUp = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/YesNoPopUp"));
            YesNoPopUp.name = "YesNoPopUp";
            YesNoPopUp.transform.parent = Camera.main.transform;
            YesNoPopUp.GetComponent<UIPanel>().depth = 24;
            YesNoPopUp.transform.localScale = Vector3.one;
            YesNoPopUp.transform.localPosition = Vector3.zero;
            UIPopup thePopUpScript = YesNoPopUp.GetComponent<UIPopup>();
            YesNoPopUp.transform.Find("Child/Label").GetComponent<UILabel>().text = GameManager.Instance.getString("You need more Gold. Do you want to get more?");
            // Yes opens the gold purchase popup and closes both the remove-ads popup and this
            // prompt.
            thePopUpScript.OnYesCallback = delegate (GameObject gg) {
                GameObject Gold_Popup = (GameObject)Instantiate(Resources.Load("Prefabs/Gold_Popup"));
                Gold_Popup.name = "Gold_Popup";
                Vector3 tempLocalPos = Gold_Popup.transform.localPosition;
                Gold_Popup.transform.parent = Camera.main.transform;
                Gold_Popup.transform.localScale = Vector3.one;
                Gold_Popup.transform.localPosition = tempLocalPos;
                remove_ad_popup.SetActive(false);
                GameObject.Destroy(YesNoPopUp);
            };
            thePopUpScript.objectdestoy = true;
        }
    }
    void settingInactive() {
        settingPopup.SetActive(false);
    }

    void OnSoundClick(GameObject g) {
        // Each toggle flips the stored flag, treating a missing key as on, and mutes or unmutes
        // the matching GameManager audio sources to match.
        if (g.name == "Music") {
            if (EncryptedPlayerPrefs.GetInt("music", 1) > 0) {
                EncryptedPlayerPrefs.SetInt("music", 0);
                GameManager.Instance.BgAudio.mute = true;
                music2DSprite.sprite2D = SoundOff;
            } else {
                EncryptedPlayerPrefs.SetInt("music", 1);
                GameManager.Instance.BgAudio.mute = false;
                music2DSprite.sprite2D = SoundOn;
            }
        } else if (g.name == "Effect") {
            if (EncryptedPlayerPrefs.GetInt("effect", 1) > 0) {
                EncryptedPlayerPrefs.SetInt("effect", 0);
                for (int i = 0; i < GameManager.Instance.EffectAudios.Length; i++) {
                    GameManager.Instance.EffectAudios[i].mute = true;
                }
                effect2DSprite.sprite2D = SoundOff;
            } else {
                EncryptedPlayerPrefs.SetInt("effect", 1);
                for (int i = 0; i < GameManager.Instance.EffectAudios.Length; i++) {
                    GameManager.Instance.EffectAudios[i].mute = false;
                }
                effect2DSprite.sprite2D = SoundOn;
            }
        }
    }

    public void CouponClick(GameObject g) {
        string couponCode = g.transform.parent.Find("code").GetComponent<UIInput>().value;
        couponCode = couponCode.Trim();
        // Codes of five characters or fewer after trimming are ignored and no request is sent.
        if (couponCode.Length > 5) {
            Dictionary<string, object> header = new Dictionary<string, object>();
            header.Add("CouponCode", couponCode);
            GameManager.Instance.POST("https://" + GameManager.Instance.PlayfabTitleId + ".playfabapi.com/Client/RedeemCoupon", header, wwwRecieved, true);
        }
    }

    private void wwwRecieved(string text) {
        Dictionary<string, object> dict = Json.Deserialize(text) as Dictionary<string, object>; //toplevel dictionary
        // The value is unboxed as long before narrowing to int, since an unboxing cast must match
        // the boxed type exactly.
        int code = (int)((long)dict["code"]);
        // Any other status code leaves gold and the settings popup untouched.
        if (code == 200) {
            Dictionary<string, object> data = dict["data"] as Dictionary<string, object>;
            List<object> grantedItems = data["GrantedItems"] as List<object>;
            // Only the first granted item is read; its id must be gold_ followed by an integer, so
            // gold_150 adds 150 gold.
            Dictionary<string, object> itemObject = grantedItems[0] as Dictionary<string, object>;
            string itemId = (string)itemObject["ItemId"];
            int rewordCount = int.Parse(itemId.Replace("gold_", string.Empty));
            EncryptedPlayerPrefs.SetInt("gold", EncryptedPlayerPrefs.GetInt("gold") + rewordCount);
            GameManager.Instance.Effect_sound(Resources.Load("Sounds/zem", typeof(AudioClip)) as AudioClip);
            settingPopup.SetActive(false);
            GameManager.Instance.showGetGoldInfo(rewordCount);
        }
        return;
    }
}
