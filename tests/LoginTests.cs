/*
 * Seeds a department and user 2001 directly in the database. It then uses a BDE service channel
 * from the shared host fixture to check logon by login name or surname, name-to-ID lookup and the
 * display name, closing the channel in finally whether or not an assertion fails.
 */
using System.ServiceModel;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// login and user identity - a terminal logs on with login name or surname and password,
    /// and shows the user's display name.
    /// </summary>
    [Collection("Host")]
    public class LoginTests
    {
        private readonly HostFixture host;
        public LoginTests(HostFixture host) { this.host = host; }

        [Fact]
        public void Login_ByLoginNameOrSurname_GivesUserIdAndDisplayName()
        {
            // Removing user 2001 first lets the test rerun without a duplicate USERID on insert.
            HostFixture.Sql("DELETE FROM [dbo].[Benutzer] WHERE [USERID] = 2001");
            object abteilung = HostFixture.Sql("INSERT INTO [dbo].[Abteilung] ([Bezeichner]) VALUES (@p0); SELECT CAST(SCOPE_IDENTITY() AS smallint)", "Anmeldung");
            HostFixture.Sql("INSERT INTO [dbo].[Benutzer] ([USERID], [USERNAME], [USERFIRSTNAME], [LoginName], [Passwort], [Abteilung]) VALUES (2001, @p0, @p1, @p2, @p3, @p4)",
                "Anmelder", "Max", "manmeld", "geheim", abteilung);
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                bde.InitializeBDE();
                Assert.Equal(2001, bde.GetUserID("manmeld", "geheim"));
                Assert.Equal(2001, bde.GetUserID("Anmelder", "geheim"));
                Assert.Null(bde.GetUserID("manmeld", "falsch"));

                Assert.Equal((short)2001, bde.GetUserIdFromName("manmeld"));
                Assert.Equal((short)2001, bde.GetUserIdFromName("Anmelder"));
                Assert.Null(bde.GetUserIdFromName("Niemand"));

                // The expected form is surname, comma, first name; an unknown ID gives an empty
                // string rather than null.
                Assert.Equal("Anmelder, Max", bde.GetUserName(2001));
                Assert.Equal("", bde.GetUserName(2999));
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }
    }
}
