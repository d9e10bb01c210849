/*
 * Gives COM clients an object that forwards each call to a session-bound WCF channel and turns WCF
 * failures into COMException. Set_Appserver must run first to build the channel, and ProgramLogin
 * next. Both keep their inputs in fields so that InicializaServer can rebuild the channel and log
 * in again. On a lost connection some methods reconnect through InicializaServer and resend the
 * call once. Others report the lost connection or timeout with an inactivity message telling the
 * user to log in again. Dispose closes the channel, or aborts it when it is faulted.
 */
using System;



using System.Runtime.InteropServices;

using System.ServiceModel;



namespace KBpSindiBD

{
	[Guid("E4E58431-1C13-4DA2-8DCA-29FE274D791C")]

	[ClassInterface(ClassInterfaceType.AutoDual)]

	[ProgId("KBpSindiBD.KBpSindi")]

	[ComVisible(true)]

	public class KBpSindi : IKBpSindi, Midas.IAppServer, IDisposable

	{

		/// <summary>
		/// Session-bound WCF channel; null until Set_Appserver runs, and replaced on each
		/// reconnect.
		/// </summary>
		private ServiceReference.IKBpSindiWCF com;

		/// <summary>
		/// g_data_in keeps the last login input so that InicializaServer can repeat the login;
		/// g_data_out receives the output of those repeated logins.
		/// </summary>
		private Object g_data_in, g_data_out;

		/// <summary>
		/// g_valueA and g_valueB keep the Set_Appserver arguments for rebuilding the channel;
		/// g_Txterror holds the error text of the last reconnect login.
		/// </summary>
		private String g_Txterror, g_valueA, g_valueB;



		#region FUNCIONES APPSERVER

		/// <summary>
		/// Sends a dataset delta to the server and returns its reply. A lost connection triggers
		/// one reconnect, a new login and a single retry; a timeout, the reconnect and login alone.
		/// </summary>
		public Object AS_ApplyUpdates(String ProviderName, Object Delta, Int32 MaxErrors, out Int32 ErrorCount, ref Object OwnerData)

		{

			Object data_out;

			try

			{

				data_out = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

				// COM clients get DBNull.Value instead of null when the server returns no data.
				if (data_out == null)

					return DBNull.Value;

				else

					return data_out;

			}

			catch (FaultException e)

			{

				// FaultException derives from CommunicationException, so this handler must stay
				// before the next one; a server-side fault is reported with its message only and
				// never triggers a reconnect.
				throw new COMException(e.Message);

			}

			catch (CommunicationException)

			{

				// If the reconnect login is refused, InicializaServer throws a COMException with
				// the login error, and the delta is not resent. An exception from the retry below
				// is thrown inside this catch block, so it is not converted to COMException here.
				InicializaServer();

				Object data_out2;

				data_out2 = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

				if (data_out2 == null)

					return DBNull.Value;

				else

					return data_out2;

			}

			catch (TimeoutException e)

			{

				// The server may already have applied the delta, so it is not sent again.
				InicializaServer();

				// The type name and the inactivity text are joined with no separator, giving
				// "System.TimeoutExceptionEl tiempo...".
				throw new COMException(e.GetType().FullName + InactivityMessage);

			}

			catch (Exception e)

			{

				throw new COMException(e.GetType().FullName + e.Message);

			}

		}



		public Object AS_GetRecords(String ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options, String CommandText, ref Object Params, ref Object OwnerData)

		{

			// The WCF call gets an empty string instead of a null command text.
			if (CommandText == null)

				CommandText = "";

			// DBNull params become an empty string, which the next step wraps as { "" }.
			if (Params is DBNull)

				Params = "";

            Object[] parametros;

            // The contract takes Object[], so an array is passed unchanged and any other value is
            // wrapped in a one-element array; for example, Params = 7 gives { 7 }.
            if ( Params is Object[])

                parametros = (Object[])Params;

            else

            {

                parametros = new Object[1];

                parametros[0] = Params;

            }



            Object data_out;

			try

            {

                data_out = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);

				// Params is reset to an empty string rather than set to the array the server
				// returned through ref parametros.
				Params = "";

				return data_out;

			}

			catch (FaultException e)

			{

				throw new COMException(e.Message);

			}

			catch (CommunicationException)

			{

				InicializaServer();

				Object data_out2;

				data_out2 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);

				Params = "";

				return data_out2;

			}

			catch (TimeoutException)

			{

				// Unlike AS_ApplyUpdates, a timeout here also reconnects and resends the read
				// once.
				InicializaServer();

				Object data_out3;

				data_out3 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);

				Params = "";

				return data_out3;

			}

			catch (Exception e)

			{

				throw new COMException(e.GetType().FullName + e.Message);

			}

		}



		public Object AS_DataRequest(String ProviderName, Object Data)

		{

            Object[] parametros;

            // Data that is not DBNull must already be an Object[]; the cast sits outside the try,
            // so a failing cast is not turned into COMException.
            if (!(Data is DBNull))

                parametros = (Object[])Data;

            else

            {

                parametros = new Object[1];

                parametros[0] = "";

            }



            try

			{

				return com.AS_DataRequest(ProviderName, parametros);

			}

			catch (FaultException e)

			{

				throw new COMException(e.Message);

			}

			catch (CommunicationException)

			{

				InicializaServer();

				return com.AS_DataRequest(ProviderName, parametros);

			}

			catch (TimeoutException e)

			{

				// A timeout is reported without reconnecting, unlike a lost connection.
				throw new COMException(e.GetType().FullName + InactivityMessage);

			}

			catch (Exception e)

			{

				throw new COMException(e.GetType().FullName + e.Message);

			}

		}



		public Object AS_GetProviderNames()

		{

			try

			{

				return com.AS_GetProviderNames();

			}

			catch (FaultException e)

			{

				throw new COMException(e.Message);

			}

			catch (CommunicationException)

			{

				// As in AS_DataRequest, AS_GetParams and AS_RowRequest, a lost connection gets one
				// reconnect and one retry, while a timeout gets neither.
				InicializaServer();

				return com.AS_GetProviderNames();

			}

			catch (TimeoutException e)

			{

				throw new COMException(e.GetType().FullName + InactivityMessage);

			}

			catch (Exception e)

			{

				throw new COMException(e.GetType().FullName + e.Message);

			}

		}



		public Object AS_GetParams(String ProviderName, ref Object OwnerData)

		{

			try

			{

				return com.AS_GetParams(ProviderName, ref OwnerData);

			}

			catch (FaultException e)

			{

				throw new COMException(e.Message);

			}

			catch (CommunicationException)

			{

				InicializaServer();

				return com.AS_GetParams(ProviderName, ref OwnerData);

			}

			catch (TimeoutException e)

			{

				throw new COMException(e.GetType().FullName + InactivityMessage);

			}

			catch (Exception e)

			{

				throw new COMException(e.GetType().FullName + e.Message);

			}

		}



		public Object AS_RowRequest(String ProviderName, Object Row, Int32 RequestType, ref Object OwnerData)

		{

			try

			{

				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

			}

			catch (FaultException e)

			{

				throw new COMException(e.Message);

			}

			catch (CommunicationException)

			{

				InicializaServer();

				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

			}

			catch (TimeoutException e)

			{

				throw new COMException(e.GetType().FullName + InactivityMessage);

			}

			catch (Exception e)

			{

				throw new COMException(e.GetType().FullName + e.Message);

			}

		}



		public void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData)

		{

			try

			{

				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);

			}

			catch (FaultException e)

			{

				throw new COMException(e.Message);

			}

			catch (CommunicationException e)

			{

				// A lost connection is reported with its message only; this method neither
				// reconnects nor resends the command.
				throw new COMException(e.Message);

			}



			catch (TimeoutException e)

			{

				throw new COMException(e.GetType().FullName + InactivityMessage);
			}

			catch (Exception e)

			{

				throw new COMException(e.GetType().FullName + e.Message);

			}

		}



		#endregion



		#region FUNCIONES PROPIAS



		public Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError)

		{

			try

			{

				// This is stored before the call, so InicializaServer can repeat this login with
				// the same input after a reconnect even if this attempt fails.
				g_data_in = p_data_in;

				Object[] temp;
				// The contract uses Object[] out parameters, so the result lands in temp before
				// being handed out as Object. A p_data_in that is not an Object[] or null fails
				// the cast and comes back as a COMException from the last handler.
				int regreso = com.ProgramLogin((Object[])p_data_in, out temp, out p_txtError);
				p_data_out = temp;
				return regreso;
			}

			catch (FaultException e)

			{

				throw new COMException(e.Message);

			}

			catch (CommunicationException e)

			{

				// Connection failures at login come back as a return of 1, as a refused login does,
				// with 0 as the output and the exception text as the error, rather than as a COM error.
				p_data_out = 0;

				p_txtError = e.Message;

				return 1;

			}

			catch (TimeoutException e)

			{

				p_data_out = 0;

				p_txtError = e.Message;

				return 1;

			}

			catch (Exception e)

			{

				// Other errors give a COMException with the message only, without the type name
				// that the other methods add.
				throw new COMException(e.Message);

			}

		}



		public Int32 Generic(Object pDataIN, out Object pDataOUT)

		{

            Object[] temp;

            Object[] parametros;

			// DBNull input is sent as { "" }, as in AS_DataRequest; any other value is cast to
			// Object[] outside the try.
			if (pDataIN is DBNull)

            {

                parametros = new Object[1];

                parametros[0] = "";

			}

            else

                parametros = (Object[])pDataIN;

            try

			{

                int regreso = com.Generic(parametros, out temp);

				pDataOUT = temp;

				return regreso;

			}

			catch (FaultException e)

			{

				throw new COMException(e.Message);

			}

			catch (CommunicationException e)

			{

				// A lost connection is not retried here; the client gets the inactivity message
				// and has to log in again.
				throw new COMException(e.GetType().FullName + InactivityMessage);

			}

			catch (TimeoutException e)

			{

				throw new COMException(e.GetType().FullName + InactivityMessage);

			}

			catch (Exception e)

			{

				throw new COMException(e.GetType().FullName + e.Message);

			}

		}

        public DateTime BuscarFechaServidor()

        {
            try

            {
                return com.BuscarFechaServidor();

			}

			catch (FaultException e)

			{

				throw new COMException(e.Message);

			}

			catch (CommunicationException e)

			{
                // From here on, messages put two spaces between the type name and the text, giving
                // "System.TimeoutException  El tiempo...".
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);

			}

			catch (TimeoutException e)

			{

                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);

			}

			catch (Exception e)

			{

                throw new COMException(e.GetType().FullName + "  " + e.Message);

			}

        }



        public void ActualizarSalidas(String pStCodProg)

        {

            try

            {
                // Nothing is returned; only errors come back, as COMException.
                com.ActualizarSalidas(pStCodProg);

			}

			catch (FaultException e)

			{

				throw new COMException(e.Message);

			}

			catch (CommunicationException e)

			{
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);

			}

			catch (TimeoutException e)

			{

                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);

			}

			catch (Exception e)

			{

                throw new COMException(e.GetType().FullName + "  " + e.Message);

			}

        }



        public void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua,out Object pDataOUT)

		{
            Object[] temp;

			try

			{

                // pArrPrograma must be an Object[]; a failing cast is caught by the last handler
                // and reported with the InvalidCastException type name.
                com.BuscarPathProgramaArreglo((Object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out temp);

				pDataOUT = temp;

			}

			catch (FaultException e)

			{

				throw new COMException(e.Message);

			}

			catch (CommunicationException e)

			{

                throw new COMException(e.GetType().FullName  + "  " + InactivityMessage);

			}

			catch (TimeoutException e)

			{

                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);

			}

			catch (Exception e)

			{

                throw new COMException(e.GetType().FullName + "  " + e.Message);

			}

		}



        public Int32 GenerarRMT(Object pDataIN)
		{

			try

			{
                return com.GenerarRMT((Object[])pDataIN);

			}

			catch (FaultException e)

			{

				throw new COMException(e.Message);

			}

			catch (CommunicationException e)

			{

                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);

			}

			catch (TimeoutException e)

			{

                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);

			}

			catch (Exception e)

			{

                throw new COMException(e.GetType().FullName + "  " + e.Message);

			}

		}



        public void AsignaEmpresa(Object pDataIN)
        {

            try

            {
                // pDataIN is cast to Object[] inside the try, so a wrong type comes back as a
                // COMException that carries the cast exception's type name.
                com.AsignaEmpresa((Object[])pDataIN);

			}

			catch (FaultException e)

			{

				throw new COMException(e.Message);

			}

			catch (CommunicationException e)

			{

                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);

			}

			catch (TimeoutException e)

			{

                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);

			}

			catch (Exception e)

			{

                throw new COMException(e.GetType().FullName + "  " + e.Message);

			}

        }


        /// <summary>
        /// Runs a SQL request. A lost connection leads to one reconnect and a single retry with the
        /// same input; a timeout, to the reconnect alone.
        /// </summary>
        public Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError)

		{
            Object[] temp;

            try
            {
                Int32 regreso = com.EjecutarSQL((Object[])pDataIN, out temp, out pStError);
                pDataOUT = temp;
                return regreso;
            }
            catch (FaultException e)

            {

                throw new COMException(e.Message);

            }

            catch (CommunicationException)
            {

                InicializaServer();
                // Exceptions from this retry are thrown inside the catch block, so they are not
                // converted to COMException here.
                Int32 reg = com.EjecutarSQL((Object[])pDataIN, out temp, out pStError);
                pDataOUT = temp;
                return reg;
            }
            catch (TimeoutException e)
            {
                // The server may already have run the SQL, so it is not sent again.
                InicializaServer();
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception e)

            {

                throw new COMException(e.GetType().FullName + "  " +  e.Message);

            }

		}



        public Object CargarAsociados(ref Object pDataIn, out Object pDataOut)
        {
            Object[] temp;

            try
            {
                Object[] parametros = (Object[])pDataIn;
                // parametros goes by ref, but the array the server sends back is not copied into
                // pDataIn, so the caller's pDataIn stays as it was passed.
                Object reg = com.CargarAsociados(ref parametros, out temp);
                pDataOut = temp;
                return reg;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {

                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);

            }

            catch (TimeoutException e)
            {

                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);

            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);

            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// This text is used for timeouts and lost connections and tells the user the inactivity
        /// time was exceeded and to log in again.
        /// </summary>
        private const String InactivityMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";



        /// <summary>
        /// Rebuilds the channel from the stored Set_Appserver values and logs in again with the
        /// stored login input, so both calls must have happened earlier. ProgramLogin returns 1 for
        /// a refused login and also for connection or timeout failures, and any of these makes this
        /// method throw COMException with the login error text, which ends the caller's retry.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);

			if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
			{
				throw new COMException(g_Txterror);
			}

        }



        public void Set_Appserver(String valueA, String valueB)
        {
			// These are stored for InicializaServer, which calls this method again with the same
			// values.
			g_valueA = valueA;
			g_valueB = valueB;

            KactusDiscovery.ServiceWrapper<ServiceReference.IKBpSindiWCF> factory = new KactusDiscovery.ServiceWrapper<ServiceReference.IKBpSindiWCF>(valueA, valueB);

            // The contract requires a session, so a new channel also means a new server session.
            // That is why InicializaServer logs in again right after this call. The previous
            // channel and its session are dropped.
            if (com != null)
                ((IClientChannel)com).Abort();
            com = factory.Channel;
        }


        void OnChannelFaulted(object sender, EventArgs e)

        {

        }



        public void Dispose()

        {

            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                // Close on a faulted channel throws, so a faulted channel is aborted instead and
                // Dispose completes either way.
                if (channel.State == System.ServiceModel.CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }                
			}

		}



		#endregion

	}

}
