// Stands in for WMI's Win32_Service (System.Management) over the service list of the service
// control manager stand-in: only the query by name, the StartMode property and the ChangeStartMode
// method, which the control panel calls.
using System.Collections.Generic;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace System.Management
{
    public class PropertyData
    {
        public object Value { get; set; }
    }

    public class ManagementBaseObject
    {
        public IDictionary<string, PropertyData> Properties { get; } = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);

        public object this[string propertyName]
        {
            get { return Properties[propertyName].Value; }
            set { Properties[propertyName] = new PropertyData { Value = value }; }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        // Win32_Service's StartMode names and ChangeStartMode's, by the registry's Start value.
        static readonly string[] startModes = { "Boot", "System", "Auto", "Manual", "Disabled" };
        static readonly string[] changeStartModes = { "Boot", "System", "Automatic", "Manual", "Disabled" };

        readonly string name;

        internal ManagementObject(string name, RegistryKey key)
        {
            this.name = name;
            this["StartMode"] = startModes[(int)key.GetValue("Start", 4)];
        }

        /// <summary>
        /// The empty in-parameters of ChangeStartMode, the one method called.
        /// </summary>
        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            var parameters = new ManagementBaseObject();
            parameters["StartMode"] = null;
            return parameters;
        }

        /// <summary>
        /// ChangeStartMode: writes Start and answers 0, or 21 (invalid parameter) for a mode it does
        /// not know.
        /// </summary>
        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, object options)
        {
            int start = Array.IndexOf(changeStartModes, inParameters["StartMode"] as string);
            if (start >= 0)
            {
                using (var key = ServiceController.Open(name, true)) key.SetValue("Start", start, RegistryValueKind.DWord);
            }
            var result = new ManagementBaseObject();
            result["ReturnValue"] = (uint)(start >= 0 ? 0 : 21);
            return result;
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObjectSearcher
    {
        readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        /// <summary>
        /// Answers "SELECT * FROM Win32_Service WHERE Name = '...'" (WQL escapes: \\ and \').
        /// </summary>
        public ManagementObjectCollection Get()
        {
            var match = Regex.Match(query, @"^SELECT \* FROM Win32_Service WHERE Name = '((?:[^'\\]|\\.)*)'$", RegexOptions.IgnoreCase);
            if (!match.Success) throw new NotSupportedException("Only a Win32_Service query by name is answered here: " + query);
            string name = Regex.Replace(match.Groups[1].Value, @"\\(.)", "$1");
            var services = new ManagementObjectCollection();
            using (var key = ServiceController.Open(name, false))
            {
                if (key != null) services.Add(new ManagementObject(name, key));
            }
            return services;
        }
    }
}
