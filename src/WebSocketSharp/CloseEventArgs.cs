/*
 * Carries the data of a WebSocket close: a status code, a reason, and whether the close was clean.
 * Each constructor that takes a code ends in new PayloadData(code, reason), and the public Code
 * and Reason read from that payload.
 */
using System;

namespace WebSocketSharp
{
  public class CloseEventArgs : EventArgs
  {
    #region private fields

    bool          _clean;
    PayloadData   _payloadData;

    #endregion

    #region internal constructors

    internal CloseEventArgs ()
    {
      _payloadData = PayloadData.Empty;
    }

    internal CloseEventArgs (ushort code)
      : this (code, (string) null)
    {
    }

    internal CloseEventArgs (CloseStatusCode code)
      : this ((ushort) code, (string) null)
    {
    }

    internal CloseEventArgs (PayloadData payloadData)
    {
      _payloadData = payloadData;
    }

    internal CloseEventArgs (ushort code, string reason)
    {
      _payloadData = new PayloadData (code, reason);
    }

    internal CloseEventArgs (CloseStatusCode code, string reason)
      : this ((ushort) code, reason)
    {
    }

    #endregion

    #region internal properties

    internal PayloadData PayloadData {
      get {
        return _payloadData;
      }
    }

    #endregion

    #region public properties

    public ushort Code {
      get {
        return _payloadData.Code;
      }
    }

    public string Reason {
      get {
        // A missing reason comes back as an empty string, so callers never get null.
        return _payloadData.Reason ?? String.Empty;
      }
    }

    public bool WasClean {
      get {
        return _clean;
      }

      // Set only from inside the library assembly.
      internal set {
        _clean = value;
      }
    }

    #endregion
  }
}
