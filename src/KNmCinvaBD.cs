/*
 * Exposes a COM-visible client that forwards its calls to a WCF service channel and turns .NET
 * exceptions into COMException for COM callers. Set_Appserver builds the channel from a host and
 * port and must run first; ProgramLogin then sends the login data and keeps a copy. Several
 * methods react to a CommunicationException by calling InicializaServer, which rebuilds the
 * channel from the stored host and port, replays the stored login and retries the operation once.
 * Arguments arrive as object (COM variants) and are converted to the object[] shapes the service
 * contract expects; in several methods a DBNull input becomes a one-element array holding an empty
 * string.
 */
using KactusDiscovery;
using KNmCinvaBD.ServiceReference;
using Midas;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace KNmCinvaBD
{
    /// <summary>
    /// COM contract for the non-AS_ members; the Guid fixes its COM identity, so changing it or
    /// reordering members breaks already-compiled COM clients that bind to it.
    /// </summary>
    [Guid("BEC2E576-2BB8-41E9-82D7-F1418864C6C9"), ComVisible(true)]
    public interface IKNmCinva
    {
        void Set_Appserver(string host, string port);
        /// <summary>
        /// Returns the service's result code; a lost connection or timeout yields 0 plus the error
        /// text rather than an exception.
        /// </summary>
        int ProgramLogin(object p_data_in, out  object p_data_out, out  string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);



    }

    /// <summary>
    /// COM clients create this class through the ProgId; AutoDual publishes a class interface that
    /// also carries the AS_ methods, so its public member order matters to early-bound clients too.
    /// </summary>
    [ComVisible(true), ProgId("KNmCinvaBD.KNmCinva"), Guid("EE77B9FE-DF9C-4FEE-9B3A-C1978641CE0E"), ClassInterface(ClassInterfaceType.AutoDual)]
    public class KNmCinva : IKNmCinva, IAppServer, IDisposable
    {
        /// <summary>
        /// Service channel; null until Set_Appserver runs, and replaced with a new one on every
        /// reconnect.
        /// </summary>
        private IKNmCinvaWCF com;

        /// <summary>
        /// Login input from the last ProgramLogin call, replayed by InicializaServer after a lost
        /// connection.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receives the output of a replayed login; g_Txterror becomes the COMException message
        /// when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Host and port from the last Set_Appserver call, kept so InicializaServer can rebuild the
        /// channel.
        /// </summary>
        private string g_host;
        private string g_port;
        /// <summary>
        /// Appended after the exception type name when a call times out or, in some methods, loses
        /// its connection.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        public KNmCinva()
        {
        }

        /// <summary>
        /// Reconnects in two ordered steps: a fresh channel first, then the login on it, because
        /// the retried call needs a logged-in session on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(this.g_host, this.g_port);
            // Only a result of 1 aborts the reconnect; ProgramLogin returns 0 on connection or
            // timeout errors, so those do not throw here and the retried call meets the failure
            // instead.
            if (ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
                throw new COMException(this.g_Txterror);
        }

        public void Set_Appserver(string host, string port)
        {
            this.g_host = host;
            this.g_port = port;
            // Assigning a new channel makes every later call use it; the previous channel object
            // is simply replaced in this field.
            this.com = new ServiceWrapper<IKNmCinvaWCF>(host, port).Channel;
        }

        private void OnChannelFaulted(object sender, System.EventArgs e)
        {

        }

        public object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object result;
            #region
            // FaultException derives from CommunicationException, so it is caught first; faults
            // sent by the service are passed on with their own message and never retried.
            try
            {
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value so the COM caller receives a Null
                // variant.
                if (result == null)
                    return DBNull.Value;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and repeats the call once; this retry sits outside the try, so a
                // second failure reaches the caller as the raw .NET exception.
                InicializaServer();
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                    return DBNull.Value;
                else
                    return result;
            }
            catch (TimeoutException ex)
            {
                // A timeout is not retried: a slow server may already have applied the delta, and
                // sending it again would apply it twice. The caller gets the exception type name
                // followed by the inactivity message.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                // Any other error is reported as the exception type name directly followed by its
                // message, with no separator.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
            #endregion
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The service receives an empty string in place of a null command text.
            if (CommandText == null)
                CommandText = "";

            // A DBNull parameter becomes an empty string, which the next check then wraps in an
            // array.
            if (Params == System.DBNull.Value)
                Params = "";

            object[] Param;
            // Non-array parameters are wrapped in a one-element array: Params 5 becomes [5], and
            // DBNull becomes [""]; an object[] is passed through unchanged.
            if (!(Params is object[]) || Params == System.DBNull.Value)
            {
                Param = new object[1];
                Param[0] = Params;
            }
            else
                Param = (object[])Params;

            object result;
            #region
            try
            {
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Param, ref OwnerData);
                // After a successful call the caller's ref argument always comes back as an empty
                // string, whatever the service returned in Param.
                Params = "";
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Param, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                // Here a timeout is handled like a lost connection: reconnect, log in again and
                // retry once.
                InicializaServer();
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Param, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
            #endregion
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] Datos;

            // DBNull is sent as [""]; any other value must be an object[], since the cast throws
            // before the try for other types and that exception is not wrapped.
            if (Data == System.DBNull.Value)
            {
                Datos = new object[1];
                Datos[0] = "";
            }
            else
                Datos = (object[])Data;

            #region
            try
            {
                return com.AS_DataRequest(ProviderName, Datos);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, Datos);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
            #endregion
        }

        /// <summary>
        /// Same reconnect-and-retry-once handling as the other AS_ reads; only timeouts and other
        /// errors become COMExceptions here.
        /// </summary>
        public object AS_GetProviderNames()
        {
            #region
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
            #endregion
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            #region
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }

            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
            #endregion
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            #region
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }

            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
            #endregion
        }

        /// <summary>
        /// Unlike the other AS_ methods, a lost connection is not retried: it becomes a
        /// COMException carrying the connection error's message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            #region
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }

            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
            #endregion
        }

        /// <summary>
        /// Forwards the login and returns the service's code; connection and timeout errors are
        /// returned as 0 with their message in p_txtError instead of being thrown.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast and the call, so even an input that fails here is what
                // InicializaServer replays later.
                g_data_in = p_data_in;
                // A non-array input makes this cast throw InvalidCastException, which the last
                // catch turns into a COMException.
                object[] p_datain = (object[])p_data_in;
                object[] p_dataout;
                int ret = com.ProgramLogin(p_datain, out p_dataout, out p_txtError);
                p_data_out = p_dataout;
                return ret;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                // The output is set to a boxed 0, not an array, so callers must check the return
                // code before reading it.
                p_data_out = 0;
                p_txtError = ce.Message;
                return 0;
            }
            catch (TimeoutException te)
            {
                p_data_out = 0;
                p_txtError = te.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// Sends DBNull as [""] and returns the service's code; no error is retried, and connection
        /// loss is reported with the inactivity message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pData;
            if (pDataIN == System.DBNull.Value)
            {
                pData = new object[1];
                pData[0] = "";
            }
            else
                pData = (object[])pDataIN;
            #region
            try
            {
                object[] p_dataout;

                int ret = com.Generic(pData, out p_dataout);
                pDataOUT = p_dataout;
                return ret;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
            #endregion

        }

        /// <summary>
        /// Returns the server's date and time; errors carry two spaces between the exception type
        /// name and the text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {

            #region
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
            #endregion
        }

        /// <summary>
        /// Tells the service to update outputs for the given program code; failures are never
        /// retried.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {

            #region
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
            #endregion
        }

        /// <summary>
        /// The program argument must be an object[]; the service's output array is handed back
        /// unchanged as pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            #region
            try
            {
                object[] pPrograma = (object[])pArrPrograma;
                object[] p_dataout;
                com.BuscarPathProgramaArreglo(pPrograma, pStParams, pStTipUsua, pStCodUsua, out p_dataout);
                pDataOUT = p_dataout;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
            #endregion

        }

        /// <summary>
        /// Returns the service's integer result; the input is cast to object[] inside the try, so a
        /// wrong type becomes a COMException.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            #region
            try
            {
                object[] pData = (object[])pDataIN;
                return com.GenerarRMT(pData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
            #endregion
        }

        /// <summary>
        /// Passes the array to the service and returns nothing; every failure is reported as a
        /// COMException, without reconnecting.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            #region
            try
            {
                object[] pData = (object[])pDataIN;
                com.AsignaEmpresa(pData);

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
            #endregion
        }

        /// <summary>
        /// Forwards the statement data and returns the service's code with its error text in
        /// pStError.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            #region
            try
            {
                object[] pData = (object[])pDataIN;
                object[] p_dataout;
                int ret = com.EjecutarSQL(pData, out p_dataout, out pStError);
                pDataOUT = p_dataout;
                return ret;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects, casts the input again and repeats the statement once; errors in this
                // retry are not wrapped.
                InicializaServer();
                object[] pData = (object[])pDataIN;
                object[] p_dataout;
                int ret = com.EjecutarSQL(pData, out p_dataout, out pStError);
                pDataOUT = p_dataout;
                return ret;
            }
            catch (TimeoutException te)
            {
                // A timeout is not retried, since the server may have run the statement already.
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
            #endregion
        }

        /// <summary>
        /// Ends the session on the current channel, if Set_Appserver ever created one.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                // A faulted channel is aborted because closing it would throw; otherwise Close
                // shuts it down gracefully.
                if (channel.State == CommunicationState.Faulted)
                    channel.Abort();
                else
                    channel.Close();
            }
        }



    }

}
