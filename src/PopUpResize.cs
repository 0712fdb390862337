/*
 * Scales this popup once, on the first frame a UI camera exists, so its Bg sprite spans a width
 * based on screen density.
 */
using UnityEngine;

public class PopUpResize : MonoBehaviour
{
	private bool m_isResize;

	private void Update ()
	{
		if (m_isResize) {
			return;
		}
		if (null == UICamera.currentCamera) {
			return;
		}

		GameObject bg = transform.Find ("Bg").gameObject;

		UI2DSprite bgSprite = bg.GetComponent<UI2DSprite> ();
		Bounds item = NGUIMath.CalculateRelativeWidgetBounds (UICamera.currentCamera.transform, bgSprite.transform);

		float bgWidth = item.size.x;

		UIPanel outPanel = GameObject.Find ("UI Root").GetComponent<UIPanel> ();
		// 300 units scaled by dpi/160, rounded up to a multiple of 150 and padded 5%: at 320 dpi
		// this gives 600, which stays 600 and becomes 630.
		float targetWidth = 300f * (Screen.dpi / 160f);

		float targetBgWidth = 150f;
		while (targetBgWidth < targetWidth) {
			targetBgWidth += 150f;
		}
		targetBgWidth *= 1.05f;


		// Ratio of the wanted fraction of screen width to the fraction of the root panel's width
		// that Bg covers now.
		float targetResize = (targetBgWidth / Screen.width) / (bgWidth / outPanel.width);
		transform.localScale = new Vector3 (targetResize, targetResize);

		m_isResize = true;
	}
}
