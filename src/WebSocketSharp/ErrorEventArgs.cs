/*
 * Carries an error message and, optionally, the exception behind it, for WebSocket error events.
 */
using System;

namespace WebSocketSharp
{
  public class ErrorEventArgs : EventArgs
  {
    #region private fields

    Exception _exception;
    string    _message;

    #endregion

    #region internal constructors

    /// <summary>
    /// Errors built from a message alone leave Exception null.
    /// </summary>
    internal ErrorEventArgs (string message)
      : this (message, null)
    {
    }

    internal ErrorEventArgs (string message, Exception exception)
    {
      _message = message;
      _exception = exception;
    }

    #endregion

    #region public properties

    public Exception Exception {
      get {
        return _exception;
      }
    }

    public string Message {
      get {
        return _message;
      }
    }

    #endregion
  }
}
