/*
 * Fades out, loads the next scene in the background with activation held, and steps a loader image
 * by load progress. GoToScene starts the fade, and OnFadeCompleted begins the load.
 * OnFadeCompleted must run before AllowSceneActivation, which otherwise finds no operation. Update
 * copies the progress each frame for ChangeSprite.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneTransition : MonoBehaviour {

	public Sprite[] loader_sprites;
	public Image image;

	public TouchController touch_controller;

	Animator animator;

	string next_scene_name;

	AsyncOperation loading;

	int current_sprite;
	float progress;

	public AudioClip zoom_in;
	public AudioClip zoom_out;

	public AudioClip bite;
	public AudioClip bounce;

	public AudioSource audio_source;

	public GameObject soundtrack_prefab;

	// Use this for initialization
	void Start () {
		
		AddSoundtrack ();

		animator = GetComponent<Animator>();

		loading = null;

		audio_source.PlayOneShot (zoom_in);
	}

	void AddSoundtrack() {

		// Keeps at most one persistent soundtrack by finding it by name; the clone is renamed to
		// the prefab's name, dropping Instantiate's (Clone) suffix.
		if (GameObject.Find ("Soundtrack") == null && soundtrack_prefab != null) {
			GameObject soundtrack_cont = Instantiate (soundtrack_prefab);
			soundtrack_cont.name = soundtrack_prefab.name;
			DontDestroyOnLoad (soundtrack_cont);
		}


	}

	public void PlayBiteSound() {

		if (audio_source != null) {
			audio_source.PlayOneShot (bite);
		}

	}

	public void PlayBounceSound() {
		if (audio_source != null) {
			audio_source.PlayOneShot (bounce);
		}
	}

	public void ChangeSprite() {

		Debug.Log (progress);

		// With activation held, progress stops at 0.9, which is split evenly across the sprites.
		// With 5 sprites, step k needs 0.18 × (k + 1), and each call takes at most one step.
		if (progress >= 0.9f / loader_sprites.Length * (current_sprite + 1)) {

			current_sprite ++;

			PlayBiteSound ();

			if (current_sprite < loader_sprites.Length) {
				image.sprite = loader_sprites [current_sprite];
			}
		} 

		if(current_sprite == 0) {
			current_sprite ++;
			image.sprite = loader_sprites [current_sprite];
		}

		// At 0.9 the last sprite is shown and the closing animation is triggered.
		if (progress >= 0.9f && current_sprite > 0) {
			image.sprite = loader_sprites [loader_sprites.Length - 1];
			animator.SetTrigger ("End");
		}
			
	}

	public void AllowSceneActivation() {
		loading.allowSceneActivation = true;
	}

	public void GoToScene(string _scene_name) {

		Debug.Log ("SceneTransition::GoToScene() " + _scene_name);


		next_scene_name = _scene_name;

		animator.SetTrigger ("FadeOut");

		audio_source.PlayOneShot (zoom_out);

		if (touch_controller != null) {
			touch_controller.Save ();
		}
	}

	public void OnFadeCompleted() {
		
		current_sprite = 0;
		image.sprite = loader_sprites [current_sprite];

		loading = SceneManager.LoadSceneAsync (next_scene_name);
		loading.allowSceneActivation = false;
	}

	// Update is called once per frame
	void Update () {

		if (loading != null) {
			progress = loading.progress;
		}
	}


}
