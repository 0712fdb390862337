// Stand-in for NGUI (UI asset): widgets, labels, sprites, panel, UI camera and the bounds helper.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
	public int width = 100;

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget {
	public string text = "";
	public int fontSize = 16;
}

public class UIBasicSprite : UIWidget {
	// 0..1, the shown part of a filled sprite.
	public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite {
	public string spriteName;
}

public class UI2DSprite : UIBasicSprite {
	public Sprite sprite2D;
}

public class UIPanel : MonoBehaviour {
	public float width;
}

public class UICamera : MonoBehaviour {
	public static Camera currentCamera;

	void Awake () {
		currentCamera = GetComponent<Camera> ();
	}
}

public static class NGUIMath {
	// The content widget's width in the space of relativeTo (scaled by both transforms).
	public static Bounds CalculateRelativeWidgetBounds (Transform relativeTo, Transform content) {
		UIWidget w = content.GetComponent<UIWidget> ();
		Vector3 size = Vector3.zero;
		if (w != null) {
			float r = relativeTo.localScale.x;
			size = new Vector3 (w.width * content.localScale.x / (r != 0f ? r : 1f), 0f);
		}
		return new Bounds { size = size };
	}
}
