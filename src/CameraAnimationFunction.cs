/*
 * Handles the intro animation events: on finish it sets up banner, rewarded video and interstitial
 * ads, then passes control to CameraManager.
 */
using UnityEngine;
using PelbeLor;
using PelbeLor.Library.Unity;
using GoogleMobileAds.Api;

public class CameraAnimationFunction : MonoBehaviour {

	public void OnIntroStart()
	{
	}


	public void OnIntroFinish()
	{
		TMonoSingleton<SPASAdManager>.Instance.InitAdmobBanner ();
		TMonoSingleton<SPASAdManager>.Instance.InitRewardVideo ();
		TMonoSingleton<SPASAdManager>.Instance.InitAdmobInterstisial ();
        TMonoSingleton<CameraManager>.Instance.OnIntroFinish();
    }
}
