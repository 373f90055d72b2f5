/*
 * Places a shadow sprite under a master character at its ground level and shrinks it as the master
 * rises. Init is called by other code, or by Update when self_init is set. It caches the master's
 * controller, hides the shadow and picks a shadow sorting layer. Only after that is state enabled,
 * so Update starts working. The shadow shows only while the master rests, is dragged or falls.
 */
using UnityEngine;

public class ShadowController : MonoBehaviour 
{
	public const int STATE_DISABLED = 0;
	public const int STATE_ENABLED = 1;

	public GameObject master;
	public bool self_init;

	CharacterControl master_controller;
	Renderer rend;
	string sorting_layer;
	string master_sorting_layer;
	Vector3 scale;
	Vector3 start_scale;
	Camera main_camera;
	float world_height;

	public int state;

	void Awake()
	{
		state = STATE_DISABLED;
	}

	public void Init(GameObject _master)
	{
		master = _master;
		if (master != null)
		{
			master_controller = master.GetComponent<CharacterControl>();
			master_sorting_layer = master_controller.GetRenderer().sortingLayerName;
		}
		else
		{
			// Without a master, the shadow stays disabled and Update returns early.
			return;
		}
		rend = GetComponent<Renderer>();
		rend.enabled = false;
		scale = transform.localScale;
		start_scale = scale;
        sorting_layer = rend.sortingLayerName;
        rend.sortingOrder = -20;

		main_camera = Camera.main;
		world_height = main_camera.orthographicSize * 2;

		// Masters on CharLayer0, or on a layer whose name starts with Back, get the ShadowsBack
		// layer.
		if (master_sorting_layer == "CharLayer0" || master_sorting_layer.Substring(0, 4) == "Back")
		{
			rend.sortingLayerName = "ShadowsBack";
		}
		else
		{
			rend.sortingLayerName = "Shadows";
		}
		state = STATE_ENABLED;
	}

    void Update()
    {
		if (self_init)
		{
			Init(master);
			self_init = false;
		}

		if (state == STATE_DISABLED)
		{
			return;
		}

		float ground_level = master_controller.GetGroundLevel();
		//script para ajustar tamaÃ±o shadow
		float shadow_level = master.transform.position.y - ground_level;
		// Height above the ground as a share of the space between the ground and twice the
		// orthographic size. With the ground at -3, the master at 1 and a world height of 10, this
		// gives 4 / 13, about 0.31, which is taken off each scale axis.
		float shadow_perc = shadow_level / (world_height - ground_level);

		float shadow_pos_x = master.transform.position.x;
		float shadow_pos_y = ground_level;

		Vector3 new_scale = new Vector3(scale.x - shadow_perc, scale.y - shadow_perc, scale.z);
		Vector3 new_pos = new Vector3 (shadow_pos_x, shadow_pos_y, master.transform.position.z);
		
		if (rend.enabled == true)
		{
			if (master_controller.state != CharacterControl.STATE_RESTING && 
				master_controller.state != CharacterControl.STATE_DRAGGING &&
				master_controller.state != CharacterControl.STATE_FALLING)
			{
				rend.enabled = false;
			}
			if (master_controller.GetRenderer ().sortingLayerName != master_sorting_layer)
			{
				master_sorting_layer = master_controller.GetRenderer ().sortingLayerName;
				if (master_sorting_layer == "CharLayer0" || master_sorting_layer.Substring(0, 4) == "Back")
				{
					rend.sortingLayerName = "ShadowsBack";
				}
				else
				{
					rend.sortingLayerName = "Shadows";
				}
            }
        }
		else
		{
			if (master_controller.state == CharacterControl.STATE_RESTING || 
				master_controller.state == CharacterControl.STATE_DRAGGING ||
				master_controller.state == CharacterControl.STATE_FALLING)
			{
				rend.enabled = true;
			}
		}

		// If the scale grows past three times the start width, it resets to the start scale. Below
		// 0.1, both axes are set to 0.1.
		if (new_scale.x > start_scale.x * 3)
		{
			new_scale = start_scale;
		}

		if (new_scale.x < 0.1f)
		{
			new_scale.x = 0.1f;
			new_scale.y = 0.1f;
		}
		transform.localScale = new_scale;
		
		transform.position = new_pos;
	}
}
