/*
 * Shows the final height on the result screen, writing the same text, such as "42ft" for 42, to
 * the score label and its shadow.
 */
using UnityEngine;

public class ResultUI : MonoBehaviour
{
	private UILabel m_labelScore;
	private UILabel m_labelScoreShadow;
	private UILabel m_labelBest;

	private void Awake ()
	{
		m_labelScore = transform.Find ("LabelScore").GetComponent<UILabel> ();	
		m_labelScoreShadow = transform.Find ("LabelScoreShadow").GetComponent<UILabel> ();
	}

	public void SetResult (int feet)
	{
		m_labelScore.text = string.Format ("{0}ft", feet);
		m_labelScoreShadow.text = string.Format ("{0}ft", feet);
	}
}
