using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using KNmSusceBD;
using Xunit;

namespace KNmSusceBD.Tests
{
    public class Server : IDisposable
    {
        /// <summary>
        /// xUnit opens this host once for the whole test class and closes it through Dispose after
        /// the last test; the port and service name match Connect's defaults.
        /// </summary>
        public readonly ServiceHost Host = AppServer.AppServer.Open(18523, "Pruebas");
        public void Dispose() { Host.Close(); }
    }

    public class KNmSusceTests : IClassFixture<Server>
    {
        // Mono's net.tcp listener can lose a connection that arrives while it sets up its next
        // accept, about 100 ms after the previous one; waiting first keeps clear of that window.
        static KNmSusce Connect(int port = 18523)
        {
            Thread.Sleep(500);
            KNmSusce server = new KNmSusce();
            server.Set_Appserver("localhost:" + port, "Pruebas");
            return server;
        }

        static KNmSusce Login(int port = 18523)
        {
            KNmSusce server = Connect(port);
            object dataOut;
            string error;
            Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
            return server;
        }

        [Fact]
        public void ConnectLoginAndDispose()
        {
            KNmSusce server = Login();
            // Reads the private field com by reflection to keep the first connection's channel, so
            // the test can check that a second Set_Appserver closes it.
            object previous = typeof(KNmSusce).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
            // Same wait as in Connect, before the second connection to the same listener.
            Thread.Sleep(500);
            server.Set_Appserver("localhost:18523", "Pruebas");
            Assert.Equal(CommunicationState.Closed, ((ICommunicationObject)previous).State);
            server.Dispose();
            // After Dispose, the test expects a call to fail as COMException, not as a WCF
            // exception.
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());
        }

        [Fact]
        public void ReadsProviderData()
        {
            KNmSusce server = Login();
            int recs;
            object parameters = new object[] { 1, 2 }, owner = null;
            Assert.Equal("Clientes SELECT ana", server.AS_GetRecords("Clientes", -1, out recs, 0, "SELECT", ref parameters, ref owner));
            Assert.Equal(2, recs);
            Assert.Equal("Clientes params", server.AS_GetParams("Clientes", ref owner));
            Assert.Equal("ana", owner);
            Assert.Equal("Clientes fila 5 tipo 1", server.AS_RowRequest("Clientes", 5, 1, ref owner));
            Assert.Equal("Clientes 2:a,b ana", server.AS_DataRequest("Clientes", new object[] { "a", "b" }));
            Assert.Equal("Clientes", server.AS_GetProviderNames());
            server.Dispose();
        }

        [Fact]
        public void WritesProviderData()
        {
            KNmSusce server = Login();
            int errors;
            object owner = null, parameters = "x";
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Clientes", "delta", 0, out errors, ref owner));
            Assert.Equal(0, errors);
            Assert.Equal("Clientes aplicado delta por ana", owner);
            server.AS_Execute("Clientes", "DELETE", ref parameters, ref owner);
            Assert.Equal("Clientes DELETE x ana", owner);
            server.Dispose();
        }

        [Fact]
        public void Generic()
        {
            KNmSusce server = Login();
            object dataOut;
            Assert.Equal(2, server.Generic(new object[] { "a", "b" }, out dataOut));
            Assert.Equal(new object[] { "a,b", "ana" }, (object[])dataOut);
            server.Dispose();
        }

        [Fact]
        public void ServerDate()
        {
            KNmSusce server = Login();
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            server.Dispose();
        }

        [Fact]
        public void Programs()
        {
            KNmSusce server = Login();
            object dataOut;
            server.ActualizarSalidas("NOM001");
            server.BuscarPathProgramaArreglo(new object[] { "P1" }, "-x", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "P1.exe -x A ana salida NOM001" }, (object[])dataOut);
            server.Dispose();
        }

        [Fact]
        public void CompanyAndRmt()
        {
            KNmSusce server = Login();
            server.AsignaEmpresa(new object[] { "EMP1" });
            // GenerarRMT faults while the session has no company, so AsignaEmpresa must come
            // first; after that it returns the element count, 3.
            Assert.Equal(3, server.GenerarRMT(new object[] { 1, 2, 3 }));
            server.Dispose();
        }

        [Fact]
        public void Sql()
        {
            KNmSusce server = Login();
            object dataOut;
            string error;
            Assert.Equal(1, server.EjecutarSQL(new object[] { "SELECT 1", 5 }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1", "", "ana" }, (object[])dataOut);
            Assert.Equal("", error);
            server.Dispose();
        }

        [Fact]
        public void LongProcess()
        {
            KNmSusce server = Login();
            object dataOut;
            string error;
            // Procesar sets steps to the element count, 3, and resets done to 0. The first
            // Progreso raises done to 1, so the progress text is 1/3.
            Assert.Equal(3, server.Procesar(new object[] { "NOMINA", 1, 2 }, out dataOut, out error));
            Assert.Equal(new object[] { "NOMINA", "ana" }, (object[])dataOut);
            Assert.Equal(1, server.Progreso(new object[] { "NOMINA" }, out dataOut, out error));
            Assert.Equal(new object[] { "NOMINA", "1/3" }, (object[])dataOut);
            server.Dispose();
        }

        [Fact]
        public void RefusedLoginAnswersOneWithText()
        {
            KNmSusce server = Connect();
            object dataOut;
            string error;
            Assert.Equal(1, server.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Usuario no indicado", error);
            server.Dispose();
        }

        [Fact]
        public void ServiceFaultBecomesComException()
        {
            KNmSusce server = Login();
            object dataOut;
            string error;
            Assert.Equal("SQL vacío", Assert.Throws<COMException>(() => server.EjecutarSQL(new object[] { "" }, out dataOut, out error)).Message);
            server.Dispose();
        }

        [Fact]
        public void DbNullIsSentAsTheCodeSays()
        {
            KNmSusce server = Login();
            int recs;
            object parameters = DBNull.Value, owner = null, dataOut;
            server.AS_GetRecords("Clientes", -1, out recs, 0, null, ref parameters, ref owner);
            Assert.Equal(1, recs);
            Assert.Equal("", parameters);
            // In "1: ", the count is 1 and the joined text is empty, so DBNull arrives as one
            // empty element; Generic below gives the same count and empty text.
            Assert.Equal("Clientes 1: ana", server.AS_DataRequest("Clientes", DBNull.Value));
            Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "", "ana" }, (object[])dataOut);
            server.Dispose();
        }

        [Fact]
        public void DroppedChannelReconnectsWhereTheCodeSays()
        {
            // A separate port gives this test a host it can close and reopen without touching the
            // shared fixture.
            ServiceHost host = AppServer.AppServer.Open(18524, "Pruebas");
            KNmSusce server = Login(18524);
            host.Close();
            host = AppServer.AppServer.Open(18524, "Pruebas");
            Thread.Sleep(500);
            int recs;
            object parameters = "", owner = null, dataOut;
            string error;
            // The call on the restarted host is expected to succeed, and the result still names
            // ana, so the new session must know the logged-in user.
            Assert.Equal("Clientes SELECT ana", server.AS_GetRecords("Clientes", -1, out recs, 0, "SELECT", ref parameters, ref owner));

            host.Close();
            host = AppServer.AppServer.Open(18524, "Pruebas");
            // After a second restart without the wait, Procesar is expected to return 0 with a
            // non-empty error text instead of throwing.
            Assert.Equal(0, server.Procesar(new object[] { "NOMINA" }, out dataOut, out error));
            Assert.NotEmpty(error);

            // AS_Execute and Generic are expected to throw COMException after the restarts, unlike
            // AS_GetRecords and Procesar above.
            Assert.Throws<COMException>(() => server.AS_Execute("Clientes", "DELETE", ref parameters, ref owner));

            Assert.Throws<COMException>(() => server.Generic(new object[] { "a" }, out dataOut));
            server.Dispose();
            host.Close();
        }
    }
}
