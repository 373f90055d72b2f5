/*
 * Snaps the handle's z rotation to touch_rot while the tool is dragged and to idle_rot otherwise.
 * It writes the rotation only when the angle differs.
 */
using UnityEngine;

public class ToolHandle : MonoBehaviour 
{
	public CharacterControl tool;
	public float idle_rot;
	public float touch_rot;

	Transform this_transform;
	// Use this for initialization
	void Start () 
	{
		this_transform = transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 new_rot = this_transform.eulerAngles;
		if (tool.state == CharacterControl.STATE_DRAGGING)
		{
			if (new_rot.z != touch_rot)
			{
				new_rot.z = touch_rot;
				this_transform.eulerAngles = new_rot;
			}
		}
		else
		{
			if (new_rot.z != idle_rot)
			{
				new_rot.z = idle_rot;
				this_transform.eulerAngles = new_rot;
			}
		}
	}
}
