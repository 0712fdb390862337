using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace PelbeLor.Library {
	public static class BinaryUtil<T> {
		public static byte[] Serialize (T obj) {
			using (MemoryStream stream = new MemoryStream ()) {
				new BinaryFormatter ().Serialize (stream, obj);
				return stream.ToArray ();
			}
		}

		// Bytes that cannot be read back as a T give default (null for a class).
		public static T Deserialize (byte[] bytes) {
			try {
				using (MemoryStream stream = new MemoryStream (bytes)) {
					return (T)new BinaryFormatter ().Deserialize (stream);
				}
			} catch (Exception) {
				return default (T);
			}
		}
	}
}
