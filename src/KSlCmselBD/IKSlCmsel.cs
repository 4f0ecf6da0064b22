/*
 * Declares the COM-visible contract, with a fixed interface GUID, for the server-access methods
 * that KSlCmsel exposes. Parameters are typed object or string, so arrays arrive from COM as
 * variants, and the implementation casts them to object[].
 */
using System;
using System.Runtime.InteropServices;
namespace KSlCmselBD
{
    [ComVisible(true)]
    [Guid("03FA13F8-192A-4EBB-BDB9-5E64BAA2C8F3")]
    public interface IKSlCmsel
    {
        void Set_Appserver(string servidor, string servicio);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
