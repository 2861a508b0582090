/*
 * Runs a ball shop panel. On start it fills each row of an NGUI table with the matching ball's
 * icon, stats relative to ball 1, price and owned count, all from the ball data GameManager
 * loaded, and highlights the selected ball. A successful purchase spends gold saved in
 * EncryptedPlayerPrefs and raises that ball's owned count. Selecting a row saves the new current
 * ball and re-highlights the rows. Row i maps to ball key i + 1, and row objects are named after
 * that ball number, such as ball3.
 */
using UnityEngine;

public class BuyBall : MonoBehaviour {
    /// <summary>
    /// Row backgrounds use index 0 for unselected rows and index 1 for the current ball, so at
    /// least two sprites are needed.
    /// </summary>
    public Sprite[] listBG;
    public UITable table;
    public IncreasingNum GoldNum;
    
	void Start ()
    {
        // The default of 1 makes ball 1 the selection on a fresh install.
        int currentball = EncryptedPlayerPrefs.GetInt("currentball", 1);
        var childlist = table.GetChildList();
        // Ball 1 is the reference for every stat shown, since each value is divided by ball 1's
        // value. For example, a ball of size 1.5 against ball 1's 1.0 reads 1.5, and ball 1 itself
        // reads 1.
        ballInfo baseBall = GameManager.Instance.ballInfoList[1];
        for (int i = 0; i < childlist.Count; i++)
        {
            // Rows are matched to ball data by position, so row 0 shows ball key 1. ballInfoList
            // must hold a key for every row, or this lookup throws.
            ballInfo info = GameManager.Instance.ballInfoList[i + 1];
            childlist[i].Find("icon").GetComponent<UI2DSprite>().sprite2D = (Sprite)Resources.Load("Ball/" + info.name, typeof(Sprite));
            // The icon is scaled by the raw size, so bigger balls are also drawn bigger.
            childlist[i].Find("icon").localScale = new Vector3(info.size, info.size, 1);
            childlist[i].Find("size").GetComponent<UILabel>().text = string.Format("{0} {1}", GameManager.Instance.getString("SIZE"), info.size / baseBall.size);
            childlist[i].Find("elasticity").GetComponent<UILabel>().text = string.Format("{0} {1}", GameManager.Instance.getString("ELASTICITY"), info.elasticity / baseBall.elasticity);
            childlist[i].Find("weight").GetComponent<UILabel>().text = string.Format("{0} {1}", GameManager.Instance.getString("WEIGHT"), info.weight / baseBall.weight);
            childlist[i].Find("btn/num").GetComponent<UILabel>().text = info.price.ToString();
            // The owned count is stored under ball plus the number, which is the same key that
            // ItemClick reaches through the row name.
            int getnum = EncryptedPlayerPrefs.GetInt("ball" + (i + 1).ToString(), 0);
            childlist[i].Find("btn/getnum/num").GetComponent<UILabel>().text = getnum.ToString();
            // The current ball is found by testing whether the row name contains its number as
            // text.
            if (childlist[i].gameObject.name.Contains(currentball.ToString()))
            {
                childlist[i].Find("bg").GetComponent<UI2DSprite>().sprite2D = listBG[1];
            }
            else
            {
                childlist[i].Find("bg").GetComponent<UI2DSprite>().sprite2D = listBG[0];
            }            
        }
        // In the Map scene the panel's own gold display is hidden. Elsewhere the counter is
        // started at the saved gold.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map")
            transform.Find("Bg/Gold").gameObject.SetActive(false);
        else
            GoldNum.SetInitNum(EncryptedPlayerPrefs.GetInt("gold"));
	}

    /// <summary>
    /// Each time the panel is shown, the scroll panel holding the table is put back to a fixed
    /// scroll state: clip offset -400 paired with position +200.
    /// </summary>
    public void OnEnable()
    {        
        UIPanel panel = table.transform.parent.GetComponent<UIPanel>();
        panel.clipOffset = new Vector2(0, -400);
        panel.transform.localPosition = new Vector3(0, 200, 0);
    }
    /// <summary>
    /// Called by a buy button. obj is the button: its num label holds the price and its parent
    /// row's name is the save key. Success adds one ball and deducts the price; otherwise the
    /// not-enough-gold prompt opens.
    /// </summary>
    public void ItemClick(GameObject obj)
    {
        string value = obj.transform.Find("num").GetComponent<UILabel>().text.Trim();
        // int.Parse throws if the price label is not a plain integer.
        int valuenum = int.Parse(value);
        if (EncryptedPlayerPrefs.GetInt("gold") >= valuenum)
        {
            string name = obj.transform.parent.gameObject.name;            
            int buyitem = 1;
            // The row name is the key, for example ball3 for the third row, so a purchase raises
            // the same count that Start displays.
            int getnumInt = EncryptedPlayerPrefs.GetInt(name);
            EncryptedPlayerPrefs.SetInt(name, getnumInt + buyitem);
            obj.transform.Find("getnum/num").GetComponent<UILabel>().text = (getnumInt + buyitem).ToString();
            // Gold is read again here rather than cached, then lowered by the price.
            EncryptedPlayerPrefs.SetInt("gold", EncryptedPlayerPrefs.GetInt("gold") - valuenum);
            // updateGold with update reaches this class's updateGold and any other listener,
            // refreshing gold counters. updateBall tells listeners that ball data changed.
            SpongeUtils.BroadcastAll("updateGold", "update");
            SpongeUtils.BroadcastAll("updateBall");
        }
        else
        {
            ShowNotEnoughGold();
        }
    }
    /// <summary>
    /// The lookup by the name YesNoPopUp keeps a second prompt from opening while one already
    /// exists.
    /// </summary>
    public void ShowNotEnoughGold()
    {
        if (GameObject.Find("YesNoPopUp") == null)
        {
            GameObject pop = (GameObject)Instantiate(Resources.Load("Prefabs/YesNoPopUp"));
            pop.name = "YesNoPopUp";
            // The popup is parented under the main camera with unit scale and zero position, so it
            // sits centered in the UI.
            pop.transform.parent = Camera.main.transform;
            pop.GetComponent<UIPanel>().depth = 24;
            pop.transform.localScale = Vector3.one;
            pop.transform.localPosition = Vector3.zero;
            UIPopup popup = pop.GetComponent<UIPopup>();            
            pop.transform.Find("Child/Label").GetComponent<UILabel>().text = GameManager.Instance.getString("You need more Gold. Do you want to get more?");
            // On Yes, the gold shop prefab is spawned under the camera, keeping the prefab's own
            // local position. This ball shop object is then destroyed, swapping one panel for the
            // other.
            popup.OnYesCallback = (g) =>
            {
                GameObject gold_ob = (GameObject)Instantiate(Resources.Load("Prefabs/Gold_Popup"));
                gold_ob.name = "Gold_Popup";
                Vector3 pos = gold_ob.transform.localPosition;
                gold_ob.transform.parent = Camera.main.transform;
                gold_ob.transform.localScale = Vector3.one;
                gold_ob.transform.localPosition = pos;
                Destroy(gameObject);
            };
            popup.objectdestoy = true;
        }        
    }
    /// <summary>
    /// The parent name gives the ball number, for example ball3 becomes 3. That number is saved as
    /// the current ball and also set on GameManager so play uses it at once.
    /// </summary>
    public void selectClick(GameObject obj)
    {
        string pa = obj.transform.parent.gameObject.name;
        int paobjectnameInt = int.Parse(pa.Replace("ball", string.Empty).Trim());
        EncryptedPlayerPrefs.SetInt("currentball", paobjectnameInt);
        GameManager.Instance.currentBallInfo = GameManager.Instance.ballInfoList[paobjectnameInt];
        var childlist = table.GetChildList();
        for (int i = 0; i < childlist.Count; i++)
        {
            // Here rows are compared by exact name, unlike the contains test in Start.
            if (childlist[i].gameObject.name == pa)
            {
                childlist[i].Find("bg").GetComponent<UI2DSprite>().sprite2D = listBG[1];                
            }
            else
            {
                childlist[i].Find("bg").GetComponent<UI2DSprite>().sprite2D = listBG[0];
                
            }
        }
        SpongeUtils.BroadcastAll("updateBall");        
    }
    /// <summary>
    /// Receives the updateGold broadcast. The result argument is ignored, and the counter moves to
    /// the saved gold.
    /// </summary>
    private void updateGold(string result)
    {
        GoldNum.SetNum(EncryptedPlayerPrefs.GetInt("gold"));    
    }
}
