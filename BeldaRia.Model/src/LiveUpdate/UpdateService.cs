using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using BeldaRia.Model.Local;
using BeldaRia.WcfProxy;

namespace BeldaRia.LiveUpdate
{
    /// <summary>
    /// Finds and installs updates of the programs through the BeldaRia service. A component is a
    /// family of files in the program's folder, named by its first part: "BeldaRia.Monitor.Dll"
    /// covers BeldaRia.Monitor.exe and BeldaRia.Monitor.Sub.dll.
    /// </summary>
    public static class UpdateService
    {
        private static string ProgramFolder
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>
        /// A service client carrying the credentials saved on this machine.
        /// </summary>
        public static ICommunicationObject GetDataServiceContext()
        {
            AccountEx local = new ModelProvider().Load(true);
            return ControlPanelModelRepository.GetClient(local.Username, local.Password);
        }

        /// <summary>
        /// The location of an update newer than the installed version, or empty when there is none.
        /// </summary>
        public static string FindUpdates(string component)
        {
            var client = (ServiceModelRepository.ControlPanelRepositoryClient)GetDataServiceContext();
            try
            {
                return client.GetUpdateLocation(component, InstalledVersion(Path.GetFileNameWithoutExtension(component)).ToString()) ?? string.Empty;
            }
            finally
            {
                ControlPanelModelRepository.CloseClient(client);
            }
        }

        /// <summary>
        /// The highest assembly version among the component's files, 0.0.0.0 when none is there.
        /// </summary>
        private static Version InstalledVersion(string name)
        {
            return Directory.GetFiles(ProgramFolder, name + ".*")
                .Where(f => f.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                .Select(f => AssemblyName.GetAssemblyName(f).Version)
                .DefaultIfEmpty(new Version(0, 0, 0, 0))
                .Max();
        }

        /// <summary>
        /// Fetches the zip archive at the location and puts its files into the program's folder.
        /// Each file is replaced by a new one rather than overwritten, so a program or service that
        /// has the old one loaded keeps running on it until its next start or cycle.
        /// </summary>
        public static void DownloadUpdates(string location, string name, bool isService)
        {
            string archive = Path.GetTempFileName();
            string unpacked = Path.Combine(Path.GetTempPath(), name + "." + Guid.NewGuid().ToString("N"));
            try
            {
                using (var web = new WebClient())
                {
                    web.DownloadFile(location, archive);
                }
                ZipFile.ExtractToDirectory(archive, unpacked);
                foreach (string file in Directory.GetFiles(unpacked))
                {
                    string target = Path.Combine(ProgramFolder, Path.GetFileName(file));
                    if (File.Exists(target))
                    {
                        File.Delete(target);
                    }
                    File.Move(file, target);
                }
            }
            finally
            {
                File.Delete(archive);
                if (Directory.Exists(unpacked))
                {
                    Directory.Delete(unpacked, true);
                }
            }
        }

        /// <summary>
        /// Creates typeName from the assembly and calls its instance method, returning the result.
        /// </summary>
        public static object CallFunctionInAssembly(Assembly assembly, string typeName, string methodName, object[] args)
        {
            object instance = assembly.CreateInstance(typeName);
            return instance.GetType().GetMethod(methodName).Invoke(instance, args);
        }
    }
}
