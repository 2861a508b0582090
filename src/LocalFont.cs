/*
 * Sets the label's font and size from GameManager.Instance.Launguage. The size recorded in Awake
 * is the base, so each apply scales from it rather than from an already scaled size.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LocalFont : MonoBehaviour
{
	public UILabel label;
	int fontSize;
    // Use this for initialization
    void Awake()
    {
		label = transform.GetComponent<UILabel>();
		fontSize = label.fontSize;
    }

    void OnEnable()
    {
		// Reads the base size again if Awake recorded 0.
		if (fontSize == 0)
		{
			fontSize = label.fontSize;
		}


        FontApply();
    }

    public void langChange() 
    {
        FontApply();
    }


    void FontApply() 
    {
		// Labels without a dynamic font are left unchanged.
		if (label.trueTypeFont == null)
		{
			return;
		}
       

        if (GameManager.Instance.Launguage == SystemLanguage.English)
        {
            // Example: base 20 gives 26 for English and 18 otherwise, truncated to int.
            label.fontSize = (int)(fontSize * 1.3f);
        }
        else
        {
            label.fontSize = (int)(fontSize * 0.9f);
        }

        if (GameManager.Instance.Launguage == SystemLanguage.English)
        {
            // English and Korean use fonts from the Resources folder, and other languages use the
            // built-in Arial.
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
