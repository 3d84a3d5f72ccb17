// Stand-in for System.Management (WMI) on hosts without it: objects, queries and method calls,
// answered by WmiHost from this machine's live state.
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementBaseObject
    {
        internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object this[string propertyName]
        {
            get
            {
                object value;
                // A property that was never set gives null in this stub, where System.Management
                // throws a ManagementException.
                return Properties.TryGetValue(propertyName, out value) ? value : null;
            }
            set { Properties[propertyName] = value; }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementScope Scope;
        internal string ClassName;

        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            // This is always an empty object, whatever the method name, where the real call fills
            // in the method's parameters and rejects an unknown method.
            return new ManagementBaseObject();
        }

        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            Scope.Connect();
            return WmiHost.Invoke(Scope.Computer, ClassName, methodName, inParameters);
        }
    }

    public class ManagementClass : ManagementObject
    {
        public ManagementClass(ManagementScope scope, ManagementPath path, ObjectGetOptions options)
        {
            Scope = scope;
            ClassName = path.Path;
        }

        /// <summary>Positional form: the out arguments are written back into args.</summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            Scope.Connect();
            return WmiHost.Invoke(Scope.Computer, ClassName, methodName, args);
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            this.items = items;
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly ManagementScope scope;
        private readonly ObjectQuery query;

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.scope = scope;
            this.query = query;
        }

        /// <summary>Answers SELECT * FROM class.</summary>
        public ManagementObjectCollection Get()
        {
            scope.Connect();
            Match m = Regex.Match(query.QueryString, @"^\s*select\s+\*\s+from\s+(\w+)\s*$", RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                // System.Management reports a bad query as a ManagementException, not an
                // ArgumentException.
                throw new ArgumentException("Invalid query");
            }
            List<ManagementObject> list = WmiHost.Instances(m.Groups[1].Value);
            foreach (ManagementObject mo in list)
            {
                mo.Scope = scope;
                mo.ClassName = m.Groups[1].Value;
            }
            return new ManagementObjectCollection(list);
        }

        public void Dispose()
        {
        }
    }
}
