/*
 * Starts a round. Initialize finds the scene's Tower. OnReadyStart closes the title UI, shows a
 * LiveOps pop-up and resets the tower, then StartBuild enables touch, opens the in-game UI,
 * toggles the tutorial and begins building.
 */
using UnityEngine;
using PelbeLor;
using PelbeLor.Library.Unity;

public class GameManager : TMonoSingleton<GameManager>
{
	private Tower m_tower;

    public Tower Tower { get { return m_tower; } }

	public override void Initialize()
	{
		m_tower = GameObject.Find("Tower").GetComponent<Tower>();
    }

	public void OnReadyStart()
	{
        TMonoSingleton<UIManager>.Instance.CloseTitleUI();
		IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.showPopUp("crossbanner");
		m_tower.ResetTower();
	    StartBuild();	
	}

    public void StartBuild()
    {

        TMonoSingleton<TouchManager>.Instance.isTouchEnabled = true;
        TMonoSingleton<TouchManager>.Instance.SetDelay();

        TMonoSingleton<UIManager>.Instance.OpenInGameUI();
        TMonoSingleton<UIManager>.Instance.ToggleTutorial();

        m_tower.StartBuild();
    }
}
