/*
 * Holds a bell's ring state for other code to read. StartRing sets STATE_RING and fires the
 * start_ring trigger, RingOver marks the ring as finished, and Reset returns the bell to enabled.
 */
using UnityEngine;

public class MarketBell : MonoBehaviour
{
  public int state;
  public const int STATE_DISABLED = -1;
  public const int STATE_ENABLED = 0;
  public const int STATE_RING = 1;
  public const int STATE_RING_OVER = 2;

  private Animator animator;

  void Start()
  {
    state = STATE_ENABLED;

    animator = GetComponent<Animator>();
  }
  
  public void Reset()
  {
    state = STATE_ENABLED;
  }
  
  public void StartRing()
  {
    state = STATE_RING;
    animator.SetTrigger("start_ring"); 
  }

  public void RingOver()
  {
    state = STATE_RING_OVER;
  }

  void Update()
  {
  }
}
