/*
 * Loads one language file from Resources as text, splits it into lines and serves those lines by
 * 1-based id, either absolute or counted from a "##" section header. Initialize takes the language
 * number from Options.language.content and re-splits and re-indexes only when the file text
 * differs from the last load. It then marks the class initialized and refreshes every
 * LocalizedText that subscribed before that point. GetText initializes on first use and resolves
 * "#singular|plural#" segments in the chosen line. GetLang and FileName share the same numbering
 * of languages, 0 to 9.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
#pragma warning disable 0618

public static class Localization {
    /// <summary>
    /// Full text of the last loaded file; Initialize compares against it so that reloading an
    /// identical file skips Filter and returns false.
    /// </summary>
    private static string current = string.Empty;
    /// <summary>
    /// Lines of the loaded file after Filter; entry i holds line number i+1, which is why ids are
    /// 1-based.
    /// </summary>
    public static string[] texts;
    /// <summary>
    /// Stays -1 until Initialize first runs, then holds the number passed to FileName.
    /// </summary>
    public static int currentLang = -1;
    /// <summary>
    /// Maps each "##" header name to the line number just after that header.
    /// </summary>
    public static Dictionary<string, int> indexes;

    /// <summary>
    /// Hard-wired to false, so the right-to-left branches in LocalizedText.Set and Append are
    /// skipped and best fit keeps its original setting.
    /// </summary>
    public static bool rtl {   // enable for arabic stufs
        get {
            return false;
        }
    }

    /// <summary>
    /// Matches the ten language numbers, 0 to 9, handled by GetLang and FileName.
    /// </summary>
    public const int langCount = 10;

    /// <summary>
    /// LocalizedText objects that called Refresh before Initialize ran; created lazily by
    /// SubscribeInitialization.
    /// </summary>
    private static List<LocalizedText> waitingInitialization;
    public static bool initialized;

    /// <summary>
    /// Returns true only when the loaded text differs from the previous load; subscribers are
    /// refreshed either way.
    /// </summary>
    public static bool Initialize() {
        // Initially load english || spanish
        bool change = false;

        // A number outside 0 to 9 still loads, because FileName falls back to the English file.
        int _defaultLang = Options.language.content;

        string _newFile = FileName(_defaultLang);

        // If no text asset exists at this path, the as-cast yields null and reading .text on the
        // next line throws.
        TextAsset _textAsset = Resources.Load("Localization/" + _newFile) as TextAsset;

        var _text = _textAsset.text;

        if (_text != current) {
            current = _text;
            // Splits on '\n' only; a trailing '\r' from CRLF files is stripped by the TrimEnd in
            // Filter.
            texts = _text.Split('\n');

            // Must follow the split, since Filter rewrites texts in place and rebuilds indexes
            // from it.
            Filter();
            change = true;
        }

        currentLang = _defaultLang;

        // Set before the subscribers are refreshed, so their Refresh calls GetText instead of
        // subscribing again.
        initialized = true;

        if (waitingInitialization != null) {
            for (int _i = 0; _i < waitingInitialization.Count; _i++) {
                if (waitingInitialization[_i] != null) {
                    waitingInitialization[_i].Refresh();
                }
            }

            // Cleared so that each waiting object is refreshed only once by this path.
            waitingInitialization.Clear();
        }

        return change;
    }

    /// <summary>
    /// Any system language not listed returns 0; Chinese, ChineseSimplified and ChineseTraditional
    /// all map to 7.
    /// </summary>
    public static int GetLang() {
        int _ret = 0; // EN by DEFAULT

        switch (Application.systemLanguage) {
        case SystemLanguage.Spanish:
            _ret = 1;
            break;
        case SystemLanguage.French:
            _ret = 2;
            break;
        case SystemLanguage.German:
            _ret = 3;
            break;
        case SystemLanguage.Italian:
            _ret = 4;
            break;
        case SystemLanguage.Portuguese:
            _ret = 5;
            break;
        case SystemLanguage.Russian:
            _ret = 6;
            break;
        case SystemLanguage.Chinese:
            _ret = 7;
            break;
        case SystemLanguage.ChineseSimplified:
            _ret = 7;
            break;
        case SystemLanguage.ChineseTraditional:
            _ret = 7;
            break;
        case SystemLanguage.Japanese:
            _ret = 8;
            break;
        case SystemLanguage.Korean:
            _ret = 9;
            break;
        }

        return _ret;
    }

    /// <summary>
    /// Numbers outside 0 to 9, for example -1, return "L_EN"; number 5 loads "L_BR".
    /// </summary>
    public static string FileName(int _lang) {
        string _c = "L_EN";

        switch (_lang) {
        case 0:
            _c = "L_EN";
            break;
        case 1:
            _c = "L_ES";
            break;
        case 2:
            _c = "L_FR";
            break;
        case 3:
            _c = "L_DE";
            break;
        case 4:
            _c = "L_IT";
            break;
        case 5:
            _c = "L_BR";
            break;
        case 6:
            _c = "L_RU";
            break;
        case 7:
            _c = "L_ZH";
            break;
        case 8:
            _c = "L_JP";
            break;
        case 9:
            _c = "L_KO";
            break;
        }

        return _c;
    }

    private static void Filter() {
        // Rebuilt from scratch on every load, so headers from the previous language do not remain.
        indexes = new Dictionary<string, int>();

        for (int _i = 0; _i < texts.Length; _i++) {
            // Literal backslash-n pairs become real newlines before trimming; Substring(3) below
            // drops "##" and one more character, so a header of exactly "##" throws.
            texts[_i] = texts[_i].Replace("\\n", "\n").TrimEnd();

            // A header "## name" maps name to the 1-based number of the line after it, so an id of 0
            // under that header reads that line. Duplicate names throw.
            if (texts[_i].StartsWith("##"))
                indexes.Add(texts[_i].Substring(3).TrimEnd(), _i + 2);
        }
    }

    public static string GetText(string _index, int _id, bool _plural = false) {
        if (texts == null)
            Initialize();

        if (string.IsNullOrEmpty(_index))
            return GetText(_id, _plural);

        // An index missing from the file throws KeyNotFoundException from the dictionary indexer.
        int _index1 = indexes[_index];
        return GetText(_index1 + _id, _plural);
    }

    public static string GetText(int _id, bool _plural = false) {
        // Id 0 is checked before lazy initialization and never reads a line.
        if (_id == 0) {
            Debug.LogError("!!!");
            return "ERR";
        }

        if (texts == null)
            Initialize();

        string _text = "NOT FOUND";

        // Valid ids run from 1 to texts.Length; with 100 lines, id 101 returns "NOT FOUND".
        if (texts.Length > _id - 1) {
            _text = texts[_id - 1];
            _text = FilterPlural(_text, _plural);
        }

        return _text;
    }


    /// <summary>
    /// Capitalizes all the letters in a string, used to generate titles without typing in code as the Start Button for example (COMENZAR)
    /// </summary>
    /// <returns>The capitalized.</returns>
    /// <param name="_id">Identifier.</param>
    /// <param name="_size">Size.</param>
    /// <param name="_special">If set to <c>true</c> special.</param>
    /// <param name="_index">Index.</param>
    public static string GetCapitalized(int _id, int _size, bool _special, string _index = "") {
        List<char> _upperCharacters = new List<char>();
        List<char> _nonSizeCharacters = new List<char>();

        // I do it here, so I don't need any functions (less code):

        // Upper Characters, those which will be treated differently
        _upperCharacters.AddRange(new[] { 'A', 'B', 'C', 'D', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'X', 'Y', 'Z', 'Ñ', 'Ç', '¡', '!', 'É' });

        // NonSize Characters, those which will not be dimensioned
        _nonSizeCharacters.AddRange(new[] { '\n', ' ' });

        // Creates a string from a localized one
        var _original = GetText(_index, _id);
        var _final = string.Empty;

        // With _special the size scales with screen height against 747; size 130 on a screen 1494
        // pixels tall becomes 260.
        float _realSize = _special ? _size * (Screen.height / 747f) : _size;

        string _sizePrepare = "<size=" + Mathf.RoundToInt(_realSize) + ">";

        // Goes through all the characters of the string
        for (int _i = 0; _i < _original.Length; _i++) {
            var _addMeNow = string.Empty;

            // A character counts as capital when ToUpper leaves it unchanged, so digits and
            // punctuation are wrapped too, but not newline or space. For example, "Go!" at size
            // 130 becomes "<size=130>G</size>o<size=130>!</size>".
            if (_original[_i].ToString().ToUpper() == _original[_i].ToString() && !_nonSizeCharacters.Contains(_original[_i]))
                _addMeNow = _sizePrepare + _original[_i] + "</size>";
            else
                _addMeNow = _original[_i].ToString();

            _final += _addMeNow;
        }

        // returns
        return _final;
    }

    /// <summary>
    /// Pairs '#' characters left to right into segments and replaces each segment with its singular
    /// or plural half; an unpaired last '#' stays in the text.
    /// </summary>
    private static string FilterPlural(string _s, bool _plural) {
        // Lines without '#' are returned unchanged, without any scanning.
        if (!_s.Contains("#"))
            return _s;

        List<string> _morces = new List<string>();
        List<string> _pick = new List<string>();

        int _start = -1;
        bool _began = false;

        for (int _i = 0; _i < _s.Length; _i++) {
            if (_s[_i] == '#') {
                if (!_began) {
                    _start = _i;
                    _began = true;
                } else {
                    // The segment keeps both '#' delimiters so the Replace below removes them as
                    // well.
                    string _morce = _s.Substring(_start, _i + 1 - _start);
                    _morces.Add(_morce);
                    _pick.Add(PickPlural(_morce, _plural));
                    _began = false;
                }
            }
        }

        for (int _i = 0; _i < _morces.Count; _i++) {
            // Replace changes every occurrence, so a repeated identical segment is fully handled
            // by its first entry.
            _s = _s.Replace(_morces[_i], _pick[_i]);
        }

        return _s;
    }

    /// <summary>
    /// Splits a segment at its last '|'. For "#apple|apples#" (length 14, '|' at 6), plural gives
    /// Substring(7, 6) "apples" and singular gives Substring(1, 5) "apple".
    /// </summary>
    private static string PickPlural(string _morce, bool _plural) {
        int _start = -1;

        // Starts at 1 to skip the opening '#'; the last '|' wins, so "#a|b|c#" gives singular
        // "a|b".
        for (int _i = 1; _i < _morce.Length; _i++) {
            if (_morce[_i] == '|')
                _start = _i;
        }

        // A segment without '|' is returned whole, delimiters included.
        if (_start < 0) {
            return _morce;
        } else {
            if (_plural) {
                return _morce.Substring(_start + 1, _morce.Length - (2 + _start));
            } else {
                // !_plural
                return _morce.Substring(1, _start - 1);
            }
        }
    }

    /// <summary>
    /// Ignores an object that is already waiting, so Initialize refreshes it only once.
    /// </summary>
    public static void SubscribeInitialization(LocalizedText _text) {
        if (waitingInitialization == null)
            waitingInitialization = new List<LocalizedText>(100);

        if (!waitingInitialization.Contains(_text))
            waitingInitialization.Add(_text);
    }
}
