/*
 * Declares the COM-visible contract, under a fixed interface identifier, that KBpSindi exposes to
 * COM clients for login, generic requests, SQL execution, server date lookup and related calls.
 * Untyped Object parameters carry arrays that the implementation casts to Object[] before
 * forwarding them over WCF.
 */
using System;

using System.Runtime.InteropServices;



namespace KBpSindiBD

{

	[Guid("EA86AD93-0225-42C7-8B3C-005C694166D2")]

	[ComVisible(true)]

	public interface IKBpSindi


	{
        void Set_Appserver(String valueA, String valueB);

        Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);

        Int32 Generic(Object pDataIN, out Object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(String pStCodProg);

        void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT);

        Int32 GenerarRMT(Object pDataIN);

        void AsignaEmpresa(Object pDataIN);

        Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);

        Object CargarAsociados(ref Object pDataIn, out Object pDataOut);
    }

}
