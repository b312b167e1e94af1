// Stand-in for the Unity engine's JsonUtility: the public fields of an object as JSON.
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            var sb = new StringBuilder();
            Write(obj, sb);
            return sb.ToString();
        }

        private static void Write(object value, StringBuilder sb)
        {
            if (value == null) { sb.Append("null"); return; }
            if (value is string) { sb.Append('"').Append(((string)value).Replace("\\", "\\\\").Replace("\"", "\\\"")).Append('"'); return; }
            if (value is bool) { sb.Append((bool)value ? "true" : "false"); return; }
            if (value is System.Enum) { sb.Append(System.Convert.ToInt64(value)); return; }
            if (value is System.IFormattable) { sb.Append(((System.IFormattable)value).ToString(null, CultureInfo.InvariantCulture)); return; }
            if (value is IEnumerable)
            {
                sb.Append('[');
                bool first = true;
                foreach (object item in (IEnumerable)value)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    Write(item, sb);
                }
                sb.Append(']');
                return;
            }
            sb.Append('{');
            bool firstField = true;
            foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!firstField) sb.Append(',');
                firstField = false;
                sb.Append('"').Append(f.Name).Append("\":");
                Write(f.GetValue(value), sb);
            }
            sb.Append('}');
        }
    }
}
