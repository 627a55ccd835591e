/*
 * Seeds two users, two tables and three column widths straight into the database, then reads them
 * back through the service's BDE contract over a channel from the shared host fixture. The seed
 * gives each filter of getColumnConfigurationForUser a row it must drop: user 3302 has a width on
 * the same column, and user 3301 has a width on a same-named column of another table.
 */
using System.Linq;
using System.ServiceModel;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// configurable tables, their columns and one user's column configuration.
    /// </summary>
    [Collection("Host")]
    public class ColumnConfigurationTests
    {
        private readonly HostFixture host;
        public ColumnConfigurationTests(HostFixture host) { this.host = host; }

        private static int Neu(string sql, params object[] values)
        {
            // Appends a SELECT of the new identity; the CAST makes the scalar an int, so the
            // unboxing cast holds, where a bare SCOPE_IDENTITY would come back as a decimal.
            return (int)HostFixture.Sql(sql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", values);
        }

        [Fact]
        public void TableColumns_AndUserConfiguration_ReadBack()
        {
            // The users have fixed IDs, so they and the configuration rows naming them are removed
            // first to let a rerun insert them again; the other rows take fresh identities on each
            // run.
            HostFixture.Sql("DELETE FROM [dbo].[Spaltenkonfiguration] WHERE [ID_User] IN (3301, 3302)");
            HostFixture.Sql("DELETE FROM [dbo].[Benutzer] WHERE [USERID] IN (3301, 3302)");
            int department = Neu("INSERT INTO [dbo].[Abteilung] ([Bezeichner]) VALUES (@p0)", "G3 Abteilung");
            HostFixture.Sql("INSERT INTO [dbo].[Benutzer] ([USERID], [USERNAME], [Abteilung]) VALUES (3301, N'G3 Eins', @p0), (3302, N'G3 Zwei', @p0)", (short)department);
            int table = Neu("INSERT INTO [dbo].[Tabellen] ([Tabellenname]) VALUES (@p0)", "G3Auftragsliste");
            int other = Neu("INSERT INTO [dbo].[Tabellen] ([Tabellenname]) VALUES (@p0)", "G3Andere");
            int column = Neu("INSERT INTO [dbo].[Spalte] ([Spaltenname], [ID_Tabelle], [Spaltenindex]) VALUES (@p0, @p1, 1)", "ORDERNUM", table);
            Neu("INSERT INTO [dbo].[Spalte] ([Spaltenname], [ID_Tabelle], [Spaltenindex]) VALUES (@p0, @p1, 2)", "PARTNUM", table);
            int foreign = Neu("INSERT INTO [dbo].[Spalte] ([Spaltenname], [ID_Tabelle]) VALUES (@p0, @p1)", "ORDERNUM", other);
            Neu("INSERT INTO [dbo].[Spaltenkonfiguration] ([ID_Spalte], [ID_User], [Breite]) VALUES (@p0, @p1, @p2)", column, (short)3301, (short)120);
            Neu("INSERT INTO [dbo].[Spaltenkonfiguration] ([ID_Spalte], [ID_User], [Breite]) VALUES (@p0, @p1, @p2)", column, (short)3302, (short)80);
            Neu("INSERT INTO [dbo].[Spaltenkonfiguration] ([ID_Spalte], [ID_User], [Breite]) VALUES (@p0, @p1, @p2)", foreign, (short)3301, (short)50);

            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                // Columns are ordered by Spaltenindex before comparing, so the check does not rest
                // on the order in which the service returns them.
                Assert.Equal(new[] { "ORDERNUM", "PARTNUM" }, bde.getAllTables().Single(t => t.ID == table).Spalte.OrderBy(s => s.Spaltenindex).Select(s => s.Spaltenname));
                Assert.Equal(new[] { "ORDERNUM", "PARTNUM" }, bde.getTableColumns("G3Auftragsliste").OrderBy(s => s.Spaltenindex).Select(s => s.Spaltenname));
                // Of the three seeded widths only 120 is for user 3301 on a column of
                // G3Auftragsliste; 80 belongs to user 3302 and 50 to the ORDERNUM column of
                // G3Andere, so Single fails if either filter is lost.
                var configuration = bde.getColumnConfigurationForUser(3301, "G3Auftragsliste");
                Assert.Equal((short)120, configuration.Single().Breite);
                Assert.Equal(column, configuration.Single().ID_Spalte);
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }
    }
}
