using UnityEngine;

/// <summary>
/// Copies the other transform's position every frame, overriding this object's own movement.
/// </summary>
public class FollowObject : MonoBehaviour
{
    public Transform this_transform;
    public Transform other_transform;

    // Update is called once per frame
    void Update()
    {
        this_transform.position = other_transform.position;
    }
}
