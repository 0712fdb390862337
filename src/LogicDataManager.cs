/*
 * Singleton whose Initialize builds a StringBagStorage over "StringBag/" and exposes it; this
 * object is separate from StringBagStorage.Instance, and both path values here are empty.
 */
using UnityEngine;
using PelbeLor.Library.Unity;

public class LogicDataManager : TMonoSingleton<LogicDataManager>
{
	private const string m_kDatabasePath = "";
	private StringBagStorage m_stringBagStorage;

	public string DatabasePath {
		get { return string.Empty; }
	}

	public StringBagStorage StringBagStorage {
		get { return m_stringBagStorage; }
	}

	public override void Initialize ()
	{
		loadSystem (string.Empty);
	}

	private void loadSystem (string path)
	{
		m_stringBagStorage = new StringBagStorage ("StringBag/");
	}
}
