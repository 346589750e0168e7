/*
 * A settings panel toggles master volume and a push-notification flag, opens the NFC, tutorial and
 * start screens, resets the world, and calls into the Android activity through Java interop. Open
 * syncs each pair of on/off objects with the current state. Each toggle handler writes its setting
 * and flips the pair, so one object of each pair is showing. Awake fetches the current Unity
 * player activity, which later Android calls go through.
 */
using UnityEngine;

public class UISetting : UIBaseFullRect
{
    /// <summary>
    /// Group key passed as the only argument to the Java joinQQGroup method.
    /// </summary>
    private static readonly string AndroidKey = "YOUR_ANDROID_GROUP_KEY";
    private static readonly string iOSUid = "YOUR_IOS_UID";
    private static readonly string iOSKey = "YOUR_IOS_KEY";

    /// <summary>
    /// The UnityPlayer Java class; Awake fills it, and _jo holds its currentActivity object.
    /// </summary>
    AndroidJavaClass _jc;

    AndroidJavaObject _jo;

    public GameObject _soundOff;
    public GameObject _soundOn;
    public GameObject _pushOff;
    public GameObject _pushOn;
    public GameObject _resetPanel;

    /// <summary>
    /// Counts cheat-button clicks; the sixth click reveals the apartment's cheat panel.
    /// </summary>
    protected int _cheatCounter = 0;

    private void Awake()
    {
        _jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        _jo = _jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    public override void Open(params object[] param)
    {
        base.Open(param);
        // A volume of 0 shows the sound-on control for restoring sound, and any positive volume
        // shows the sound-off control.
        Utility.SetActive(_soundOn, SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayMasterVolume == 0);
        Utility.SetActive(_soundOff, SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayMasterVolume > 0);
        // Push controls follow the same pattern: the on control shows while push is disabled.
        Utility.SetActive(_pushOn, !StaticData.PushEnable);
        Utility.SetActive(_pushOff, StaticData.PushEnable);
    }

    public void OnSoundOffClick()
    {
        // Volume is set to full 1 or muted 0, with no level in between.
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayMasterVolume = 0;
        _soundOff.SetActive(false);
        _soundOn.SetActive(true);
    }

    public void OnSoundOnClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayMasterVolume = 1;
        _soundOff.SetActive(true);
        _soundOn.SetActive(false);
    }

    public void OnPushOnClick()
    {
        StaticData.PushEnable = true;
        Utility.SetActive(_pushOn, false);
        Utility.SetActive(_pushOff, true);
    }

    public void OnPushOffClick()
    {
        StaticData.PushEnable = false;
        Utility.SetActive(_pushOn, true);
        Utility.SetActive(_pushOff, false);
    }

    public void OnNFCClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click, false, 0, 1);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.NFC, UIManager.CanvasType.CanvasTop);
    }

    public void OnCloseClick()
    {
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Setting);
    }

    public void OnCheatClick()
    {
        // Both the static cheat flag and the runtime flag must be set; UIStart sets the runtime
        // flag after six taps on the version text.
        if (!StaticData.CHEAT_MODE)
        {
            return;
        }
        if (!SingletonMonoBehaviour<GameManager>.Instance._cheatMode)
        {
            return;
        }
        _cheatCounter++;
        // Only the exact sixth click shows the panel; later clicks keep counting until
        // OnHideCheatClick resets the counter to 0.
        if (_cheatCounter == 6)
        {
            (SingletonMonoBehaviour<UIManager>.Instance.GetUI(UIManager.UIType.Apartment, UIManager.CanvasType.CanvasNormal) as UIApartment)._cheat.SetActive(true);
        }
    }

    public void OnHideCheatClick()
    {
        _cheatCounter = 0;
        (SingletonMonoBehaviour<UIManager>.Instance.GetUI(UIManager.UIType.Apartment, UIManager.CanvasType.CanvasNormal) as UIApartment)._cheat.SetActive(false);
    }

    public void OnHelpClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click, false, 0, 1);
        // Opens the tutorial at the player's current tutorial step.
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Tutorial, UIManager.CanvasType.CanvasTop, false, 0, SingletonMonoBehaviour<GameManager>.Instance.game._tutorialStep);
    }

    public void OnResetClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click, false, 0, 1);
        // Only shows the confirmation panel; OnResetConfirm performs the reset.
        _resetPanel.SetActive(true);
    }

    public void OnResetConfirm()
    {
        // Resets the world, then returns to the start screen.
        SingletonMonoBehaviour<GameManager>.Instance.ResetWorld();
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Start, UIManager.CanvasType.CanvasNormal);
    }

    public void JoinQQGroup()
    {
        CallAndroidMethod<bool>("joinQQGroup", AndroidKey);
    }

    private ReturnType CallAndroidMethod<ReturnType>(string method, params object[] args)
    {
        // Calls the named Java method on the current activity and converts its return value to
        // ReturnType.
        return _jo.Call<ReturnType>(method, args);
    }
}
