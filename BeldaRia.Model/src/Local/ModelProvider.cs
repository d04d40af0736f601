/*
 * Saves and restores the local account settings as string values under one HKEY_LOCAL_MACHINE
 * registry key. Save writes every field as text, passing the password through PasswordEncryption.
 * Load reads the values back, parses the booleans and the integer frequency, and decrypts the
 * password only when login is remembered or the caller forces it. GetUsername and GetPassword read
 * a single value without building an AccountEx.
 */
using System;
using BeldaRia.Core;

namespace BeldaRia.Model.Local {
    public class ModelProvider{
        private const string RegistryKey = @"HKEY_LOCAL_MACHINE\Software\Brironia\BeldaRia";

        /// <summary>
        /// Booleans and the frequency are stored through ToString, so Load must parse the same text
        /// forms, such as "True" and "60". A null username is written as an empty string.
        /// </summary>
        public void Save(AccountEx accountEx){
	        Microsoft.Win32.Registry.SetValue(RegistryKey, "Username", accountEx.Username ?? string.Empty);
            Microsoft.Win32.Registry.SetValue(RegistryKey, "RememberLogin", accountEx.RememberLogin.ToString());
	        Microsoft.Win32.Registry.SetValue(RegistryKey, "Password", PasswordEncryption.EncryptString(accountEx.Password));
	        Microsoft.Win32.Registry.SetValue(RegistryKey, "DisableErrorReporting", accountEx.DisableErrorReporting.ToString());
	        Microsoft.Win32.Registry.SetValue(RegistryKey, "MonitoringFrequency", accountEx.MonitoringFrequency.ToString());
        }

        /// <summary>
        /// Any exception while reading or parsing is swallowed, so the caller gets an AccountEx
        /// filled only up to the value that failed.
        /// </summary>
        public AccountEx Load(bool forcePasswordLoad){
            AccountEx accountEx = new AccountEx();

            // Registry.GetValue returns null when the key is absent and the given default when
            // only the value is missing, so each null check here skips a field only when the whole
            // key is missing.
            try
            {
                //username
                if (Microsoft.Win32.Registry.GetValue(RegistryKey, "Username", "") != null)
                {
                    accountEx.Username = Microsoft.Win32.Registry.GetValue(RegistryKey, "Username", "").ToString();
                }

                //rememberlogin
                if (Microsoft.Win32.Registry.GetValue(RegistryKey, "RememberLogin", "") != null)
                {
                    // When RememberLogin is missing, the check above passes with "". This second
                    // read then falls back to "False", which parses to false.
                    accountEx.RememberLogin = Boolean.Parse(Microsoft.Win32.Registry.GetValue(RegistryKey, "RememberLogin", false.ToString()).ToString());
                }

                //password
                if (accountEx.RememberLogin || forcePasswordLoad)
                {
                    // An empty stored password is skipped rather than passed to DecryptString.
                    if (Microsoft.Win32.Registry.GetValue(RegistryKey, "Password", "") != null &&
                        Microsoft.Win32.Registry.GetValue(RegistryKey, "Password", "").ToString() != "")
                    {
                        accountEx.Password = PasswordEncryption.DecryptString(Microsoft.Win32.Registry.GetValue(RegistryKey, "Password", "").ToString());
                    }
                }

                //disableErrorReporting
                if (Microsoft.Win32.Registry.GetValue(RegistryKey, "DisableErrorReporting", false.ToString()) != null)
                {
                    accountEx.DisableErrorReporting = Boolean.Parse(Microsoft.Win32.Registry.GetValue(RegistryKey, "DisableErrorReporting", false.ToString()).ToString());
                }

                //monitoringFrequency
                if (Microsoft.Win32.Registry.GetValue(RegistryKey, "MonitoringFrequency", Convert.ToInt32(60).ToString()) != null)
                {
                    // When the value is missing, the default "60" is parsed and gives 60; the else
                    // branch runs only when the key itself is absent.
                    accountEx.MonitoringFrequency = Convert.ToInt32(Microsoft.Win32.Registry.GetValue(RegistryKey, "MonitoringFrequency", Convert.ToInt32(60).ToString()).ToString());
                }
                else
                {
                    accountEx.MonitoringFrequency = 60;
                }
            }
            catch (Exception)
            {
            }

            return accountEx;
        }

        public AccountEx Load()
        {
            return Load(false);
        }

        public string GetUsername()
        {
            if (Microsoft.Win32.Registry.GetValue(RegistryKey, "Username", "") != null)
            {
                return Microsoft.Win32.Registry.GetValue(RegistryKey, "Username", "").ToString();
            }
            return "";
        }

        public string GetPassword()
        {
            if (Microsoft.Win32.Registry.GetValue(RegistryKey, "Password", "") != null &&
                Microsoft.Win32.Registry.GetValue(RegistryKey, "Password", "").ToString() != "")
            {
                return PasswordEncryption.DecryptString(Microsoft.Win32.Registry.GetValue(RegistryKey, "Password", "").ToString());
            }
            return "";
        }
    }
}
