// Stand-in for the platform's session: one session context for the process, set by the host.
using System.Collections.Generic;

namespace VALRELIO.Runtime.Common.Context
{
    public class DataContextDictionary
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// The stored value, or null when the key was never set.
        /// </summary>
        public object GetValue(string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        public void SetValue(string key, object value)
        {
            values[key] = value;
        }
    }

    public class SessionContext : DataContextDictionary
    {
        public string UserID { get; set; }
    }

    public static class DataContextManager
    {
        public static SessionContext SessionContext { get; set; }
    }
}
