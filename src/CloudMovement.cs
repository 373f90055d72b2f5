/*
 * Scrolls a sprite sideways across a sibling container sprite named layer_width_cont and wraps it
 * to the opposite edge once it has fully left. Speed is the object's own value or
 * Config.CLOUD_SPEED. After leaving, the sprite keeps moving for appear_time seconds before it is
 * placed just outside the entering edge. At each wrap an optional linked object is deactivated.
 */
using UnityEngine;

public class CloudMovement : MonoBehaviour 
{
	public bool own_speed;
	public float speed;
	public float appear_time;

	public GameObject object_to_disable;

	Transform cont_transform;
	float width;
	float cont_width;
	Transform this_transform;
	Transform parent_transform;
	SpriteRenderer sprite_ren;

	float moving_speed;
	float timer;
	// Use this for initialization
	void Start () 
	{
		timer = 0;
		if (own_speed)
		{
			moving_speed = speed;
		}
		else
		{
			moving_speed = Config.CLOUD_SPEED;
		}
		this_transform = transform;
		parent_transform = transform.parent;
		// The container's width sets the wrap bounds, and Update reads cont_transform every frame.
		cont_transform = transform.parent.Find("layer_width_cont");
		if (cont_transform != null)
		{
			cont_width = cont_transform.gameObject.GetComponent<SpriteRenderer>().bounds.size.x;
		}
		sprite_ren = GetComponent<SpriteRenderer> ();
		if (sprite_ren != null) 
		{
			width = GetComponent<SpriteRenderer> ().bounds.size.x;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		this_transform.Translate (moving_speed * Time.deltaTime, 0, 0);

		//Si se mueve a la derecha
		if(moving_speed > 0) 
		{
			// The container is centred on its position. With the container at x 0 and width 20,
			// and a sprite width of 2, the sprite counts as gone once x exceeds 12 and re-enters
			// at -12.
			if (this_transform.position.x - width > cont_transform.position.x + cont_width / 2) 
			{
				timer += Time.deltaTime;
				if (timer > appear_time)
				{
					timer = 0;
					this_transform.position = new Vector3 ((cont_transform.position.x - cont_width / 2) - width, this_transform.position.y, this_transform.position.z);
					if (object_to_disable != null)
					{
						if (object_to_disable.activeSelf)
						{						
							object_to_disable.SetActive(false);
						}
					}
				}
			}
		}

		//Si se mueve hacia la izquierda
		if(moving_speed < 0) 
		{
			if (this_transform.position.x + width < cont_transform.position.x - cont_width / 2) 
			{
				timer += Time.deltaTime;
				if (timer > appear_time)
				{
					timer = 0;
					this_transform.position = new Vector3 ((cont_transform.position.x + cont_width / 2) + width, this_transform.position.y, this_transform.position.z);
					if (object_to_disable != null)
					{
						if (object_to_disable.activeSelf)
						{						
							object_to_disable.SetActive(false);
						}
					}
				}
			}
		}
	}
}
