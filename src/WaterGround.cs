/*
 * Bobs the object around its start position on a sine wave with wave_height amplitude, where speed
 * is in radians per second.
 */
using UnityEngine;

public class WaterGround : MonoBehaviour
{
	public float speed;
	public float wave_height;

	Vector3 start_pos;
	float y_offset;

	void Start()
	{
		start_pos = transform.position;
	}

	void Update()
	{
		y_offset = wave_height * Mathf.Sin(Time.time * speed);
		transform.position = new Vector3(start_pos.x, start_pos.y + y_offset, start_pos.z);
    }
}
