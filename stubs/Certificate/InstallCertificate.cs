// Puts the sample management certificate (made by certificate.sh), with its private key, into
// Mono's LocalMachine\My store, where AzureContext looks for it by serial number as it would in the
// Windows store. Mono pairs a stored certificate with the key kept in the machine key store under
// the hex of the certificate's Mono.Security hash, so the key is persisted there.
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
        var store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
        store.Open(OpenFlags.ReadWrite);
        // A certificate of an earlier run with the same serial would shadow this one.
        store.RemoveRange(store.Certificates.Find(X509FindType.FindBySerialNumber, certificate.SerialNumber, false));
        store.Add(certificate);
        store.Close();

        var key = new RSACryptoServiceProvider(new CspParameters
        {
            KeyContainerName = CryptoConvert.ToHex(new Mono.Security.X509.X509Certificate(certificate.RawData).Hash),
            Flags = CspProviderFlags.UseMachineKeyStore
        });
        key.ImportParameters(((RSA)certificate.PrivateKey).ExportParameters(true));
        key.PersistKeyInCsp = true;

        store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
        store.Open(OpenFlags.ReadOnly);
        var found = store.Certificates.Find(X509FindType.FindBySerialNumber, certificate.SerialNumber, false);
        bool ok = found.Count == 1 && found[0].HasPrivateKey;
        Console.WriteLine(ok ? "certificate " + certificate.SerialNumber + " is in LocalMachine\\My with its private key" : "the certificate was not stored with its private key");
        return ok ? 0 : 1;
    }
}
