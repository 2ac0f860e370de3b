/*
 * Declares the COM-visible interface, under a fixed GUID, through which COM clients reach the
 * application calls. Its members match the service operations of the same names, but take arrays
 * as plain object values that the implementing class converts.
 */
using System;
using System.Runtime.InteropServices;


namespace KNmSusceBD
{
    [System.Runtime.InteropServices.Guid("78D17BB9-3109-478E-A435-0BE07BBF4F74")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public interface IKNmSusce
    {
        /// <summary>
        /// Must be called before the other members, because the implementing class builds its
        /// service connection here.
        /// </summary>
        void Set_Appserver(String pStServer, String pStService);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);



        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        int Progreso(object pDataIn, out object pDataOut, out string pStError);

    }
}
