using KNmCinvaWCF;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Xunit;

// The tests read the stand-in's console lines, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KNmCinvaBD.Tests
{
    /// <summary>
    /// The stand-in application server hosted in the test process on a free loopback port, and a
    /// KNmCinva joined to it as the desktop application joins it, logged in as "ana" unless asked
    /// not to be. Log holds the stand-in's console lines.
    /// </summary>
    public class Server : IDisposable
    {
        public readonly int Port;
        public ServiceHost Host;
        public readonly KNmCinva Client = new KNmCinva();
        public readonly StringWriter Log = new StringWriter();
        private readonly TextWriter console = Console.Out;

        public Server(bool login = true)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            this.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Console.SetOut(this.Log);
            this.Host = KNmCinvaService.Open(this.Port);
            this.Client.Set_Appserver("localhost", this.Port.ToString());
            object dataOut;
            string error;
            if (login)
                Assert.Equal(0, this.Login("ana", out dataOut, out error));
        }

        public int Login(string user, out object dataOut, out string error)
        {
            return this.Client.ProgramLogin(new object[] { user, "secret" }, out dataOut, out error);
        }

        /// <summary>Drops every session: the host is closed and opened again on the same port.</summary>
        public void Restart()
        {
            this.Host.Abort();
            this.Host = KNmCinvaService.Open(this.Port);
        }

        public void Dispose()
        {
            this.Host.Abort();
            Console.SetOut(this.console);
        }
    }
}
