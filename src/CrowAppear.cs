/*
 * Flies this object leftward, wrapping between the Config bounds, until its ClickObject reports a
 * touch. It then spawns the crow character in its place with a smoke effect and a sound. It also
 * records the crow as found in saved data, so on later Starts this object destroys itself at once.
 */
using UnityEngine;

public class CrowAppear : MonoBehaviour
{
	public GameObject crow_character;
	public TouchController touch_controller;
	public EffectsList effects_list;

	private ClickObject click_object;

	private float crow_fly_speed = 2;

    void Start()
    {
        click_object = GetComponent("ClickObject") as ClickObject;
        if (CalneNor.SavedData.GetInt(crow_character.name + "_founded", 0) == 1)
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        // Crossing BOUNDS_LEFT moves the object to BOUNDS_RIGHT, so it loops across the screen.
        transform.Translate(-crow_fly_speed * Time.deltaTime, 0, 0);
        if (transform.position.x < Config.BOUNDS_LEFT)
        {
            transform.position = new Vector3(Config.BOUNDS_RIGHT, transform.position.y, transform.position.z);
        }
        else if (transform.position.x > Config.BOUNDS_RIGHT)
        {
            transform.position = new Vector3(Config.BOUNDS_LEFT, transform.position.y, transform.position.z);
        }


        if (click_object.state == ClickObject.STATE_TOUCH)
        {
            // Keeps this object's x and y but uses the prefab's z, so the spawned character keeps
            // its own depth.
            Vector3 ini_pos = new Vector3(transform.position.x, transform.position.y, crow_character.transform.position.z);
            GameObject new_ch = Instantiate(crow_character, ini_pos, crow_character.transform.rotation);
            new_ch.name = crow_character.name;
            CharacterControl char_control = new_ch.GetComponent("CharacterControl") as CharacterControl;
            char_control.SetToSave();

            Instantiate(effects_list.smoke_explode, ini_pos, effects_list.smoke_explode.transform.rotation);
            effects_list.sound_manager.PlaySound(effects_list.sound_manager.magic_explotion);

            touch_controller.AddTouchObject(null);
            CalneNor.SavedData.SetInt(crow_character.name + "_founded", 1);
            Destroy(gameObject);
        }
    }
}
