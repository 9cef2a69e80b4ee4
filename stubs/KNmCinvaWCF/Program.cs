// Plain stand-in for the application server that KNmCinva talks to; the real one is not rebuilt.
// `KNmCinvaWCF.exe [port]` (default 8523) serves IKNmCinvaWCF over net.tcp on this machine. Each
// answer is made from what its call received: records are kept per provider in memory while the
// process runs, and every call writes one line to the console.
using KNmCinvaBD.ServiceReference;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;

namespace KNmCinvaWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmCinvaService : IKNmCinvaWCF
    {
        private static readonly Dictionary<string, List<string>> records = new Dictionary<string, List<string>>();
        private string user;

        public static ServiceHost Open(int port)
        {
            var host = new ServiceHost(typeof(KNmCinvaService));
            host.AddServiceEndpoint(typeof(IKNmCinvaWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/IKNmCinvaWCF");
            host.Open();
            return host;
        }

        private static string Show(object value)
        {
            if (value == null)
                return "null";
            if (value is object[] items)
                return "{" + string.Join(", ", items.Select(Show)) + "}";
            if (value is string)
                return "\"" + value + "\"";
            return value.ToString();
        }

        private void Received(string operation, params object[] values)
        {
            Console.WriteLine(operation + " " + (this.user ?? "(no login)") + ": " + string.Join(" ", values.Select(Show)));
            if (this.user == null)
                throw new FaultException(operation + ": the session has not logged in");
        }

        private static List<string> Provider(string name)
        {
            List<string> list;
            if (!records.TryGetValue(name, out list))
                records[name] = list = new List<string>();
            return list;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin: " + Show(pDataIN));
            string name = Convert.ToString(pDataIN[0]);
            pDataOUT = null;
            if (name == "")
            {
                pStError = "ProgramLogin: no user was given";
                return 1;
            }
            this.user = name;
            pDataOUT = new object[] { name };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Received("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (records)
                Provider(ProviderName).Add(Convert.ToString(Delta));
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Received("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            lock (records)
            {
                List<string> list = Provider(ProviderName);
                List<string> taken = Count == -1 ? list : list.Take(Count).ToList();
                RecsOut = taken.Count;
                return string.Join("\n", taken);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Received("AS_DataRequest", ProviderName, Data);
            return string.Join(";", Data);
        }

        public object AS_GetProviderNames()
        {
            Received("AS_GetProviderNames");
            lock (records)
                return string.Join(";", records.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Received("AS_GetParams", ProviderName, OwnerData);
            lock (records)
                return Provider(ProviderName).Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Received("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Received("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Params = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Received("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Received("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Received("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Received("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Received("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Received("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Received("EjecutarSQL", (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8523;
            using (ServiceHost host = KNmCinvaService.Open(port))
            {
                Console.WriteLine("KNmCinvaWCF stand-in listening on " + host.Description.Endpoints[0].Address);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
