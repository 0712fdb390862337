/*
 * Startup script that sets the frame rate and creates the manager singletons in a fixed order. It
 * then starts the Igaworks plugin and registers the device's unique identifier as the user id.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

using IgaworksUnityAOS;

namespace PelbeLor
{
	public class Initializer : MonoBehaviour
	{
		public bool UseNoAdPurchase = false;

		public int TargetFrameRate = 60;

		public bool IsPlayerPrefReset = false;

		// Use this for initialization
		void Start () {
			Debug.Log (Screen.dpi.ToString ());
			Application.targetFrameRate = TargetFrameRate;
			
			// Set before initDefaultManager, so that the managers created there, including
			// UserManager loading its serialized property, already see this Mono environment
			// setting.
			System.Environment.SetEnvironmentVariable ("MONO_REFLECTION_SERIALIZER", "yes");
				
			initDefaultManager ();

			IgaworksUnityPluginAOS.InitPlugin();
			IgaworksUnityPluginAOS.Common.startApplication();
			// The device identifier has its hyphens removed, so the id is the same string minus
			// separators.
			IgaworksUnityPluginAOS.Common.setUserId(UnityEngine.SystemInfo.deviceUniqueIdentifier.Replace("-", string.Empty));
			IgaworksUnityPluginAOS.LiveOps.requestPopupResource();

			Debug.Log("Current Unity version is UNITY_5_3_OR_NEWER");
		}

		private void initDefaultManager() {
			LogicDataManager.Create ();
			SystemManager.Create ();
			OptionManager.Create ();
			UserManager.Create ();
			SPASAdManager.Create ();
			// UserManager is created before GameServiceManager, whose login callback writes
			// UserManager.Instance.BestScore.
			GameServiceManager.Create ();
			PurchaseManager.Create ();
		}
	}
}
