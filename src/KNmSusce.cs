/*
 * Exposes a COM class that forwards Midas IAppServer calls and the application's own calls to a
 * remote service over a single channel held in one field. Set_Appserver builds that channel, and
 * ProgramLogin signs in and remembers its input. When a call finds the connection dropped or timed
 * out, several members call InicializaServer to rebuild the channel, replay that login, and repeat
 * the request once; other members report the loss instead. Service faults and other exceptions
 * become COMException, so COM clients see a failed HRESULT. Dispose closes the channel, or aborts
 * it when it has faulted.
 */
using System;
using System.Runtime.InteropServices;
using Midas;
using KactusDiscovery;
using System.ServiceModel;
using KNmSusceBD.ServiceReference;

namespace KNmSusceBD
{
    /// <summary>
    /// AutoDual makes COM generate a dual class interface from the public members, so late-bound
    /// and early-bound clients both reach the IAppServer and IKNmSusce methods; the ProgId lets
    /// clients create the object by name.
    /// </summary>
    [Guid("4C2738B3-0A8D-410B-A9CF-EC2422DA1B77")]
    [ComVisible(true)]
    [ProgId("KNmSusceBD.KNmSusce")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class KNmSusce : IKNmSusce, IAppServer, IDisposable
    {
        /// <summary>
        /// Put after the exception type name when a timeout, or in some members a lost connection,
        /// is reported, in place of the exception's own message.
        /// </summary>
        private string InactivityMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Current service channel; it is null until Set_Appserver runs and is replaced on every
        /// reconnection.
        /// </summary>
        IAppServerWcfContract com;
        /// <summary>
        /// Input of the last ProgramLogin call, replayed by InicializaServer when it signs in again
        /// after a reconnection.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// This field and g_Txterror receive the results of the replayed login, which
        /// InicializaServer reads to decide whether to throw.
        /// </summary>
        object g_data_out;
        string g_Txterror;

        /// <summary>
        /// This field and g_service keep the endpoint given to Set_Appserver, so InicializaServer
        /// can reconnect to the same place.
        /// </summary>
        string g_server;
        string g_service;


        /// <summary>
        /// Nothing is set up here. Until Set_Appserver runs, a service call hits a null com, and
        /// the resulting NullReferenceException reaches the caller wrapped in a COMException.
        /// </summary>
        public KNmSusce()	{ }

        // InicializaServer
        private void InicializaServer( )
        {
            // Rebuilds the channel to the stored endpoint before logging in again, so the login
            // and the caller's retry both use the new channel.
            Set_Appserver(g_server, g_service);

            int llLogin;

            // ProgramLogin writes the stored input back into g_data_in, which leaves it unchanged,
            // and puts its results into the shared fields tested below.
            llLogin = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);

            // A refused login (1) aborts the retry, as does ProgramLogin's own communication or
            // timeout handler, which answers 0 with an output of 0 and the error text.
            if (llLogin == 1 || g_data_out is int)
                throw new COMException(g_Txterror);
        }


        // Set AppServer
        public void Set_Appserver(String pStServer, String pStService)
        {
            g_server = pStServer;
            g_service = pStService;
            // The previous channel, possibly the dropped one, is aborted before the new one is made.
            if (com != null)
                ((IClientChannel)com).Abort();
            // The channel is later cast to IClientChannel for Abort, Close and State, so the
            // object ServiceWrapper returns must implement that interface.
            com = new ServiceWrapper<IAppServerWcfContract>(pStServer, pStService).Channel;
        }


        #region IAppServer  Interface Implementation

        // AS_ApplyUpdates
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // FaultException derives from CommunicationException, so its catch must stay ahead of
            // the reconnecting one; otherwise a fault reported by the service would cause a
            // reconnection and a second attempt.
            try
            {
                object data_out;
                data_out = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null reply is returned as DBNull.Value, which COM interop passes as a Null
                // variant rather than Empty.
                if (data_out == null)
                    return DBNull.Value;
                else
                    return data_out;
            }
            catch (System.ServiceModel.FaultException e)
            { throw new COMException(e.Message); }
            catch (System.ServiceModel.CommunicationException)
            {
                // The repeated call runs outside the try, so whatever it throws reaches the caller
                // as is, without being wrapped in a COMException; the same holds for every retry
                // in this class.
                InicializaServer();

                object data_out;
                data_out = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (data_out == null)
                    return DBNull.Value;
                else
                    return data_out;
            }
            catch (TimeoutException)
            {
                InicializaServer();

                object data_out;
                data_out = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (data_out == null)
                    return DBNull.Value;
                else
                    return data_out;
            }
            catch (Exception e)
            { throw new COMException(e.GetType().FullName + e.Message); }
        }

        // AS_GetRecords
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // Empty values are normalised before the call. For example, a DBNull Params becomes
            // "", and the next step wraps it into the one-element array {""}.
            if (CommandText == null)
                CommandText = "";
            if (Params is System.DBNull)
                Params = "";

            object[] lArrParam;
            // An object[] is sent unchanged, and any other value is wrapped in a one-element
            // array; for example, Params = 5 is sent as {5}.
            if ((Params is object[]) && !(Params is System.DBNull))
                lArrParam = (object[])Params;
            else
            {
                lArrParam = new object[1];
                lArrParam[0] = Params;
            }

            try
            {
                object data_out;
                data_out = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lArrParam, ref OwnerData);
                // Params is reset to "" after the call, so anything the service writes back into
                // lArrParam is not passed on to the caller.
                Params = "";
                return data_out;
            }
            catch (System.ServiceModel.FaultException e)
            { throw new COMException(e.Message); }
            catch (System.ServiceModel.CommunicationException)
            {
                // The retry reuses lArrParam, which was built before the try, so the same
                // normalised parameters are sent again.
                InicializaServer();

                object data_out;
                data_out = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lArrParam, ref OwnerData);

                Params = "";
                return data_out;
            }
            catch (TimeoutException)
            {
                InicializaServer();

                object data_out;
                data_out = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lArrParam, ref OwnerData);

                Params = "";
                return data_out;
            }
            catch (Exception e)
            { throw new COMException(e.GetType().FullName + e.Message); }
        }

        // AS_DataRequest
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] lArrParam;
            // A DBNull Data is sent as {""}, and any other value is cast to object[]. The cast
            // sits before the try, so a non-array value escapes as InvalidCastException rather
            // than a COMException.
            if (!(Data is System.DBNull))
                lArrParam = (object[])Data; 
            else
            {
                lArrParam = new object[1];
                lArrParam[0] = "";
            }          

            try
            {
                return com.AS_DataRequest(ProviderName, lArrParam);
            }
            catch (System.ServiceModel.FaultException e)
            { throw new COMException(e.Message); }
            catch (System.ServiceModel.CommunicationException)
            {
                // Only a lost connection is retried here; a timeout is reported as a COMException
                // carrying InactivityMessage.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, lArrParam);
            }
            catch (TimeoutException e)
            { throw new COMException(e.GetType().FullName + InactivityMessage); }
            catch (Exception e)
            { throw new COMException(e.GetType().FullName + e.Message); }
        }

        // AS_GetProviderNames
        public object AS_GetProviderNames()
        {          
            try
            {
                // Errors follow the same pattern as AS_DataRequest: a lost connection reconnects
                // and retries once, while a timeout is reported with InactivityMessage.
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException e)
            { throw new COMException(e.Message); }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            { throw new COMException(e.GetType().FullName + InactivityMessage); }
            catch (Exception e)
            { throw new COMException(e.GetType().FullName + e.Message); }
        }     

        // AS_GetParams
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // OwnerData is passed by reference, so both the first attempt and the retry can
                // change what the caller gets back.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            { throw new COMException(e.Message); }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            { throw new COMException(e.GetType().FullName + InactivityMessage); }
            catch (Exception e)
            { throw new COMException(e.GetType().FullName + e.Message); }
        }

        // AS_RowRequest
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                // Errors are handled as in AS_DataRequest; Row is forwarded without any
                // conversion.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            { throw new COMException(e.Message); }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            { throw new COMException(e.GetType().FullName + InactivityMessage); }
            catch (Exception e)
            { throw new COMException(e.GetType().FullName + e.Message); }
        }

        // AS_Execute
        public void AS_Execute(string ProviderName, string CommandText, ref object Params,ref object OwnerData)
        {
            try
            {
                 // Unlike the other IAppServer members, this one never reconnects; a lost
                 // connection is reported with the exception's own message.
                 com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            { throw new COMException(e.Message); }
            catch (System.ServiceModel.CommunicationException e)
            { throw new COMException(e.Message); }
            catch (TimeoutException e)
            { throw new COMException(e.GetType().FullName + InactivityMessage); }
            catch (Exception e)
            { throw new COMException(e.GetType().FullName + e.Message); }
        }



	    #endregion



        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the cast and the service call, so a later
                // reconnection replays it even if this login fails.
                g_data_in = p_data_in;

                // The cast sits inside the try, so a non-array input ends in the last catch and
                // becomes a COMException.
                object[] lDataIN = (object[])p_data_in;
                object[] lDataOUT;

                int llResp = com.ProgramLogin(lDataIN, out lDataOUT, out p_txtError);
                p_data_out = lDataOUT;

                return llResp;
            }
            catch (System.ServiceModel.FaultException e)
            { throw new COMException(e.Message); }
            catch (System.ServiceModel.CommunicationException e)
            {
                // This handler does not reconnect, since InicializaServer itself calls
                // ProgramLogin and would otherwise recurse.
                p_data_out = 0;
                p_txtError = e.Message;

                return 0;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;

                return 0;
            }
            catch (Exception e)
            { throw new COMException(e.Message); }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] lDataIN;
            // A DBNull input is sent as {""}; anything else must be an object[], and the cast runs
            // before the try.
            if (pDataIN is DBNull)
            {
                lDataIN = new object[1];
                lDataIN[0] = "";
            }
            else
                lDataIN = (object[])pDataIN;

            // No reconnection is attempted here: both a lost connection and a timeout become a
            // COMException carrying InactivityMessage.
            try
            {
                object[] lDataOUT;
                int llResp = com.Generic(lDataIN, out lDataOUT);
                pDataOUT = lDataOUT;

                return llResp;
            }
            catch (System.ServiceModel.FaultException e)
            { throw new COMException(e.Message); }
            catch (System.ServiceModel.CommunicationException e)
            { throw new COMException(e.GetType().FullName + InactivityMessage); }
            catch (TimeoutException e)
            { throw new COMException(e.GetType().FullName + InactivityMessage); }
            catch (Exception e)
            { throw new COMException(e.GetType().FullName + e.Message); }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                // From here on, error texts put two spaces between the exception type name and the
                // message.
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException e)
            { throw new COMException(e.Message); }
            catch (System.ServiceModel.CommunicationException e)
            { throw new COMException(e.GetType().FullName + "  " + InactivityMessage); }
            catch (TimeoutException e)
            { throw new COMException(e.GetType().FullName + "  " + InactivityMessage); }
            catch (Exception e)
            { throw new COMException(e.GetType().FullName + "  " + e.Message); }

        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                 // A lost connection or a timeout ends the call with InactivityMessage and no
                 // retry.
                 com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException e)
            { throw new COMException(e.Message); }
            catch (System.ServiceModel.CommunicationException e)
            { throw new COMException(e.GetType().FullName + "  " + InactivityMessage); }
            catch (TimeoutException e)
            { throw new COMException(e.GetType().FullName + "  " + InactivityMessage); }
            catch (Exception e)
            { throw new COMException(e.GetType().FullName + "  " + e.Message); }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a non-array program list is reported through the
                // last catch as a COMException.
                object[] lDataIN = (object[])pArrPrograma;
                object[] lDataOUT;

                 com.BuscarPathProgramaArreglo(lDataIN, pStParams, pStTipUsua, pStCodUsua, out lDataOUT);
                 pDataOUT = lDataOUT;
            }
            catch (System.ServiceModel.FaultException e)
            { throw new COMException(e.Message); }
            catch (System.ServiceModel.CommunicationException e)
            { throw new COMException(e.GetType().FullName + "  " + InactivityMessage); }
            catch (TimeoutException e)
            { throw new COMException(e.GetType().FullName + "  " + InactivityMessage); }
            catch (Exception e)
            { throw new COMException(e.GetType().FullName + "  " + e.Message); }

        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The return value is whatever the service answers, passed through unchanged.
                object[] lDataIN = (object[])pDataIN;

                return com.GenerarRMT(lDataIN);
            }
            catch (System.ServiceModel.FaultException e)
            { throw new COMException(e.Message); }
            catch (System.ServiceModel.CommunicationException e)
            { throw new COMException(e.GetType().FullName + "  " + InactivityMessage); }
            catch (TimeoutException e)
            { throw new COMException(e.GetType().FullName + "  " + InactivityMessage); }
            catch (Exception e)
            { throw new COMException(e.GetType().FullName + "  " + e.Message); }

        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Nothing is returned, so success is known only by the absence of a COMException.
                object[] lDataIN = (object[])pDataIN;
                 com.AsignaEmpresa(lDataIN);
            }
            catch (System.ServiceModel.FaultException e)
            { throw new COMException(e.Message); }
            catch (System.ServiceModel.CommunicationException e)
            { throw new COMException(e.GetType().FullName + "  " + InactivityMessage); }
            catch (TimeoutException e)
            { throw new COMException(e.GetType().FullName + "  " + InactivityMessage); }
            catch (Exception e)
            { throw new COMException(e.GetType().FullName + "  " + e.Message); }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {           
            try
            {
				// Each catch casts pDataIN again, because lDataIN declared inside the try is out
				// of scope there.
				object[] lDataIN = (object[])pDataIN;
                object[] lDataOUT;
                int llResp = com.EjecutarSQL(lDataIN, out lDataOUT, out pStError);              
                pDataOUT = lDataOUT;
				
                return llResp;
            }
            catch (System.ServiceModel.FaultException e)
            { throw new COMException(e.Message); }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnects and repeats the statement once; pStError is the error text from the
                // repeated call.
                InicializaServer();

		        object[] lDataIN = (object[])pDataIN;
                object[] lDataOUT;
                int llResp = com.EjecutarSQL(lDataIN, out lDataOUT, out pStError);              
                pDataOUT = lDataOUT;

                return llResp;
            }
            catch (TimeoutException)
            {
                InicializaServer();

                object[] lDataIN = (object[])pDataIN;
                object[] lDataOUT;
                int llResp = com.EjecutarSQL(lDataIN, out lDataOUT, out pStError);
                pDataOUT = lDataOUT;

                return llResp;
            }
            catch (Exception e)
            { throw new COMException(e.GetType().FullName + "  " + e.Message); }
        }

        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                // No retry is attempted here. A lost connection or a timeout returns 0, with a
                // boxed 0 in pDataOut and the exception text in pStError, which is the same shape
                // ProgramLogin gives.
                object[] lDataIN = (object[])pDataIn;
                object[] lDataOUT;
                int llResp = com.Procesar(lDataIN, out lDataOUT, out pStError);
                pDataOut = lDataOUT;

                return llResp;
            }
            catch (System.ServiceModel.FaultException e)
            { throw new COMException(e.Message); }
            catch (System.ServiceModel.CommunicationException e)
            {
                pDataOut = 0;
                pStError = e.Message;
                return 0;
            }
            catch (System.TimeoutException e)
            {
                pDataOut = 0;
                pStError = e.Message;
                return 0;
            }
            catch (Exception e)
            { throw new COMException(e.GetType().FullName + "  " + e.Message); }
        }
      
         public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                // Unlike Procesar, this call reconnects and retries once on a lost connection or a
                // timeout.
                object[] lDataIN = (object[])pDataIn;
                object[] lDataOUT;
                int llResp = com.Progreso(lDataIN, out lDataOUT, out pStError);
                pDataOut = lDataOUT;
                return llResp;
            }
            catch (System.ServiceModel.FaultException e)
            { throw new COMException(e.Message); }
            catch (System.ServiceModel.CommunicationException)
            {
                // The login replayed here uses the input of the last ProgramLogin call, so a
                // session started under other credentials is not restored.
                InicializaServer();       

                 object[] lDataIN = (object[])pDataIn;
                 object[] lDataOUT;
                int llResp = com.Progreso(lDataIN, out lDataOUT, out pStError);
                pDataOut = lDataOUT;

                return llResp;
            }
            catch (TimeoutException)
            {
                InicializaServer();

                 object[] lDataIN = (object[])pDataIn;
                 object[] lDataOUT;
                int llResp = com.Progreso(lDataIN, out lDataOUT, out pStError);
                pDataOut = lDataOUT;

                return llResp;
            }
            catch (Exception e)
            { throw new COMException(e.GetType().FullName + "  " + e.Message); }
        }


        // Dispose
        public void Dispose()
        {
            // Close on a faulted WCF channel throws, so a faulted channel is aborted instead; a
            // null com, when Set_Appserver never ran, is skipped.
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }

    }
}
