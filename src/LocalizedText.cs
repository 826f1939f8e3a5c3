/*
 * Puts a localized string into the UI Text on the same GameObject, chosen by id and an optional
 * section index. Start calls Initialize, which does nothing for a negative id and otherwise
 * refreshes and registers the object once in the shared static list. If Localization is not ready
 * yet, Refresh subscribes and Localization.Initialize calls it again later. Otherwise it builds
 * the string, plain or with size tags, applies uppercase and suffix and passes it to Set, which
 * skips a string it has already set. RefreshAll and RefreshOptions walk that list and refresh live
 * entries.
 */
using System.Collections.Generic;
using System.Text;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour {

    // Items 
    public bool upperCase = false;
    /// <summary>
    /// Uses GetCapitalized, which is called without index, so id is then an absolute line number.
    /// </summary>
    public bool capitalized = false;
    /// <summary>
    /// Passed as _special, scaling capitalizedSize by screen height.
    /// </summary>
    public bool capitalizedSP = false;
    /// <summary>
    /// Keeps best fit on when rtl is true.
    /// </summary>
    public bool adapted = false;
    public bool special = false;
    /// <summary>
    /// Marks texts that RefreshOptions refreshes.
    /// </summary>
    public bool options;
    /// <summary>
    /// Negative means no lookup: Initialize returns at once and Refresh skips building text.
    /// </summary>
    public int id = -1;
    public string index = string.Empty;
    public string suffix = string.Empty;
    /// <summary>
    /// Base value for the &lt;size=N&gt; tags made by GetCapitalized.
    /// </summary>
    public int capitalizedSize = 130;

    /// <summary>
    /// Keeps the object from being added to all more than once.
    /// </summary>
    private bool setup = false;
    /// <summary>
    /// Shared by all instances; destroyed objects compare equal to null and are removed by the
    /// refresh loops.
    /// </summary>
    public static List<LocalizedText> all;

    /// <summary>
    /// Caches the Text component and, on first access only, records its resizeTextForBestFit before
    /// Set overwrites that setting.
    /// </summary>
    public Text text {
        get {
            if (m_text == null) {
                m_text = GetComponent<Text>();
                bestFit = m_text.resizeTextForBestFit;
            }
            return m_text;
        }

    }
    private Text m_text;

    /// <summary>
    /// The r text this is for Right to left languages to proper set the text ( non used tho, way better to not use it
    /// </summary>
    private string rText = string.Empty;

    /// <summary>
    /// Original best-fit setting of the Text, restored by Set whenever rtl is false.
    /// </summary>
    private bool bestFit;

    private List<string> markTags;

    private void Start() {
        Initialize();
    }
    // http://answers.unity3d.com/questions/58075/order-of-instructions-with-awake-and-start.html

    public void Initialize() {
        // A negative id neither refreshes nor registers the object in all.
        if (id < 0)
            return;

        Refresh();

        if (!setup) {
            if (all == null) {
                all = new List<LocalizedText>();
            }

            all.Add(this);

            setup = true;
        }
    }

    public void Refresh() {
        if (!Localization.initialized)
        {
            Localization.SubscribeInitialization(this);
        }
        else if(id >= 0)
        {
            string _textP = string.Empty;

            if (capitalized)
                _textP = Localization.GetCapitalized(id, capitalizedSize, capitalizedSP);
            else
                _textP = Localization.GetText(index, id);

            // Applied after capitalizing and before the suffix, so the suffix keeps its own case.
            if (upperCase)
                _textP = _textP.ToUpper();

            _textP += suffix;

            Set(_textP);
        }
    }

    public void Set(string _text) {

        // rText holds the last string given to Set or built by Append, so an identical string
        // costs nothing.
        if (_text == rText)
            return;

        text.resizeTextForBestFit = bestFit && (!Localization.rtl || adapted);
        rText = _text;

        if (Localization.rtl) {
            bool _madeTags = false;

            if (text.supportRichText && _text.Contains("</")) {
                _madeTags = true;
                _text = Tags(_text);
            }

            if (_madeTags) {
                _text = RestoreTags(_text);
            }
        }

        // Assigns only on change to avoid needless updates to the Text.
        if (text.text != _text)
            text.text = _text;
    }

    /// <summary>
    /// Adds text at the end (at the front when rtl); because rText takes the combined text, a later
    /// Refresh resets to the plain localized string.
    /// </summary>
    public void Append(string _text, string _separator) {
        if (Localization.rtl) {
            text.text = _text + _separator + text.text;
        } else {
            text.text = text.text + _separator + _text;
        }

        rText = text.text;
    }

    /// <summary>
    /// Scans right to left, replaces each rich-text tag with '|' and stores tags rightmost first;
    /// for "&lt;b&gt;Hi&lt;/b&gt;" the result is "|Hi|" with tags "&lt;/b&gt;", "&lt;b&gt;".
    /// Working backwards keeps lower indices valid after each edit.
    /// </summary>
    private string Tags(string _original) {
        if (markTags == null) {
            markTags = new List<string>(10);
        } else {
            markTags.Clear();
        }

        bool _readTag = false;
        int _end = -1;

        StringBuilder _writer = new StringBuilder(_original);

        for (int _i = _original.Length - 1; _i >= 0; _i--) {
            if (!_readTag && _original[_i] == '>') {
                _end = _i;
                _readTag = true;
            } else if (_readTag && _original[_i] == '<') {
                markTags.Add(_original.Substring(_i, _end - _i + 1));

                _writer.Remove(_i, _end - _i + 1);
                _writer.Insert(_i, '|');

                _readTag = false;
            }
        }

        return _writer.ToString();
    }

    /// <summary>
    /// Also scans right to left, so the k-th '|' from the end receives markTags[k], the tag Tags
    /// removed there.
    /// </summary>
    private string RestoreTags(string _original) {
        int _current = 0;

        StringBuilder _writer = new StringBuilder(_original);

        for (int _i = _original.Length - 1; _i >= 0; _i--) {
            if (_original[_i] == '|') {
                _writer.Remove(_i, 1);
                _writer.Insert(_i, markTags[_current]);
                _current++;
            }
        }

        return _writer.ToString();
    }

    public static void RefreshAll() {
        if (all == null)
            return;

        // Iterates backwards so RemoveAt does not skip the entry after a removed one.
        for (int _i = all.Count - 1; _i >= 0; _i--) {
            if (all[_i] != null)
                all[_i].Refresh();
            else
                all.RemoveAt(_i);
        }
    }

    public static void RefreshOptions() {
        if (all == null)
            return;

        for (int _i = all.Count - 1; _i >= 0; _i--) {
            // Refreshes only live entries with options set, but removes destroyed entries whatever
            // their flag.
            if (all[_i] != null && all[_i].options)
                all[_i].Refresh();
            else if (all[_i] == null)
                all.RemoveAt(_i);
        }
    }
}
