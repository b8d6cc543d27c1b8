using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The game's texts in the current language. Each language file is a JSON object of keys and
/// texts; a key the language lacks comes back as the key itself.
/// </summary>
public static class Localizator
{
	/// <summary>
	/// NONE and Normal leave the text as it is.
	/// </summary>
	public enum FormattingStyle
	{
		NONE,
		Normal,
		UPPERCASE,
		CAPITALIZE,
		FIRST_CAPITAL
	}

	/// <summary>
	/// Inline colour codes for text meshes; the text after a code is drawn in that colour.
	/// </summary>
	public static readonly IDictionary<string, string> Colors = new Dictionary<string, string>
	{
		{ "yellow", "^CFFD200FF" }
	};

	public static event Action OnLanguageChanged;

	private static readonly List<LanguageData> _languages = new List<LanguageData>();
	private static readonly Dictionary<string, Dictionary<string, string>> _texts = new Dictionary<string, Dictionary<string, string>>();
	private static LanguageData _current;
	private static Dictionary<string, string> _currentTexts;
	private static string _wantedID;

	/// <summary>
	/// True once a language with its texts is in use.
	/// </summary>
	public static bool IsReady
	{
		get { return _currentTexts != null; }
	}

	/// <summary>
	/// Adds a language with the text of its file. The first language added is used until another
	/// is chosen; the one asked for by ChangeLanguage is used as soon as it is added.
	/// </summary>
	public static void AddLanguage(LanguageData language, string text)
	{
		_texts[language.ID] = JsonConvert.DeserializeObject<Dictionary<string, string>>(text) ?? new Dictionary<string, string>();
		_languages.RemoveAll(l => l.ID == language.ID);
		_languages.Add(language);

		if (_current == null || language.ID == _wantedID || language.ID == _current.ID)
			Use(language);
	}

	/// <summary>
	/// Switches to the added language with the same id and returns it. For an unknown or null
	/// language the current one stays and is returned (the requested one while none is added).
	/// </summary>
	public static LanguageData ChangeLanguage(LanguageData language)
	{
		if (language != null)
			_wantedID = language.ID;

		LanguageData added = language == null ? null : _languages.Find(l => l.ID == language.ID);
		if (added != null)
			Use(added);

		return _current ?? language;
	}

	public static string GetValueByKey(string key, FormattingStyle style = FormattingStyle.NONE, params object[] args)
	{
		string value;
		if (key == null || _currentTexts == null || !_currentTexts.TryGetValue(key, out value))
			value = key;

		if (value != null && args != null && args.Length > 0)
			value = string.Format(value, args);

		return Format(value, style);
	}

	public static string Format(string text, FormattingStyle style)
	{
		if (string.IsNullOrEmpty(text))
			return text;

		switch (style)
		{
			case FormattingStyle.UPPERCASE:
				return text.ToUpperInvariant();
			case FormattingStyle.CAPITALIZE:
				char[] chars = text.ToCharArray();
				for (int i = 0; i < chars.Length; i++)
				{
					if (i == 0 || char.IsWhiteSpace(chars[i - 1]))
						chars[i] = char.ToUpperInvariant(chars[i]);
				}
				return new string(chars);
			case FormattingStyle.FIRST_CAPITAL:
				return char.ToUpperInvariant(text[0]) + text.Substring(1);
			default:
				return text;
		}
	}

	/// <summary>
	/// Days, hours, minutes and seconds of a duration; a negative one counts as zero.
	/// </summary>
	public static Tuple<int, int, int, int> ParseSecondsToTimeSegments(int seconds)
	{
		seconds = Math.Max(0, seconds);
		return new Tuple<int, int, int, int>(seconds / 86400, seconds / 3600 % 24, seconds / 60 % 60, seconds % 60);
	}

	/// <summary>
	/// "2d 05:30", or "05:30" under a day, with ":15" seconds added when asked.
	/// </summary>
	public static string FormatSecondsToTimeFormat(int seconds, bool showSeconds)
	{
		var time = ParseSecondsToTimeSegments(seconds);
		string text = string.Format("{0:00}:{1:00}", time._2, time._3);
		if (time._1 > 0)
			text = time._1 + "d " + text;
		if (showSeconds)
			text += string.Format(":{0:00}", time._4);
		return text;
	}

	private static void Use(LanguageData language)
	{
		_current = language;
		_currentTexts = _texts[language.ID];

		if (OnLanguageChanged != null)
			OnLanguageChanged();
	}
}
