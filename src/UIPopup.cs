using UnityEngine;

/// <summary>
/// Yes/close popup (Prefabs/YesNoPopUp). Each button runs its callback when set, then the popup is
/// destroyed (objectdestoy) or hidden.
/// </summary>
public class UIPopup : MonoBehaviour
{
    public System.Action<GameObject> OnYesCallback;
    public System.Action<GameObject> OnCloseCallback;
    public bool objectdestoy;

    public void YesClick(GameObject g)
    {
        if (OnYesCallback != null)
        {
            OnYesCallback(g);
        }
        Close();
    }

    public void CloseClick(GameObject g)
    {
        if (OnCloseCallback != null)
        {
            OnCloseCallback(g);
        }
        Close();
    }

    void Close()
    {
        if (objectdestoy)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
