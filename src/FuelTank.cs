/*
 * Runs the fill effects at the tank. When the fuel gun's collider enters the trigger while
 * there_is_fuel is set, state becomes STATE_COLLIDE, which FuelFactory reads to drain its level.
 * The gun and tank animations, particles and a looping fill sound then start. Leaving the trigger,
 * or the fuel running out, returns the tank to idle and stops the effects.
 */
using UnityEngine;

public class FuelTank : MonoBehaviour
{
  public bool there_is_fuel;

  public const int STATE_IDLE = 0;
  public const int STATE_COLLIDE = 1;

  public int state;

  public Collider2D fuel_gun_col;

  public Animator fuel_gun_animator;
  public Animator tank_animator;

  public ParticleSystem fuel_particles;

  public SoundManager sound_manager;

  public AudioSource audio_source;

  private ParticleSystem.EmissionModule emission;

  void Start()
  {
    // The emission module is a handle onto the particle system, so setting rateOverTime on this
    // stored copy starts and stops the particles.
    emission = fuel_particles.emission;
    emission.rateOverTime = 0;

    audio_source.clip = sound_manager.fuel_filling;
    audio_source.loop = true;
  }

  void Update()
  {
    if(state == STATE_COLLIDE && there_is_fuel == false)
    {
      state = STATE_IDLE;
      // Stop triggers are sent only while the gun is in its pulsate animation, matching the idle
      // check on entry.
      if(PlayingAnimation("fuel_gun_pulsate"))
      {
        CalneNor.GoogleAnalytics.TrackEvent("Interact With Location", "Truck", "Fuel Full Tank");

        fuel_gun_animator.SetTrigger("stop");
        tank_animator.SetTrigger("stop");
        emission.rateOverTime = 0;
        if(audio_source.isPlaying)
        {
          audio_source.Stop();
        }
      }
    }
  }

  bool PlayingAnimation(string animation_name)
  {
    if(fuel_gun_animator != null)
      if(fuel_gun_animator.GetCurrentAnimatorStateInfo(0).IsName(animation_name))
        return true;

    return false;
  }

  public void OnTriggerEnter2D(Collider2D col)
  {
    
    // State becomes STATE_COLLIDE even when the gun is not idle, while the effects start only from
    // the idle animation.
    if(col == fuel_gun_col && there_is_fuel == true)
    {
      state = STATE_COLLIDE;
      if(PlayingAnimation("fuel_gun_idle"))
      {
        fuel_gun_animator.SetTrigger("start");
        CalneNor.GoogleAnalytics.TrackEvent("Interact With Location", "Truck", "Fuel Filling Started");
        tank_animator.SetTrigger("start");
        emission.rateOverTime = 6;
        if(!audio_source.isPlaying)
        {
          audio_source.Play();
        }
      }  
    }
  }

  public void OnTriggerExit2D(Collider2D col)
  {
    if(col == fuel_gun_col)
    {
      state = STATE_IDLE;
      if(PlayingAnimation("fuel_gun_pulsate"))
      {
        fuel_gun_animator.SetTrigger("stop");
        tank_animator.SetTrigger("stop");
        emission.rateOverTime = 0;
        if(audio_source.isPlaying)
        {
          audio_source.Stop();
        }
      }
    }
  }
}
