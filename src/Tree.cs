/*
 * Each frame, unless locked, finds grow points in the ready state, gives each a randomly picked
 * fruit prefab, plays the grow sound at that point and pulses the tree animation.
 */
using UnityEngine;

public class Tree : MonoBehaviour {
	public GameObject[]  fruits; 
	
	public GrowPoint[] grow_points;

	public SoundManager sound_manager;
	public AudioSource audio_source;
  private Animator animator;

	private Transform this_transform;

	private bool locked;
	
	void Start () {
	  animator = GetComponent<Animator>();
	}

	public void SetLocked(bool _val) {
	  locked = _val;
	}

	void AddFruit(GrowPoint _grow_point) {
	  
    // Integer Random.Range excludes its upper bound, so the index runs from 0 to fruits.Length -
    // 1.
    GameObject new_fruit = fruits[Random.Range(0, fruits.Length)];
    _grow_point.Init(new_fruit);
    sound_manager.PlayLocalSound(sound_manager.tree_grow, _grow_point.transform, 1f);
	}

	bool PlayingAnimation(string animation_name) {
	  if (animator != null) {
      if (animator.GetCurrentAnimatorStateInfo(0).IsName(animation_name)) {
        return true; 
      }
    }    
    return false;
	}

	void Pulsate() {
	  if (animator != null) {
      // Retriggering only from Idle on layer 0 lets a running pulse finish before another starts.
      if (PlayingAnimation("Idle")) {
        animator.SetTrigger("play");
      }
    }
	}

	// Update is called once per frame
	void Update () {
	  if (locked) {
      return; 
    }
    
    int i = 0;
    for (i=0; i<grow_points.Length; i++) {
      if (grow_points[i].state == GrowPoint.STATE_READY) {
        AddFruit(grow_points[i]);
        Pulsate();
      }
    }  
	}
}
