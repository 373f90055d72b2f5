/*
 * Spins the object around its z axis at rotation_speed degrees per second.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour
{
	public float rotation_speed;

    void Start()
    {
		
	}

    void Update()
    {
		transform.Rotate(0, 0, rotation_speed * Time.deltaTime);
	}
}
