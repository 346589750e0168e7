/*
 * Downloads a file over HTTP into savePath/fileName, resuming from whatever part of the file is
 * already on disk. Init stores the target, the UI and the callback, and must be called before
 * DownLoad. DownLoad runs StartDownLoad on a background thread, while Reconect runs it on the
 * calling thread. StartDownLoad asks GetLength for the remote size with a HEAD request, then
 * requests only the bytes past the local file length, appends them and updates progress. Failures
 * go to ui.SetException, and Close stops the loop and releases the thread, streams and requests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HttpDownLoad
{
    /// <summary>
    /// Checked between chunks in the read loop; Close sets it to end the loop early, and each
    /// StartDownLoad run clears it again.
    /// </summary>
    private bool isStop = false;
    private System.Threading.Thread thread;
    private System.Net.HttpWebRequest request;
    private System.Net.HttpWebRequest requet2;
    private System.Net.HttpWebResponse response2;
    private System.IO.Stream stream;
    private System.IO.FileStream fs;
    private string url;
    private string savePath;
    private string fileName;
    private System.Action callBack;
    private UIUpdate ui;
    private bool isTest;

    /// <summary>
    /// 下载进度(0-1)
    /// </summary>
    public float progress
    {
        get;
        private set;
    }

    /// <summary>
    /// 是否已经下载完成
    /// </summary>
    public bool isDone
    {
        get;
        private set;
    }

    /// <summary>
    /// Timeout of the ranged download request, or 0 until StartDownLoad has created that request.
    /// </summary>
    public int TimeOut
    {
        get
        {
            if (request != null)
                return request.Timeout;
            return 0;
        }
    }


   /// <summary>
   /// ui对象，下载地址，文件保存路径和文件名
   /// </summary>
   /// <param name="ui"></param>
   /// <param name="url"></param>
   /// <param name="savePath"></param>
   /// <param name="fileName"></param>
    public void Init(UIUpdate ui, string url, string savePath, string fileName, Action callBack)
    {
        this.ui = ui;
        this.url = url;
        this.savePath = savePath;
        this.fileName = fileName;
        this.callBack = callBack;
    }

    public void DownLoad()
    {
        System.Threading.ThreadStart threadStart = new System.Threading.ThreadStart(StartDownLoad);
        thread = new System.Threading.Thread(threadStart);
        thread.IsBackground = true;
        thread.Start();
    }
    public void Reconect()
    {
        StartDownLoad();
    }
    private void StartDownLoad()
    {
        isStop = false;

        if (!System.IO.Directory.Exists(savePath))
        {
            System.IO.Directory.CreateDirectory(savePath);
        }

        string filePath = savePath + "/" + fileName;
        try
        {
            // OpenOrCreate keeps any bytes already written, so a partial file from an earlier run
            // is continued rather than overwritten.
            fs = new System.IO.FileStream(filePath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
        }
        catch (Exception ex)
        {
            DebugManager.DebugError("FileStream" + ex.Message);
        }

        // The local file length is the resume offset: with 4000 of 10000 bytes on disk, the
        // request below asks only for bytes from 4000 onwards.
        long downloadLength = fs.Length;
        long totalFileLength = GetLength(url);
        // GetLength leaves response2 null when the HEAD request failed and has already reported
        // the error, so the file is closed and nothing is downloaded.
        if (response2 == null)
        {
            fs.Close();
            fs.Dispose();
            return;
        }

        // A local file at least as long as the remote size counts as complete, and no download
        // request is made.
        if (downloadLength < totalFileLength)
        {
            fs.Seek(downloadLength, System.IO.SeekOrigin.Begin);
            try
            {
                request = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;

                // A single-argument range asks the server for everything from this offset to the
                // end of the file.
                request.AddRange((int)downloadLength);

                stream = request.GetResponse().GetResponseStream();


                byte[] buffer = new byte[1024];
                int contentLength = stream.Read(buffer, 0, buffer.Length);

                isTest = false;

                while (contentLength > 0)
                {
                    if (isStop)
                        break;

                    fs.Write(buffer, 0, contentLength);

                    downloadLength += contentLength;

                    // Progress counts the whole file on disk, including bytes from earlier runs:
                    // after 5000 of 10000 bytes it is 0.5.
                    progress = (float)downloadLength / (float)totalFileLength;

                    contentLength = stream.Read(buffer, 0, buffer.Length);

                      if (contentLength < 0)
                        {
                            ui.SetException("下载文件失败0.\n");
                            isStop = true;
                        }

                    TestoutPut(downloadLength);
                }
                stream.Close();
                stream.Dispose();
            }
            catch (Exception ex)
            {
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
                ui.SetException("下载文件失败1.\n" + ex.Message);
                DebugManager.DebugError("StartDownLoad Exception" + ex.Message);
            }
        }
        else
        {
            progress = 1;
        }

        fs.Close();
        fs.Dispose();

        // Only a progress of exactly 1 counts as success; a loop stopped by Close, or an
        // exception, leaves it lower and reports failure instead. When started through DownLoad,
        // the callback runs on the download thread.
        if (progress == 1)
        {
            isDone = true;
            if (callBack != null)
                callBack();
        }
        else
        {
            ui.SetException("下载文件失败2.");
        }
    }

    private void Abort()
    {
        if (thread != null)
        {
            thread.Abort();
            thread.Join();

        }

        if (fs != null)
        {
            fs.Close();
            fs.Dispose();
        }

        if (stream != null)
        {
            stream.Close();
            stream.Dispose();
        }

        if(request !=null)
        {
            request.Abort();
        }

        if (requet2 != null)
        {
            requet2.Abort();
        }

        if (response2 != null)
        {
            response2.Close();
        }
    }

    void TestoutPut(float length)
    {
        if (!isTest)
        {
            isTest = true;
        }
    }

    long GetLength(string url)
    {
        try
        {
            // Cleared first so that a failed HEAD request cannot leave an earlier response behind
            // for StartDownLoad's null check.
            response2 = null;
            requet2 = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
            requet2.Method = "HEAD";
            response2 = requet2.GetResponse() as System.Net.HttpWebResponse;
        }
        catch(System.Net.WebException ex)
        {
            if (requet2 != null)
                requet2.Abort();
            if (response2 != null)
                response2.Close();
            ui.SetException("获取文件大小失败.\n" + ex.Message);
            DebugManager.DebugError("GetLength 捕获到异常" + ex.Message);
        }
         // The size comes from the HEAD response headers, and is 0 when the request failed.
         return response2 != null ? response2.ContentLength : 0;
    }

    /// <summary>
    /// The stop flag ends the read loop between chunks, and Abort then ends the thread and releases
    /// the file, the stream, both requests and the HEAD response.
    /// </summary>
    public void Close()
    {
        isTest = false;
        isStop = true;
        Abort();
    }

}
