/*
 * Shows a fuel level as the y scale of fuel_level_mask and turns the arrow with it every frame.
 * IncreaseFuel raises the level for one second, then a damped wobble plays. The level drains while
 * the FuelTank is in STATE_COLLIDE and the fuel gun is detachable. The tank's there_is_fuel flag
 * is kept in step with the level, so filling stops once the level reaches zero.
 */
using UnityEngine;

public class FuelFactory : MonoBehaviour
{
  public int state;
  public const int STATE_DISABLED = 0;
  public const int STATE_ENABLED = 1;
  public const int STATE_INCREASE = 2;

  public SoundManager sound_manager;

  public CharacterControl fuel_gun;
  public FuelTank fuel_tank;
  
  public CharacterControl snap_point;
  public GameObject fuel_level_mask;
  public GameObject fuel_arrow;

  private float start_arrow_rot = 75;
  private float max_rot;

  private float fuel_decrease_rate = 1;
  private float max_scale;
  private float timer;
  private float ani_time = 1;

  private Vector3 scale;
  private Animator animator;

  private float wave_timer;
  private float wave_ani_time = 5;
  private float wave_height = 0.2f;
  private float wave_dumping;

  void Start()
  {
    animator = GetComponent<Animator>();
    max_scale = fuel_level_mask.transform.localScale.y;
    
    max_rot = 2 * Mathf.Abs(start_arrow_rot);

    scale = fuel_level_mask.transform.localScale;
    state = STATE_ENABLED;
  }


  /// <summary>
  /// Returns false and does nothing unless fuel_factory_idle is the current animation, so taps
  /// during a run cannot restart it.
  /// </summary>
  public bool StartFactory()
  {
    if(PlayingAnimation("fuel_factory_idle"))
    {
      animator.SetTrigger("start");

      sound_manager.PlayLocalSound(sound_manager.fuel_factory,transform, 1);

      if(Tutorial.has_fueled == false)
      {
        Tutorial.has_fueled = true;
      }

      return true;
    }

    return false;
  }

  public void IncreaseFuel()
  {
    timer = 0;
    state = STATE_INCREASE;
  }

  bool PlayingAnimation(string animation_name)
  {
    if(animator != null)
      if(animator.GetCurrentAnimatorStateInfo(0).IsName(animation_name))
        return true;

    return false;
  }

  public void DecreaseFuel()
  {
    if(scale.y > 0)
      scale.y -= fuel_decrease_rate * Time.deltaTime; 
  }

  void Update()
  {
    switch(state)
    {
      case STATE_ENABLED:
        if(wave_timer < wave_ani_time)
        {
          // The wobble is 0.2 times e^-t times sin(2πt): at t = 0.25 s it adds about 0.156 to the
          // shown level, and after five seconds it is held at zero.
          wave_dumping = wave_height * Mathf.Exp(-wave_timer) * Mathf.Sin(2 * Mathf.PI * wave_timer);
          wave_timer += Time.deltaTime; 
        }
        else
        {
          wave_dumping = 0;
        }
        break;

      case STATE_INCREASE:
        if(timer < ani_time)
        {
          if(scale.y < max_scale)
            scale.y += fuel_decrease_rate * Time.deltaTime;
        }
        else
        {
          timer = 0;
          wave_timer = 0;
          state = STATE_ENABLED;
        }
        timer += Time.deltaTime;
        break;
    } 

    fuel_level_mask.transform.localScale = new Vector3(scale.x, scale.y + wave_dumping, scale.z); 

    // Uses the shown scale, wobble included: a level of 0 gives 75 degrees, half of max_scale
    // gives 0, and max_scale gives -75.
    float rot = start_arrow_rot - max_rot * (fuel_level_mask.transform.localScale.y / max_scale);
    fuel_arrow.transform.eulerAngles = new Vector3(0,0,rot);

    // Drains only while the tank holds the gun inside its trigger and the gun is in its detachable
    // state.
    if(fuel_tank.state == FuelTank.STATE_COLLIDE && fuel_gun.state == CharacterControl.STATE_DETACHABLE)
      DecreaseFuel();

    if(fuel_level_mask.transform.localScale.y > 0 && fuel_tank.there_is_fuel == false)
      fuel_tank.there_is_fuel = true;

    // The ding plays once per emptying, because the flag is cleared here and set again only when
    // the level rises above zero.
    if(fuel_level_mask.transform.localScale.y <= 0 && fuel_tank.there_is_fuel == true)
    {
      fuel_tank.there_is_fuel = false;
      sound_manager.PlayLocalSound(sound_manager.timer_ding, transform, 1);
    }
  }
}
