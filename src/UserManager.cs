/*
 * Keeps the player's saved progress and reports it to Google Play Games. Score, play count, Choco
 * and max super are held in one serializable UserProperty, stored as a Base64 string in
 * PlayerPrefs. That record is saved right after each change by these methods, but not when
 * BestScore is assigned through its setter. Dinosaur ownership and the current dinosaur are
 * separate PlayerPrefs keys. Each achievement's progress is the value over a fixed threshold times
 * 100, capped at 100.
 */
using UnityEngine;
using PelbeLor.Library.Unity;
using System;
using PelbeLor;
using PelbeLor.Library;

[Serializable]
public class UserProperty {
	public int BestScore;
	public int TotalScore;
	public int GamePlayed;
	public int Choco;
	public int MaxSuper;
}
	
/// <summary>
/// The eDino values run from 1 to 7 and match the ids that AddDino and SetCurrentDino store.
/// </summary>
public class UserManager : TMonoSingleton<UserManager> {
	public enum eDino {
		ElectronicDino = 1,
		DuckDino = 2,
		TurtleDino = 3,
		MushroomDino = 4,
		StyracosaurusDino = 5,
		TyrannosaurusDino = 6,
		MegaBossDino = 7
	}

	private UserProperty m_userProperty = null;
	private const string m_kUserString = "UserProperty";
	private const string m_kInfiniteChocoKey = "InfiniteChoco";

	/// <summary>
	/// Stays 0 until Initialize reads or writes the saved current dinosaur.
	/// </summary>
	int m_currentDino = 0;

	public int BestScore {
		get { return m_userProperty.BestScore; }
		// The setter only changes memory; the value reaches PlayerPrefs with the next saveProperty
		// call.
		set { m_userProperty.BestScore = value; }
	}

	public int Choco {
		get { return m_userProperty.Choco; }
	}

	public int CurrentDino {
		get { return m_currentDino; }
	}

	public override void Initialize() {
		loadProperty ();

		// Dinosaur 1 is granted on every start, so the starting dinosaur is always owned.
		AddDino (1);
		// The default of 1 is only reached if the key exists but cannot be read as an int. A
		// missing key saves 1 through SetCurrentDino.
		if (PlayerPrefs.HasKey ("CurrentDino"))
			m_currentDino = PlayerPrefs.GetInt ("CurrentDino", 1);
		else 
			SetCurrentDino (1);
	}


	private void initProperty() {
		m_userProperty = new UserProperty ();
		// A first run, or a record that deserializes to null, starts with 2000 Choco, and that
		// record is saved at once.
		m_userProperty.Choco = 2000;
		saveProperty ();
	}

	private void saveProperty() {
		PlayerPrefs.SetString (m_kUserString, Utility.BytesToBase64String (BinaryUtil<UserProperty>.Serialize (m_userProperty)));
	}

	private void loadProperty() {
		if (PlayerPrefs.HasKey (m_kUserString)) {
			m_userProperty = BinaryUtil<UserProperty>.Deserialize (Utility.Base64StringToBytes (PlayerPrefs.GetString (m_kUserString)));
			if (m_userProperty == null) {
				initProperty ();
			}
		} else {
			initProperty ();
		}
	}

	public void ApplyScore(int score) {
		// The best score only rises, while TotalScore accumulates every score.
		if (m_userProperty.BestScore < score) {
			m_userProperty.BestScore = score;
		}

		m_userProperty.TotalScore += score;

		saveProperty ();
		// The run's raw score is submitted, not the best score.
		GameServiceManager.Instance.SubmitScore ("CgkI9ILNo7UEEAIQDg", score);

		#region Achivements
		{
			// For example, score 55 gives 55/210×100 ≈ 26.2, and score 300 gives about 142.9,
			// which is capped to 100.
			float percent = ((float)score / 210.0f) * 100.0f;
			if (percent >= 100.0f)
				percent = 100.0f;

			GameServiceManager.Instance.IncrementAchievement("CgkI9ILNo7UEEAIQBQ", percent);
		}

		{
			float percent = ((float)score / 110.0f) * 100.0f;
			if (percent >= 100.0f)
				percent = 100.0f;

			GameServiceManager.Instance.IncrementAchievement("CgkI9ILNo7UEEAIQBA", percent);
		}

		{
			float percent = ((float)score / 60.0f) * 100.0f;
			if (percent >= 100.0f)
				percent = 100.0f;

			GameServiceManager.Instance.IncrementAchievement("CgkI9ILNo7UEEAIQAw", percent);
		}

		{
			float percent = ((float)score / 20.0f) * 100.0f;
			if (percent >= 100.0f)
				percent = 100.0f;

			GameServiceManager.Instance.IncrementAchievement("CgkI9ILNo7UEEAIQAg", percent);
		}

		{
			float percent = ((float)score / 12.0f) * 100.0f;
			if (percent >= 100.0f)
				percent = 100.0f;

			GameServiceManager.Instance.IncrementAchievement("CgkI9ILNo7UEEAIQAQ", percent);
		}

		#endregion
	}

	public void ChangeChoco(int amount) {
		// A negative amount spends Choco. Nothing here limits the balance, and the result is saved
		// at once.
		m_userProperty.Choco += amount;

		saveProperty ();
	}

	public void ApplyMaxSuper(int super) {
		// MaxSuper only rises, but the achievement progress below uses the value passed in, not
		// the stored maximum.
		if (m_userProperty.MaxSuper < super) {
			m_userProperty.MaxSuper = super;
		}

		saveProperty ();

		#region achivement

		{
			float amount = ((float)super / 50.0f) * 100.0f;
			if (amount >= 100.0f)
				amount = 100.0f;

			GameServiceManager.Instance.IncrementAchievement("CgkI9ILNo7UEEAIQCQ", amount);
		}

		{
			float amount = ((float)super / 30.0f) * 100.0f;
			if (amount >= 100.0f)
				amount = 100.0f;

			GameServiceManager.Instance.IncrementAchievement("CgkI9ILNo7UEEAIQCA", amount);
		}

		{
			float amount = ((float)super / 20.0f) * 100.0f;
			if (amount >= 100.0f)
				amount = 100.0f;

			GameServiceManager.Instance.IncrementAchievement("CgkI9ILNo7UEEAIQBw", amount);
		}

		{
			float amount = ((float)super / 5.0f) * 100.0f;
			if (amount >= 100.0f)
				amount = 100.0f;

			GameServiceManager.Instance.IncrementAchievement("CgkI9ILNo7UEEAIQBg", amount);
		}
		#endregion
	}

	public void IncreaseGamePlayed() {
		m_userProperty.GamePlayed++;

		saveProperty ();

		#region achivement

		{
			// For example, after 5 games this reports 50 here, 2.5 for the 200-game achievement
			// and 1 for the 500-game one.
			float amount = ((float)m_userProperty.GamePlayed / 10.0f) * 100.0f;
			if (amount >= 100.0f)
				amount = 100.0f;

			GameServiceManager.Instance.IncrementAchievement("CgkI9ILNo7UEEAIQCg", amount);
		}

		{
			float amount = ((float)m_userProperty.GamePlayed / 200.0f) * 100.0f;
			if (amount >= 100.0f)
				amount = 100.0f;

			GameServiceManager.Instance.IncrementAchievement("CgkI9ILNo7UEEAIQCw", amount);
		}

		{
			float amount = ((float)m_userProperty.GamePlayed / 500.0f) * 100.0f;
			if (amount >= 100.0f)
				amount = 100.0f;

			GameServiceManager.Instance.IncrementAchievement("CgkI9ILNo7UEEAIQDA", amount);
		}
		#endregion
	}

	public bool CheckUnlockDino(int ft, int amount) {
		// Both the best-score threshold and the Choco amount must be met. Choco is only checked
		// here, not deducted.
		return ((BestScore >= ft) && (CheckEnoughChoco (amount)));
	}

	public bool CheckEnoughChoco(int amount) {
		return m_userProperty.Choco >= amount;
	}

	public void AddDino(int id) {
		PlayerPrefs.SetInt ("Dino"+id.ToString(), 1);
	}

	public bool IsHaveDino(int id) {
		// Ownership is the key's presence; the stored value 1 is never read.
		return PlayerPrefs.HasKey ("Dino" + id.ToString ());
	}

	public void SetCurrentDino(int id) {
		// The id is persisted before the field is updated, so the next Initialize restores it.
		PlayerPrefs.SetInt ("CurrentDino", id);
		m_currentDino = id;
	}
}
