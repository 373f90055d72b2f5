/*
 * Moves the lift for as long as one of its two buttons stays in the clicked state. When the
 * platform reaches the end of its travel, the button is set back to enabled, which ends the
 * movement. The state field records only whether the platform is above its start height, and the
 * animator's pulsate flag mirrors whether a button is active.
 */
using UnityEngine;

/// <summary>
/// Truck lift: a tap on a button moves the platform to the end of its travel, its start height or
/// 1.5 units above, and the two arms turn with it.
/// </summary>
public class GarageLevels : MonoBehaviour
{
  public int state;
  public const int STATE_GROUND = 0;
  public const int STATE_UP = 1;

  public ClickObject up_button;
  public ClickObject down_button;

  public GameObject level_ground;
  public GameObject level_base;
  public GameObject level_right;
  public GameObject level_left;
  /// <summary>
  /// At 2 units per second a full 1.5-unit run takes 0.75 s, during which each arm turns about 37.5
  /// degrees at 50 degrees per second.
  /// </summary>
  private float level_speed = 2;
  private float level_rotate_speed = 50;

  private Vector3 level_start_pos;

  private float max_height = 1.5f;

  private Animator animator;
  private bool pulsate;
  void Start()
  {
    animator = GetComponent<Animator>();
    level_start_pos = level_ground.transform.position; 
    state = STATE_GROUND;
  }

  void Update()
  {
    switch(state)
    {
      case STATE_GROUND:
        if(level_ground.transform.position.y > level_start_pos.y)
          state = STATE_UP;
      break;

      case STATE_UP:
        if(level_ground.transform.position.y <= level_start_pos.y)
          state = STATE_GROUND;
      break;
    }
    
    if(up_button.state == ClickObject.STATE_CLICKED || down_button.state == ClickObject.STATE_CLICKED)
    { 
      // If both buttons are clicked, up takes priority and the down press waits until the up run
      // has finished.
      if(up_button.state == ClickObject.STATE_CLICKED)
      {
        //up
        if(level_ground.transform.position.y < level_start_pos.y + max_height)
        {
          // The height is tested before the step, so the last frame's move can carry the platform
          // slightly past the limit.
          level_ground.transform.Translate(0,level_speed*Time.deltaTime,0);

          level_right.transform.RotateAround(level_right.transform.position, Vector3.forward, level_rotate_speed * Time.deltaTime);
          level_left.transform.RotateAround(level_right.transform.position, Vector3.forward, -level_rotate_speed * Time.deltaTime);
        }
        else
          up_button.state = ClickObject.STATE_ENABLED;
      }
      else if(down_button.state == ClickObject.STATE_CLICKED)
      { 
        //down
        if(level_ground.transform.position.y > level_start_pos.y)
        {
          level_ground.transform.Translate(0,-level_speed*Time.deltaTime,0);

          level_right.transform.RotateAround(level_right.transform.position, Vector3.forward, -level_rotate_speed * Time.deltaTime);
          level_left.transform.RotateAround(level_right.transform.position, Vector3.forward, level_rotate_speed * Time.deltaTime);
        }
        else
          down_button.state = ClickObject.STATE_ENABLED;
      }
      //the outer part of each stick lowers/lifts 2 times slower than the inner part
      level_right.transform.position = new Vector3(level_start_pos.x, level_start_pos.y + (level_ground.transform.position.y - level_start_pos.y)/2, level_right.transform.position.z); 
      // Both arms are set to the platform's start x; with the platform 1 unit above its start,
      // their centres sit 0.5 units up.
      level_left.transform.position = new Vector3(level_start_pos.x, level_start_pos.y + (level_ground.transform.position.y - level_start_pos.y)/2, level_left.transform.position.z);

      // The analytics event fires once per press, on the first frame a button is seen as clicked.
      if(!pulsate)
        CalneNor.GoogleAnalytics.TrackEvent("Interact With Location", "Truck", "Garage Levels");
      pulsate = true;
    }
    else
    {
      pulsate = false;
    }
    animator.SetBool("pulsate", pulsate);
  }
}
