using KNmCinvaWCF;
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;

namespace KNmCinvaBD.Tests
{
    /// <summary>
    /// The stand-in application server hosted in the test process on a free loopback port, and a
    /// KNmCinva joined to it as the desktop application joins it.
    /// </summary>
    public class Server : IDisposable
    {
        public readonly int Port;
        public ServiceHost Host;
        public readonly KNmCinva Client = new KNmCinva();

        public Server()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            this.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            this.Host = KNmCinvaService.Open(this.Port);
            this.Client.Set_Appserver("localhost", this.Port.ToString());
        }

        public int Login(string user, out object dataOut, out string error)
        {
            return this.Client.ProgramLogin(new object[] { user, "secret" }, out dataOut, out error);
        }

        public void Dispose()
        {
            this.Host.Abort();
        }
    }
}
