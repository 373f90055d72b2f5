/*
 * At start, shows a random entry of sprites. An empty array changes nothing.
 */
using UnityEngine;

public class RandomSprite : MonoBehaviour 
{
	public Sprite[] sprites;
	
	void Start () {
		if(sprites.Length > 0) {
		GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Length)];
		}
	}
}
