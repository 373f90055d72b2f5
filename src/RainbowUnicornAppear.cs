/*
 * Makes the sun object play an animation the first time it is touched. If the unicorn has not been
 * found before, the same touch spawns it with smoke and a sound. The found flag is saved under the
 * unicorn's name plus "_founded", so later loads skip the spawn.
 */
using UnityEngine;

public class RainbowUnicornAppear : MonoBehaviour
{
    public GameObject unicorn_character;
    public TouchController touch_controller;
    public EffectsList effects_list;
    public Animator animator;
    public ClickObject sun_object;

    private bool unicorn_founded;
    private bool sun_clicked = false;

    // Start is called before the first frame update
    void Start()
    {
        // Any stored value other than 1 leaves the unicorn unfound.
        if (CalneNor.SavedData.GetInt(unicorn_character.name + "_founded", 0) == 1)
        {
            unicorn_founded = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // sun_clicked limits this to one touch for each life of this component, even when the
        // unicorn is already found.
        if (!sun_clicked)
        {
            if (sun_object.state == ClickObject.STATE_TOUCH)
            {
                animator.SetTrigger("play");
                if (!unicorn_founded)
                {
                    // The spawn takes the sun's x and y but the prefab's z, which keeps the
                    // prefab's depth.
                    Vector3 spawn_pos = new Vector3(sun_object.transform.position.x, sun_object.transform.position.y, unicorn_character.transform.position.z);

                    GameObject unicorn = Instantiate(unicorn_character, spawn_pos, unicorn_character.transform.rotation);
                    // Instantiate appends "(Clone)" to the name, so the prefab name is restored
                    // here, and the saved-flag key keeps matching.
                    unicorn.name = unicorn_character.name;
                    unicorn.GetComponent<CharacterControl>().SetToSave();

                    Instantiate(effects_list.smoke_explode, spawn_pos, effects_list.smoke_explode.transform.rotation);
                    effects_list.sound_manager.PlaySound(effects_list.sound_manager.magic_explotion, 1f);
                    touch_controller.AddTouchObject(null);
                    CalneNor.SavedData.SetInt(unicorn_character.name + "_founded", 1);
                    unicorn_founded = true;
                }
                sun_clicked = true;
            }
        }
    }
}
