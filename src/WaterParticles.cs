/*
 * Spawns a splash prefab at each point where this particle system's particles hit an object, and
 * hands each point to the object's CharacterControl PlantHandler when it has one.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterParticles : MonoBehaviour {

  public GameObject particle_col_effect;
  private ParticleSystem ps;
  private PolygonCollider2D[] objects;
  List<ParticleCollisionEvent> collision_events = new List<ParticleCollisionEvent>();

  
	void Start () {
	  ps = GetComponent<ParticleSystem>();	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

  void OnParticleCollision(GameObject obj) {

    CharacterControl _control = obj.GetComponent<CharacterControl>();

    // Fills the reused list and returns the event count, so the loop uses that count rather than
    // the list size.
    int num_collisions = ps.GetCollisionEvents(obj, collision_events);

    for(int i=0; i<num_collisions; i++) {
      Vector3 _point = collision_events[i].intersection;
      AddSplashEffect(_point);
      
      if (_control != null) {
        _control.PlantHandler(_point); 
      }
    }
  }

  void AddSplashEffect(Vector3 _position) {
    Instantiate(particle_col_effect, _position, particle_col_effect.transform.rotation);
  }
}
