/*
 * Extension helpers for Unity vectors, RectTransform pivots, file names and directory creation.
 * The formatters write vectors as Lua or JSON table text in invariant culture, and the vector
 * helpers work component by component. RecursivelyCreateDirectory walks up a path to the first
 * existing folder, then creates the missing folders from the outermost down.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;


/// <summary>
/// 转换相关
/// </summary>
public static class Extension 
{
    /// 将自己转换成lua格式的字符串
    public static string ToStringLua(this Vector3 _v3)
    {
        StringBuilder _sb = new StringBuilder();
        _sb.Append("{");
        // Invariant culture keeps '.' as the decimal mark in any locale; (1, 2.5, 3) gives {x=1,
        // y=2.5, z=3,}, with a comma after the last field too.
        _sb.AppendFormat(CultureInfo.InvariantCulture, "x={0}, y={1}, z={2},", _v3.x, _v3.y, _v3.z);
        _sb.Append("}");
        return _sb.ToString();
    }

    public static string ToStringLua(this Vector2 _v2)
    {
        StringBuilder _sb = new StringBuilder();
        _sb.Append("{");
        _sb.AppendFormat(CultureInfo.InvariantCulture, "x={0}, y={1},", _v2.x, _v2.y);
        _sb.Append("}");
        return _sb.ToString();
    }
    public static string ToStringJson(this Vector3 _v3)
    {
        StringBuilder _sb = new StringBuilder();
        _sb.Append("{");
        // Like the Lua form but with quoted keys and no trailing comma: (1, 2.5, 3) gives {"x":1,
        // "y":2.5, "z":3}.
        _sb.AppendFormat(CultureInfo.InvariantCulture, "\"x\":{0}, \"y\":{1}, \"z\":{2}", _v3.x, _v3.y, _v3.z);
        _sb.Append("}");
        return _sb.ToString();
    }

    public static string ToStringJson(this Vector2 _v2)
    {
        StringBuilder _sb = new StringBuilder();
        _sb.Append("{");
        _sb.AppendFormat(CultureInfo.InvariantCulture, "\"x\":{0}, \"y\":{1}", _v2.x, _v2.y);
        _sb.Append("}");
        return _sb.ToString();
    }

    public static void changePivot(this RectTransform _rtf, Vector2 _newPivot)
    {
        if (_rtf.pivot == _newPivot)
        {
            return;
        }
        // localPosition moves by the pivot difference times the rect size; e.g. moving the pivot
        // from (0.5,0.5) to (0,0) on a 100×50 rect shifts localPosition by (-50,-25).
        float _offsetPivotX = (_rtf.pivot.x - _newPivot.x);
        float _offsetPivotY = (_rtf.pivot.y - _newPivot.y);
        Vector3 _localPos = _rtf.localPosition;
        _localPos.x = _localPos.x - _offsetPivotX * _rtf.rect.width;
        _localPos.y = _localPos.y - _offsetPivotY * _rtf.rect.height;
        _rtf.localPosition = _localPos;
        _rtf.pivot = _newPivot;
    }

    public static void changeAnchor(this RectTransform _rtf, Vector2 _newAnchor)
    {
        if (_rtf.anchoredPosition == _newAnchor)
        {
            return;
        }
        float _offsetAnchorX = (_rtf.anchoredPosition.x - _newAnchor.x);
        float _offsetAnchorY = (_rtf.anchoredPosition.y - _newAnchor.y);
        Vector3 _localPos = _rtf.localPosition;
        _localPos.x = _localPos.x - _offsetAnchorX * _rtf.rect.width;
        _localPos.y = _localPos.y - _offsetAnchorY * _rtf.rect.height;
        _rtf.localPosition = _localPos;
        _rtf.anchoredPosition = _newAnchor;
    }

    /// <summary>
    /// 向量对应相乘
    /// </summary>
    public static Vector2 Multiple(this Vector2 _lhs, Vector2 _rhs)
    {
        // Component-wise product: (2,3) and (4,5) give (8,15).
        Vector2 _rs = Vector2.zero;
        _rs.x = _lhs.x * _rhs.x;
        _rs.y = _lhs.y * _rhs.y;
        return _rs;
    }

    /// <summary>
    /// 向量反向
    /// </summary>
    public static Vector2 reverse(this Vector2 _v2)
    {
        // Swaps the components, so (1,2) becomes (2,1); the struct argument is a copy, and the
        // caller's vector is unchanged.
        float _tmp = _v2.x;
        _v2.x = _v2.y;
        _v2.y = _tmp;
        return _v2;
    }

    /// <summary>
    /// 向量绝对数值
    /// </summary>
    public static Vector2 abs(this Vector2 _v2)
    {
        _v2.x = Mathf.Abs(_v2.x);
        _v2.y = Mathf.Abs(_v2.y);
        return _v2;
    }

    /// <summary>
    /// 向量元素之和
    /// </summary>
    public static float sum(this Vector2 _v2)
    {
        return _v2.x + _v2.y;
    }

    public static float dot(this Vector2 _lhs, Vector2 _rhs)
    {
        return Vector2.Dot(_lhs, _rhs);
    }

    /// <summary>
    /// 向量对应相乘
    /// </summary>
    public static Vector3 Multiple(this Vector3 _lhs, Vector3 _rhs)
    {
        Vector3 _rs = Vector3.zero;
        _rs.x = _lhs.x * _rhs.x;
        _rs.y = _lhs.y * _rhs.y;
        _rs.z = _lhs.z * _rhs.z;
        return _rs;
    }

    public static Vector3 Multiple(this Vector3 _lhs, Vector2 _rhs)
    {
        Vector3 _rs = Vector3.zero;
        _rs.x = _lhs.x * _rhs.x;
        _rs.y = _lhs.y * _rhs.y;
        // The Vector2 has no z, so the result's z is 0.
        _rs.z = _lhs.z * 0;
        return _rs;
    }

    /// <summary>
    /// 向量元素之和
    /// </summary>
    public static float sum(this Vector3 _lhs)
    {
        return _lhs.x + _lhs.y + _lhs.z;
    }

    public static float dot(this Vector3 _lhs, Vector3 _rhs)
    {
        return Vector3.Dot(_lhs, _rhs);
    }

    public static float dot(this Vector3 _lhs, Vector2 _rhs)
    {
        // The Vector2 converts implicitly to a Vector3 with z 0, so the left z has no effect.
        return Vector3.Dot(_lhs, _rhs);
    }

    /// <summary>
    /// 返回绝对值
    /// </summary>
    public static float abs(this float _f)
    {
        return Mathf.Abs(_f);
    }

    #region FileManager
    /// <summary>
    /// Returns the name of a FileInfo object without the extention. Ex: "myFile.txt" -> "myFile"
    /// </summary>
    public  static string NameWithoutExtension(this FileInfo _fi)
    {
        // Cuts at the last dot: "a.b.txt" gives "a.b" and ".gitignore" gives an empty string.
        if (_fi.Name.Contains("."))
        {
            return _fi.Name.Substring(0, _fi.Name.LastIndexOf('.'));
        }
        else
        {
            return _fi.Name;
        }
    }

    /// <summary>
    /// Returns the extension of a FileInfo object without the dot. Ex: "myFile.txt" -> "txt"
    /// </summary>
    public static string ExtensionWithoutDot(this FileInfo _fi)
    {
        if (!string.IsNullOrEmpty(_fi.Extension))
        {
            return _fi.Extension.Substring(1);//Remove the dot in the extension.
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Recursively Create Directory
    /// </summary>
    public static void RecursivelyCreateDirectory(string fullDirectoryPath)
    {
        string subDirectoryName = string.Empty;
        string directory = fullDirectoryPath;
        List<string> toBeCreatedDirectory = new List<string>(0);
        char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
        // The first pass walks up the path, collecting each missing folder name until it reaches a
        // folder that exists; e.g. "a/b/c" with only "a" existing collects "c", then "b", and
        // stops at "a".
        while (!Directory.Exists(directory))//如果目录不存在，则添加
        {
            // A trailing separator is dropped first so the last segment is not empty.
            if (directory.LastIndexOfAny(separators) == directory.Length - 1)
            {
                directory = directory.Substring(0, directory.Length - 1);  
            }
            int lastIndexDirectorySeparatorChar = directory.LastIndexOfAny(separators);
            subDirectoryName = directory.Substring(lastIndexDirectorySeparatorChar + 1, directory.Length - (lastIndexDirectorySeparatorChar+1));
            toBeCreatedDirectory.Add(subDirectoryName);
            // If the path has no separator, the rest is relative to the current folder.
            if (lastIndexDirectorySeparatorChar < 0)
            {
                // With an empty base, the second pass builds a relative path from the collected
                // names alone.
                directory = string.Empty;
                break;
            }
            directory = directory.Substring(0, lastIndexDirectorySeparatorChar);
        }
        // The second pass takes the names in reverse and creates the outermost first; in the
        // example, "a/b" and then "a/b/c".
        while (toBeCreatedDirectory.Count > 0)//创建缺失的文件夹
        {
            int count = toBeCreatedDirectory.Count - 1;
            subDirectoryName = toBeCreatedDirectory[count];
            toBeCreatedDirectory.RemoveAt(count);
            // Joins with the platform separator, whichever separator the input used.
            directory = directory.Length == 0 ? subDirectoryName : directory + Path.DirectorySeparatorChar + subDirectoryName;
            Directory.CreateDirectory(directory);
        }
    }
    #endregion
}
