// Stand-in for the SmartFox client library's wire protocol (SmartFoxClientAPI.Protocol): not the real
// SmartFox protocol but a plain one shared with the server stand-in (stubs/Server/SmartFox): a TCP
// stream of frames, each a 4-byte big-endian length followed by that many bytes of UTF-8 JSON, one
// object a frame whose "t" entry names the message (see SmartFoxClient for the list).
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace SmartFoxClientAPI.Protocol
{
    public static class Frame
    {
        /// <summary>Frames larger than this are refused as a broken stream.</summary>
        public const int MaxLength = 4 * 1024 * 1024;

        public static void Write(Stream lStream, JObject lMessage)
        {
            byte[] body = Encoding.UTF8.GetBytes(lMessage.ToString(Newtonsoft.Json.Formatting.None));
            byte[] head = { (byte)(body.Length >> 24), (byte)(body.Length >> 16), (byte)(body.Length >> 8), (byte)body.Length };
            lStream.Write(head, 0, 4);
            lStream.Write(body, 0, body.Length);
            lStream.Flush();
        }

        /// <summary>Reads one frame; null when the stream ends cleanly between frames.</summary>
        public static JObject Read(Stream lStream)
        {
            byte[] head = new byte[4];
            if (!ReadExactly(lStream, head, true))
                return null;
            int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
            if (length < 0 || length > MaxLength)
                throw new IOException("SmartFox frame length out of range: " + length);
            byte[] body = new byte[length];
            ReadExactly(lStream, body, false);
            return JObject.Parse(Encoding.UTF8.GetString(body));
        }

        private static bool ReadExactly(Stream lStream, byte[] lBuffer, bool lEndAllowed)
        {
            int read = 0;
            while (read < lBuffer.Length)
            {
                int n = lStream.Read(lBuffer, read, lBuffer.Length - read);
                if (n <= 0)
                {
                    if (read == 0 && lEndAllowed)
                        return false;
                    throw new EndOfStreamException("SmartFox stream ended inside a frame");
                }
                read += n;
            }
            return true;
        }
    }
}
