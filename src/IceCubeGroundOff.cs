/*
 * Turns the ground collider off while the character's current location is check_location and on
 * again anywhere else. Each branch acts only on a change, so it logs once per switch.
 */
using UnityEngine;

public class IceCubeGroundOff : MonoBehaviour
{
    public CharacterControl _char;
    public BoxCollider2D ground;
    public GameObject check_location;

    // Update is called once per frame
    void Update()
    {
        if (_char != null && ground != null && check_location != null)
        {
            if (_char.current_location == check_location)
            {
                if(ground.enabled == true)
                {
                    Debug.Log("OFF");
                    ground.enabled = false;
                }
            }
            if (_char.current_location != check_location)
            {
                if (ground.enabled == false)
                {
                    Debug.Log("ON");
                    ground.enabled = true;
                }
            }
        }
    }
}
