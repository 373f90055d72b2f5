/*
 * Runs the market stand as a weighing scale for a randomly chosen request of one resource type and
 * a count. Items registered through AddObjectOnScale are dropped once they leave STATE_GRABBED.
 * Each frame the remaining items are counted, together with everything stacked on them through
 * character and hat links. The stand sinks one height_step per matching item, with a damped bounce
 * that the spring and arrow follow. When the request has stayed met for over a second and no gift
 * is out, Success spawns a gift and effects, consumes the matching items and sets a new request.
 * Clicking the gift turns it into a random reward.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

/// <summary>
/// Pairs a resource type name with a required count.
/// </summary>
public class Challenge
{
    public string resource_type;//type of needed vegetable
    public int count;// count of needed vegetables

    public Challenge(string _resource_type, int _count)
    {
        resource_type = _resource_type;
        count = _count;
    }
}

public class Market : MonoBehaviour
{
    public TouchController touch_controller;
    public EffectsList effects_list; 
    public CameraMovement camera;
    public Animator rez_animator, count_animator;
    public TextMeshPro text;
    public GameObject rez_icon;

    public GameObject market_stand, arrow, spring;
    public GameObject gift;
    public GameObject confetti;
    public GameObject sparkles; 
    private GameObject spawned_gift;

    private int collect_num;
    private int res_num;

    private float max_down_height = 1;

    private GameObject main_camera;

    public GameObject[] resources;//all prefabs of resourses
    public GameObject[] rewards;//all prefabs of awards
    private float height_step;

    private Vector3 start_pos;
    private float timer, ani_time = 2;

    private int dir;

    /// <summary>
    /// objects_on_scales holds only the direct items whose sprite matches the requested resource;
    /// all_objects_on_scales holds every direct item.
    /// </summary>
    private List<CharacterControl> objects_on_scales;
    private int num_on_scales;
    private int old_num_on_scales;
    private int delta_num;

    private List<CharacterControl> all_objects_on_scales;
    private int all_num_on_scales;
    private int all_old_num_on_scales;

    private List<CharacterControl> objects_to_consume;

    private Vector3 ball_low_point;
    private Vector3 ball_high_point;

    private float scale_height;

    private Vector3 _old_ball_pos;
    private Vector3 _new_ball_pos;

    private float gift_time = 1;

    private float gift_timer = 0;

    private float dumping;

    private int quest_count;

    void Start()
    {
      quest_count = 0;
        
      market_stand = gameObject;
      start_pos = market_stand.transform.position;
      
      objects_on_scales = new List<CharacterControl>();
      all_objects_on_scales = new List<CharacterControl>();
      main_camera = Camera.main.gameObject;

      SetChallenge();
    }

    void ConsumeAll()
    {
      // Collects the matches first and consumes them afterwards, taking from the end of the list.
      // Items in STATE_ON_RAIL are skipped. It stops once collect_num items are removed, so extra
      // matches stay on the scale.
      objects_to_consume = new List<CharacterControl>();
      int i = 0;

      for(i = 0; i < objects_on_scales.Count; i++)
        objects_to_consume.Add(objects_on_scales[i]);
      
      for(i = 0; i < all_objects_on_scales.Count; i++)
      {
        CharacterControl item = all_objects_on_scales[i];
        ConsumeStacked(item);
      }

      int consumed = 0;
      
      while(objects_to_consume.Count > 0) 
      {
        CharacterControl obj = objects_to_consume[objects_to_consume.Count - 1]; 
        if(obj.state != CharacterControl.STATE_ON_RAIL)
        {
          obj.Remove(obj.transform.position.x, obj.transform.position.y);
          objects_to_consume.Remove(obj); 
          consumed++;
          if(consumed >= collect_num)
            break;
        }
        else
        {
          objects_to_consume.RemoveAt(objects_to_consume.Count - 1);
        }
      }
    }

    /// <summary>
    /// Walks the character and hat chains recursively, adding each stacked item whose sprite equals
    /// the requested resource's sprite.
    /// </summary>
    void ConsumeStacked(CharacterControl _object)
    {
      if(_object.GetCharacterObject() != null)
      {
        if(_object.GetCharacterObject().GetRenderer().sprite == resources[res_num].GetComponent<SpriteRenderer>().sprite)
          objects_to_consume.Add(_object.GetCharacterObject());

        ConsumeStacked(_object.GetCharacterObject());
      }

      if(_object.GetHatObject() != null)
      {
        if(_object.GetHatObject().GetRenderer().sprite == resources[res_num].GetComponent<SpriteRenderer>().sprite)
          objects_to_consume.Add(_object.GetHatObject());
          
        ConsumeStacked(_object.GetHatObject());
      }
    }

    void SetChallenge()
    {
      if(resources.Length == 0) return;
      collect_num = Random.Range(2, 3);//count of needed vegetables 2-3
      res_num = Random.Range(0, resources.Length);//type of needed vegetable

      // The first request asks for two of resources[1], and the next two draw only from indices 0
      // to 3, so resources needs at least four entries.
      if (quest_count == 0)//First challenge should be two eggs
      {
        collect_num = 2;
        res_num = 1;
      }
      else if (quest_count > 0 && quest_count < 3)//First 3 challenges should be always these types of veggies
        res_num = Random.Range( 0, 4);
					
      // height_step splits max_down_height over the count: with 2 needed, each match lowers the
      // stand by 0.5, so a full set sinks it by 1.
      height_step = max_down_height / collect_num;
      text.text = (collect_num).ToString();//UI since the count of needed vegetables is in the text
      rez_icon.GetComponent<SpriteRenderer>().sprite = resources[res_num].GetComponent<SpriteRenderer>().sprite;//icon near the text

      num_on_scales = 0;
      // Only what the new challenge asks for counts from now on.
      objects_on_scales = all_objects_on_scales.FindAll(o => o.GetRenderer().sprite == resources[res_num].GetComponent<SpriteRenderer>().sprite);
      
      quest_count++;
    }
    
    public void AddObjectOnScale(CharacterControl _object)
    {
      // Adding the same item twice has no effect on either list.
      if(_object.GetRenderer().sprite == resources[res_num].GetComponent<SpriteRenderer>().sprite && objects_on_scales.Contains(_object) == false)
        objects_on_scales.Add(_object);

      if(all_objects_on_scales.Contains(_object) == false) 
        all_objects_on_scales.Add(_object);
    }

    void SpawnResource(Vector3 _pos)
    {
        GameObject res = rewards[Random.Range(0,rewards.Length)];

        GameObject _object = Instantiate(res, _pos, res.transform.rotation);
        _object.GetComponent<CharacterControl>().SetToSave();

        _object.name = res.name;
        touch_controller.AddTouchObject();
    }

    /// <summary>
    /// Finds stacked items the same way ConsumeStacked does: every stacked item raises the total,
    /// and matching ones also raise num_on_scales.
    /// </summary>
    void AddStackedObject(CharacterControl _object)
    {
      if(_object.GetCharacterObject() != null)
      {
        all_num_on_scales++;
        if(_object.GetCharacterObject().GetRenderer().sprite == resources[res_num].GetComponent<SpriteRenderer>().sprite)
          num_on_scales++;
        
        AddStackedObject(_object.GetCharacterObject());
      }

      if(_object.GetHatObject() != null)
      {
        all_num_on_scales++;
        if(_object.GetHatObject().GetRenderer().sprite == resources[res_num].GetComponent<SpriteRenderer>().sprite)
          num_on_scales++;
        
        AddStackedObject(_object.GetHatObject());
      }
    }

    void CountObjectsOnScales()
    {
      // Both counts restart from the list sizes every frame; for one matching item carrying a
      // matching hat item, both totals come out as 2.
      all_num_on_scales = all_objects_on_scales.Count;
      num_on_scales = objects_on_scales.Count;
      for(int i = 0; i < all_objects_on_scales.Count; i++)
        AddStackedObject(all_objects_on_scales[i]);
    }

    bool PlayingAnimation(string animation_name)
    {
      if(rez_animator != null && count_animator != null)//if animators are not null
        if(rez_animator.GetCurrentAnimatorStateInfo(0).IsName(animation_name) && count_animator.GetCurrentAnimatorStateInfo(0).IsName(animation_name))//if their state is "animation_name" return true
          return true;

      return false;
    }

    public void DumpScales()
    {
        timer = 0;
        delta_num = 0;
    }

    public void AnimateScales()//for movement of the market scale
    {
      // With step 0.5 and a change from 0 to 1 item, delta_num is 1, so dumping is 0.5 at t = 0.
      // The stand therefore starts at its old height and settles 0.5 lower over two seconds.
      float new_height = height_step * num_on_scales;

      if(timer < ani_time)
      {
        dumping = delta_num * height_step * Mathf.Exp(-timer) * Mathf.Cos(2 * Mathf.PI * timer); 
        
        // A change in the total with no change in matches leaves delta_num at 0, which gives a dip
        // that starts from zero instead.
        if(delta_num == 0)
          dumping = -height_step * Mathf.Exp(-timer) * Mathf.Sin(2 * Mathf.PI * timer); 
      }
      else
      {
        // After two seconds a steady 0.1-unit sway continues, driven by the still-running timer.
        dumping = -0.1f * Mathf.Sin(2 * Mathf.PI * timer);
      }

      transform.position = new Vector3(start_pos.x, start_pos.y - new_height + dumping, start_pos.z); 
      timer += Time.deltaTime;

      // A drop of 0 gives spring scale 1 and an arrow at 90 degrees; a drop of 1 gives scale 0 and
      // -90. The bounce can push past either end.
      spring.transform.localScale = new Vector3(1, 1 - ((start_pos.y - transform.position.y)) / max_down_height, 1); 

      float arrow_rot = 90 - (2 * 90) * ((start_pos.y - transform.position.y) / max_down_height);
      arrow.transform.eulerAngles = new Vector3(0,0,arrow_rot);
    }

    public void CheckAndRemoveObjects()
    {
      int i = 0; //for iteration
      for(i = 0; i < all_objects_on_scales.Count; i++)
      {
        if(all_objects_on_scales[i].state != CharacterControl.STATE_GRABBED)//if object state is not grabbed then it either was removed by player or fell down. Delete object from lists
        {
          if(objects_on_scales.Contains(all_objects_on_scales[i]))
            objects_on_scales.Remove(all_objects_on_scales[i]);
          all_objects_on_scales.RemoveAt(i);
          
          // Stepping i back keeps the shifted entry from being skipped.
          i--;
        }
      }
    }

    void Success()
    {
      spawned_gift = Instantiate(gift, gift.transform.position, gift.transform.rotation);
      Instantiate(confetti, confetti.transform.position, confetti.transform.rotation);
      Instantiate(sparkles, spawned_gift.transform.position, spawned_gift.transform.rotation);

      touch_controller.AddClickObject();

      // Consuming must come before SetChallenge, because SetChallenge replaces the res_num and
      // collect_num that ConsumeAll matches against.
      ConsumeAll();

      camera.MoveCameraTo(spawned_gift.transform.position.x, 0.5f); 
      SetChallenge();  
			
      CalneNor.GoogleAnalytics.TrackEvent("Interact With Location", "Market Gift Given");

      effects_list.sound_manager.PlaySound(effects_list.sound_manager.confetti, 1);
      effects_list.sound_manager.PlaySound(effects_list.sound_manager.gift_appears, 1);
    }

    void Update()
    {
        CheckAndRemoveObjects();
        
        CountObjectsOnScales();

        // Capping keeps the stand from sinking past max_down_height and keeps the shown number
        // from going negative.
        if(num_on_scales >= collect_num)
          num_on_scales = collect_num;

        int left_to_collect = collect_num - num_on_scales;
        
        text.text = left_to_collect.ToString();
        
        if(all_old_num_on_scales != all_num_on_scales)
        {
          // DumpScales runs before the match check below, so a newly added matching item replaces
          // its zero delta with the real change.
          DumpScales(); 
          // The icon and count animations replay only when an item was added and both animators
          // are in idle.
          if(all_old_num_on_scales < all_num_on_scales)
            if(PlayingAnimation("idle"))
            {
              rez_animator.SetTrigger("play");
              count_animator.SetTrigger("play");
            }

            all_old_num_on_scales = all_num_on_scales;
        }

        if(old_num_on_scales != num_on_scales)
        {
          delta_num = num_on_scales - old_num_on_scales; 
          timer = 0;
          old_num_on_scales = num_on_scales;
        }
                
        AnimateScales();  

        if(num_on_scales >= collect_num)
        {
          // A gift appears after the count has held for a second without a break, and never while
          // one is already out.
          if(spawned_gift == null)
          {
            gift_timer += Time.deltaTime;
            if(gift_timer > gift_time)
            {
              gift_timer = 0;
              Success();
            }
          }
        }
        else
          gift_timer = 0;
        
        if(spawned_gift != null)
        {
            // Opening is detected by the gift's click object being clicked.
            if(spawned_gift.GetComponent<ClickObject>().state == ClickObject.STATE_CLICKED)
            {
                effects_list.sound_manager.PlaySound(effects_list.sound_manager.gift_open, 1);
                // The reward is placed at the gift with z set to -5, registered with the touch
                // controller, and named like its prefab without Unity's (Clone) suffix.
                SpawnResource(new Vector3(spawned_gift.transform.position.x, spawned_gift.transform.position.y, -5f));
                Instantiate(effects_list.smoke_explode, spawned_gift.transform.position, effects_list.smoke_explode.transform.rotation);
                Destroy(spawned_gift);
                spawned_gift = null;
            }
        }
    }
}
