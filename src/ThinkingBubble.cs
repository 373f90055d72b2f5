/*
 * Keeps a bubble at a fixed offset from its master object. Once
 * Config.THINKING_BUBBLE_DISPLAY_TIME has passed, it sets the animator's bubble_out trigger every
 * frame. OnExit destroys the bubble.
 */
using UnityEngine;

public class ThinkingBubble : MonoBehaviour 
{
	public SpriteRenderer icon;
	public Animator animator;

	float display_time_count;
	GameObject master_object;
	float x_offset = -2.5f;
	float y_offset = 0.8f;
	// Use this for initialization
	void Start () 
	{
		
	}

	public void OnExit()
	{
		Destroy(gameObject);
	}

	public void SetMasterObject(GameObject _object)
	{
		master_object = _object;
	}
	
	public void SetIcon(Sprite _icon)
	{
		icon.sprite = _icon;
	}
	// Update is called once per frame
	void Update () 
	{
		// With no master set, the bubble stays where it is.
		if (master_object)
			transform.position = new Vector3 (master_object.transform.position.x + x_offset, master_object.transform.position.y + y_offset, transform.position.z);

		display_time_count += Time.deltaTime;

		if (display_time_count > Config.THINKING_BUBBLE_DISPLAY_TIME)
		{
			if (animator != null)
			{
				animator.SetTrigger("bubble_out");
			}
		}
	}
}
