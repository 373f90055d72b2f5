/*
 * Divides the front grow area into a row of seven planting slots. A water effect landing in a slot
 * plants a seed there, or advances the seedling already in it. Each seedling that reaches
 * STATE_GROWED is swapped for its veggie object, which is then tracked until it is picked. At
 * start every slot is planted and AddVeggie is called on each new seedling. Tracked veggies follow
 * the LockManager's lock state, and water is ignored while it is locked.
 */
using UnityEngine;
using System.Collections.Generic;

public class Garden : MonoBehaviour
{
  public GameObject[] veggies;
  public GameObject grow_area_back;
  public GameObject grow_area_front;
  public GameObject seedling;

  public SoundManager sound_manager;
  public LockManager lock_manager;

  private int max_veggies = 7;

  private List<Seedling> growing_seedlings;
  private List<CharacterControl> growing_veggies;

  private float total_lenght;
  private float step_lenght;

  private float garden_start_x;
  private float garden_y;

  private float grow_ani_lenght;

  void Start()
  {
    growing_seedlings = new List<Seedling>();
    growing_veggies = new List<CharacterControl>();
    total_lenght = grow_area_front.GetComponent<SpriteRenderer>().bounds.size.x;

    // Slots come from the sprite's world width: for a width of 7 centred at x = 0, step is 1 and
    // the slot centres are -3.5, -2.5 and so on up to 2.5, starting at the left edge.
    step_lenght = total_lenght / max_veggies; 
    garden_start_x = grow_area_front.transform.position.x - total_lenght/2; 
    garden_y = grow_area_front.transform.position.y;

    grow_ani_lenght = GetAniLenght(seedling); 
    
    InitgrowedVeggies();
  }
  
  void InitgrowedVeggies()
  {
    float x = garden_start_x - step_lenght;//. Because in loop we start from 1st object position by addind step_leght to x
    int j = 0;

    for(j = 0; j < max_veggies; j++)
    {
      x += step_lenght;
      GrowAt(x);
    }

    for(j = 0; j < growing_seedlings.Count; j++)
      growing_seedlings[j].AddVeggie();
  }

  float GetAniLenght(GameObject obj)
  {
    float lenght = 0;
    Animator animator = obj.GetComponent<Animator>();
    RuntimeAnimatorController controller = animator.runtimeAnimatorController;

    // Takes the length of the clip named seedling_grow, the last one if several match, and 0 if
    // none does.
    for(int i = 0; i < controller.animationClips.Length; i++)
      if(controller.animationClips[i].name == "seedling_grow")
        lenght = controller.animationClips[i].length;

    return lenght;
  }

  public void OnTriggerEnter2D(Collider2D col)
  {
    if(lock_manager.GetLocked() == true)
      return;
    NotInteractiveObjectType type = col.GetComponent<NotInteractiveObjectType>();
    if(type != null)
      if(type.type == NotInteractiveObjectType.object_type.WATER_EFFECT)
        GrowAt(type.transform.position.x);
          
  }

  public void GrowAt(float _x)
  {
    // This range check is wider than the slot windows, so with the example above x = 3.2 passes
    // here, but GetVeggieX returns NaN and nothing is planted.
    if(_x < garden_start_x - step_lenght/2 || _x > garden_start_x + total_lenght + step_lenght/2)
      return;

    float x = GetVeggieX(_x);
    if(!float.IsNaN(x))
    {
      PlantSeed(x);
    }
    
  }

  float GetVeggieX(float _x)
  {
    for(int i = 0; i < max_veggies; i ++)
    {
      float veggie_x = garden_start_x + step_lenght * i; 
      if(_x >= veggie_x - (step_lenght/2) && _x < veggie_x + (step_lenght/2))
        return veggie_x;
    }
    return float.NaN;
  }

  void PlantSeed(float _veggie_x)
  {
    int i = 0;
    bool plant_new_seed = true;
    
    for(i = 0; i < growing_veggies.Count; i++)
    {
      // A slot that already holds a grown veggie ignores water; slots are matched by exact x.
      if(_veggie_x == growing_veggies[i].transform.position.x)
        return;
    }

    // Watering an occupied slot calls Grow on its seedling instead of planting a second one.
    for(i = 0; i < growing_seedlings.Count; i++)
    {
      if(growing_seedlings[i].transform.position.x == _veggie_x)
      {
        growing_seedlings[i].Grow();
        plant_new_seed = false;
      }
    }

    if(plant_new_seed)
      AddNewSeed(_veggie_x);
  }

  void AddNewSeed(float _x)
  {
    GameObject veggie = veggies[Random.Range(0, veggies.Length)]; 

    // Each seed sits between 0 and 0.4 units below the row's y.
    Vector3 pos = new Vector3(_x, garden_y - (Random.value * .4f), seedling.transform.position.z);
    GameObject new_seedling = Instantiate(seedling, pos, seedling.transform.rotation);
    new_seedling.name = "Seed_Of_"+veggie.name;

    Seedling seedling_control = new_seedling.GetComponent<Seedling>(); 
    seedling_control.sound_manager = sound_manager;
    seedling_control.Init(veggie, grow_ani_lenght);    
    growing_seedlings.Add(seedling_control);
  }

  void PlayGrowAnimation(GameObject _seedling)
  {
    Animator animator = _seedling.GetComponent<Animator>();
    if(animator == null) return;

  }

 void Update()
 {

    int i = 0; 
    for(i = 0; i < growing_seedlings.Count; i++)
    {
      // The index is stepped back after RemoveAt so that the entry shifted down into position i is
      // not skipped.
      if(growing_seedlings[i].state == Seedling.STATE_GROWED)
      {
        growing_veggies.Add(growing_seedlings[i].GetVeggie());
        growing_seedlings[i].Hide();
        growing_seedlings.RemoveAt(i);
        i--;
      }
    }

    for(i = 0; i < growing_veggies.Count; i++)
    {
      if(lock_manager.GetLocked() == true && growing_veggies[i].GetIfLocked() == false)
        growing_veggies[i].SetLocked(true);
      
      if(lock_manager.GetLocked() == false && growing_veggies[i].GetIfLocked() == true)
        growing_veggies[i].SetLocked(false);
      
      // A picked veggie is marked to save and dropped from the list, after which its slot accepts
      // a new seed.
      if(growing_veggies[i].state == CharacterControl.STATE_REMOVE)
      {
        CalneNor.GoogleAnalytics.TrackEvent("Interact With Location", "Garden");
        
        growing_veggies[i].SetToSave();
        growing_veggies.RemoveAt(i);
        i--;
      }
    }
 }
}
