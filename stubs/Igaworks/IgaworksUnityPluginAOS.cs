// Stand-in for the IGAWorks plug-in (marketing service): prints each call.
using System;

namespace IgaworksUnityAOS {
	public static class IgaworksUnityPluginAOS {
		public static void InitPlugin () {
			print ("InitPlugin");
		}

		public static class Common {
			public static void startApplication () {
				print ("startApplication");
			}

			/// <summary>
			/// The id is only printed, not kept; nothing later reads it back.
			/// </summary>
			public static void setUserId (string userId) {
				print ("setUserId " + userId);
			}
		}

		public static class LiveOps {
			public static void requestPopupResource () {
				print ("requestPopupResource");
			}

			public static void showPopUp (string spaceKey) {
				print ("showPopUp " + spaceKey);
			}
		}

		static void print (string call) {
			Console.WriteLine ("IGAWorks: " + call);
		}
	}
}
