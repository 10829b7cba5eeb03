// Stand-in for BestHTTP's HTTPRequest.DumpHeaders: the request's headers as "Name: value" lines.
using System.Text;

namespace BestHTTP
{
    public partial class HTTPRequest
    {
        public string DumpHeaders()
        {
            var builder = new StringBuilder();
            foreach (var header in m_Headers)
            {
                foreach (string value in header.Value)
                {
                    builder.Append(header.Key).Append(": ").Append(value).Append('\n');
                }
            }
            return builder.ToString();
        }
    }
}
