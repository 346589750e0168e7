// Plain stand-in for the game's HTTP server: answers HttpManager's four POST calls on 127.0.0.1.
// user/code  JSON {"phone_num"}          -> makes a code, prints it (the text message), {"status":200,"msg":""}
// user/check JSON {"phone_num","code"}   -> {"status":200,"msg":""} or {"status":400,"msg":"wrong code"}
// user/save  form phone_num, user_data   -> keeps the save, {"status":200,"msg":""}
// user/read  JSON {"phone_num"}          -> the kept save as plain text (empty body when there is none)
// Usage: GameServer [PORT]; port 0 or absent picks a free port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Web;

public static class Program
{
    static readonly Dictionary<string, string> Codes = new Dictionary<string, string>();
    static readonly Dictionary<string, string> Saves = new Dictionary<string, string>();

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 0;
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }

        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("listening on http://127.0.0.1:" + port + "/");

        while (true)
        {
            var context = listener.GetContext();
            int httpStatus = 200;
            string reply;
            try
            {
                reply = Handle(context.Request.Url.AbsolutePath.Trim('/'), ReadFields(context.Request));
                if (reply == null)
                {
                    httpStatus = 404;
                    reply = "";
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
                httpStatus = 500;
                reply = "";
            }
            var bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = httpStatus;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    static string Handle(string path, Dictionary<string, string> fields)
    {
        fields.TryGetValue("phone_num", out var phone);
        Console.WriteLine("POST " + path + " phone_num=" + phone);
        if (string.IsNullOrEmpty(phone) && path.StartsWith("user/"))
            return Reply(400, "phone_num missing");

        switch (path)
        {
            case "user/code":
                var code = Random.Shared.Next(0, 10000).ToString("D4");
                Codes[phone] = code;
                Console.WriteLine("SMS to " + phone + ": your code is " + code);
                return Reply(200, "");
            case "user/check":
                fields.TryGetValue("code", out var given);
                if (!Codes.TryGetValue(phone, out var expected) || given != expected)
                    return Reply(400, "wrong code");
                Codes.Remove(phone);
                return Reply(200, "");
            case "user/save":
                fields.TryGetValue("user_data", out var data);
                Saves[phone] = data ?? "";
                return Reply(200, "");
            case "user/read":
                return Saves.TryGetValue(phone, out var save) ? save : "";
        }
        return null;
    }

    static string Reply(int status, string msg)
    {
        return JsonSerializer.Serialize(new Dictionary<string, object> { ["status"] = status, ["msg"] = msg });
    }

    // JSON body (RawData) or url-encoded form (AddField), as the request says.
    static Dictionary<string, string> ReadFields(HttpListenerRequest request)
    {
        string body;
        using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            body = reader.ReadToEnd();
        var fields = new Dictionary<string, string>();
        if (body.TrimStart().StartsWith("{"))
        {
            foreach (var p in JsonDocument.Parse(body).RootElement.EnumerateObject())
                fields[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.ToString();
        }
        else
        {
            var form = HttpUtility.ParseQueryString(body);
            foreach (string key in form.AllKeys)
                if (key != null)
                    fields[key] = form[key];
        }
        return fields;
    }
}
