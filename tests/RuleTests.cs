using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmCinvaBD.Tests
{
    /// <summary>How KNmCinva turns failures into what its COM caller sees.</summary>
    public class FailureTests
    {
        /// <summary>
        /// Expected after the exception type name in the message of a call that times out on a
        /// dropped session.
        /// </summary>
        private const string Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        [Fact]
        public void FaultReachesTheCallerWithItsText()
        {
            using (var server = new Server(login: false))
                Assert.Equal("AS_GetProviderNames: the session has not logged in",
                    Assert.Throws<COMException>(() => server.Client.AS_GetProviderNames()).Message);
        }

        [Fact]
        public void ApplyUpdatesAndEjecutarSQLAreNotSentAgainAfterATimeout()
        {
            // Under Mono a call on a dropped session times out, as a late reply does.
            int errorCount;
            object ownerData = null, dataOut;
            string error;
            using (var server = new Server())
            {
                server.Restart();
                Assert.Equal("System.TimeoutException" + Inactivity,
                    Assert.Throws<COMException>(() => server.Client.AS_ApplyUpdates("timeout", "row", 0, out errorCount, ref ownerData)).Message);
                Assert.DoesNotContain("AS_ApplyUpdates", server.Log.ToString());
            }
            // A fresh Server for each call keeps one dropped session from affecting the next
            // check.
            using (var server = new Server())
            {
                server.Restart();
                Assert.Equal("System.TimeoutException  " + Inactivity,
                    Assert.Throws<COMException>(() => server.Client.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error)).Message);
                Assert.DoesNotContain("EjecutarSQL", server.Log.ToString());
            }
        }

        [Fact]
        public void ExecuteGenericAndBuscarFechaServidorDoNotRetry()
        {
            object parameters = null, ownerData = null, dataOut;
            using (var server = new Server())
            {
                server.Restart();
                Assert.Equal("System.TimeoutException" + Inactivity,
                    Assert.Throws<COMException>(() => server.Client.AS_Execute("p", "x", ref parameters, ref ownerData)).Message);
            }
            using (var server = new Server())
            {
                server.Restart();
                Assert.Equal("System.TimeoutException" + Inactivity,
                    Assert.Throws<COMException>(() => server.Client.Generic(new object[] { "a" }, out dataOut)).Message);
            }
            using (var server = new Server())
            {
                server.Restart();
                Assert.Equal("System.TimeoutException  " + Inactivity,
                    Assert.Throws<COMException>(() => server.Client.BuscarFechaServidor()).Message);
            }
        }

        [Fact]
        public void ProgramLoginOnADroppedSessionReturnsZeroWithTheErrorText()
        {
            using (var server = new Server())
            {
                object dataOut;
                string error;
                server.Restart();
                // After the drop, the login is expected to return 0 rather than a failure code,
                // with dataOut set to 0 and the error text filled in.
                Assert.Equal(0, server.Login("ana", out dataOut, out error));
                Assert.Equal(0, dataOut);
                Assert.NotEmpty(error);
            }
        }

        [Fact]
        public void NonArrayArguments()
        {
            using (var server = new Server())
            {
                object dataOut;
                // AS_DataRequest with a string is expected to throw InvalidCastException directly.
                // BuscarPathProgramaArreglo is expected to report it as a COMException whose
                // message starts with the type name.
                Assert.Throws<InvalidCastException>(() => server.Client.AS_DataRequest("p", "x"));
                Assert.StartsWith("System.InvalidCastException  ",
                    Assert.Throws<COMException>(() => server.Client.BuscarPathProgramaArreglo("x", "", "U", "ana", out dataOut)).Message);
            }
        }
    }

    /// <summary>How KNmCinva shapes its COM arguments into the contract's arrays.</summary>
    public class ArgumentTests
    {
        [Fact]
        public void GetRecordsWrapsParamsAndHandsThemBackEmpty()
        {
            using (var server = new Server())
            {
                int recsOut;
                object ownerData = null, parameters = DBNull.Value;
                // DBNull as Params is expected to travel as a one-element array holding an empty
                // string, and a string as a one-element array holding that string. The log lines
                // check both shapes.
                server.Client.AS_GetRecords("shape", -1, out recsOut, 0, "", ref parameters, ref ownerData);
                // The caller's variable is expected to be an empty string after each call,
                // whatever was passed in.
                Assert.Equal("", parameters);
                parameters = "x";
                server.Client.AS_GetRecords("shape", -1, out recsOut, 0, "", ref parameters, ref ownerData);
                Assert.Equal("", parameters);
                // Fields in order: provider, Count, Options, CommandText, Params in braces, and
                // OwnerData shown as null.
                Assert.Contains("\"shape\" -1 0 \"\" {\"\"} null", server.Log.ToString());
                Assert.Contains("\"shape\" -1 0 \"\" {\"x\"} null", server.Log.ToString());
            }
        }

        [Fact]
        public void DataRequestAndGenericSendDBNullAsOneEmptyString()
        {
            using (var server = new Server())
            {
                object dataOut;
                Assert.Equal("", server.Client.AS_DataRequest("p", DBNull.Value));
                Assert.Equal(1, server.Client.Generic(DBNull.Value, out dataOut));
                Assert.Equal(new object[] { "" }, (object[])dataOut);
            }
        }
    }
}
