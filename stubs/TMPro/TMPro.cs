// Stand-in for TextMesh Pro (TMPro): TMP_Text/TextMeshProUGUI keep their text and count its
// characters and words on ForceMeshUpdate; TMPro_EventManager.TEXT_CHANGED_EVENT reports changed text.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TMPro
{
    public class FastAction<A>
    {
        private readonly List<Action<A>> _actions = new List<Action<A>>();

        public void Add(Action<A> rhs)
        {
            _actions.Add(rhs);
        }

        public void Remove(Action<A> rhs)
        {
            _actions.Remove(rhs);
        }

        internal void Call(A a)
        {
            foreach (Action<A> action in _actions.ToArray())
            {
                action(a);
            }
        }
    }

    public static class TMPro_EventManager
    {
        public static readonly FastAction<Object> TEXT_CHANGED_EVENT = new FastAction<Object>();
    }

    public struct TMP_WordInfo
    {
        public int lastCharacterIndex;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public int wordCount;
        public TMP_WordInfo[] wordInfo = new TMP_WordInfo[0];
    }

    public class TMP_Text : MonoBehaviour
    {
        public int maxVisibleCharacters = 99999;

        private string _text = "";
        private bool _changed;
        private readonly TMP_TextInfo _textInfo = new TMP_TextInfo();

        public string text
        {
            get { return _text; }
            set
            {
                _text = value ?? "";
                _changed = true;
            }
        }

        public TMP_TextInfo textInfo
        {
            get { return _textInfo; }
        }

        // Changed text is laid out again once a frame, as TextMesh Pro does before drawing.
        private void LateUpdate()
        {
            if (_changed)
            {
                ForceMeshUpdate();
            }
        }

        /// <summary>
        /// Counts the shown characters (rich-text tags left out) and the words in them.
        /// </summary>
        public void ForceMeshUpdate()
        {
            // Anything between angle brackets is stripped, whereas TextMesh Pro shows unknown tags
            // as plain text.
            string shown = Regex.Replace(_text, "<[^>]*>", "");
            List<TMP_WordInfo> words = new List<TMP_WordInfo>();
            for (int i = 0; i < shown.Length; i++)
            {
                // Any run of non-whitespace is one word here, so "Hi," ends at index 2, whereas
                // TextMesh Pro ends that word at the letter.
                if (!char.IsWhiteSpace(shown[i]) && (i + 1 == shown.Length || char.IsWhiteSpace(shown[i + 1])))
                {
                    words.Add(new TMP_WordInfo { lastCharacterIndex = i });
                }
            }
            _textInfo.characterCount = shown.Length;
            _textInfo.wordCount = words.Count;
            _textInfo.wordInfo = words.ToArray();
            if (_changed)
            {
                _changed = false;
                TMPro_EventManager.TEXT_CHANGED_EVENT.Call(this);
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
