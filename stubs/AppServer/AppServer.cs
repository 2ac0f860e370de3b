// Plain stand-in for the application server, which is not rebuilt: it hosts IAppServerWcfContract
// on net.tcp at localhost and answers each call from its input and from what the session holds
// (the logged-in user, the company of AsignaEmpresa, the program of ActualizarSalidas).
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using KNmSusceBD.ServiceReference;

namespace AppServer
{
    // Mono's dispatcher hands a thrown FaultException on with its text only when exception detail is included.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IAppServerWcfContract
    {
        string user = "", company = "", program = "", process = "";
        int steps, done;
        readonly List<string> providers = new List<string>();

        public static ServiceHost Open(int port, string service)
        {
            ServiceHost host = new ServiceHost(typeof(AppServer));
            host.AddServiceEndpoint(typeof(IAppServerWcfContract), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/" + service);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8523;
            string service = args.Length > 1 ? args[1] : "AppServer";
            Open(port, service);
            Console.WriteLine("Listening on net.tcp://localhost:{0}/{1} (Ctrl+C stops)", port, service);
            Thread.Sleep(Timeout.Infinite);
        }

        // A provider the server could not serve is refused; the others are remembered for AS_GetProviderNames.
        string Provider(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new FaultException("Proveedor no indicado");
            if (!providers.Contains(name))
                providers.Add(name);
            return name;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            OwnerData = Provider(ProviderName) + " aplicado " + Delta + " por " + user;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Params.Length;
            return Provider(ProviderName) + " " + CommandText + " " + user;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Provider(ProviderName) + " " + Data.Length + ":" + string.Join(",", Data) + " " + user;
        }

        public object AS_GetProviderNames()
        {
            return string.Join(",", providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            OwnerData = user;
            return Provider(ProviderName) + " params";
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Provider(ProviderName) + " fila " + Row + " tipo " + RequestType;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            OwnerData = Provider(ProviderName) + " " + CommandText + " " + Params + " " + user;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = new object[0];
            pStError = "";
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pStError = "Usuario no indicado";
                return 1;
            }
            user = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[] { user };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = new object[] { string.Join(",", pDataIN), user };
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            program = pStCodProg;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = Array.ConvertAll(pArrPrograma, p => (object)(p + ".exe " + pStParams + " " + pStTipUsua + " " + pStCodUsua + " salida " + program));
        }

        public int GenerarRMT(object[] pDataIN)
        {
            if (company == "")
                throw new FaultException("Empresa no asignada");
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            company = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            if (string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
                throw new FaultException("SQL vacío");
            pDataOUT = new object[] { pDataIN[0], company, user };
            pStError = "";
            return pDataIN.Length - 1;
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            process = Convert.ToString(pDataIn[0]);
            steps = pDataIn.Length;
            done = 0;
            pDataOut = new object[] { process, user };
            pStError = "";
            return steps;
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            if (done < steps)
                done++;
            pDataOut = new object[] { process, done + "/" + steps };
            pStError = "";
            return done;
        }
    }
}
