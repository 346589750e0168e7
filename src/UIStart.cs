/*
 * A start screen shows a pulsing tap prompt. A tap starts the game at once when a user and save
 * file exist, and otherwise reveals a phone login panel. While that panel is open, Update gates
 * the buttons by input length and counts down a 60-second cooldown after each code request.
 * HttpManager sends and checks codes, and LoginSuccess starts the game. Six taps on the version
 * text enable cheat mode and show a delete-save button that resets the world after confirmation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIStart : UIBaseFullRect
{
    public GameObject _tapPanel;
    public GameObject _loginPanel;
    public Button _btnGetCode;
    public Button _btnStartGame;
    public Button _btnDeleteSave;
    public Text _tapText;
    public Text _verson;
    public InputField _phone;
    public InputField _code;
    public GameObject _getCodeCooldown;
    public Text _getCodeCooldownText;

    /// <summary>
    /// Seconds left in the get-code cooldown; a value of 0 or less means no cooldown is running.
    /// </summary>
    protected float _codeTimer;

    protected int _clickCount = 0;

    private void Awake()
    {
        _btnDeleteSave.onClick.AddListener(OnDeleteSaveClick);
        _verson.text = Application.version;
    }

    private void Update()
    {
        if (_loginPanel.activeSelf)
        {
            // Button states are recomputed every frame from input length alone: 11 characters for
            // the phone, 4 for the code.
            _btnGetCode.interactable = _phone.text.Length == 11;
            _btnStartGame.interactable = _code.text.Length == 4;
            if (_codeTimer > 0)
            {
                _codeTimer -= Time.deltaTime;
                // Below zero the overlay hides and the countdown stops; otherwise it shows whole
                // seconds, e.g. 42.7 displays 42.
                if (_codeTimer < 0)
                {
                    _getCodeCooldown.SetActive(false);
                }
                else
                {
                    _getCodeCooldownText.text = ((int)_codeTimer).ToString();
                }
            }
        }
    }

    public override void Open(params object[] param)
    {
        base.Open(param);
        _tapPanel.SetActive(true);
        _loginPanel.SetActive(false);
        _getCodeCooldown.SetActive(false);
        // Alpha is reset to full before the tween starts, so each open fades from 1.
        _tapText.color = Color.white;
        // Fades to 0.6 alpha over one second and back, looping without end (-1).
        _tapText.DOFade(0.6f, 1.0f).SetLoops(-1, LoopType.Yoyo);
    }

    public void OnTapClick()
    {
        // Login is skipped only when a stored user exists and the save file is present.
        if (!string.IsNullOrEmpty(GameSaveLoad.User) && GameSaveLoad.FileExists)
        {
            LoginSuccess();
        }
        else
        {
            _tapPanel.SetActive(false);
            _loginPanel.SetActive(true);
        }
    }

    public void OnGetCodeClick()
    {
        _codeTimer = 60;
        _getCodeCooldown.SetActive(true);
        SingletonMonoBehaviour<HttpManager>.Instance.GetCode(_phone.text);
    }

    public void OnCheckCodeClick()
    {
        SingletonMonoBehaviour<HttpManager>.Instance.CheckCode(_code.text);
    }

    public void LoginSuccess()
    {
        SingletonMonoBehaviour<GameManager>.Instance.StartGame();
    }

    public void OnVersionClick()
    {
        _clickCount++;
        // Uses >=, so every tap from the sixth on reapplies cheat mode.
        if (_clickCount >= 6)
        {
            SingletonMonoBehaviour<GameManager>.Instance._cheatMode = true;
            Utility.SetActive(_btnDeleteSave.gameObject, true);
        }
    }

    private void OnDeleteSaveClick()
    {
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "确定要删除存档重置世界吗？", UIMessageBoxBtnStat.ok_cancel, new UIMessageBox.UIDialogCallBack(delegate (UIMessageBoxBtnStat stat)
        {
            // Only OK resets the world; the button is hidden first and the start screen is shown
            // again.
            if (stat == UIMessageBoxBtnStat.ok)
            {
                Utility.SetActive(_btnDeleteSave.gameObject, false);
                SingletonMonoBehaviour<GameManager>.Instance.ResetWorld();
                SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Start, UIManager.CanvasType.CanvasNormal);
            }
        }));
    }
}
