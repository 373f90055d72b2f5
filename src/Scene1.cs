/*
 * Buttons load Scene 2 or show ads for two placements. Each frame, Update writes whether the app
 * config is valid and, for each placement, shows either the empty or the loaded object according
 * to CanShowAd.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Scene1 : MonoBehaviour 
{
	public GameObject int_empty;
	public GameObject int_loaded;
	public GameObject video_empty;
	public GameObject video_loaded;
	public Text config_text;

	void Start () 
	{
		
	}
	
	public void OpenScene2()
	{
		SceneManager.LoadScene("Scene 2");
	}

	public void ShowInterstitial()
	{
		CalneNor.AdServices.ShowAd("between_scenes");
	}

	public void ShowVideo()
	{
		CalneNor.AdServices.ShowAd("movie_theater");
	}

	// Update is called once per frame
	void Update () 
	{
		// Shows True or False from the state comparison.
		config_text.text = "Config loaded: " + (CalneNor.AppConfig.state == CalneNor.AppConfig.STATE_VALID);
		bool can_show_inter = CalneNor.AdServices.CanShowAd("between_scenes");

		bool can_show_video = CalneNor.AdServices.CanShowAd("movie_theater");

		int_empty.SetActive(!can_show_inter);
		int_loaded.SetActive(can_show_inter);

		video_empty.SetActive(!can_show_video);
		video_loaded.SetActive(can_show_video);
	}
}
