using System;

namespace PelbeLor.Library {
	public static class Utility {
		public static string BytesToBase64String (byte[] bytes) {
			return Convert.ToBase64String (bytes);
		}

		// Text that is not Base64 gives null, which BinaryUtil reads as unreadable bytes.
		public static byte[] Base64StringToBytes (string str) {
			try {
				return Convert.FromBase64String (str);
			} catch (FormatException) {
				return null;
			}
		}
	}
}
