using Xunit;

namespace KNmCinvaBD.Tests
{
    public class LoginTests
    {
        [Fact]
        public void LogsInAndReadsTheServerDate()
        {
            using (var server = new Server())
            {
                object dataOut;
                string error;
                Assert.Equal(0, server.Login("ana", out dataOut, out error));
                Assert.Equal(new object[] { "ana" }, (object[])dataOut);
                Assert.True(server.Client.BuscarFechaServidor() > System.DateTime.Now.AddMinutes(-1));
            }
        }
    }
}
