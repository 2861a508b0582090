/*
 * Uses the label's inspector text as a key and shows pre + the translated key + tail on enable or
 * after changeText. It applies the same font rules as LocalFont. langChange translates again and
 * refits the font.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LocalText : MonoBehaviour
{
    public UILabel label;
    public string english;
    public string pre;
    public string tail;
    public bool tanslateText = true;
	int fontSize;
    // Use this for initialization
    void Awake()
    {
		label = transform.GetComponent<UILabel>();
        // Captured before any translation, so the key stays the original text even after the label
        // is replaced.
        english= label.text;
		fontSize = label.fontSize;
    }

    void OnEnable()
    {
        if (tanslateText)
        {
            label.text = pre + GameManager.Instance.getString(english.Trim()) + tail;
        }

		if (fontSize == 0)
		{
			fontSize = label.fontSize;
		}

        FontApply();
    }

	public void changeText(string _text)
	{
        // The key is stored even when translation is off, so a later langChange uses it.
        english = _text;
		if (tanslateText)
        {
			// changeText may run before Awake, so the label is fetched here if it is not yet set.
			if (label == null) 
			{
				this.label = transform.GetComponent<UILabel>();
			}
			label.text = pre + GameManager.Instance.getString(english.Trim()) + tail;
		}
	}

    public void langChange() 
    {
        changeText(english);
        FontApply();
    }


    /// <summary>
    /// Example: base size 20 becomes 26 for English and 18 for other languages, and the English or
    /// Korean font comes from Resources, with Arial otherwise.
    /// </summary>
    void FontApply() 
    {
		if (label.trueTypeFont == null)
		{
			return;
		}
        

        if (GameManager.Instance.Launguage == SystemLanguage.English)
        {
            label.fontSize = (int)(fontSize * 1.3f);
        }
        else
        {
            label.fontSize = (int)(fontSize * 0.9f);
        }

        if (GameManager.Instance.Launguage == SystemLanguage.English)
        {
            label.trueTypeFont = Resources.Load("Font/OSP-DIN", typeof(Font)) as Font;
        }
        else if (GameManager.Instance.Launguage == SystemLanguage.Korean)
        {
            label.trueTypeFont = Resources.Load("Font/NanumGothic", typeof(Font)) as Font;
        }
        else
        {
            label.trueTypeFont = (Font)Resources.GetBuiltinResource(typeof(Font), "Arial.ttf");
        }
    }
}
