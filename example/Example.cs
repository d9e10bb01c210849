// A caller's part, as the desktop client does it: usage: mono Example.exe HOST PORT USER PASSWORD
using System;
using KBpSindiBD;

public static class Example
{
    public static void Main(string[] args)
    {
        KBpSindi server = new KBpSindi();
        server.Set_Appserver(args[0], args[1]);
        // ownerData starts null and parameters holds the single value for :codigo in the query
        // below; both go by ref, so the call may replace them.
        Object login, records, sql, ownerData = null, parameters = "1001";
        String error;
        Int32 result = server.ProgramLogin(new Object[] { args[2], args[3] }, out login, out error);
        Console.WriteLine("ProgramLogin: " + result);
        // A result of 1 means the login failed, with the reason in error; the program then closes
        // the client and stops.
        if (result == 1)
        {
            Console.WriteLine(error);
            server.Dispose();
            return;
        }
        Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
        Int32 recsOut;
        records = server.AS_GetRecords("dspEmpleados", -1, out recsOut, 0, "select * from empleados where codigo = :codigo", ref parameters, ref ownerData);
        // The cast to Object[] throws if the records are not an array.
        Console.WriteLine("AS_GetRecords: " + string.Join(" | ", (Object[])records) + " (RecsOut " + recsOut + ")");
        result = server.EjecutarSQL(new Object[] { "update empleados set activo = 1" }, out sql, out error);
        Console.WriteLine("EjecutarSQL: " + result + " " + string.Join(" | ", (Object[])sql));
        server.Dispose();
    }
}
