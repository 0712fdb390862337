/*
 * After Delay seconds of Updates, plays Tree_Appear once, then destroys this component.
 */
using UnityEngine;

public class IntroTree : MonoBehaviour
{
	public float Delay = 1f;
	private float m_updateTime;

	private void Start ()
	{
		
	}

	private void Update ()
	{
		m_updateTime += Time.deltaTime;

		if (m_updateTime > Delay) {
			gameObject.GetComponent<Animator> ().Play ("Tree_Appear");		
			Destroy (this);
		}
	}

}
