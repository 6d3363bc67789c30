/*
 * Creates the database from Schema.sql beside the executable when the database file does not
 * exist, then hosts both services over basic HTTP at the base address followed by each class name.
 */
using System;
using System.IO;
using System.ServiceModel;

namespace PELTANIX.VUE.DeploymentManager.Service
{
    public static class Program
    {
        public static void Open(string baseAddress)
        {
            if (!File.Exists(DeploymentManagerService.Database))
                DeploymentManagerService.Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema.sql")));
            Open(typeof(DeploymentManagerService), new BasicHttpBinding(), baseAddress);
            // The file service streams messages with no size cap so large files can pass.
            Open(typeof(FileTransferService), new BasicHttpBinding { TransferMode = TransferMode.Streamed, MaxReceivedMessageSize = long.MaxValue }, baseAddress);
        }

        static void Open(Type service, BasicHttpBinding binding, string baseAddress)
        {
            var host = new ServiceHost(service, new Uri(baseAddress + service.Name));
            // The first implemented interface becomes the contract, served at the service's own
            // address.
            host.AddServiceEndpoint(service.GetInterfaces()[0], binding, "");
            host.Open();
            Console.WriteLine(host.BaseAddresses[0]);
        }

        static void Main(string[] args)
        {
            Open(args.Length > 0 ? args[0] : "http://localhost:8731/");
            Console.ReadLine();
        }
    }
}
