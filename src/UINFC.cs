/*
 * Reads an NFC tag to summon the cat boat. Open enables the native NFC reader, registers
 * OnNDEFReadFinished and warns if NFC is off. A read whose text record parses as an integer
 * reaches CallCatBoat, which stores it as the boat's nfcID, rolls an amount and hands off to the
 * world UI. OnDisable and a successful CallCatBoat both unregister the listener and disable NFC,
 * and reads in the first half second after Open are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using DigitsNFCToolkit;
using LitJson;

public class UINFC : UIBaseFullRect {
    public GameObject _android;
    public GameObject _apple;

    public GameObject _result;

    /// <summary>
    /// Counts down from the 0.5 seconds set in Open; reads are dropped while it is above 0.
    /// </summary>
    protected float _timer = 0f;

    protected override void Start()
    {
        base.Start();
        // The Android panel starts shown and the Apple one hidden.
        _android.SetActive(true);
        _apple.SetActive(false);
    }
    private void LateUpdate()
    {
        if (_timer > 0)
        {
            _timer -= Time.deltaTime;
        }
    }
    /// <summary>
    /// Runs whenever the panel is deactivated, so closing by any route restores the money bar and
    /// stops NFC.
    /// </summary>
    private void OnDisable()
    {
        Debug.Log("OnDisable");
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Money, UIManager.CanvasType.CanvasTop);
        NativeNFCManager.RemoveNDEFReadFinishedListener(OnNDEFReadFinished);
        NativeNFCManager.Disable();
    }
    protected void CheckNFC()
    {
        // With NFC off, OK checks again and shows the box again if NFC is still off; cancel ends
        // the loop.
        if (!NativeNFCManager.NFC.IsNFCEnabled())
        {
            SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "请确保手机支持NFC，并且NFC功能已开启", UIMessageBoxBtnStat.ok_cancel,
                new UIMessageBox.UIDialogCallBack((UIMessageBoxBtnStat stat) =>
                                {
                                    if (stat == UIMessageBoxBtnStat.ok)
                                    {
                                                    CheckNFC();
                                    }

                                }));
        }
    }
    protected void CallCatBoat(string boat)
    {
        Debug.Log("CallCatBoat " + boat);
        int nfcID = 0;
        // Only text that parses as an int is accepted, e.g. "12" gives ID 12, while "abc" shows
        // the invalid-info box.
        if (int.TryParse(boat, out nfcID))
        {

            SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Voice_Offline);
            // Listening stops before the panel closes, so no further tag reads arrive.
            NativeNFCManager.RemoveNDEFReadFinishedListener(OnNDEFReadFinished);
            NativeNFCManager.Disable();
            SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.NFC, UIManager.CanvasType.CanvasTop);

            // Boat data is set before UIWorld.CallCatBoat runs so that call sees the new ID and
            // amount; the amount is random within the two-entry CATBOAT_COUNT range.
            SingletonMonoBehaviour<GameManager>.Instance.game._catBoat._nfcID = nfcID;
            SingletonMonoBehaviour<GameManager>.Instance.game._catBoat._nfcAmount = Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, SingletonMonoBehaviour<LuaManager>.Instance.GetCfgCatBoatExpensive().CATBOAT_COUNT[0], SingletonMonoBehaviour<LuaManager>.Instance.GetCfgCatBoatExpensive().CATBOAT_COUNT[1]);
            (
                SingletonMonoBehaviour<UIManager>.Instance.GetUI(UIManager.UIType.World, UIManager.CanvasType.CanvasTop) as UIWorld).CallCatBoat();
        }
        else
        {
            SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "无效的NFC信息", UIMessageBoxBtnStat.ok, null);
        }
    }
    public override void Open(params object[] param)
    {
        Debug.Log("Open");
        _timer = 0.5f;
        base.Open(param);

        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Money, UIManager.CanvasType.CanvasTop);
        _result.gameObject.SetActive(false);

        NativeNFCManager.Enable();
        NativeNFCManager.AddNDEFReadFinishedListener(OnNDEFReadFinished);

        CheckNFC();

    }
    public void OnCloseClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click, false);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.NFC, UIManager.CanvasType.CanvasTop);
    }

    public void OnNFCTagDetected(NFCTag tag)
    {
        Debug.Log("OnNFCTagDetected");
        // Only logs the tag: its technologies joined with commas, and the write size, or Unknown
        // when it is not above 0.
        string technologies = string.Empty;
        NFCTechnology[] techs = tag.Technologies;
        int count = techs.Length;
        for (int ii = 0; ii < count; ii++)
        {
            if (ii > 0)
            {
                technologies += ", ";
            }
            technologies += techs[ii].ToString();
        }

        string maxWriteSize = string.Empty;
        if (tag.MaxWriteSize > 0)
        {
            maxWriteSize = tag.MaxWriteSize + " bytes";
        }
        else
        {
            maxWriteSize = "Unknown";
        }

        Debug.Log(string.Format("ID: {0}\nTechnologies: {1}\nManufacturer: {2}\nWritable: {3}\nMaxWriteSize: {4}", tag.ID, technologies, tag.Manufacturer, tag.Writable, maxWriteSize));
    }

    public void OnNDEFReadFinished(NDEFReadResult result)
    {
        // Drops reads in the half second after Open.
        if (_timer > 0)
        {
            return;
        }
        Debug.Log("OnNDEFReadFinished");
        string debugMessage = string.Empty;
        if (result.Success)
        {
            string type = "";
            string value = "";
            List<NDEFRecord> records = result.Message.Records;
            int count = records.Count;
            // type keeps the last record's type and value the text of the last TEXT record; other
            // record types add nothing.
            for (int ii = 0; ii < count; ii++)
            {
                NDEFRecord record = records[ii];
                switch (type = record.Type.ToString())
                {
                    case NDEFRecord.Types.ABSOLUTE_URI:
                        break;
                    case NDEFRecord.Types.EXTERNAL:
                        break;
                    case NDEFRecord.Types.MIME_MEDIA:
                        break;
                    case NDEFRecord.Types.TEXT:
                        value = ((TextRecord)record).text;
                        break;
                    case NDEFRecord.Types.URI:
                        break;


                }
            }
            debugMessage = string.Format("NDEF Message was read successfully from tag {0} type {1:S} content {2:S}", result.TagID, type, value);
            // With no text found, the invalid-info box is shown instead of calling the boat.
            if (!string.IsNullOrEmpty(value))
            {
                CallCatBoat(value);
            }
            else
            {
                SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "无效的NFC信息", UIMessageBoxBtnStat.ok, null);
            }
        }
        else
        {
            // A failed read shows a read-failure box, and the error is logged below.
            debugMessage = string.Format("Failed to read NDEF Message from tag {0}\nError: {1}", result.TagID, result.Error);
            SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "读取NFC信息失败", UIMessageBoxBtnStat.ok, null);
        }
        Debug.Log(debugMessage);

    }
}
