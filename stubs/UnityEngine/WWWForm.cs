// Stand-in for Unity's UnityEngine.WWWForm: form fields as request bytes: url-encoded, or multipart when it holds a file.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<(string name, byte[] data, string fileName)> m_fields = new List<(string, byte[], string)>();
        readonly string m_boundary = "----Boundary" + System.Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value) => m_fields.Add((fieldName, Encoding.UTF8.GetBytes(value), null));

        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => m_fields.Add((fieldName, contents, fileName ?? fieldName + ".dat"));

        bool Multipart => m_fields.Exists(f => f.fileName != null);

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = Multipart ? "multipart/form-data; boundary=\"" + m_boundary + "\"" : "application/x-www-form-urlencoded"
        };

        public byte[] data
        {
            get
            {
                var s = new MemoryStream();
                void Write(string text) { byte[] b = Encoding.UTF8.GetBytes(text); s.Write(b, 0, b.Length); }
                for (int i = 0; i < m_fields.Count; i++)
                {
                    (string name, byte[] value, string fileName) = m_fields[i];
                    if (!Multipart)
                    {
                        Write((i > 0 ? "&" : "") + WebUtility.UrlEncode(name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(value)));
                        continue;
                    }
                    Write($"--{m_boundary}\r\nContent-Disposition: form-data; name=\"{name}\"");
                    Write(fileName != null ? $"; filename=\"{fileName}\"\r\nContent-Type: application/octet-stream\r\n\r\n" : "\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n");
                    s.Write(value, 0, value.Length);
                    Write("\r\n");
                }
                if (Multipart) Write($"--{m_boundary}--\r\n");
                return s.ToArray();
            }
        }
    }
}
