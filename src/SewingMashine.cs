/*
 * Turns a resource prefab into a new, interactive character. StartFactory accepts a resource only
 * while "Sewing_Mashine_Idle" is playing; it stores the resource, fires the "start" trigger and
 * plays a sound. Spawn later instantiates the stored prefab at spawn_point, swapping wool for a
 * random entry of clothes_list, and registers the result with the camera's TouchController. Update
 * turns the smoke on whenever the machine is not idle.
 */
using UnityEngine;

public class SewingMashine : MonoBehaviour
{
    public GameObject spawn_point;
    public GameObject spawn_effect;
    public ParticleSystem smoke_particles;
    public GameObject[] clothes_list;
    public GameObject wool_resource;
    public SoundManager sound_manager;
    private Animator animator;
    /// <summary>
    /// Setting rateOverTime on this module handle changes the emission of smoke_particles.
    /// </summary>
    private ParticleSystem.EmissionModule smoke_emission;
    private GameObject spawn_resource;
    private GameObject main_camera;
    private TouchController touch_controller;

    void Start()
    {
        animator = GetComponent<Animator>();
        smoke_emission = smoke_particles.emission;
        main_camera = Camera.main.gameObject;
        touch_controller = main_camera.GetComponent<TouchController>();
    }

    /// <summary>
    /// Only the exact state name on layer 0 is checked.
    /// </summary>
    public bool PlayingAnimation(string animation_name)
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
    public void Spawn()
    {
        Instantiate(spawn_effect, spawn_point.transform.position, spawn_effect.transform.rotation);
        sound_manager.PlaySound(sound_manager.magic_explotion, 1f);
        if (spawn_resource != null)
        {
            // The check compares prefab references, not names.
            if (spawn_resource == wool_resource)
            {
                // The upper bound of the integer Random.Range is exclusive, so any index from 0 to
                // Length - 1 can be picked; clothes_list must not be empty. The chosen clothes
                // replace the stored resource.
                spawn_resource = clothes_list[Random.Range(0, clothes_list.Length)]; // random clothes.
            }
            var new_character = Instantiate(spawn_resource, spawn_point.transform.position, spawn_point.transform.rotation);
            new_character.name = spawn_resource.name;
            CharacterControl ch_control = new_character.GetComponent<CharacterControl>();
            ch_control.SetToSave();
            ch_control.Reset(true);
            ch_control.SetSortingLayerForAllChilds(new_character.transform, "BackItems");
            ch_control.SetInteractive(true);
            touch_controller.AddTouchObject();
        }
    }
    public bool StartFactory(GameObject _resource)
    {
        // The method returns false when the machine is busy, so the caller can tell whether the
        // resource was accepted.
        if (PlayingAnimation("Sewing_Mashine_Idle"))
        {
            spawn_resource = _resource;
            animator.SetTrigger("start");
            sound_manager.PlayLocalSound(sound_manager.sewing_factory, this.transform, 1f);
            if (!Tutorial.has_sewed)
            {
                Tutorial.has_sewed = true;
            }
            return true;
        }
        return false;
    }
    void Update()
    {
        if (!PlayingAnimation("Sewing_Mashine_Idle"))
        {
            // Three smoke particles per second are emitted while the machine works.
            smoke_emission.rateOverTime = 3;
        }
        else
        {
            smoke_emission.rateOverTime = 0;
        }
    }
}
