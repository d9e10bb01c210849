using System;
using System.Runtime.InteropServices;
using KBpSindiBD;
using Xunit;

public class WithoutAppServerTests
{
    [Fact]
    public void CallBeforeSetAppserverFailsWithComException()
    {
        Assert.Throws<COMException>(() => new KBpSindi().BuscarFechaServidor());
    }
}
