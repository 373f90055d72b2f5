/*
 * Returns to Scene 1, or caches and shows a rewarded video through the Chartboost SDK at the
 * location named movie theater. LoadRewardedVideo caches the video that ShowVideoAd then shows.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Scene2 : MonoBehaviour 
{
	
	void Start () {
		
	}
	
	public void OpenScene1()
	{
		SceneManager.LoadScene("Scene 1");
	}
	
	public void LoadRewardedVideo()
	{
		ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.locationFromName("movie theater"));
	}
	
	public void ShowVideoAd()
	{
		ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.locationFromName("movie theater"));
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
