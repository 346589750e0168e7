using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The tutorial's speech box: Show puts up a step's text and calls back when the box is tapped.
/// </summary>
public class UITutorialDialog : MonoBehaviour
{
    public GameObject _box;
    public GameObject _normalBg;
    public Text _text;
    public Button _button;

    protected UnityAction _onFinished;

    private void Awake()
    {
        _button.onClick.AddListener(OnClick);
    }

    public void Show(bool useNormalBg, string text, UnityAction onFinished)
    {
        Clear();
        _onFinished = onFinished;
        _text.text = text;
        Utility.SetActive(_normalBg, useNormalBg);
        Utility.SetActive(_box, true);
    }

    public void Clear()
    {
        _onFinished = null;
        _text.text = "";
        Utility.SetActive(_normalBg, false);
        Utility.SetActive(_box, false);
    }

    /// <summary>
    /// A tap on the box puts it away; the callback may show the next text at once.
    /// </summary>
    public void OnClick()
    {
        UnityAction callback = _onFinished;
        Clear();
        if (null != callback)
            callback();
    }
}
