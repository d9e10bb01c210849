using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using KBpSindiBD;
using Stubs;
using Xunit;

public class WithoutAppServerTests
{
    [Fact]
    public void CallBeforeSetAppserverFailsWithComException()
    {
        // No Set_Appserver call comes first, so there is no server to reach; the failure is
        // expected as a COMException.
        Assert.Throws<COMException>(() => new KBpSindi().BuscarFechaServidor());
    }
}

/// <summary>
/// Each test gets its own stand-in server in this process, on a port that no other class uses;
/// xunit never runs two tests of one class at once.
/// </summary>
public class AppServerTests : IDisposable
{
    private const int Port = 18095;
    /// <summary>
    /// xunit builds one instance per test, so this runs once per test; Dispose must close the host,
    /// or the next test's Open fails on the busy port.
    /// </summary>
    private ServiceHost host = AppServer.Open(Port);
    /// <summary>
    /// Shared targets for out and ref arguments; tests reuse them across calls and read them after
    /// each.
    /// </summary>
    private Object ownerData, output;
    private String error;
    private Int32 count;

    public void Dispose()
    {
        host.Close();
    }

    private KBpSindi Connect()
    {
        KBpSindi server = new KBpSindi();
        server.Set_Appserver("localhost", Port.ToString());
        return server;
    }

    private KBpSindi Login()
    {
        KBpSindi server = Connect();
        Assert.Equal(0, server.ProgramLogin(new Object[] { "ana", "clave" }, out output, out error));
        return server;
    }

    /// <summary>Drops every session, as a restarted application server does.</summary>
    private void RestartServer()
    {
        // The reopened host starts with no logged-in user, so the client's old session is gone.
        host.Close();
        host = AppServer.Open(Port);
    }

    /// <summary>Stalls after each line the server prints, as a server that is slow to answer.</summary>
    private class SlowConsole : StringWriter
    {
        public override void WriteLine(String value)
        {
            base.WriteLine(value);
            Thread.Sleep(1000);
        }
    }

    /// <summary>Gives the server's current channel a timeout shorter than a SlowConsole's stall.</summary>
    private static void ShortTimeout(KBpSindi server)
    {
        // Reads the private field com by name, so renaming that field breaks this helper; the
        // timeout applies only to the channel held at this moment.
        FieldInfo com = typeof(KBpSindi).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance);
        ((IContextChannel)com.GetValue(server)).OperationTimeout = TimeSpan.FromMilliseconds(250);
    }

    private static String Printed(Action call, StringWriter printed = null)
    {
        TextWriter console = Console.Out;
        printed = printed ?? new StringWriter();
        Console.SetOut(printed);
        // The finally restores the real console even when the call throws, as the timeout test's
        // calls do.
        try { call(); } finally { Console.SetOut(console); }
        return printed.ToString();
    }

    [Fact]
    public void ProgramLoginAccepted()
    {
        Login();
        Assert.Equal(new Object[] { "ana" }, output);
    }

    [Fact]
    public void ProgramLoginRefusedWithoutPasswordOrConnection()
    {
        KBpSindi server = Connect();
        Assert.Equal(1, server.ProgramLogin(new Object[] { "ana", "" }, out output, out error));
        Assert.Contains("refused", error);
        RestartServer();
        // The client's connection died with the old host, so even valid credentials are expected
        // to give 1 and an error text, not an exception.
        Assert.Equal(1, server.ProgramLogin(new Object[] { "ana", "clave" }, out output, out error));
        Assert.NotEmpty(error);
    }

    [Fact]
    public void FaultReachesCallerAsComExceptionWithItsText()
    {
        COMException e = Assert.Throws<COMException>(() => Connect().GenerarRMT(new Object[] { 1 }));
        Assert.Equal("GenerarRMT: the session has not logged in", e.Message);
    }

    [Fact]
    public void BuscarFechaServidor()
    {
        Assert.InRange(Login().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void GenericAndCargarAsociadosEchoTheirInput()
    {
        KBpSindi server = Login();
        Object data = new Object[] { 1, "b" };
        Assert.Equal(2, server.Generic(data, out output));
        Assert.Equal(data, output);
        Assert.Equal(2, server.CargarAsociados(ref data, out output));
        Assert.Equal(data, output);
    }

    [Fact]
    public void GenerarRMT()
    {
        Assert.Equal(3, Login().GenerarRMT(new Object[] { 1, 2, 3 }));
    }

    [Fact]
    public void ActualizarSalidasAndAsignaEmpresaReachTheServer()
    {
        KBpSindi server = Login();
        // These void calls return nothing, so the server's printed line is the only proof they
        // arrived with user ana and the right value.
        Assert.Contains("ActualizarSalidas user=ana PRG01", Printed(() => server.ActualizarSalidas("PRG01")));
        Assert.Contains("AsignaEmpresa user=ana 900", Printed(() => server.AsignaEmpresa(new Object[] { "900" })));
    }

    [Fact]
    public void BuscarPathProgramaArreglo()
    {
        Login().BuscarPathProgramaArreglo(new Object[] { "P1", "P2" }, "params", "A", "ana", out output);
        Assert.Equal(new Object[] { "P1", "P2", "params", "A", "ana" }, output);
    }

    [Fact]
    public void EjecutarSQL()
    {
        Assert.Equal(0, Login().EjecutarSQL(new Object[] { "select 1", 2 }, out output, out error));
        Assert.Equal(new Object[] { "select 1", 2 }, output);
    }

    [Fact]
    public void AsApplyUpdatesTurnsNullIntoDBNull()
    {
        Assert.Equal(DBNull.Value, Login().AS_ApplyUpdates("dsp", new Object[] { 1, "x" }, 0, out count, ref ownerData));
        Assert.Equal(0, count);
    }

    [Fact]
    public void AsGetRecordsShapesItsInputAndClearsParams()
    {
        KBpSindi server = Login();
        Object[] given = { new Object[] { 1, "b" }, DBNull.Value, 5 };
        Object[][] sent = { new Object[] { 1, "b" }, new Object[] { "" }, new Object[] { 5 } };
        for (int i = 0; i < given.Length; i++)
        {
            // For i == 1 the command is null, and it is expected to arrive as an empty string.
            String command = i == 1 ? null : "select";
            Object records = server.AS_GetRecords("dsp", -1, out count, 0, command, ref given[i], ref ownerData);
            Assert.Equal(new Object[] { "dsp", command ?? "" }.Concat(sent[i]), (Object[])records);
            Assert.Equal(sent[i].Length, count);
            // After every call, the caller's Params is expected to have been replaced by an empty
            // string.
            Assert.Equal("", given[i]);
        }
    }

    [Fact]
    public void AsDataRequestSendsDBNullAsEmptyString()
    {
        KBpSindi server = Login();
        Assert.Equal(new Object[] { 1, "b" }, server.AS_DataRequest("dsp", new Object[] { 1, "b" }));
        Assert.Equal(new Object[] { "" }, server.AS_DataRequest("dsp", DBNull.Value));
    }

    [Fact]
    public void AsGetParamsRowRequestAndProviderNames()
    {
        KBpSindi server = Login();
        Assert.Equal(new Object[] { "dspA" }, server.AS_GetParams("dspA", ref ownerData));
        Assert.Equal(new Object[] { "dspB", new Object[] { 1, "b" }, 3 }, server.AS_RowRequest("dspB", new Object[] { 1, "b" }, 3, ref ownerData));
        // Only provider-taking calls add to the session's list, in first-use order: dspA by
        // AS_GetParams, then dspB by AS_RowRequest.
        Assert.Equal("dspA;dspB", server.AS_GetProviderNames());
    }

    [Fact]
    public void AsExecute()
    {
        Object parameters = 7;
        Login().AS_Execute("dsp", "exec", ref parameters, ref ownerData);
        Assert.Equal(new Object[] { "exec", 7 }, parameters);
    }

    [Fact]
    public void LostSessionRetryLogsInAgain()
    {
        KBpSindi server = Login();
        RestartServer();
        Object parameters = 5;
        // The new host has no user, so this call faults at first; the expected records show the
        // client logs in again and repeats the call.
        Object records = server.AS_GetRecords("dsp", -1, out count, 0, "select", ref parameters, ref ownerData);
        Assert.Equal(new Object[] { "dsp", "select", 5 }, (Object[])records);
    }

    [Fact]
    public void TimedOutUpdateIsNotSentAgain()
    {
        KBpSindi server = Login();
        String printed = Printed(() =>
        {
            ShortTimeout(server);
            Assert.Throws<COMException>(() => server.AS_ApplyUpdates("dsp", "x", 0, out count, ref ownerData));
            // Set again before the second call so it applies to whatever channel com holds by
            // then.
            ShortTimeout(server);
            Assert.Throws<COMException>(() => server.EjecutarSQL(new Object[] { "update t" }, out output, out error));
        }, new SlowConsole());
        // A single printed line per call shows that neither timed-out call was sent a second time.
        Assert.Single(printed.Split('\n'), line => line.StartsWith("AS_ApplyUpdates"));
        Assert.Single(printed.Split('\n'), line => line.StartsWith("EjecutarSQL"));
        // After the timeouts, the same client must still complete an ordinary call.
        Assert.Equal(0, server.EjecutarSQL(new Object[] { "select 1" }, out output, out error));
    }

    [Fact]
    public void LostSessionRefusedLoginReachesCaller()
    {
        KBpSindi server = Login();
        // The refused login is the last one sent, so its empty password is what a later retry
        // would use.
        Assert.Equal(1, server.ProgramLogin(new Object[] { "ana", "" }, out output, out error));
        RestartServer();
        COMException e = Assert.Throws<COMException>(() => server.AS_ApplyUpdates("dsp", "x", 0, out count, ref ownerData));
        // After the restart, the retried login is refused again, and its error text is expected as
        // the exception's message.
        Assert.Equal(error, e.Message);
    }

    [Fact]
    public void LostSessionWithoutRetryReportsInactivity()
    {
        KBpSindi server = Login();
        RestartServer();
        COMException e = Assert.Throws<COMException>(() => server.Generic(new Object[] { 1 }, out output));
        // Generic is expected not to be retried; the message is the timeout type's full name
        // joined directly to a fixed text.
        Assert.Equal(typeof(TimeoutException).FullName + "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", e.Message);
        server.Dispose();
    }
}
