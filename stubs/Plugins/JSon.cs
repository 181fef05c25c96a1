// Stand-in for CodeTitans.JSon (JSonReader, IJSonReader, IJSonObject), read with System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text.Json;

namespace CodeTitans.JSon
{
    public interface IJSonObject
    {
        IJSonObject this[string name] { get; }
        IJSonObject this[int index] { get; }
        int Count { get; }
        bool Contains(string name);
        int Int32Value { get; }
        string StringValue { get; }
    }

    public interface IJSonReader
    {
        IJSonObject ReadAsJSonObject(string data);
    }

    public class JSonReader : IJSonReader
    {
        static readonly JsonDocumentOptions s_options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        public IJSonObject ReadAsJSonObject(string data)
        {
            using (JsonDocument doc = JsonDocument.Parse(data, s_options))
                return new JSonObject(doc.RootElement.Clone());
        }
    }

    sealed class JSonObject : IJSonObject
    {
        readonly JsonElement m_e;

        internal JSonObject(JsonElement e) { m_e = e; }

        public IJSonObject this[string name]
        {
            get
            {
                if (m_e.ValueKind == JsonValueKind.Object && m_e.TryGetProperty(name, out JsonElement v))
                    return new JSonObject(v);
                throw new KeyNotFoundException(name);
            }
        }

        public IJSonObject this[int index] => new JSonObject(m_e[index]);

        public int Count => m_e.ValueKind == JsonValueKind.Array ? m_e.GetArrayLength() : m_e.ValueKind == JsonValueKind.Object ? m_e.EnumerateObject().Count() : 0;

        public bool Contains(string name) => m_e.ValueKind == JsonValueKind.Object && m_e.TryGetProperty(name, out _);

        // Numbers written as text read as numbers too
        public int Int32Value
        {
            get
            {
                switch (m_e.ValueKind)
                {
                    case JsonValueKind.Number: return m_e.TryGetInt32(out int i) ? i : (int)m_e.GetDouble();
                    case JsonValueKind.String: return (int)double.Parse(m_e.GetString(), CultureInfo.InvariantCulture);
                    case JsonValueKind.True: return 1;
                    default: return 0;
                }
            }
        }

        public string StringValue => m_e.ValueKind == JsonValueKind.String ? m_e.GetString() : m_e.ValueKind == JsonValueKind.Null ? null : m_e.GetRawText();

        public override string ToString() => StringValue ?? "null";
    }
}
