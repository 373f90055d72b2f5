/*
 * Turns a given prefab into a new, interactive character. StartFactory stores the prefab, fires
 * the "StartFactory" animator trigger and plays a sound. Spawn then shows an effect and, if a
 * prefab has been stored, instantiates it at spawn_point and registers it with the camera's
 * TouchController. StartFactory must run before Spawn, or Spawn produces only the effect and the
 * sound.
 */
using UnityEngine;

public class MilkFactory : MonoBehaviour
{
    public GameObject spawn_point;
    public GameObject spawn_effect;
    public CharacterControl snap_point;
    public CharacterControl current_character;
    public SoundManager sound_manager;
    private Animator animator;
    private GameObject spawn_resource;
    private GameObject main_camera;
    private TouchController touch_controller;

    void Start()
    {
        animator = GetComponent<Animator>();
        main_camera = Camera.main.gameObject;
        touch_controller = main_camera.GetComponent<TouchController>();
    }

    public void StartFactory(GameObject _resource)
    {
        spawn_resource = _resource;
        // The trigger name must match a parameter in the animator controller.
        animator.SetTrigger("StartFactory");
        sound_manager.PlayLocalSound(sound_manager.milk_factory, this.transform, 1f);
        if (!Tutorial.has_milked)
        {
            Tutorial.has_milked = true;
        }
    }
    public void Spawn()
    {
        Instantiate(spawn_effect, spawn_point.transform.position, spawn_point.transform.rotation);
        sound_manager.PlaySound(sound_manager.magic_explotion, 1f);
        // If no resource has been stored, only the effect and the sound play.
        if (spawn_resource != null)
        {
            var new_character = Instantiate(spawn_resource, spawn_point.transform.position, spawn_point.transform.rotation);
            new_character.name = spawn_resource.name;
            CharacterControl ch_control = new_character.GetComponent<CharacterControl>();
            // The new character is saved, reset, moved to the "BackItems" sorting layer and made
            // interactive before the touch controller is told about it.
            ch_control.SetToSave();
            ch_control.Reset(true);
            ch_control.SetSortingLayerForAllChilds(new_character.transform, "BackItems");
            ch_control.SetInteractive(true);
            touch_controller.AddTouchObject();
        }
    }

    void Update()
    {

    }
}
