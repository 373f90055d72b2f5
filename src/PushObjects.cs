/*
 * Moves the characters resting on a moving trigger by the same distance that the trigger moves
 * along x in each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class PushObjects : MonoBehaviour
{
    public LocationsList location_list;
    public Transform this_transform;
    /// <summary>
    /// Holds every character collider inside, so an object with several colliders stays listed
    /// until the last one leaves.
    /// </summary>
    private List<Collider2D> collisions;
    /// <summary>
    /// controls and col_transforms are parallel: they are added to and removed from together, one
    /// entry per object, so index i refers to the same character.
    /// </summary>
    private List<CharacterControl> controls;
    private List<Transform> col_transforms;

    private float dx;
    private float prev_x;

    // Start is called before the first frame update
    void Start()
    {
        dx = this_transform.position.x;
        prev_x = this_transform.position.x;
        collisions = new List<Collider2D>();
        col_transforms = new List<Transform>();
        controls = new List<CharacterControl>();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        Transform col_transform = null;

        GameObject obj = col.gameObject;

        CharacterControl collider_control = obj.GetComponent<CharacterControl>();

        if (collider_control != null)
        {
            col_transform = obj.transform;
            collisions.Add(col);
        }

        // Contains keeps a second collider on the same object from adding a duplicate entry.
        if (col_transform != null && !col_transforms.Contains(col_transform))
        {
            col_transforms.Add(col_transform);
            controls.Add(collider_control);
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        Transform col_transform = null;
        GameObject obj = col.gameObject;
        CharacterControl collider_control = obj.GetComponent<CharacterControl>();

        if(collider_control != null)
        {
            col_transform = obj.transform;
            collisions.Remove(col);
        }
        
        // Non-character colliders give a null transform here, which is never in the list, so they
        // are ignored; a character leaves once none of its colliders is inside.
        if (col_transforms.Contains(col_transform) && !collisions.Exists(c => c.gameObject == obj))
        {
            col_transforms.Remove(col_transform);
            controls.Remove(collider_control);
        }
    }

    private void PushObject(Transform obj_transform)
    {
        Debug.Log(dx + "   " + this_transform.rotation.eulerAngles.z);
        if (dx > 0)
        {
            // eulerAngles.z lies in [0, 360), so a rightward move pushes only when z is below 90,
            // and a leftward move only when z is above 90. For example, if x goes from 1.0 to 1.2
            // at z = 0, then dx = 0.2 and the object shifts 0.2.
            if (this_transform.rotation.eulerAngles.z < 90)
            {
                // Translate with no Space argument moves along the object's own x axis.
                obj_transform.Translate(dx, 0, 0);
            }
        }
        else if (dx < 0)
        {
            if (this_transform.rotation.eulerAngles.z > 90)
            {
                obj_transform.Translate(dx, 0, 0);
            }
        }
    }

    void HandleCollisions()
    {
        for (int i = 0; i < col_transforms.Count; i++)
        {
            if(col_transforms[i] != null && controls[i] != null)
            {
                // Only resting characters whose location object is named "Background_Cont" are
                // pushed, and fuel, water and cutting types are skipped.
                if (controls[i] != null)
                    if(controls[i].state == CharacterControl.STATE_RESTING)
                        if(controls[i].type != CharacterControl.object_type.FUEL)
                            if(controls[i].type != CharacterControl.object_type.WATER)
                                if(controls[i].type != CharacterControl.object_type.CUTTING)
                                    if (controls[i].current_location != null)
                                        if (controls[i].current_location.name == "Background_Cont")
                                        {
                                            controls[i].CheckIfTheresGround(false);
                                            PushObject(col_transforms[i]);
                                        }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // dx is updated before HandleCollisions, so each push uses this frame's movement; when dx
        // is 0, nothing moves.
        dx = (this_transform.position.x - prev_x);
        prev_x = this_transform.position.x;

        HandleCollisions();
    }
}
