using UnityEngine;

public class PlaySoundOnTouch : MonoBehaviour
{
    public CharacterControl target;
    public AudioClip sound;
    public AudioSource source;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Loops the sound only while the target is in state 4, stopping it as soon as the state
        // changes.
        if (target.state == CharacterControl.STATE_DRAGGING)
        {
            // Checking isPlaying keeps the clip from restarting every frame.
            if (!source.isPlaying)
            {
                source.loop = true;
                source.clip = sound;
                source.Play();
            }
        }
        else
        {
            if (source.isPlaying)
            {
                source.Stop();
            }
        }
    }
}
