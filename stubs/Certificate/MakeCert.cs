// Stands in for the Windows SDK's makecert.exe, which these machines lack; it is built into bin/
// beside the control panel. With the arguments Controller.CreateCertificate passes
// (-pe -n "CN=..." -sy 24 -sr LocalMachine -ss My -# <serial> -a sha1 -r -len 2048 -sp "..." "<file>")
// it makes a self-signed RSA certificate with that subject, decimal serial, key length and hash
// (Mono.Security builds it), puts it with its private key into Mono's store named by -sr and -ss,
// writes the certificate to the file and ends with 0. Mono has one key provider, so -sy and -sp
// are taken as given; the key is always exportable (-pe).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Mono.Security.X509;

static class MakeCert
{
    static int Main(string[] args)
    {
        try
        {
            var options = new Dictionary<string, string>();
            var files = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "-pe" || args[i] == "-r") options[args[i]] = "";
                else if (args[i].StartsWith("-") && i + 1 < args.Length) options[args[i]] = args[++i];
                else if (args[i].StartsWith("-")) throw new ArgumentException("the option " + args[i] + " needs a value");
                else files.Add(args[i]);
            }
            if (files.Count != 1) throw new ArgumentException("one output file is needed");
            if (!options.ContainsKey("-r")) throw new ArgumentException("only a self-signed certificate (-r) is made here");
            if (!options.ContainsKey("-n")) throw new ArgumentException("the subject (-n) is needed");
            BigInteger serial;
            if (!options.ContainsKey("-#") || !BigInteger.TryParse(options["-#"], out serial) || serial <= 0) throw new ArgumentException("a positive decimal serial number (-#) is needed");
            string length;
            int bits = options.TryGetValue("-len", out length) ? int.Parse(length) : 2048;
            // Mono's store hands out no private key with a part that starts with a zero byte, so
            // such a key is made again.
            RSACryptoServiceProvider key;
            RSAParameters parts;
            do
            {
                key = new RSACryptoServiceProvider(bits);
                parts = key.ExportParameters(true);
            }
            while (new[] { parts.D, parts.P, parts.Q, parts.DP, parts.DQ, parts.InverseQ }.Any(part => part[0] == 0));
            string hash;

            var builder = new X509CertificateBuilder(3)
            {
                // Big-endian, as the certificate holds it.
                SerialNumber = serial.ToByteArray().Reverse().ToArray(),
                IssuerName = options["-n"],
                SubjectName = options["-n"],
                NotBefore = DateTime.UtcNow,
                NotAfter = new DateTime(2039, 12, 31, 23, 59, 59, DateTimeKind.Utc),
                SubjectPublicKey = key,
                Hash = options.TryGetValue("-a", out hash) ? hash.ToUpperInvariant() : "SHA1"
            };
            var certificate = new X509Certificate2(builder.Sign(key));
            var storeName = (StoreName)Enum.Parse(typeof(StoreName), options.ContainsKey("-ss") ? options["-ss"] : "My", true);
            var storeLocation = (StoreLocation)Enum.Parse(typeof(StoreLocation), options.ContainsKey("-sr") ? options["-sr"] : "CurrentUser", true);
            if (!InstallCertificate.Store(certificate, key, storeName, storeLocation)) return 1;
            File.WriteAllBytes(files[0], certificate.RawData);
            Console.WriteLine("Succeeded");
            return 0;
        }
        catch (Exception e)
        {
            Console.WriteLine("Error: " + e.Message);
            return 2;
        }
    }
}
