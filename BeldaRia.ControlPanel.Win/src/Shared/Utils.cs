/*
 * Reads or changes a Windows service's start mode through WMI by running a WQL query against
 * Win32_Service with the escaped service name. A null-to-empty string helper is also provided.
 */
using System;
using System.Management;

namespace BeldaRia.ControlPanel.Win.Shared
{
    public static class Utils
    {
        public static string ToString(string s)
        {
            if (s == null) return String.Empty;
            return s;
        }

        private static string EscapeWql(string value)
        {
            if (value == null) return String.Empty;
            // Backslashes are doubled before quotes are escaped, so the backslash added before a
            // quote is not doubled again; for example a'b becomes a\'b.
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        public static string ServiceGetStartMode(string serviceName)
        {
            try
            {
                string q = String.Format("SELECT * FROM Win32_Service WHERE Name = '{0}'", EscapeWql(serviceName));
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(q);

                if (searcher == null) return "";

                ManagementObjectCollection queryCollection = searcher.Get();
                foreach (ManagementObject service in queryCollection)
                {
                    // Returns the start mode of the first matching service; no match or any
                    // exception yields an empty string.
                    return service["StartMode"].ToString();
                }
            }
            catch (Exception) { }

            return "";
        }

        public static bool ServiceStartModeUpdate(string serviceName, string startMode, out string errorMsg)
        {
            // Starting at 1 means a name with no matching service returns false.
            uint retValue = 1;
            errorMsg = string.Empty;

            string q = String.Format("SELECT * FROM Win32_Service WHERE Name = '{0}'", EscapeWql(serviceName));
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(q);

            if (searcher == null) return false;

            try
            {
                ManagementObjectCollection queryCollection = searcher.Get();
                foreach (ManagementObject service in queryCollection)
                {
                    ManagementBaseObject inputParams = service.GetMethodParameters("ChangeStartMode");
                    inputParams["startmode"] = startMode;

                    ManagementBaseObject outParam = service.InvokeMethod("ChangeStartMode", inputParams, null);
                    // ChangeStartMode reports 0 on success; with several matches only the last
                    // result decides the return value.
                    retValue = Convert.ToUInt16(outParam.Properties["ReturnValue"].Value);
                }
            }
            catch (Exception x)
            {
                // errorMsg is filled before rethrowing, so a caller catching the exception can
                // read it.
                errorMsg = x.Message;
                throw;
            }

            return retValue == 0;
        }
    }
}
