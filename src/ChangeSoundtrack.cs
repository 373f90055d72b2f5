/*
 * Swaps the object named "Soundtrack" between its original clip and audio_clip each time one of
 * the click objects fires. It puts the original clip back when this component is disabled. If no
 * such object or AudioSource exists, every method does nothing.
 */
using UnityEngine;

public class ChangeSoundtrack : MonoBehaviour
{
    public ClickObject[] click_objects;
    public AudioClip audio_clip;
    private AudioClip old_clip;
    private AudioSource soundtrack_source;
    private float old_volume;

    // Start is called before the first frame update
    void Start()
    {
        GameObject soundtrack = GameObject.Find("Soundtrack");

        if(soundtrack != null)
        {
            soundtrack_source = soundtrack.GetComponent<AudioSource>();
        }

        if(soundtrack_source != null)
        {
            // The starting clip and volume are captured once, so the toggle and OnDisable can
            // restore them.
            old_clip = soundtrack_source.clip;
            old_volume = soundtrack_source.volume;
        }

        if(click_objects != null && click_objects.Length != 0)
        {
            for(int i = 0; i < click_objects.Length; i++)
            {
                click_objects[i].SetCallBack(ChangeTrack);
            }
        }
    }

    public void ChangeTrack()
    {
        if(soundtrack_source != null)
        {
            // Any clip other than the original counts as swapped, so the next call restores the
            // original.
            if(soundtrack_source.clip == old_clip)
            {
                soundtrack_source.clip = audio_clip;
                soundtrack_source.volume = 0.8f;
            }
            else
            {
                soundtrack_source.clip = old_clip;
                soundtrack_source.volume = old_volume;
            }
            soundtrack_source.Play();
        }
    }

    private void OnDisable()
    {
        if(soundtrack_source != null)
        {
            // Restoring here keeps the swapped clip from outliving this component.
            soundtrack_source.clip = old_clip;
            soundtrack_source.volume = old_volume;
            soundtrack_source.Play();
        }
    }
}
