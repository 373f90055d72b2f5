/*
 * Spawns clickable mole holes at random points along the zone's sprite width until the mole
 * character has been found. In each frame, Update first checks the existing holes. A touched hole
 * still playing "Mole_Hole" bursts with an effect and is removed. Any other touched hole reveals
 * the mole character one time, stores a "_founded" flag through SavedData and marks the zone as
 * found. Once the mole is found, no new holes appear, and the zone destroys itself after its last
 * hole is gone. Start reads the flag, so a found mole stays found on later runs.
 */
using System.Collections.Generic;
using UnityEngine;
using CalneNor;

public class MoleAppearZone : MonoBehaviour
{
    public GameObject mole_character;
    public GameObject mole_animated;
    public TouchController touch_controller;
    public EffectsList effects_list;
    public bool leave_animated_clip;
    private float zone_width;
    private float appear_rate;
    private ClickObject mole_click;
    private float timer;
    private List<ClickObject> mole_holes;
    private bool mole_founded;

    void Start()
    {
        SetAppearTime();
        mole_click = mole_animated.GetComponent<ClickObject>();
        zone_width = GetComponent<SpriteRenderer>().bounds.size.x;
        mole_holes = new List<ClickObject>();
        if (SavedData.GetInt(mole_character.name + "_founded", 0) == 1) { mole_founded = true; }
        
    }

    private void SetAppearTime()
    {
        // Random.value lies in [0, 1], so a new hole appears every 10 to 30 seconds.
        appear_rate = Random.value * 20f + 10f;
    }
    private  void RemoveHole(int i)
    {
        Destroy(mole_holes[i].gameObject);
        mole_holes.RemoveAt(i);
    }

    void Update()
    {
        // Each branch that removes a hole stops the loop, because RemoveAt shifts the later
        // indices; at most one hole is handled per frame.
        for (int i = 0; i < mole_holes.Count; i++)
        {
            // Holes destroyed elsewhere compare equal to null in Unity and are dropped from the
            // list.
            if (mole_holes[i] == null)
            {
                mole_holes.RemoveAt(i);
                break;
            }
            if (mole_holes[i].state == ClickObject.STATE_TOUCH)
            {
                if (mole_holes[i].PlayingAnimation("Mole_Hole"))
                {
                    Instantiate(effects_list.mole_hole_explode, mole_holes[i].transform.position, effects_list.mole_hole_explode.transform.rotation);

                    RemoveHole(i);
                    break;
                }
                else
                {
                    // Once the mole is found, touching such a hole does nothing, and the hole
                    // stays.
                    if (!mole_founded)
                    {
                        // The mole appears 2 units above the hole and keeps the prefab's z.
                        var spawn_pos = new Vector3(mole_holes[i].transform.position.x, mole_holes[i].transform.position.y + 2f, mole_character.transform.position.z);
                        var new_character = Instantiate(mole_character, spawn_pos, mole_character.transform.rotation);
                        new_character.name = mole_character.name;

                        CharacterControl ch_control = new_character.GetComponent<CharacterControl>();

                        ch_control.SetToSave();

                        Instantiate(effects_list.smoke_explode, spawn_pos, effects_list.smoke_explode.transform.rotation);
                        effects_list.sound_manager.PlaySound(effects_list.sound_manager.magic_explotion, 1f);

                        touch_controller.AddTouchObject();

                        RemoveHole(i);
                        mole_founded = true;

                        // This key and the value 1 match the check in Start.
                        CalneNor.SavedData.SetInt(mole_character.name + "_founded", 1);

                        break;
                    }
                } 
            }
        }
        if (mole_founded)
        {
            // Remaining holes keep the zone alive until each has been touched away.
            if (mole_holes.Count == 0)
            {
                Destroy(this.gameObject);
            }
            return;
        }
        if (timer < appear_rate)
        {
            timer += Time.deltaTime;
        } else
        {
            // x is chosen evenly across the zone centered on its position: a zone 10 units wide at
            // x = 0 gives -5 to 5.
            var x = transform.position.x - zone_width / 2f + zone_width * Random.value;
            var spawn_pos = new Vector3(x, transform.position.y, mole_animated.transform.position.z);
            var new_mole = Instantiate(mole_animated, spawn_pos, mole_animated.transform.rotation);

            var hole_click = new_mole.GetComponent<ClickObject>();
            mole_holes.Add(hole_click);
            touch_controller.AddClickObject();

            SetAppearTime();

            // The timer restarts, so the next hole waits for the newly drawn interval.
            timer = 0;
        }
    }
}
