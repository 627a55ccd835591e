/*
 * Opens channels to all three services, seeds a counter class with the fixed ID 9101 and an RM
 * type with a generated ID, and then checks that the session answers. After alive, InitializeBDE,
 * InitializeRM and Dummy, each context must return its seeded row. That shows both contexts start
 * up and read the same database the test wrote to. All three channels are closed in finally.
 */
using System.Linq;
using System.ServiceModel;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// a client opens a session; both contexts come up from the shipped metadata and the connection string.
    /// </summary>
    [Collection("Host")]
    public class SessionTests
    {
        private readonly HostFixture host;
        public SessionTests(HostFixture host) { this.host = host; }

        [Fact]
        public void Session_IsAlive_AndBothContextsAnswerAfterInitialize()
        {
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            IBAPIService basis = host.Open<IBAPIService>();
            // The fixed ID is deleted first so the insert below succeeds on every rerun.
            HostFixture.Sql("DELETE FROM [dbo].[CounterClasses] WHERE [ID] = 9101");
            HostFixture.Sql("INSERT INTO [dbo].[CounterClasses] ([ID], [Name]) VALUES (@p0, @p1)", 9101, "Sitzungstest");
            // The CAST to int makes the boxed scalar an int, which the (int) unboxing in the
            // assert below requires.
            object typId = HostFixture.Sql("INSERT INTO [RM].[Typ] ([Name]) VALUES (@p0); SELECT CAST(SCOPE_IDENTITY() AS int)", "Sitzungstyp");
            try
            {
                Assert.True(bde.alive());
                // Both contexts are initialized before any read goes through them.
                bde.InitializeBDE();
                rm.InitializeRM();
                basis.Dummy();

                Assert.Equal("Sitzungstest", bde.GetAllCounterClasses().Single(c => c.ID == 9101).Name);
                Assert.Equal("Sitzungstyp", rm.GetAllResourceTypes().Single(t => t.ID == (int)typId).Name);
            }
            finally
            {
                ((IClientChannel)bde).Close();
                ((IClientChannel)rm).Close();
                ((IClientChannel)basis).Close();
            }
        }
    }
}
