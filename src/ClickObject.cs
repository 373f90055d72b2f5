/*
 * Turns one tracked touch on a sprite into a click. StartTouch records the touch index and shows
 * the optional highlight sprite. Update then calls OnClick in the first frame the touch is
 * present. OnClick toggles a linked object or starts the animation, plays a sound, toggles the
 * grill when the parent is the GRILL object, and runs the registered callback. When the touch is
 * released, Update hides the highlight and decides between a tap and a drag.
 */
using UnityEngine;

public class ClickObject : MonoBehaviour
{
	public delegate void CallBack();

    public const int STATE_DISABLED = -1;
    public const int STATE_ENABLED = 0;
    public const int STATE_TOUCH = 1;
    public const int STATE_CLICKED = 2;

	/// <summary>
	/// Holds one of the STATE_ constants. Start sets it to ENABLED and StartTouch sets it to TOUCH.
	/// Update moves it to CLICKED or back to ENABLED when the touch ends.
	/// </summary>
	public int state;
	public SoundManager sound_manager;
	public AudioSource audio_source;
	public AudioClip audio_clip;
	public GameObject object_to_disable;

	public SpriteRenderer object_to_show;

	public bool prevent_click_trought;
	public bool play_animation_on_click;
	public bool sound_when_touch;

	/// <summary>
	/// Index into Input's touches. Update reads it only while it lies within 0 to touchCount - 1,
	/// and sets it to -1 when the touch ends.
	/// </summary>
	private int touch_index;

	private float touch_time;

	private CallBack ClickCallBack;

	private EffectsList effects_list;
	private LocationsList locations_list;
	private GameObject main_camera;
	private Animator animator;
	private Transform this_transform;

	/// <summary>
	/// Set after OnClick fires, so OnClick runs once per touch even though Update sees the touch
	/// every frame. It is cleared when the touch ends.
	/// </summary>
	private bool clicked;

    void Start ()
    {
        this_transform = transform;
        state = ClickObject.STATE_ENABLED;
		main_camera = Camera.main.gameObject;
		animator = GetComponent ("Animator") as Animator;
		effects_list = (EffectsList) main_camera.GetComponent ("EffectsList");
		locations_list = (LocationsList) main_camera.GetComponent ("LocationsList");

		if (object_to_show != null)
		{
			object_to_show.enabled = false;
		}
	}

	public void SetCallBack(CallBack _callback)
	{
		ClickCallBack = _callback;
	}

	/// <summary>
	/// Returns false and changes nothing while a touch is already tracked. Any other state is
	/// accepted, including DISABLED and CLICKED.
	/// </summary>
	public bool StartTouch(int _index)
	{
		if (state == STATE_TOUCH) 
		{
			return false;
		}

		if (object_to_show != null)
		{
			object_to_show.enabled = true;
		}
		touch_index = _index;
		state = STATE_TOUCH;
		return true;
	}

	public bool PlayingAnimation(string animation_name)
	{
		if (animator != null)
		{
			if (animator.GetCurrentAnimatorStateInfo(0).IsName(animation_name))
			{
				return true;
			}

			if (animator.GetCurrentAnimatorStateInfo(0).IsName(animation_name + "_2"))
			{
				return true;
			}
		}
		return false;
	}

	void PlaySound()
	{
		// sound_when_touch takes priority: the clip plays on audio_source, so Update can stop it
		// on release. Otherwise the sound manager is used, then a one-shot on the source.
		if (sound_when_touch && audio_source != null)
		{
			audio_source.clip = audio_clip;
			audio_source.Play();
		}
		else if (sound_manager != null && audio_clip != null)
		{
			sound_manager.PlayLocalSound(audio_clip, this_transform);
		}
		else if (audio_source != null && audio_clip != null)
		{
			audio_source.PlayOneShot (audio_clip);
		}
	}

	void OnClick()
	{
		if (play_animation_on_click && object_to_disable == null)
		{
			if (animator != null)
			{
				if (PlayingAnimation("Idle"))
        		{
            		animator.SetTrigger("play");
            	}
			}
		}
		else if(!play_animation_on_click && object_to_disable != null)
		{
			object_to_disable.SetActive(object_to_disable.activeSelf ? false : true);
		}

		PlaySound();

        if (transform.parent != null && transform.parent.gameObject == locations_list.GRILL)
        {
            locations_list.GRILL.GetComponent<CharacterControl>().TurnGrillOnOff();
        }

        if (ClickCallBack != null)
		{
			ClickCallBack();
		}

		clicked = true;
	}
    
    void Update ()
    {
		switch (state) {
			case STATE_TOUCH:
				if (Input.touchCount > 0 && touch_index < Input.touchCount && touch_index >= 0)
                {
                    touch_time += Time.deltaTime;

					float x_change = Input.GetTouch (touch_index).deltaPosition.x;
                	float y_change = Input.GetTouch (touch_index).deltaPosition.y;

                    if (!clicked)
                    {
						OnClick();
                    }

                	if (Input.GetTouch (touch_index).phase == TouchPhase.Ended) 
                	{
						touch_index = -1;
						if (object_to_show != null)
						{
							object_to_show.enabled = false;
						}
						if (sound_when_touch)
						{
							if (audio_source)
							{
								if (audio_source.isPlaying)
								{
									audio_source.Stop();
								}
							}
						}
						// A tap needs a release within 0.3 s and a final-frame delta under 15 on
						// each axis. For example, 0.2 s with a delta of (4, -10) gives CLICKED,
						// while 0.5 s gives ENABLED.
						if (touch_time < 0.3f && Mathf.Abs(x_change) < 15 && Mathf.Abs(y_change) < 15)
						{
							state = STATE_CLICKED;
							touch_time = 0;
							clicked = false;
						}
						else
						{
							touch_time = 0;
							clicked = false;
							state = STATE_ENABLED;
						}
					}
				}
			break;

			case STATE_CLICKED:
            break;
        }
    }
}
