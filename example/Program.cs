/*
 * Connects a KNmSusce client to the application server named on the command line and logs in with
 * the given user and password. It then prints the server date and the result of sending the same
 * command text through EjecutarSQL and through AS_GetRecords, and disposes the client. A refused
 * login prints the error text, disposes the client and returns exit code 1.
 */
using System;
using KNmSusceBD;

namespace Example
{
    /// <summary>
    /// The legacy caller's part: Example host:port service user password "command text".
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            KNmSusce server = new KNmSusce();
            server.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            if (server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error) != 0)
            {
                Console.WriteLine("Login: " + error);
                server.Dispose();
                return 1;
            }
            Console.WriteLine("Fecha del servidor: " + server.BuscarFechaServidor());
            server.EjecutarSQL(new object[] { args[4] }, out dataOut, out error);
            Console.WriteLine("EjecutarSQL: " + string.Join(" | ", (object[])dataOut));
            int recs;
            object parameters = DBNull.Value, ownerData = null;
            Console.WriteLine("AS_GetRecords: " + server.AS_GetRecords("Consulta", -1, out recs, 0, args[4], ref parameters, ref ownerData));
            server.Dispose();
            return 0;
        }
    }
}
