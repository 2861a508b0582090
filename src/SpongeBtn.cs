using UnityEngine;
using System.Collections;

/// <summary>
/// Plain button: a click sends message to target with this button's GameObject, after 0.1 s
/// while time runs, at once while the game is paused.
/// </summary>
public class SpongeBtn : MonoBehaviour
{
    public GameObject target;
    public string message = "OnClick";

    void OnClick()
    {
        if (Time.timeScale > 0f)
        {
            StartCoroutine(sendEvent(0.1f));
        }
        else if (target)
        {
            target.SendMessage(message, gameObject, SendMessageOptions.DontRequireReceiver);
        }
        GameManager.Instance.Btn_sound();
    }

    IEnumerator sendEvent(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        if (target)
        {
            target.SendMessage(message, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
