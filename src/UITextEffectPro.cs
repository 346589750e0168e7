/*
 * Reveals a TextMeshProUGUI text progressively by limiting maxVisibleCharacters. StartEffect
 * writes _textStr and restarts the word-by-word reveal; when a reveal finishes, it waits half a
 * second and invokes OnEffectEnd if one is set. A TextMeshPro text-changed event, subscribed only
 * while enabled, raises a flag that the character reveal reads to refresh its total.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class UITextEffectPro : MonoBehaviour
{
    [HideInInspector]
    public string _textStr;

    public System.Action OnEffectEnd;

    private TextMeshProUGUI m_TextComponent;
    private bool hasTextChanged;

    void Awake()
    {
        m_TextComponent = gameObject.GetComponent<TextMeshProUGUI>();
    }

    public void StartEffect()
    {
        m_TextComponent.text = _textStr;
        // Stopping by the same string name ends a reveal started earlier by name, so repeated
        // calls never leave two reveals writing maxVisibleCharacters.
        StopCoroutine("RevealWords");
        StartCoroutine("RevealWords", m_TextComponent);
    }

    void OnEnable()
    {
        TMPro_EventManager.TEXT_CHANGED_EVENT.Add(ON_TEXT_CHANGED);
    }

    void OnDisable()
    {
        TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(ON_TEXT_CHANGED);
    }

    void ON_TEXT_CHANGED(Object obj)
    {
        hasTextChanged = true;
    }

    /// <summary>
    /// Shows one more character after each zero-second wait and stops once the count passes the
    /// total, so the last state shown is the full text.
    /// </summary>
    IEnumerator RevealCharacters(TextMeshProUGUI textComponent)
    {
        textComponent.ForceMeshUpdate();

        TMP_TextInfo textInfo = textComponent.textInfo;

        int totalVisibleCharacters = textInfo.characterCount; // Get # of Visible Character in text object
        int visibleCount = 0;

        while (true)
        {
            if (hasTextChanged)
            {
                totalVisibleCharacters = textInfo.characterCount; // Update visible character count.
                hasTextChanged = false;
            }

            if (visibleCount > totalVisibleCharacters)
            {
                yield return new WaitForSeconds(0.5f);
                if(OnEffectEnd != null)
                {
                    OnEffectEnd();
                }
                yield break;
            }

            textComponent.maxVisibleCharacters = visibleCount; // How many characters should TextMeshPro display?

            visibleCount += 1;

            yield return new WaitForSeconds(0f);
        }

    }

    IEnumerator RevealWords(TextMeshProUGUI textComponent)
    {
        textComponent.ForceMeshUpdate();

        int totalWordCount = textComponent.textInfo.wordCount;

        int totalVisibleCharacters = textComponent.textInfo.characterCount;
        int counter = 0;
        int currentWord = 0;
        int visibleCount = 0;

        while (true)
        {
            // Steps run from 0 to totalWordCount. Worked: "Hi there you" has 3 words and 12
            // characters, so the steps show 0, then 2 ("Hi"), then 8 ("Hi there"), then all 12,
            // ending there, with 0.1 seconds between steps.
            currentWord = counter % (totalWordCount + 1);

            // With no words, currentWord and totalWordCount are both 0, so the last branch runs
            // and every character is shown at the first step.
            if (currentWord == 0 && totalWordCount > 0) // Display no words.
            {
                visibleCount = 0;
            }
            else if (currentWord < totalWordCount) // Display all other words with the exception of the last one.
            {
                visibleCount = textComponent.textInfo.wordInfo[currentWord - 1].lastCharacterIndex + 1;
            }
            else if (currentWord == totalWordCount) // Display last word and any remaining characters.
            {
                visibleCount = totalVisibleCharacters;
            }

            textComponent.maxVisibleCharacters = visibleCount; // How many characters should TextMeshPro display?

            // Once the last character has been revealed, wait 0.5 seconds and report the end.
            if (visibleCount >= totalVisibleCharacters)
            {
                yield return new WaitForSeconds(0.5f);
                if (OnEffectEnd != null)
                {
                    OnEffectEnd();
                }
                yield break;
            }

            counter += 1;

            yield return new WaitForSeconds(0.1f);
        }

    }
}
