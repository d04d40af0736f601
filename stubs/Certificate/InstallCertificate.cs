// Puts the sample management certificate (made by certificate.sh), with its private key, into
// Mono's LocalMachine\My store, where AzureContext looks for it by serial number as it would in the
// Windows store. Mono pairs a stored certificate with the key kept in the machine key store under
// the hex of the certificate's Mono.Security hash, so the key is persisted there. The makecert
// stand-in stores the certificates it makes the same way.
// Usage: mono InstallCertificate.exe certificate.pfx password
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Mono.Security.Cryptography;

class InstallCertificate
{
    static int Main(string[] args)
    {
        var certificate = new X509Certificate2(args[0], args[1], X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.Exportable);
        return Store(certificate, (RSA)certificate.PrivateKey, StoreName.My, StoreLocation.LocalMachine) ? 0 : 1;
    }

    /// <summary>
    /// Puts the certificate with its private key into the store; true when the store then holds it
    /// with the key.
    /// </summary>
    internal static bool Store(X509Certificate2 certificate, RSA privateKey, StoreName storeName, StoreLocation storeLocation)
    {
        var store = new X509Store(storeName, storeLocation);
        store.Open(OpenFlags.ReadWrite);
        // A certificate of an earlier run with the same serial would shadow this one.
        store.RemoveRange(store.Certificates.Find(X509FindType.FindBySerialNumber, certificate.SerialNumber, false));
        store.Add(certificate);
        store.Close();

        var key = new RSACryptoServiceProvider(new CspParameters
        {
            KeyContainerName = CryptoConvert.ToHex(new Mono.Security.X509.X509Certificate(certificate.RawData).Hash),
            Flags = storeLocation == StoreLocation.LocalMachine ? CspProviderFlags.UseMachineKeyStore : CspProviderFlags.NoFlags
        });
        key.ImportParameters(privateKey.ExportParameters(true));
        key.PersistKeyInCsp = true;

        store = new X509Store(storeName, storeLocation);
        store.Open(OpenFlags.ReadOnly);
        var found = store.Certificates.Find(X509FindType.FindBySerialNumber, certificate.SerialNumber, false);
        bool ok = found.Count == 1 && found[0].HasPrivateKey;
        Console.WriteLine(ok ? "certificate " + certificate.SerialNumber + " is in " + storeLocation + "\\" + storeName + " with its private key" : "the certificate was not stored with its private key");
        return ok;
    }
}
