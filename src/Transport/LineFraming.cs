using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using Akka.IO;

namespace Petabridge.Cmd.Client.Transport
{
    /// <summary>
    /// Each message is one line of UTF-8 JSON. TCP splits and joins lines, so received bytes are
    /// held until their newline arrives.
    /// </summary>
    public sealed class LineFraming
    {
        private ByteString _pending = ByteString.Empty;

        public static ByteString Encode(object message)
        {
            return ByteString.FromString(JsonSerializer.Serialize(message) + "\n", Encoding.UTF8);
        }

        /// <summary>
        /// Returns each whole line that the data completes.
        /// </summary>
        public List<string> Decode(ByteString data)
        {
            var lines = new List<string>();
            _pending = _pending.Concat(data);
            int end;
            while ((end = _pending.IndexOf((byte)'\n')) >= 0)
            {
                lines.Add(_pending.Slice(0, end).ToString(Encoding.UTF8));
                _pending = _pending.Slice(end + 1);
            }
            return lines;
        }
    }
}
