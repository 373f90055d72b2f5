/*
 * Starts the bin's animation on request, spawning a vertically flipped smoke effect at point and
 * playing a trash sound, but only while the Animator's base layer is in Idle; the returned bool
 * tells the caller whether it started.
 */
using UnityEngine;

public class Bin : MonoBehaviour
{
    public EffectsList effects_list;
    public Transform point;
    public SoundManager sound_manager;
    private Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Checks layer 0 only; if Start found no Animator it reports false, so StartFactory does
    /// nothing.
    /// </summary>
    private bool PlayingAnimation(string animation_name)
    {
        if (animator != null)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName(animation_name))
            {
                return true;
            }
        }
        return false;
    }

    public bool StartFactory()
    {
        if (PlayingAnimation("Idle"))
        {
            GameObject smoke = Instantiate(effects_list.pipe_smoke_explode,
                point.position, point.rotation);
            sound_manager.PlayLocalSound(sound_manager.trash,
                this.transform, 1.0f);
            smoke.transform.localScale = new Vector3(1.0f, -1.0f, 1.0f);
            animator.SetTrigger("play");
            return true;
        }
        return false;
    }
}
