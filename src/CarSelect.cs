/*
 * Keeps track of which CarButton is active and swaps cars. When the selected car changes, the old
 * one is hidden with a smoke effect and a sound, and the new button becomes active.
 */
using UnityEngine;

public class CarSelect : MonoBehaviour
{
    public CarButton[] car_buttons;
    public GameObject current_car;
    public CarButton active_button;
    public TouchController touch_controller;
    public IAPShopPopUp shop_pop_up;
    public EffectsList effect_list;
    public SoundManager sound_manager;
    public AudioSource audio_source;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void UnloclAll()
    {
        for(int i = 0; i < car_buttons.Length; i++)
        {
            //Se nao tiver ativo torna ele inativo
            if (car_buttons[i].state != CarButton.STATE_ACTIVE)
            {
                car_buttons[i].SetInactiveSprite();
            }
        }
    }

    public void ShowPopUp(CarButton _button)
    {
        shop_pop_up.ShowCarUnlock(_button);
    }

    public void ChangeCar(CarButton _button)
    {
        if(active_button != null)
        {
            active_button.SetInactiveSprite();
            // The smoke spawns where the old car stood, and it is read before that car is moved.
            Instantiate(effect_list.car_appear_smokes, active_button.Car.transform.position, effect_list.car_appear_smokes.transform.rotation);
            audio_source.PlayOneShot(sound_manager.magic_explotion);
            active_button = null;
        }

        active_button = _button;
        current_car = active_button.Car;
        touch_controller.AddTouchObject(null);
        touch_controller.AddClickObject();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
