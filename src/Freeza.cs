/*
 * Triggers a freeze animation when CheckFreeze is given the character standing on down_point while
 * down_doors are closed, and sets the tutorial flag; each frame, Update closes open doors whose
 * IfAutoOpened is true while a character is on the point.
 */
using UnityEngine;

public class Freeza : MonoBehaviour {

    public CharacterControl down_point;
    public FreezaDoors down_doors;
    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public bool CheckFreeze(CharacterControl _object)
    {
        if (down_doors.state == FreezaDoors.STATE_CLOSED && down_point.GetCharacterObject() == _object)
        {
            Freeze();
            return true;
        }
        return false;
    }

    private void Freeze()
    {
        animator.SetTrigger("freeza_on");

        if (!Tutorial.has_freezed)
        {
            Tutorial.has_freezed = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (down_point.GetCharacterObject() != null && down_doors.state == FreezaDoors.STATE_OPEN)
        {
            if (down_doors.IfAutoOpened())
            {
                down_doors.CloseDoors();
            }
        }
    }
}
