// Stand-in for websocket-sharp's internal PayloadData (WebSocketSharp): the close code and reason
// that the vendored CloseEventArgs reads; the package keeps its own PayloadData internal.
namespace WebSocketSharp
{
    internal class PayloadData
    {
        public static readonly PayloadData Empty = new PayloadData(1005, null);

        private readonly ushort _code;
        private readonly string _reason;

        public PayloadData(ushort code, string reason)
        {
            _code = code;
            _reason = reason;
        }

        public ushort Code
        {
            get { return _code; }
        }

        public string Reason
        {
            get { return _reason; }
        }
    }
}
