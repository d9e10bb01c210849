// Stand-in for the remote application server, which can't be had: a console program that hosts
// the project's contract IKBpSindiWCF at net.tcp://localhost:PORT/IKBpSindiWCF, one instance per
// session, and computes each answer from what the call sent. There is no database: nothing is
// stored and no SQL is executed. Usage: mono AppServer.exe PORT
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KBpSindiBD.ServiceReference;

namespace Stubs
{
    // Mono's WCF sends a FaultException's own text only when exception details are included.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IKBpSindiWCF
    {
        private string user;
        private readonly List<string> providers = new List<string>();

        public static ServiceHost Open(int port)
        {
            ServiceHost host = new ServiceHost(typeof(AppServer));
            KnownTypesBehavior.Apply(host.AddServiceEndpoint(typeof(IKBpSindiWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/IKBpSindiWCF"));
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            Open(int.Parse(args[0]));
            Console.WriteLine("Stand-in application server listening on port " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Prints the call; any call but ProgramLogin needs a logged-in session.</summary>
        private void Log(string call, object value)
        {
            Console.WriteLine(call + " user=" + user + " " + Show(value));
            if (user == null && call != "ProgramLogin")
                throw new FaultException(call + ": the session has not logged in");
        }

        private void Log(string call, string provider, object value)
        {
            Log(call, provider + " " + Show(value));
            if (!providers.Contains(provider))
                providers.Add(provider);
        }

        private static string Show(object value)
        {
            object[] array = value as object[];
            return array == null ? Convert.ToString(value) : "[" + string.Join(", ", array.Select(Show)) + "]";
        }

        private static string Item(object[] data, int index)
        {
            return data != null && data.Length > index ? Convert.ToString(data[index]) : "";
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", Item(pDataIN, 0));
            pDataOUT = null;
            pStError = "";
            if (Item(pDataIN, 0) == "" || Item(pDataIN, 1) == "")
            {
                pStError = "Login refused: user and password are required";
                return 1;
            }
            user = Item(pDataIN, 0);
            pDataOUT = new object[] { user };
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Log("BuscarFechaServidor", null);
            return DateTime.Now;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Log("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public object CargarAsociados(ref object[] pDataIn, out object[] pDataOut)
        {
            Log("CargarAsociados", pDataIn);
            pDataOut = pDataIn;
            return pDataIn.Length;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Log("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Log("ActualizarSalidas", pStCodProg);
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Log("AsignaEmpresa", Item(pDataIN, 0));
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Log("BuscarPathProgramaArreglo", pArrPrograma);
            pDataOUT = pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray();
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("EjecutarSQL", Item(pDataIN, 0));
            pDataOUT = null;
            pStError = "";
            if (Item(pDataIN, 0) == "")
            {
                pStError = "EjecutarSQL: the SQL text is empty";
                return 1;
            }
            pDataOUT = pDataIN;
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Log("AS_ApplyUpdates", ProviderName, Delta);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Log("AS_GetRecords", ProviderName, CommandText);
            RecsOut = Params.Length;
            return new object[] { ProviderName, CommandText }.Concat(Params).ToArray();
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Log("AS_DataRequest", ProviderName, Data);
            return Data;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Log("AS_GetParams", ProviderName, null);
            return new object[] { ProviderName };
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Log("AS_RowRequest", ProviderName, Row);
            return new object[] { ProviderName, Row, RequestType };
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Log("AS_Execute", ProviderName, CommandText);
            Params = new object[] { CommandText, Params };
        }

        public object AS_GetProviderNames()
        {
            Log("AS_GetProviderNames", null);
            return string.Join(";", providers);
        }
    }
}
