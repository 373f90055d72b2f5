/*
 * Holds the game's audio clips and plays them as one-shots through a single shared AudioSource.
 * PlaySound always plays. PlayLocalSound plays only when the given transform's x position lies
 * within the camera bounds. Both set the pitch on the shared source before playing, so every call
 * decides the pitch for that one source.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public CameraMovement camera_movement;

	public AudioClip game_soundtrack;
	public AudioClip button_click;
	public AudioClip mud_hit, water_hit, ground_hit;
	public AudioClip eating, drinking, pooping, vomits;
	public AudioClip stacks, hat_put_on, glasses_put_on, item_sucked_in, item_picked_up, item_from_tree, item_from_garden;
	public AudioClip water_flow;
	public AudioClip fridge_open, fridge_close, freeze;
	public AudioClip grill_button, grilling, grill_wheels;
	public AudioClip forest, city;
	public AudioClip magic_explotion;
	public AudioClip cut_mashine_idle, paint_spray, fuel_filling, water_boiling, milk_factory, fuel_factory, sewing_factory;
	public AudioClip tree_shaking, tree_grow;
	public AudioClip[] good_emo;
	public AudioClip bad_emo;
	public AudioClip[] panic_emo;
	public AudioClip aaa_sound;
	public AudioClip gift_appears, confetti, gift_open;
	public AudioClip truck_engine_idle, truck_engine_start, truck_engine_stop, truck_engine_gass, truck_engine_rides;
	public AudioClip trash;
	public AudioClip timer_ding;
	public AudioSource audio_source;

	public void PlaySound(AudioClip _sound, float _pitch_level = 1){
		
		audio_source.pitch = _pitch_level;
		audio_source.PlayOneShot (_sound);
	}

	public void PlayLocalSound(AudioClip _sound, Transform _transform, float _pitch_level = 1){
		if (camera_movement.InCameraBounds (_transform.position.x)) {
			audio_source.pitch = _pitch_level;
			audio_source.PlayOneShot (_sound);
		}
	}

	public AudioClip GetRandomGoodSound(){
		// Random.Range with int arguments excludes the maximum, so any index from 0 to Length-1
		// can be chosen. An empty array leaves no valid index.
		return good_emo [Random.Range (0, good_emo.Length)];
	}

	public AudioClip GetRandomPanicSound(){
		return panic_emo [Random.Range (0, panic_emo.Length)];
	}
}
