/*
 * Makes two eyes follow a character. Each frame it takes the last character in the touch
 * controller's active list that is not this component, and offsets both eyes from their centre
 * markers toward it. The offset is computed from the left eye only and applied to both, so the
 * eyes move in parallel. When the list is empty, the previous target is kept.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScareCrow : MonoBehaviour
{
	public GameObject right_eye_centre;
	public GameObject left_eye_centre;
	public GameObject right_eye;
	public GameObject left_eye;
	public TouchController touch_controller;

	CharacterControl active_object;


	void Start()
	{

	}

    void Update()
    {

		if (right_eye_centre != null && left_eye_centre != null)
		{
		
			List<CharacterControl> characters = touch_controller.GetActiveCharacters();

			float movement_factor = 0.25f;
			float max_movement = 0.08f;

			Vector2 off_centre_left = new Vector2(left_eye_centre.transform.position.x, left_eye_centre.transform.position.y);
			Vector2 off_centre_right = new Vector2(right_eye_centre.transform.position.x, right_eye_centre.transform.position.y);

			for (int i = 0; i < characters.Count; i++)
        	{
        	    if (characters[i] != this)
        	    {
        	        active_object = characters[i];
        	    }
        	}

        	if (active_object != null)
        	{
        	    Vector2 this_pos = new Vector2(transform.position.x, transform.position.y);
        	    Vector2 pos = new Vector2(active_object.transform.position.x, active_object.transform.position.y);


        	    // A quarter of the vector to the target, capped at 0.08 units. For example, a
        	    // target 2 units to the right gives 0.5, which is clamped to 0.08.
        	    Vector2 dist = (pos - off_centre_left) * movement_factor;
        	    Vector2 dist_cl = Vector3.ClampMagnitude(dist, max_movement);




        	    left_eye.transform.position = new Vector3(off_centre_left.x + dist_cl.x, off_centre_left.y + dist_cl.y, left_eye.transform.position.z);
        	    right_eye.transform.position = new Vector3(off_centre_right.x + dist_cl.x, off_centre_right.y + dist_cl.y, left_eye.transform.position.z);
        	}
		}
	}
}
