using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Xunit;

namespace KNmCinvaBD.Tests
{
    /// <summary>One test for each job of KNmCinva, through the stand-in application server.</summary>
    public class JobTests
    {
        [Fact]
        public void ConnectsAndLogsIn()
        {
            using (var server = new Server(login: false))
            {
                object dataOut;
                string error;
                Assert.Equal(0, server.Login("ana", out dataOut, out error));
                Assert.Equal(new object[] { "ana" }, (object[])dataOut);
            }
        }

        [Fact]
        public void RefusedLoginReturnsItsErrorText()
        {
            using (var server = new Server(login: false))
            {
                object dataOut;
                string error;
                Assert.Equal(1, server.Login("", out dataOut, out error));
                Assert.Equal("ProgramLogin: no user was given", error);
            }
        }

        [Fact]
        public void ApplyUpdatesStoresTheDeltaAndHandsNullBackAsDBNull()
        {
            using (var server = new Server())
            {
                int errorCount;
                object ownerData = null;
                Assert.Equal(DBNull.Value, server.Client.AS_ApplyUpdates("apply", "row 1", 0, out errorCount, ref ownerData));
                Assert.Equal(0, errorCount);
                Assert.Contains("AS_ApplyUpdates ana: \"apply\" \"row 1\"", server.Log.ToString());
            }
        }

        [Fact]
        public void GetRecordsReadsTheProvidersRecords()
        {
            using (var server = new Server())
            {
                int errorCount, recsOut;
                object ownerData = null, parameters = DBNull.Value;
                server.Client.AS_ApplyUpdates("records", "row 1", 0, out errorCount, ref ownerData);
                server.Client.AS_ApplyUpdates("records", "row 2", 0, out errorCount, ref ownerData);
                Assert.Equal("row 1\nrow 2", server.Client.AS_GetRecords("records", -1, out recsOut, 0, null, ref parameters, ref ownerData));
                Assert.Equal(2, recsOut);
            }
        }

        [Fact]
        public void GetProviderNamesListsTheProviders()
        {
            using (var server = new Server())
            {
                int errorCount;
                object ownerData = null;
                server.Client.AS_ApplyUpdates("names", "row", 0, out errorCount, ref ownerData);
                Assert.Contains("names", ((string)server.Client.AS_GetProviderNames()).Split(';'));
            }
        }

        [Fact]
        public void GetParamsReadsTheProvidersParameters()
        {
            using (var server = new Server())
            {
                int errorCount;
                object ownerData = null;
                server.Client.AS_ApplyUpdates("params", "row", 0, out errorCount, ref ownerData);
                Assert.Equal(1, server.Client.AS_GetParams("params", ref ownerData));
            }
        }

        [Fact]
        public void DataRequestSendsTheData()
        {
            using (var server = new Server())
                Assert.Equal("a;b", server.Client.AS_DataRequest("p", new object[] { "a", "b" }));
        }

        [Fact]
        public void RowRequestSendsTheRow()
        {
            using (var server = new Server())
            {
                object ownerData = null;
                Assert.Equal("row", server.Client.AS_RowRequest("p", "row", 1, ref ownerData));
            }
        }

        [Fact]
        public void ExecuteHandsParamsBack()
        {
            using (var server = new Server())
            {
                object parameters = null, ownerData = null;
                server.Client.AS_Execute("p", "delete", ref parameters, ref ownerData);
                Assert.Equal("delete", parameters);
            }
        }

        [Fact]
        public void GenericCallsTheServer()
        {
            using (var server = new Server())
            {
                object dataOut;
                Assert.Equal(2, server.Client.Generic(new object[] { "a", "b" }, out dataOut));
                Assert.Equal(new object[] { "a", "b" }, (object[])dataOut);
            }
        }

        [Fact]
        public void BuscarFechaServidorReadsTheServerDate()
        {
            using (var server = new Server())
                Assert.InRange(server.Client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now);
        }

        [Fact]
        public void ActualizarSalidasReachesTheServer()
        {
            using (var server = new Server())
            {
                server.Client.ActualizarSalidas("NM001");
                Assert.Contains("ActualizarSalidas ana: \"NM001\"", server.Log.ToString());
            }
        }

        [Fact]
        public void BuscarPathProgramaArregloReturnsThePaths()
        {
            using (var server = new Server())
            {
                object dataOut;
                server.Client.BuscarPathProgramaArreglo(new object[] { "NM001" }, "", "U", "ana", out dataOut);
                Assert.Equal(new object[] { "NM001" }, (object[])dataOut);
            }
        }

        [Fact]
        public void GenerarRMTCallsTheServer()
        {
            using (var server = new Server())
                Assert.Equal(3, server.Client.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void AsignaEmpresaReachesTheServer()
        {
            using (var server = new Server())
            {
                server.Client.AsignaEmpresa(new object[] { "01" });
                // Show renders an array in braces with quoted elements, which gives the text
                // searched for.
                Assert.Contains("AsignaEmpresa ana: {\"01\"}", server.Log.ToString());
            }
        }

        [Fact]
        public void EjecutarSQLReturnsTheResult()
        {
            using (var server = new Server())
            {
                object dataOut;
                string error;
                Assert.Equal(1, server.Client.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
                Assert.Equal(new object[] { "select 1" }, (object[])dataOut);
                Assert.Equal("", error);
            }
        }

        [Fact]
        public void DroppedSessionIsReconnectedLoggedInAgainAndRetried()
        {
            using (var server = new Server())
            {
                int recsOut;
                object ownerData = null, parameters = DBNull.Value;
                // Restart aborts the host and opens a new one on the same port, so the client's
                // session is gone while the port still answers.
                server.Restart();
                Assert.Equal("", server.Client.AS_GetRecords("dropped", -1, out recsOut, 0, "", ref parameters, ref ownerData));
                // One ProgramLogin line comes from the login in Server's constructor. The second
                // comes from the client logging in again with the same credentials after
                // reconnecting.
                Assert.Equal(2, Regex.Matches(server.Log.ToString(), "ProgramLogin: {\"ana\", \"secret\"}").Count);
            }
        }

        [Fact]
        public void DisposeReleasesTheConnection()
        {
            using (var server = new Server())
            {
                server.Client.Dispose();
                // The COM message is expected to start with the exception's type name followed by
                // two spaces.
                Assert.StartsWith("System.ObjectDisposedException  ", Assert.Throws<COMException>(() => server.Client.BuscarFechaServidor()).Message);
            }
        }
    }
}
