/// <summary>
/// Languages numbered from 0 in declaration order, kEnglish 0 to kDutch 13.
/// </summary>
public enum SupportLanguage {
	kEnglish,
	kKorean,
	kFrench,
	kSpanish,
	kPortuguese,
	kChineseCn,
	kJapanese,
	kRussian,
	kGermany,
	kChineseTw,
	kThai,
	kIndonesia,
	kVietnam,
	kDutch
}
