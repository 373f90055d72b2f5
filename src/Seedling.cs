/*
 * Grows a vegetable out of a garden seedling. Init supplies the prefab and animation length, and
 * each Grow call lets Update scrub the grow animation for about GROW_TIME seconds. Once progress
 * reaches ANI_TIME, AddVeggie spawns the vegetable and Hide later plays the removal animation.
 */
using UnityEngine;


public class Seedling : MonoBehaviour
{
	
	public int state;
	public SoundManager sound_manager;

	public const int STATE_GROWING = 0;
	public const int STATE_GROWED = 1;	
	public const int STATE_HIDING = 3;
	
	Animator animator;
	float timer;
	float ANI_TIME;
	float GROW_TIME = 0.2f;
	float grow_timer;
	
	bool grow_veggie;
	
	GameObject veggie;
	CharacterControl veggie_control;
	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
	}

	public void Init(GameObject _veggie, float _ani_time) {
		veggie = _veggie;
		ANI_TIME = _ani_time;
		timer = 0.0f;
		state = STATE_GROWING;
	}

	public void Grow()
	{
		// Before Start has cached the Animator, Grow is ignored.
		if (animator == null) return;
		
		grow_veggie = true;
		grow_timer = 0.0f;
	}

	public void Hide() {
		if (state != STATE_GROWED) return;
		animator.SetTrigger("remove");
		state = STATE_HIDING;
	}

	public void Remove() {
		GameObject.Destroy(gameObject);
	}

	public CharacterControl GetVeggie() {
		if (veggie_control != null) return veggie_control;
		return null;
	}

	public void AddVeggie()
	{
		if (state != STATE_GROWING) return;
		
		// The spawn point is raised by half the prefab sprite's height.
		Vector3 new_pos = new Vector3(transform.position.x, (transform.position.y + veggie.GetComponent<SpriteRenderer>().bounds.size.y / 2), veggie.transform.position.z);
		GameObject new_veggie = Instantiate(veggie, new_pos, veggie.transform.rotation);
		new_veggie.name = veggie.name;
		veggie_control = new_veggie.GetComponent<CharacterControl>();
		veggie_control.SetSortingLayerForAllChilds(new_veggie.transform, "CharLayer0");
		veggie_control.AddToTouchController();
		state = STATE_GROWED;
		
		if (sound_manager != null)
			sound_manager.PlayLocalSound(sound_manager.item_from_garden, transform, 1f);
	}
	

	// Update is called once per frame
	void Update () {
		if (state != STATE_GROWING) return;

		if (grow_veggie == true)
		{
			// Progress runs at double speed and is never reset, so Grow calls add up; with
			// ANI_TIME 1, each call adds about 0.4 and the third spawns the veggie.
			timer += Time.deltaTime * 2;
			grow_timer += Time.deltaTime;
			if (timer < ANI_TIME)
			{
				animator.Play("seedling_grow", 0, timer / ANI_TIME);
			}
			else
			{
				AddVeggie();
			}
			
			if (grow_timer > GROW_TIME)
			{
				grow_veggie = false;
			}
		}
	}
}
