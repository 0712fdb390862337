/*
 * Drives the in-game HUD: score labels that pop on each change, a tutorial label that fades and
 * scales in at floor 10 and out from floor 11, a short effect message, and the super gauge. Awake
 * caches every label and the gauge by child path, so those paths must exist in the hierarchy
 * before any other method runs.
 */
using UnityEngine;

public class InGameUI : MonoBehaviour
{
	private UILabel m_labelScore;
	private UILabel m_labelScoreShadow;
	private UILabel m_tutorial;
	private UILabel m_effectMessage;
	private UILabel m_effectMessageShadow;

	private GameObject m_message;

	private SuperGuage m_superGuage;

	private void Awake ()
	{
		m_labelScore = transform.Find ("LabelScore").gameObject.GetComponent<UILabel> ();
		m_labelScoreShadow = transform.Find ("LabelScoreShadow").gameObject.GetComponent<UILabel> ();
		m_tutorial = transform.Find ("LabelTutorial").gameObject.GetComponent<UILabel> ();
		m_effectMessage = transform.Find ("LabelEffectMessage").gameObject.GetComponent<UILabel> ();
		m_effectMessageShadow = transform.Find ("LabelEffectMessage/LabelEffectMessageShadow").gameObject.GetComponent<UILabel> ();
		m_superGuage = transform.Find ("AnchorRight/SuperGaugeBg/SuperGuage").gameObject.GetComponent<SuperGuage> ();
	}

	/// <summary>
	/// Writes the same text to the label and its shadow, then rewinds and replays each label's
	/// first UITweener, so every score change retriggers the pop.
	/// </summary>
	public void SetScore (int score)
	{
		m_labelScore.text = score + " ft";
		m_labelScoreShadow.text = score + " ft";

		/* Animation */
		m_labelScore.GetComponent<UITweener> ().tweenFactor = 0f;
		m_labelScore.GetComponent<UITweener> ().ResetToBeginning ();
		m_labelScore.GetComponent<UITweener> ().PlayForward ();
		m_labelScoreShadow.GetComponent<UITweener> ().tweenFactor = 0f;
		m_labelScoreShadow.GetComponent<UITweener> ().ResetToBeginning ();
		m_labelScoreShadow.GetComponent<UITweener> ().PlayForward ();
	}

	public void SetTutorialProgress (int floor)
	{
		// Floor 10 opens the tutorial, 11 and above close it, and below 10 leaves it alone; the
		// alpha checks in OpenTutorial and CloseTutorial make repeated calls at one floor do
		// nothing.
		if (11 <= floor) {
			CloseTutorial ();
		} else if (10 == floor) {
			OpenTutorial ();
			return;
		} 
	}

	/// <summary>
	/// Toggle reverses each tween's direction, so without the alpha checks in its callers a second
	/// open would close the label again.
	/// </summary>
	public void ToggleTutorial ()
	{
		m_tutorial.GetComponent<UITweener> ().enabled = true;

		m_tutorial.GetComponent<TweenScale> ().Toggle ();
		m_tutorial.GetComponent<TweenAlpha> ().Toggle ();
	}

	public void OpenTutorial ()
	{
		if (1.0f > m_tutorial.alpha) {
			ToggleTutorial ();
		}
	}

	public void CloseTutorial ()
	{
		if (0.0f < m_tutorial.alpha) {
			ToggleTutorial ();
		}
	}


	public void EffectMessage (string message, int fontSize)
	{
		m_effectMessage.GetComponent<UITweener> ().enabled = true;

		m_effectMessage.text = message;
		m_effectMessage.fontSize = fontSize;
		// Alpha is forced to 1 and all tweens are rewound, so a new message restarts even if the
		// previous one is mid-fade; the shadow only receives text and size.
		m_effectMessage.alpha = 1f;
		m_effectMessage.GetComponent<TweenAlpha> ().tweenFactor = 0f;
		m_effectMessage.GetComponent<TweenScale> ().tweenFactor = 0f;
		m_effectMessage.GetComponent<UITweener> ().tweenFactor = 0f;
		m_effectMessage.GetComponent<UITweener> ().PlayForward ();
		m_effectMessage.GetComponent<TweenAlpha> ().ResetToBeginning ();
		m_effectMessage.GetComponent<TweenScale> ().ResetToBeginning ();
		m_effectMessage.GetComponent<UITweener> ().ResetToBeginning ();

		m_effectMessageShadow.text = message;
		m_effectMessageShadow.fontSize = fontSize;
	}

	public void ResetTween ()
	{
		m_effectMessage.GetComponent<UITweener> ().enabled = false;
		m_tutorial.GetComponent<UITweener> ().enabled = false;
	}

	public void SetSuperProgress (int super)
	{
		m_superGuage.SetProgress (super);
	}
}
