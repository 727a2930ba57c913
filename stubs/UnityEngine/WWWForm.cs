// Stand-in of the Unity engine: WWWForm, the fields of a form that WWW posts
// as application/x-www-form-urlencoded.

using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public WWWForm()
        {
        }

        // The fields in the order they were added; read by WWW
        internal List<KeyValuePair<string, string>> Fields
        {
            get { return m_fields; }
        }

        public void AddField(string pFieldName, string pValue)
        {
            m_fields.Add(new KeyValuePair<string, string>(pFieldName, pValue ?? string.Empty));
        }

        public void AddField(string pFieldName, int pValue)
        {
            AddField(pFieldName, pValue.ToString(CultureInfo.InvariantCulture));
        }
    }
}
