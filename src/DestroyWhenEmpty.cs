/*
 * When destroy_after_time is set, destroys its game object after play_time seconds. Otherwise it
 * destroys the object in the first frame it has no children.
 */
using UnityEngine;

public class DestroyWhenEmpty : MonoBehaviour
{
    public float play_time;
    public bool destroy_after_time;
    private float timer;

    void Update()
    {
        if (destroy_after_time)
        {
            timer += Time.deltaTime;
            if (timer >= play_time)
            {
                Destroy(gameObject);
            }
        }
        else if (transform.childCount == 0)
        {
            Destroy(gameObject);
        }
    }
}
