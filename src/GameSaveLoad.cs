/*
 * Persists a GameData object to one file per user under the app's persistent data folder. The file
 * is named after the phone number stored in PlayerPrefs. The constructor must run once to set the
 * shared static folder path before any static member touches SaveFile. Save serializes with
 * BinaryFormatter and stores the bytes as Base64 text, and Load reverses that. The string and byte
 * readers expose the same file so it can be uploaded or replaced with downloaded text.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

public class GameSaveLoad 
{
    private static string _filePath;

    public static string SaveFile
    {
        get
        {
            // Path.Combine throws if either part is null, so this needs the constructor to have
            // run and a User to be stored. Separators are normalised for the platform.
            return Path.Combine(_filePath, User).Replace('/', Path.DirectorySeparatorChar);
        }
    }

    public static string User
    {
        get
        {
            if (PlayerPrefs.HasKey("PhoneNumer"))
            {
                return PlayerPrefs.GetString("PhoneNumer");
            }
            else
            { return null; }
        }
        set
        {
            PlayerPrefs.SetString("PhoneNumer", value);
        }
    }

    public GameSaveLoad()
    {
        _filePath = Path.Combine(Application.persistentDataPath, "GameSaveData");
        if (!Directory.Exists(_filePath))
        {
            Directory.CreateDirectory(_filePath);
        }
    }

    public static bool FileExists
    {
        get { return File.Exists(SaveFile); }
    }

    public static void Delete()
    {
        if (!FileExists)
            return;

        File.Delete(SaveFile);
    }

    /// <summary>  
    /// 存档  
    /// </summary>  
    public static void Save(GameData game)
    {
        // FileMode.Create truncates any existing file before the binary form is written.
        using (System.IO.FileStream file = new System.IO.FileStream(SaveFile, FileMode.Create))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(file, game);
        }

        try
        {
            System.IO.MemoryStream MS = new System.IO.MemoryStream();
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter BF = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            BF.Serialize(MS, game);

            // CreateText truncates the same file again, so what remains on disk is the Base64 text
            // of the serialized bytes, the form Load expects. Failures here are logged, not
            // rethrown.
            System.IO.StreamWriter str = (new System.IO.FileInfo(SaveFile)).CreateText();
            str.WriteLine(System.Convert.ToBase64String(MS.ToArray()));
            str.Close();
            str.Dispose();
            MS.Close();
        }
        catch (System.Exception ex) { DebugManager.DebugError(ex.Message); }

        game = null;
    }

    /// <summary>
    /// 读档
    /// </summary>
    public static void Load(ref GameData game)
    {
        // The result stays null when the file is missing or when reading, decoding or
        // deserializing throws; the exception message is only logged.
        game = null;
        if (!System.IO.File.Exists(SaveFile))
        {
            return;
        }
        try
        {
            var base64 = System.IO.File.ReadAllText(SaveFile);
            byte[] arrBytes = System.Convert.FromBase64String(base64);
            System.IO.MemoryStream MemStream = new System.IO.MemoryStream();
            MemStream.Write(arrBytes, 0, arrBytes.Length);
            MemStream.Flush();
            MemStream.Position = 0;
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            game = (GameData)bf.Deserialize(MemStream);
            MemStream.Close();
        }
        catch (System.Exception ex) { DebugManager.DebugError(ex.Message); }
    }

    public static void SaveFileByString(string game)
    {
        System.IO.StreamWriter str = (new System.IO.FileInfo(SaveFile)).CreateText();
        // WriteLine appends a newline; Convert.FromBase64String ignores white space, so Load still
        // decodes text stored this way.
        str.WriteLine(game);
        str.Close();
        str.Dispose();
    }

    public static byte[] ReadFileToBytes()
    {
        return File.ReadAllBytes(SaveFile);
    }

    public static string ReadFileToString()
    {
        // Returns an empty string when the file does not exist, and the upload then sends that as
        // the user data.
        string file = "";
        StreamReader str_reader = null;
        FileInfo file_info = new FileInfo(SaveFile);
        if (file_info.Exists)
        {
            str_reader = file_info.OpenText();
        }
        if (str_reader != null)
        {
            file = str_reader.ReadToEnd();
            str_reader.Close();
            str_reader.Dispose();
        }
        return file;
    }
}
