/// <summary>
/// Dinosaur numbers 1 to 7; kDinoMax, one past the last, is 8.
/// </summary>
public class Const {
	public enum DINOSAUR {
		kDino1 = 1,
		kDino2,
		kDino3,
		kDino4,
		kDino5,
		kDino6,
		kDino7 = 7,
		kDinoMax
	}
}
