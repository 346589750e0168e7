/*
 * Modal message box opened through UIManager with text, a button layout and an optional callback,
 * which it calls after hiding itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class UIMessageBox : UIBaseFullRect {
    public delegate void UIDialogCallBack(UIMessageBoxBtnStat stat);

    public Text _content;
    public GameObject _okButtons;
    public GameObject _okCancelButtons;

    protected UIDialogCallBack _callback;

    public override void Open(params object[] param)
    {
        base.Open(param);

        // param[0] is the text, param[1] the button layout as an enum value or its name (parsed
        // from ToString), and param[2] the callback, which may be null.
        string strContent = param[0] as string;
        UIMessageBoxBtnStat stat = (UIMessageBoxBtnStat)System.Enum.Parse(typeof(UIMessageBoxBtnStat), param[1].ToString());
        _callback = param[2] as UIDialogCallBack;

        if (_content != null)
        {
            _content.text = strContent;
        }
        // ok shows the single-button group and ok_cancel the pair; any other value shows neither.
        Utility.SetActive(_okButtons, stat == UIMessageBoxBtnStat.ok);
        Utility.SetActive(_okCancelButtons, stat == UIMessageBoxBtnStat.ok_cancel);
    }
    public void OnClickConfirm()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click, false);
        // The box is hidden before the callback runs, so the callback sees it already closed.
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage);
        if (_callback != null)
        {
            _callback(UIMessageBoxBtnStat.ok);
        }
    }
    public void OnClickCancel()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click, false);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage);
        if (_callback != null)
        {
            // Cancel reports ok_cancel; the callers shown act only on ok.
            _callback(UIMessageBoxBtnStat.ok_cancel);
        }
    }
}
