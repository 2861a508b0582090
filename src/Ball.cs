/*
 * Sets up and drives the player's ball. Start reads GameManager.Instance.currentBallInfo to set
 * the sprite, scale, gravity, trail width, trail time and trail tint. LateUpdate adds or removes a
 * bouncy physics material depending on where the ball sits relative to y -60 and a central band.
 * Trigger contacts with "goal" or "endline" end the round through
 * SpongeUtils.BroadcastAll("GameEnd", ...), and collisions play a random impact sound. LateUpdate
 * and both contact handlers check game_over first.
 */
using UnityEngine;
using Holoville.HOTween;


public class Ball : MonoBehaviour {

	public TrailRenderer trail;
    public Rigidbody2D ballRidgidbody;
    bool elasticity;

	public void Start () {

		// Set image.
        GetComponent<UI2DSprite>().sprite2D = Resources.Load("Ball/" + GameManager.Instance.currentBallInfo.name, typeof(Sprite)) as Sprite;
		
		// Set size.
        Vector3 newScale = Vector3.one*GameManager.Instance.currentBallInfo.size*0.51f;
        // Only x and y follow the ball size; z stays 1. For example, size 2 gives an x and y scale
        // of 1.02.
        newScale.z = 1;
		transform.localScale = newScale;
		
        // Weight
        ballRidgidbody.gravityScale = GameManager.Instance.currentBallInfo.weight;
        // A small push of Vector2.down with the default force mode gets the ball moving downward.
        ballRidgidbody.AddForce(Vector2.down);

		// Set trail width.
		trail.startWidth = newScale.x * 1f;

		// Set trail time.
		trail.time = GameManager.Instance.currentBallInfo.trail_time;

		// Set alpha.
		Color newColor = Color.black;
		// A trail_color above zero selects white and anything else keeps black. Only the alpha
		// then comes from trail_alpha.
		if(GameManager.Instance.currentBallInfo.trail_color>0){
			newColor = Color.white;
		}
		newColor.a = GameManager.Instance.currentBallInfo.trail_alpha;

		// Set color.
		trail.material.SetColor("_TintColor",newColor);
    }


    // 볼이 스테이지 위에서 떨어지지 않는현상 예방차원에서.
    void LateUpdate()
    {
        // After game over, upward velocity is cleared so the ball cannot rise, while downward
        // motion continues. The return also freezes the elasticity state.
        if ( GameManager.Instance.game_over==true )
        {
            if (ballRidgidbody.velocity.y > 0)
            {
                ballRidgidbody.velocity = Vector2.zero;
            }
            return;
        }

        if (GameManager.Instance.game_over == false)
        {
            // Check stage craeckers.
            if (elasticity == true )
            {
                // Bounce is removed only when the ball is back above -60 and within 50 of the x
                // centre. Above -60 but outside that band, it keeps bouncing.
                if (transform.localPosition.y > -60f)
                {
                    if (Mathf.Abs(transform.localPosition.x) < 50f)
                    {
                        setElasticityEnable(false);
                    }
                }
            }
            else
            {
                // The elasticity flag means a material is created once on crossing below -60, not
                // on every frame.
                if (transform.localPosition.y < -60f)
                {
                    setElasticityEnable(true);
                }
            }
        }
    }


    void OnTriggerEnter2D(Collider2D coll)
    {
        if ( GameManager.Instance.game_over == true )
        {
            return;
        }

		if (coll.gameObject.name == "goal") {

            // Audio
            GameManager.Instance.Effect_sound(Resources.Load("Sounds/ball_clear", typeof(AudioClip)) as AudioClip); 
            
            // Set end position.
            ballRidgidbody.velocity= Vector2.zero;
            Vector3 endPosition = transform.localPosition;
			endPosition.x = 0.0f;
            // The end height depends on the squared size. For example, size 2 gives -1220 + 2*2*6
            // = -1196.
            endPosition.y = (-1220f + GameManager.Instance.currentBallInfo.size * GameManager.Instance.currentBallInfo.size*6f);

            // A duration of distance * 0.01 with a linear ease gives a constant speed, so 300
            // units take 3 seconds. GameEnd(true) is broadcast only when the tween completes.
            float duration = Vector3.Distance(transform.localPosition, endPosition);
			duration *= 0.01f;

			HOTween.To(this.transform, duration, new TweenParms().Prop("localPosition", endPosition)
				.Ease(Holoville.HOTween.EaseType.Linear).OnComplete(()=>{
                SpongeUtils.BroadcastAll("GameEnd", true);
			}));
		
		} else if(coll.gameObject.name == "endline"){		
            // Unlike the goal, the endline ends the round at once with false.
            SpongeUtils.BroadcastAll("GameEnd", false);	
		}
	}

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (GameManager.Instance.game_over == true)
        {
            return;
        }

        // Only impacts faster than 3 play a sound. Integer Random.Range excludes its maximum, so
        // idx is 1 to 8.
        if (ballRidgidbody.velocity.magnitude > 3f)
        {
            int idx = Random.Range(1, 9);
            GameManager.Instance.Effect_sound(Resources.Load("Sounds/ball_collide" + idx, typeof(AudioClip)) as AudioClip); 
        }
    }

    /// <summary>
    /// Enabling builds a new material on each call, with bounciness from the ball info and friction
    /// 0.6. Disabling destroys the collider's current shared material and then clears the
    /// reference.
    /// </summary>
    public void setElasticityEnable(bool value)
    {
        if (value == true)
        {
            elasticity = true;
            var pm = new PhysicsMaterial2D("ballMaterial");                    // Create physics matrial.
            pm.bounciness = GameManager.Instance.currentBallInfo.elasticity;   // Set elasticity.
            pm.friction = 0.6f;
            this.GetComponent<CircleCollider2D>().sharedMaterial = pm;   // Insert matrial to ball collider.
        }
        else
        {
            elasticity = false;
            Destroy(this.GetComponent<CircleCollider2D>().sharedMaterial);
            this.GetComponent<CircleCollider2D>().sharedMaterial = null;
        }
    }
}
