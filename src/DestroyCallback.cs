/*
 * Gives other code or events a public method that destroys this game object.
 */
using UnityEngine;

public class DestroyCallback : MonoBehaviour
{
	public void Remove()
	{
		Destroy (gameObject);
	}
}
