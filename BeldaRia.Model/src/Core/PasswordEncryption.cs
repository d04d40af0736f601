using System;
using System.Security.Cryptography;
using System.Text;

namespace BeldaRia.Core
{
	/// <summary>
	/// Protects a password with the machine's data protection key, so that every process on this
	/// machine (the control panel and the monitor service) can read back what another one saved.
	/// </summary>
	public static class PasswordEncryption
	{
		public static string EncryptString(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}
			byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.LocalMachine);
			return Convert.ToBase64String(data);
		}

		public static string DecryptString(string encryptedText)
		{
			byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(encryptedText), null, DataProtectionScope.LocalMachine);
			return Encoding.UTF8.GetString(data);
		}
	}
}
