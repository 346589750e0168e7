/*
 * Drives phone login and cloud saves against one HTTP server through BestHTTP. GetCode remembers
 * the entered number and requests an SMS code. CheckCode sends that pending number with the code,
 * and only on success is it stored as the logged-in user. The game then starts at once if a local
 * save exists, or first downloads one. Every request goes through PostRequest, and each callback
 * runs NetCheck and usually ResponseCheck, which hide the waiting panel and report errors in a
 * message box.
 */
using UnityEngine;
using DG.Tweening;
using BestHTTP;
using System;

public class HttpManager : SingletonMonoBehaviour<HttpManager>
{
    public string _prefix = "http://api.game.example/";
    public string _pathGetCode = "user/code";
    public string _pathCheckCode = "user/check";
    public string _pathSave = "user/save";
    public string _pathRead = "user/read";

    public const long SUCCESS_CODE = 200;

    /// <summary>
    /// Holds the number a code was requested for until the server confirms it; Awake seeds it with
    /// the stored user.
    /// </summary>
    protected string tempPhoneNumber;
    public string phoneNumber
    {
        get { return GameSaveLoad.User; }
        set { GameSaveLoad.User = value; }
    }

    public string _code;

    protected override void Awake()
    {
        base.Awake();
        tempPhoneNumber = phoneNumber;
    }

    public void GetCode(string phone)
    {
        tempPhoneNumber = phone;
        PostRequest(_pathGetCode, new HttpPostData() { phone_num = tempPhoneNumber }, CallbackGetCode);
    }
    public void CheckCode(string code)
    {
        PostRequest(_pathCheckCode, new HttpPostDataCode() { phone_num = tempPhoneNumber, code = code }, CallbackCheckCode);
    }
    public void SaveFile(bool wait = false)
    {
        // The local save text is read at call time, and wait defaults to false here, so uploads
        // show no waiting panel unless asked.
        PostRequest(_pathSave, new HttpPostDataFile() { phone_num = phoneNumber, user_data = GameSaveLoad.ReadFileToString() }, CallbackSaveFile, wait);
    }
    public void ReadFile()
    {
        PostRequest(_pathRead, new HttpPostData() { phone_num = phoneNumber }, CallbackReadFile);
    }

    protected void PostRequest(string serverPath, HttpPostData postData, OnRequestFinishedDelegate callback, bool showWaiting = true)
    {
        var req = new HTTPRequest(new Uri(_prefix + serverPath), HTTPMethods.Post, callback);

        // Uploads go as form fields, while every other payload is sent as a JSON body built by
        // JsonUtility from its public fields.
        if (postData is HttpPostDataFile)
        {
            req.AddField("phone_num", postData.phone_num);
            req.AddField("user_data", (postData as HttpPostDataFile).user_data);
        }
        else
        {
            string str = JsonUtility.ToJson(postData);
            req.RawData = System.Text.Encoding.UTF8.GetBytes(str);
        }
        req.Send();

        // The panel is shown after Send; NetCheck on failure and ResponseCheck are where it is
        // hidden again.
        if (showWaiting)
        {
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.NetworkWaiting, UIManager.CanvasType.CanvasMessage);
        }
    }

    protected bool NetCheck(HTTPRequest request)
    {
        // Any state other than Finished, such as an error, abort or timeout, counts as a network
        // failure, and callers stop when this returns false.
        if (request.State != HTTPRequestStates.Finished)
        {
            UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.NetworkWaiting, UIManager.CanvasType.CanvasMessage);
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "Network Error:" + request.State + "\n网络异常", UIMessageBoxBtnStat.ok, null);
            return false;
        }
        return true;
    }

    protected int ResponseCheck(HTTPResponse response, HttpResponseData data)
    {
        UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.NetworkWaiting, UIManager.CanvasType.CanvasMessage);

        if (!response.IsSuccess)
        {
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "Network Error:" + response.StatusCode + " " + response.Message, UIMessageBoxBtnStat.ok, null);
            // Transport failures return the negated HTTP status, so a 404 yields -404 and can
            // never equal SUCCESS_CODE or a server status.
            return -response.StatusCode;
        }

        // A transport success can still carry an application status in the JSON body; that status
        // is returned whether or not it is 200.
        if (data.status != SUCCESS_CODE)
        {
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "Server Error:" + data.status + " " + data.msg, UIMessageBoxBtnStat.ok, null);
        }
        return (int)data.status;
    }

    protected void CallbackGetCode(HTTPRequest originalRequest, HTTPResponse response)
    {
        if (!NetCheck(originalRequest))
            return;

        string txt = response.DataAsText;
        HttpResponseData data = (HttpResponseData)JsonUtility.FromJson(txt, typeof(HttpResponseData));

        int stat = ResponseCheck(response, data);

        if (stat != SUCCESS_CODE)
            return;

        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "验证短信已发送，请注意查收", UIMessageBoxBtnStat.ok, null);
    }

    protected void CallbackCheckCode(HTTPRequest originalRequest, HTTPResponse response)
    {
        if (!NetCheck(originalRequest))
            return;

        string txt = response.DataAsText;
        HttpResponseData data = (HttpResponseData)JsonUtility.FromJson(txt, typeof(HttpResponseData));

        var stat = ResponseCheck(response, data);

        if (stat != HttpManager.SUCCESS_CODE)
        {
            // 400 is the status treated as a wrong code; ResponseCheck has already shown the
            // generic server error box before this one.
            if (stat == 400)
            {
                UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "短信码错误，请检查后重新输入", UIMessageBoxBtnStat.ok, null);
            }
            return;
        }

        // The number is only persisted after verification, which switches SaveFile to this user's
        // file name.
        phoneNumber = tempPhoneNumber;
        DebugManager.Log("验证通过");

        // A local save for this number takes priority; otherwise the cloud copy is fetched and the
        // read callback starts the game.
        if (GameSaveLoad.FileExists)
            GameManager.Instance.StartGame();
        else
            ReadFile();
    }

    protected void CallbackSaveFile(HTTPRequest originalRequest, HTTPResponse response)
    {
        if (!NetCheck(originalRequest))
        {
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "Network Error\n上传云存档失败，请尝试手动上传。", UIMessageBoxBtnStat.ok, null);
            return;
        }

        string txt = response.DataAsText;
        HttpResponseData data = (HttpResponseData)JsonUtility.FromJson(txt, typeof(HttpResponseData));

        var stat = ResponseCheck(response, data);

        if (stat != HttpManager.SUCCESS_CODE)
        {
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "Error:" + stat + "\n上传云存档失败，请尝试手动上传。", UIMessageBoxBtnStat.ok, null);
            return;
        }
    }

    protected void CallbackReadFile(HTTPRequest originalRequest, HTTPResponse response)
    {
        if (!NetCheck(originalRequest))
            return;
        string txt = null;
        try
        {
            txt = response.DataAsText;
        }
        catch (Exception)
        { }
        // Bodies of ten characters or fewer count as no cloud save. Longer text is written
        // unchanged as the local save file. The game starts in either case.
        if (!string.IsNullOrEmpty(txt) && (txt.Length > 10))
        {
            GameSaveLoad.SaveFileByString(txt);
            GameManager.Instance.StartGame();
        }
        else
        {
            GameManager.Instance.StartGame();
        }
    }
}
