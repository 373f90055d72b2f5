/*
 * Collects effect prefabs, eye and icon sprites, WaterHose references, a material and the
 * SoundManager as public fields. It has no logic of its own, so other scripts can read all of
 * these from this one component.
 */
using UnityEngine;

public class EffectsList: MonoBehaviour {
	public GameObject eating_effect, shadow, landing_effect;
	public Sprite closed_right_eye, closed_left_eye;
	public GameObject thinking_bubble;
	public Sprite eating_icon, shower_icon;
	public GameObject smoke_explode, pipe_smoke_explode, car_appear_smokes;
	public WaterHose water_hose, cutting_wire,fuel_pipe;
	public GameObject cutting_effect, character_water_drop, character_mud_drop,grill_smokes,Wheel_Dust,freeze_flakes,mole_hole_explode,poop;
	public WaterHose paint_pipe;
	public SoundManager sound_manager;
	public GameObject ice_cube;
	public Material hot_shader;
	public GameObject sleeping_z;
}
