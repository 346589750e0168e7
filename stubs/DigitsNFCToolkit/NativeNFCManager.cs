// Stand-in for the DigitsNFCToolkit NFC plugin (DigitsNFCToolkit): the phone's NFC reader. The host
// holds a tag to the phone with NativeNFCManager.HoldTag(text); while reading is enabled the
// listeners get an NDEF read result on the next frame.
using System.Collections.Generic;
using UnityEngine;

namespace DigitsNFCToolkit
{
    public interface INFC
    {
        bool IsNFCEnabled();
    }

    public enum NFCTechnology
    {
    }

    public enum NDEFReadError
    {
        NONE
    }

    public enum NDEFRecordType
    {
        TEXT
    }

    public abstract class NDEFRecord
    {
        public static class Types
        {
            public const string ABSOLUTE_URI = "ABSOLUTE_URI";
            public const string EXTERNAL = "EXTERNAL";
            public const string MIME_MEDIA = "MIME_MEDIA";
            public const string TEXT = "TEXT";
            public const string URI = "URI";
        }

        public NDEFRecordType Type { get; protected set; }
    }

    public class TextRecord : NDEFRecord
    {
        public string text;

        internal TextRecord(string text)
        {
            Type = NDEFRecordType.TEXT;
            this.text = text;
        }
    }

    public class NDEFMessage
    {
        public List<NDEFRecord> Records { get; } = new List<NDEFRecord>();
    }

    public class NDEFReadResult
    {
        public bool Success { get; internal set; }
        public NDEFReadError Error { get; internal set; }
        public NDEFMessage Message { get; internal set; }
        public string TagID { get; internal set; }
    }

    public class NFCTag
    {
        public string ID { get; internal set; }
        public string Manufacturer { get; internal set; }
        public int MaxWriteSize { get; internal set; }
        public NFCTechnology[] Technologies { get; internal set; } = new NFCTechnology[0];
        public bool Writable { get; internal set; }
    }

    public delegate void OnNDEFReadFinished(NDEFReadResult result);

    public static class NativeNFCManager
    {
        private class DeviceNFC : INFC
        {
            /// <summary>
            /// Always reports NFC as on in this stub, unlike the toolkit, which reports whether the
            /// device's NFC is switched on.
            /// </summary>
            public bool IsNFCEnabled()
            {
                return true;
            }
        }

        private static readonly INFC _nfc = new DeviceNFC();
        private static readonly List<OnNDEFReadFinished> _readListeners = new List<OnNDEFReadFinished>();
        private static bool _enabled;
        private static int _tagCount;

        public static INFC NFC
        {
            get { return _nfc; }
        }

        public static void Enable()
        {
            _enabled = true;
        }

        public static void Disable()
        {
            _enabled = false;
        }

        public static void AddNDEFReadFinishedListener(OnNDEFReadFinished listener)
        {
            _readListeners.Add(listener);
        }

        public static void RemoveNDEFReadFinishedListener(OnNDEFReadFinished listener)
        {
            _readListeners.Remove(listener);
        }

        /// <summary>
        /// Host call: a tag holding text is held to the phone. A tag with no text holds a message
        /// with no records. Nothing is read while reading is disabled.
        /// </summary>
        public static void HoldTag(string text)
        {
            EngineLoop.Post(() =>
            {
                if (!_enabled)
                {
                    Debug.Log("NFC: reading is off, the tag is not read");
                    return;
                }
                NDEFMessage message = new NDEFMessage();
                if (!string.IsNullOrEmpty(text))
                {
                    message.Records.Add(new TextRecord(text));
                }
                NDEFReadResult result = new NDEFReadResult
                {
                    Success = true,
                    Error = NDEFReadError.NONE,
                    Message = message,
                    TagID = (++_tagCount).ToString("X14")
                };
                foreach (OnNDEFReadFinished listener in _readListeners.ToArray())
                {
                    listener(result);
                }
            });
        }
    }
}
