/*
 * Manages one car-selection button in a Unity scene: it shows, hides and resets the car it owns,
 * and it restores the selection saved under "Current_Car" when the scene starts. Button clicks
 * arrive at TryToUnlockCar, which either hands the button to CarSelect for a pop-up or switches
 * cars at once. CarSelect.ChangeCar hides the previously active button's car before this button's
 * SetActiveSprite shows its own, so only one car stays visible.
 */
using UnityEngine;
using UnityEngine.UI;
using CalneNor;

public class CarButton : MonoBehaviour
{
    private Vector3 default_pos = new Vector3(123, 2, 0);
    public const int STATE_LOCKED = 0;
    public const int STATE_UNLOCKED = 1;
    public const int STATE_ACTIVE = 2;
    public int state;

    public GameObject Car;
    public CarSelect car_select;
    public Sprite inactive_button_sprite;
    public Sprite active_button_sprite;
    public GameObject ad_icon;
    public Image image;

    private Transform car_transform;
    private CharacterControl car_control;
    private Vector3 off_screen_pos;

    // Start is called before the first frame update
    void Start()
    {
        state = STATE_LOCKED;
        car_control = Car.GetComponent<CharacterControl>();
        car_transform = Car.transform;
        off_screen_pos = new Vector3(car_transform.position.x, car_transform.position.y, car_transform.position.z);

        // A saved name wins over the scene's default; with no saved value, the car that CarSelect
        // already holds as current_car is shown.
        string current_saved_car = SavedData.GetString("Current_Car");
        Debug.Log("current_saved_car: " + current_saved_car);

        if (current_saved_car == null)
        {
            if (car_select.current_car == Car)
            {
                SetActiveSprite();
            }
            else
            {
                SetInactiveSprite();
            }
        }
        else
        {
            if (current_saved_car == Car.name)
            {
                SetActiveSprite();
                car_select.current_car = Car;
                // Registering as active_button lets the next CarSelect.ChangeCar find this car and
                // hide it.
                car_select.active_button = this;
            }
            else
            {
                SetInactiveSprite();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // A hidden car is held at default_pos, so it is already in place when shown.
        if (Car.activeSelf == false && car_transform.position != default_pos)
        {
            car_transform.position = default_pos;
        }
    }

    public void TryToUnlockCar()
    {
        if (state == STATE_LOCKED)
        {
            // In the editor a locked car switches straight away; an ACTIVE car ignores clicks.
            if (Application.isEditor)
            {
                ChangeCar(true);
            }
            else
            {
                car_select.ShowPopUp(this);
            }
        }
        else if (state == STATE_UNLOCKED)
        {
            ChangeCar(true);
        }
    }

    public void SetInactiveSprite()
    {
        image.sprite = inactive_button_sprite;
        car_control.StopLoopSound();
        Car.active = false;

        // The state depends on the unlock-all purchase: with no IAPManager it stays LOCKED and the
        // ad icon shows.
        if (IAPManager.iap_manager != null && IAPManager.iap_manager.isPurchased(IAPManager.PRODUCT_UNLOCK_ALL))
        {
            state = STATE_UNLOCKED;
            ad_icon.active = false;
        }
        else
        {
            state = STATE_LOCKED;
            ad_icon.active = true;
        }
    }

    public void SetActiveSprite()
    {
        image.sprite = active_button_sprite;
        ad_icon.active = false;
        car_control.ResetFalling();
        car_control.Reset(false);
        car_control.StopLoopSound();
        // The reset car is put at default_pos before it is shown, and its name is saved so the
        // next Start picks it again.
        car_transform.position = default_pos;
        Car.active = true;
        SavedData.SetString("Current_Car", Car.name);

        // This event is sent on every activation, including the one from Start.
        GoogleAnalytics.TrackEvent("Car Ad Unlock", Car.name, null);

        state = STATE_ACTIVE;
    }

    public void ChangeCar(bool _val)
    {
        // A false argument does nothing.
        if (_val)
        {
            car_select.ChangeCar(this);
            SetActiveSprite();
        }
    }
}
