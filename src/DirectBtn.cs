/*
 * A tappable sprite button that reacts to the UI camera's press, drag and click messages. Awake
 * caches the collider, sprite, label and their starting colors, and picks a feedback style. With
 * no pressed sprite, a press grows the object and a release tweens it back to its stored scale.
 * With a pressed sprite, a press swaps the image and a release swaps it back. OnDragOut restores
 * the released look and is reached both on release and when a drag leaves the object. A click runs
 * directExecute, which requests GameManager.Instance.Screenshot("all"), and plays the button sound
 * when soundOn is set.
 */
using UnityEngine;
using System.Collections;
using System;
using Holoville.HOTween;
public class DirectBtn : MonoBehaviour
{
    public bool IsButton = true;
    public bool ButtonSize = true;
    public bool Disabled;
    BoxCollider boxcollider;

    public UI2DSprite ui2DSprite;

    public Sprite pressed;
    public Sprite normal;
    public Sprite focused;

    /// <summary>
    /// Awake replaces this value with the sprite's tint, so the inspector value is not kept.
    /// </summary>
    public Color originColor = new Color(0.8f, 0.8f, 0.8f, 1);
    public Color focusedColor = new Color(0.8f, 0.8f, 0.8f, 1);
    public Color pressedColor = new Color(0.8f, 0.8f, 0.8f, 1);

    /// <summary>
    /// Rest scale for the press tween. It is captured only when IsButton is set and pressed is
    /// null, which is also the only case that tweens with it.
    /// </summary>
    Vector3 scale;
	/// <summary>
	/// Pressed size factor. For example, scale (2,2,1) grows to (2.2,2.2,1), and z is set to 1.
	/// </summary>
	float scalerate = 1.1f;
	float duration = 0.1f;
    bool focus;
    UILabel label;
    public Color originalColor;
    public bool ChangeTextColor = true;

    public bool soundOn = true;

    private void Awake() 
    {
        boxcollider = GetComponentInChildren<BoxCollider>();
        if (ui2DSprite == null)
        {
            ui2DSprite = GetComponent<UI2DSprite>();
        }
        label = GetComponentInChildren<UILabel>();
        if (label != null)
        {
            originalColor = label.color;
        }
		// Takes the sprite's current tint as the rest color that OnDragOut and SetFocus return to.
		originColor = ui2DSprite.color;
        if (IsButton)
        {
            if (pressed == null)
            {
                scale = transform.localScale;
            }
            else
            {
                if (ui2DSprite != null)
                {
                    // Records the sprite shown at startup so a release can swap back to it.
                    normal = ui2DSprite.sprite2D;
                }
            }
        }
    }


    void OnDrag(Vector2 delta)
    {
        if (IsButton)
        {
            // Casts from the touch position for up to 10 units. If nothing is hit, or the hit
            // object is not this one, the drag counts as leaving, so the button returns to its
            // released look while the finger is still down.
            var ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
            RaycastHit hitInfo;
            if (!Physics.Raycast(ray, out hitInfo, 10) || !hitInfo.collider.gameObject.Equals(gameObject))
            {
                OnDragOut();
            }
        }
    }

    public void setDisable(bool _disble) 
    {
        Disabled = _disble;
        // Turning the collider off stops this object from receiving touches. Alpha 0.3 marks the
        // disabled state.
        boxcollider.enabled = !_disble;
        if (Disabled)
        {
            ui2DSprite.alpha = 0.3f;
        }
        else 
        {
            ui2DSprite.alpha = 1f;
        }
    }

    /// <summary>
    /// Restores the label color. On the scale path it also picks the tint from focus, sets alpha
    /// from Disabled and bounces back to the stored scale. On the sprite path it swaps back to
    /// normal and resizes to that sprite's native size.
    /// </summary>
    private void OnDragOut()
    {
        if (label != null)
        {
            label.color = originalColor;
        }
        
        if (pressed == null)
        {
            if (ui2DSprite != null) 
            {
                if (focus)
                {
                    ui2DSprite.color = focusedColor;
                }
                else 
                {
                    ui2DSprite.color = originColor;
                }

                if (Disabled)
                {
                    ui2DSprite.alpha = 0.3f;
                }
                else 
                {
                    ui2DSprite.alpha = 1f;
                }
            }

            if (ButtonSize)
            {
                TweenParms parms = new TweenParms().Prop("localScale", scale).Ease(EaseType.EaseOutBounce);
                if (ui2DSprite != null)
                {
                    // Targets the same transform as the press tween in OnPress, so the release
                    // tween undoes the grow on the same object.
                    HOTween.To(ui2DSprite.transform, duration, parms);
                }
                else
                {
                    HOTween.To(this.transform, duration, parms);
                }
            }
        }
        else
        {
			if (ui2DSprite != null) 
			{
				ui2DSprite.sprite2D = normal;
				ui2DSprite.MakePixelPerfect();
				if (Disabled)
				{
					ui2DSprite.alpha = 0.3f;
				}
				else 
				{
					ui2DSprite.alpha = 1f;
				}
			}
        }
    }

    /// <summary>
    /// Sets the tint from the focus flag. Alpha is forced to 0.3 only when disabled and is
    /// otherwise left as it is.
    /// </summary>
    public void SetFocus(bool _focus)
    {
        focus = _focus;
		if (ui2DSprite != null)
		{
			if (focus) 
			{
				ui2DSprite.color = focusedColor;
			}
			else
			{
				ui2DSprite.color = originColor;
			}
			if (Disabled)
			{
				ui2DSprite.alpha = 0.3f;
			}
		}
    }

    public void OnPress(bool isPressed)
    {
        if (IsButton)
        {
            if (isPressed)
            {
                if (pressed == null)
                {
                    if (ButtonSize)
                    {
                        // Grows x and y by scalerate over duration seconds with a bounce ease.
                        TweenParms parms = new TweenParms().Prop("localScale", new Vector3(scale.x * scalerate, scale.y * scalerate, 1)).Ease(EaseType.EaseOutBounce);
                        if (ui2DSprite != null)
                        {
                            HOTween.To(ui2DSprite.transform, duration, parms);
                        }
                        else
                        {
                            HOTween.To(this.transform, duration, parms);
                        }
                    }
                }
                else
                {
                    if (ui2DSprite != null)
                    {
                        ui2DSprite.sprite2D = pressed;
                        ui2DSprite.MakePixelPerfect();
                    }
                }
            }
            else
            {
                OnDragOut();
            }
        }
    }

    void OnClick()
    {
        if (!Disabled)
        {
            if (IsButton)
            {
                // When time is running and the scale feedback is used, the action waits duration
                // seconds so the grow tween can be seen. With timeScale at 0, scaled
                // WaitForSeconds would not finish, so the action runs at once, as it also does on
                // the sprite-swap path.
                if (Time.timeScale > 0 && pressed == null)
                {
                    StartCoroutine(sendEvent(this.duration));
                }
                else
                {
                    directExecute();
                }
            }
            else
            {
                directExecute();
            }
        }

        // The sound plays whether or not the button is disabled.
        if (soundOn)
        {
            GameManager.Instance.Btn_sound();
        }
    }



    IEnumerator sendEvent(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // Checks Disabled again, because setDisable may be called during the delay.
        if (!Disabled)
        {
			directExecute();
        }
    }

	/// <summary>
	/// The click action is fixed to a full screenshot request on the game manager.
	/// </summary>
	void directExecute()
	{
		GameManager.Instance.Screenshot ("all");
	}

}
