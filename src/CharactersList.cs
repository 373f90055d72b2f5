/*
 * Exposes seven public GameObject fields named after animals and has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharactersList: MonoBehaviour {
	public GameObject COW, HORSE, DOG, SHEEP, PIG, CHICKEN, DUCK;
}
