/*
 * Serializable data shapes for HTTP calls: requests carry a phone number, with subclasses adding a
 * code or a user data string, and responses carry a status and a message, the file response
 * nesting a user data string.
 */
using System;

[Serializable]
public class HttpResponseData
{
    public int status;                     // 服务器返回码
    public string msg;                     // 展示给前端的信息
}

[Serializable]
public class HttpPostData
{
    public string phone_num;
}

[Serializable]
public class HttpPostDataCode : HttpPostData
{
    public string code;
}

[Serializable]
public class HttpResponseDataFile : HttpResponseData
{
    public HttpResponseData_UserFile data;
}

[Serializable]
public class HttpResponseData_UserFile
{
    public string user_data;
}

[Serializable]
public class HttpPostDataFile : HttpPostData
{
    public string user_data;
}
