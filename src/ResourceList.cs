/*
 * Exposes one public EGG sprite field and has no behaviour.
 */
using UnityEngine;

public class ResourceList : MonoBehaviour {
	public Sprite EGG;
	
}
