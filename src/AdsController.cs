using UnityEngine;
using System;

public class AdsController : MonoBehaviour {
	/// <summary>
	/// Determines whether ads are shown through the Android plugin. False in debug builds.
	/// </summary>
	public static bool AndroidStudioProyect = false;
	
	public static Action<bool> onReward;
	
	// Use this for initialization
	static AdsController(){
		#if UNITY_ANDROID
		AndroidStudioProyect = !Debug.isDebugBuild;
		#endif
		
		GameObject g = new GameObject(typeof (AdsController).Name);
		g.AddComponent<AdsController>();
		DontDestroyOnLoad(g);
	}
	/// <summary>
	/// Shows the interstitial.
	/// </summary>
	public static void ShowInterstitial(){
		if(AndroidStudioProyect){
			using AndroidJavaClass unityplayer = new AndroidJavaClass("com.game.LoadLibraries");
			unityplayer.CallStatic ("ShowInterstitialUnity");
		}
	}
	/// <summary>
	/// Shows the video.
	/// </summary>
	public static void ShowVideo(){
		if(AndroidStudioProyect){
			using AndroidJavaClass unityplayer = new AndroidJavaClass("com.game.LoadLibraries");
			unityplayer.CallStatic ("ShowVideoUnity");
		}
	}
	
	private static int rewardSelected;
	
	public static void ShowVideoReward(int reward){
		rewardSelected = reward;
		
		if (AndroidStudioProyect) {
			Debug.Log("Reward "+reward);
			using AndroidJavaClass unityplayer = new AndroidJavaClass ("com.game.LoadLibraries");
			unityplayer.CallStatic ("ShowVideoRewardUnity");
		} else{
		    Debug.Log("Reward debug");
			GameObject.Find("AdsController").GetComponent<AdsController>().VideoRewardResult("true");
		}
	}
	
	public void VideoRewardResult(String complete){
		videoRewardResult = complete.ToLower();
		
		if(onReward != null){
			onReward(complete.CompareTo("true") == 0);
		}
	}
	public static void ShowBanner(){
		if(AndroidStudioProyect){
			using AndroidJavaClass unityplayer = new AndroidJavaClass("com.game.LoadLibraries");
			unityplayer.CallStatic ("ShowBannerUnity");
		}
	}
	/// <summary>
	/// Hides the banner.
	/// </summary>
	public static void HideBanner(){
		if(AndroidStudioProyect){
			using AndroidJavaClass unityplayer = new AndroidJavaClass("com.game.LoadLibraries");
			unityplayer.CallStatic ("HideBannerUnity");
		}
	}
	public static string videoRewardResult;
}
