/*
 * Holds the UI text for one language as a key-to-string map loaded from a plist text resource
 * named UIString_<code>, together with the CultureInfo used to format dates and numbers. The
 * constructor registers thirteen languages with their codes, picks the language saved in
 * PlayerPrefs or else one mapped from the device language, and loads it through LoadDefaultKeys,
 * LoadString, PList and Load. ChangeLanguage reloads for another language, saves the choice and
 * raises LanguageChanged. Callers read text with GetString, which returns a placeholder for an
 * unknown key.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using PelbeLor;

public class StringBagStorage
{
	private static StringBagStorage m_instance;
    /// <summary>
    /// Raised only by ChangeLanguage, with the language actually loaded after any English fallback.
    /// </summary>
    public static Action<SupportLanguage> LanguageChanged;

	/// <summary>
	/// Registry of supported languages, each with a list of resource codes; only the first code is
	/// read, and a language missing here is loaded as English.
	/// </summary>
	private Dictionary<SupportLanguage, List<string>> m_plistFileName;
	private Dictionary<string, string> m_stringBag;
	private readonly string m_kDatabasePath;
	private const SupportLanguage DefaultLanguage = SupportLanguage.kEnglish;
	private CultureInfo m_cultureInfo;
    public SupportLanguage CurrentSupportedLanguage;
    /// <summary>
    /// Set to true only by ChangeLanguage, not by the constructor's initial load.
    /// </summary>
    public bool LoadingDone;
    private const string m_kLanguageString = "StringBagLanguage";

	string[] m_delimiterPair = { "\r\n&pair;\r\n" };
	string[] m_delimiterData = { "\r\n&end;\r\n" };

	public StringBagStorage (string path)
	{
		m_kDatabasePath = path;
		m_plistFileName = new Dictionary<SupportLanguage, List<string>> ();

		addSupportLanguage (SupportLanguage.kEnglish, "en");
		addSupportLanguage (SupportLanguage.kKorean, "kr");
		addSupportLanguage (SupportLanguage.kFrench, "fr");
        addSupportLanguage (SupportLanguage.kSpanish, "es");
        addSupportLanguage (SupportLanguage.kPortuguese, "pt");
        addSupportLanguage (SupportLanguage.kChineseCn, "cn");
        addSupportLanguage (SupportLanguage.kJapanese, "ja");
        addSupportLanguage (SupportLanguage.kRussian, "ru");
		addSupportLanguage (SupportLanguage.kGermany, "de");
        addSupportLanguage (SupportLanguage.kChineseTw, "tw");
		addSupportLanguage (SupportLanguage.kThai, "th");
		addSupportLanguage (SupportLanguage.kIndonesia, "in");
		addSupportLanguage (SupportLanguage.kVietnam, "vn");

		SupportLanguage tempLang = SupportLanguage.kEnglish;

		// A saved language wins over the device language; the stored int is cast back unchecked,
		// and LoadDefaultKeys falls back to English if it is not registered.
		if (PlayerPrefs.HasKey (m_kLanguageString)) {
			tempLang = (SupportLanguage)PlayerPrefs.GetInt (m_kLanguageString);
		} else {
			// Device languages with no case here, such as Italian, default to English; both
			// Chinese and ChineseSimplified map to kChineseCn.
			switch (Application.systemLanguage) {
			case SystemLanguage.English:
				tempLang = SupportLanguage.kEnglish;
                    break;
			case SystemLanguage.Korean:
				tempLang = SupportLanguage.kKorean;
				break;

			case SystemLanguage.Chinese:
					tempLang = SupportLanguage.kChineseCn;
				break;
			case SystemLanguage.ChineseTraditional:
					tempLang = SupportLanguage.kChineseTw;
					break;
			case SystemLanguage.ChineseSimplified:
				tempLang = SupportLanguage.kChineseCn;
					break;

			case SystemLanguage.Japanese:
					tempLang = SupportLanguage.kJapanese;
					break;
			case SystemLanguage.French:
					tempLang = SupportLanguage.kFrench;
					break;
			case SystemLanguage.Spanish:
					tempLang = SupportLanguage.kSpanish;
					break;
			case SystemLanguage.Portuguese:
					tempLang = SupportLanguage.kPortuguese;
					break;
			case SystemLanguage.Russian:
					tempLang = SupportLanguage.kRussian;
					break;
			case SystemLanguage.German:
				tempLang = SupportLanguage.kGermany;
					break;
			case SystemLanguage.Thai:
					tempLang = SupportLanguage.kThai;
					break;
			case SystemLanguage.Indonesian:
				tempLang = SupportLanguage.kIndonesia;
					break;
			case SystemLanguage.Vietnamese:
					tempLang = SupportLanguage.kVietnam;
					break;

			default:
					tempLang = SupportLanguage.kEnglish;
				break;
			}
		}
        

        CurrentSupportedLanguage = tempLang;
		m_cultureInfo = new CultureInfo (ConvertCultureTypeString (tempLang));
		LoadDefaultKeys (tempLang);
        
	}

	/// <summary>
	/// Lazily builds its own storage on first access; this is a separate object from the one
	/// LogicDataManager creates, and each loads its strings itself.
	/// </summary>
	public static StringBagStorage Instance {
		get { 
			if (m_instance == null) {
				m_instance = new StringBagStorage("StringBag/");
			}
			return m_instance;
		}
	}

	public Dictionary<string, string> GetStringBag ()
	{
		return m_stringBag;
	}

    public string GetLanguageCode(SupportLanguage language)
    {
        // Unregistered languages fall back to "en"; e.g. kThai gives "th", which LoadString turns
        // into the resource UIString_th.
        string code = "en";
        switch (language)
        {
            case SupportLanguage.kEnglish:
                code = "en";
                break;
            case SupportLanguage.kKorean:
                code = "kr";
                break;
            case SupportLanguage.kFrench:
                code = "fr";
                break;
            case SupportLanguage.kSpanish:
                code = "es";
                break;
            case SupportLanguage.kPortuguese:
                code = "pt";
                break;
            case SupportLanguage.kChineseCn:
                code = "cn";
                break;
            case SupportLanguage.kJapanese:
                code = "ja";
                break;
            case SupportLanguage.kRussian:
                code = "ru";
                break;
            case SupportLanguage.kGermany:
                code = "de";
                break;
            case SupportLanguage.kChineseTw:
                code = "tw";
                break;
            case SupportLanguage.kThai:
                code = "th";
                break;
            case SupportLanguage.kIndonesia:
                code = "in";
                break;
            case SupportLanguage.kVietnam:
                code = "vn";
                break;
        }
        return code;
    }

    public string CurrentLanguageCode { get { return GetLanguageCode(CurrentSupportedLanguage); } }
    

    public string ConvertCultureTypeString (SupportLanguage language)
	{
		// Languages with no case here, including kGermany, kThai, kIndonesia and kVietnam, format
		// dates and numbers as en-us.
		string cultureType = "en-us";
		
		// CultiureType 은 Region 같은 역할( ex : Us = 미국 으로 달력이 잡혀있기 때문에 12시간 형식이 된다.)

		switch (language) {
		case SupportLanguage.kEnglish:
			cultureType = "en-us";
			break;
		case SupportLanguage.kKorean:
			cultureType = "ko-kr";
			break;
		case SupportLanguage.kJapanese:
			cultureType = "ja-jp";
			break;
		case SupportLanguage.kChineseCn:
			cultureType = "zh-cn";
			break;
		case SupportLanguage.kChineseTw:
			cultureType = "zh-hk";
			break;
		case SupportLanguage.kRussian:
			cultureType = "ru-ru";
			break;

		case SupportLanguage.kFrench:
			cultureType = "fr-ch";
			break;

		case SupportLanguage.kDutch:
			cultureType = "nl-nl";
			break;

		case SupportLanguage.kSpanish:
			cultureType = "es-es";
			break;
		case SupportLanguage.kPortuguese:
			cultureType = "pt-pt";
			break;

		default:
			cultureType = "en-us";
			break;
		}

		return cultureType;
	}

	private void addSupportLanguage (SupportLanguage language, string code)
	{
		// Dictionary.Add throws if a language is registered twice.
		m_plistFileName.Add (language, new List<string> ());
		m_plistFileName [language].Add (code);
	}
	
	public void Load (PList plist)
	{
		foreach (var p in plist) {			
			// Add throws ArgumentException if a key is already present, and the cast throws if a
			// value is not a string, so the bag must be empty or hold disjoint keys and every
			// plist value must be a <string>.
			m_stringBag.Add (p.Key, (string)p.Value);
		}
	}

	public bool ContainsKey (string key)
	{		
		return m_stringBag.ContainsKey (key);
	}

	public string GetString (string key)
	{
		// A null or unknown key returns a visible placeholder naming the key instead of throwing.
		if (null == key || false == m_stringBag.ContainsKey (key)) {
			return string.Format ("String Bag Key Not Found\n{0}", key);
		}

		// Remaining &lt; and &gt; sequences become angle brackets, e.g. "a &lt;b&gt;" becomes "a
		// <b>".
		return m_stringBag [key].Replace ("&lt;", "<").Replace ("&gt;", ">");
	}

	public string GetString (string key, string item)
	{
		// The item fills {0}, e.g. "Best {0}" with "42" gives "Best 42"; a missing key's
		// placeholder has no {0}, so the item is dropped.
		return string.Format (GetString (key), item);
	}

	public void LoadDefaultKeys (SupportLanguage language)
	{
		// Replaces the whole bag before loading, saves the choice to PlayerPrefs and resets the
		// culture, but neither raises LanguageChanged nor sets LoadingDone.
		m_stringBag = new Dictionary<string, string> ();

		if (false == m_plistFileName.ContainsKey (language)) {
			language = SupportLanguage.kEnglish;
		} 

		string code = GetLanguageCode (language);
        PlayerPrefs.SetInt(m_kLanguageString, (int)language);
		LoadString(code);

		m_cultureInfo = new CultureInfo (ConvertCultureTypeString (language));

	}

	public void ChangeLanguage (SupportLanguage language, bool useAssetBundle = true, bool reset = true)
	{
		// With reset false, the new language's strings are added to the current ones, so any
		// shared key makes Load throw.
		if (reset) {
			m_stringBag = new Dictionary<string, string> ();
        }

		if (false == m_plistFileName.ContainsKey (language)) {
			language = SupportLanguage.kEnglish;
		}

        PlayerPrefs.SetInt(m_kLanguageString, (int)language);
        // For every registered language the first code equals GetLanguageCode's result, so both
        // load paths open the same resource.
        LoadString(m_plistFileName[language][0]);

        m_cultureInfo = new CultureInfo(ConvertCultureTypeString(language));
        LoadingDone = true;

		if (null != LanguageChanged) {
			LanguageChanged (language);
		}
	}

	public void LoadString(string code)
    {
        TextAsset asset;
        string assetName = string.Format("UIString_{0}", code);
        // Resources.Load returns null when UIString_<code> is absent, which makes asset.bytes
        // throw.
        asset = Resources.Load<TextAsset>(assetName);
        MemoryStream stream = new MemoryStream(asset.bytes);

        var settings = new XmlReaderSettings();
        // Allowing the DTD lets a plist DOCTYPE line parse, and the null resolver stops the reader
        // from fetching external DTD files.
        settings.ProhibitDtd = false;
        settings.XmlResolver = null;
        Load(new PList(XmlReader.Create(stream, settings)));
    }

	public string GetDateTimeCultureStringFormat (string format, DateTime time)
	{
		// Uses the culture of the last load, e.g. ko-kr after switching to Korean.
		return time.ToString (format, m_cultureInfo);
	}

	public NumberFormatInfo GetCurrentNumberFormatInfo ()
	{
		return m_cultureInfo.NumberFormat;
	}
}
