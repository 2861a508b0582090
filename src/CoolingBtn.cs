/*
 * Drives a cooldown button built from a child collider, a label, a "progress" fill sprite and an
 * optional "cover" sprite. A click is accepted only when progress is full. It then restarts the
 * fill from 0 and tweens it to 1 over cooltime with HOTween, and sends message to target. When the
 * tween completes, OnFinished sends coolDone and restores alpha. coolDown and clearCooldown let
 * other code start a partial cooldown or end one at once, and setDisable dims the parts and turns
 * off the collider.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

public class CoolingBtn : MonoBehaviour {
    public string message = String.Empty;
    public string coolDone = String.Empty;
    public GameObject target;
    public float cooltime = 10f;
    public UI2DSprite progress;
    public UI2DSprite cover;
    public AudioClip btn_sound;
    public string soundfile;
    public bool Disabled;
    private BoxCollider boxcollider;
    private float duration;
    public UILabel label;
    public Dictionary<string, long> cost;
    public bool weaponButton = false;
    public bool readySound = false;
    public bool ChangeTextColor = true;
    public bool ChangeProgressColor = true;
    public Color changedColor = new Color(0.85882354f, 0.2f, 0.06666667f, 1f);
    public bool soundOn = true;

    void Awake() {
        boxcollider = GetComponentInChildren<BoxCollider>();
        label = GetComponentInChildren<UILabel>();
        progress = transform.Find("progress").GetComponent<UI2DSprite>();
        if (transform.Find("cover") != null) {
            cover = transform.Find("cover").GetComponent<UI2DSprite>();
        }
        // Loads the clip from Resources/Sounds when a sound name is set; otherwise OnClick falls
        // back to GameManager's default button sound.
        if (soundfile.Length > 0) {
            btn_sound = Resources.Load("Sounds/" + soundfile, typeof(AudioClip)) as AudioClip;
        }
    }

    /// <summary>
    /// Looks up any missing child references itself, so it works even if called before Awake has
    /// run. Re-enabling restores full alpha only when the fill is complete; mid-cooldown,
    /// OnFinished restores it later.
    /// </summary>
    public void setDisable(bool _disble) {
        Disabled = _disble;
        if (boxcollider == null) {
            boxcollider = GetComponentInChildren<BoxCollider>();
        }
        boxcollider.enabled = !_disble;
        if (label == null) {
            label = GetComponentInChildren<UILabel>();
        }
        if (progress == null) {
            progress = transform.Find("progress").GetComponent<UI2DSprite>();
        }
        if (cover == null && transform.Find("cover") != null) {
            cover = transform.Find("cover").GetComponent<UI2DSprite>();
        }
        if (cover != null) {
            if (Disabled) {
                progress.alpha = cover.alpha = label.alpha = 0.3f;
            } else if (progress.fillAmount == 1) {
                progress.alpha = cover.alpha = label.alpha = 1f;
            }
        } else {
            if (Disabled) {
                progress.alpha = label.alpha = 0.3f;
            } else if (progress.fillAmount == 1) {
                progress.alpha = label.alpha = 1f;
            }
        }
    }

    public void OnDrag(Vector2 delta) {
        Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
        RaycastHit hit;
        // Casts from the current touch up to 10 units; when the ray misses or hits another object,
        // the finger has left the button, so the pressed text colour is cleared.
        if (!Physics.Raycast(ray, out hit, 10f) || !hit.collider.gameObject.Equals(this.gameObject)) {
            OnDragOut();
        }
    }

    private void OnDragOut()
    {
        if (!Disabled)
        {
            if (ChangeTextColor)
                label.color = Color.white;
        }
    }

    public void OnPress(bool isPressed) {
        if (Disabled)
            return;
        if (progress.fillAmount >= 1f) {
            if (isPressed) {
                if (ChangeTextColor)
                    label.color = changedColor;
            } else {
                // Invoke runs on scaled time and would not fire while paused at timeScale 0, so
                // the colour is reset at once instead.
                if (Time.timeScale > 0) {
                    Invoke("OnDragOut", duration - 0.1f);
                } else {
                    OnDragOut();
                }
            }
        }
    }

    public void OnClick() {

        if (Disabled)
            return;

        if (progress.fillAmount >= 1f) {
            // WaitForSeconds in sendEvent also stalls at timeScale 0, so while paused the message
            // is sent straight away and no cooldown is started.
            if (Time.timeScale > 0) {
                StartCoroutine(sendEvent(duration));
            } else {
                target.SendMessage(message, gameObject, SendMessageOptions.DontRequireReceiver);
            }
            if (soundOn) {
                if (btn_sound != null) {
                    GameManager.Instance.Effect_sound(btn_sound);
                } else {
                    GameManager.Instance.Btn_sound();
                }
            }
        }
    }
    /// <summary>
    /// fillAmount is the part already done, so the tween covers only the rest: with cooltime 10 and
    /// fillAmount 0.4 it runs 10 - 4 = 6 seconds.
    /// </summary>
    public void coolDown(float fillAmount = 0f) {
        if (cover != null) {
            cover.alpha = 0.5f;
        }
        progress.fillAmount = fillAmount;
        if (ChangeTextColor) {
            label.color = Color.white;
            label.alpha = 0.3f;
        }
        TweenParms parms = new TweenParms().Prop("fillAmount", 1f).OnComplete(OnFinished);
        HOTween.To(progress, cooltime - cooltime * fillAmount, parms);
    }
    public void clearCooldown() {
        if (cover != null) {
            cover.alpha = 1f;
        }
        progress.fillAmount = 1;
        if (ChangeTextColor)
            label.color = Color.white;
        if (ChangeProgressColor)
            progress.color = changedColor;
        // Stops the running fill tween on progress so it no longer drives fillAmount away from the
        // 1 just set.
        HOTween.Kill(progress);
    }
    IEnumerator sendEvent(float delayTime) {
        yield return new UnityEngine.WaitForSeconds(delayTime);
        if (cover != null) {
            cover.alpha = 0.5f;
        }
        progress.fillAmount = 0f;
        if (ChangeTextColor) {
            label.color = Color.white;
            label.alpha = 0.3f;
        }
        TweenParms parms = new TweenParms().Prop("fillAmount", 1f).OnComplete(OnFinished);
        HOTween.To(progress, cooltime, parms);
        // The message goes out after the cooldown tween starts, and only when target is set, the
        // button is not disabled and a message name is given.
        if (target && !Disabled)
            if (message.Length > 0)
                target.SendMessage(message, gameObject, SendMessageOptions.DontRequireReceiver);
    }

    void OnFinished() {
        if (ChangeProgressColor)
            progress.color = changedColor;
        if (Disabled) {
            progress.alpha = label.alpha = 0.3f;
        } else {
            progress.alpha = label.alpha = 1;
        }
        if (cover != null) {
            if (Disabled) {
                cover.alpha = 0.3f;
            } else {
                cover.alpha = 1;
            }
        }
        if (target && !Disabled)
            if (coolDone.Length > 0)
                target.SendMessage(coolDone, gameObject, SendMessageOptions.DontRequireReceiver);
        if (readySound) {
            AudioClip btn_sound = Resources.Load("Sounds/ready", typeof(AudioClip)) as AudioClip;
            GameManager.Instance.Effect_sound(btn_sound);
        }
    }
}
