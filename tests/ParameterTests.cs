/*
 * Runs one end-to-end check of the parameter calls on IBAPIServiceBDE against rows written
 * straight to the database. Two sectors are seeded, one of them hidden, and the test reads them
 * back as single values, booleans, entities and the caller-shaped tree table, then checks the sort
 * renumbering. The channel is opened from the shared host fixture and closed in finally. The
 * seeded rows are deleted first, so the test can run again on the same database.
 */
using System.Data;
using System.Linq;
using System.ServiceModel;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// system parameters by sector and entry, and the parameter tree.
    /// </summary>
    [Collection("Host")]
    public class ParameterTests
    {
        /// <summary>
        /// Shared fixture of the "Host" collection; this class uses it only to open the service
        /// channel.
        /// </summary>
        private readonly HostFixture host;
        public ParameterTests(HostFixture host) { this.host = host; }

        [Fact]
        public void Parameters_ReadAsValuesEntitiesAndTree()
        {
            HostFixture.Sql("DELETE FROM [dbo].[Parameter] WHERE [Sektor] IN (N'G3Sektor', N'G3Versteckt')");
            // Sort_Sektor runs 1, 2, 3 for Pfad, Aktiv and Leer; Leer holds an empty value so the
            // default fallback can be checked.
            HostFixture.Sql("INSERT INTO [dbo].[Parameter] ([Sort_Sektor], [Sektor], [Eintrag], [Wert]) VALUES (1, N'G3Sektor', N'Pfad', @p0), (2, N'G3Sektor', N'Aktiv', N'1'), (3, N'G3Sektor', N'Leer', N'')", "C:\\Export");
            // A second sector whose only entry has Unsichtbar = 1; the tree assertion below
            // expects neither its sector name nor its entry name to appear.
            HostFixture.Sql("INSERT INTO [dbo].[Parameter] ([Sort_Sektor], [Sektor], [Eintrag], [Wert], [Unsichtbar]) VALUES (1, N'G3Versteckt', N'Geheim', N'x', 1)");

            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                Assert.Equal("C:\\Export", bde.getParameterValue("G3Sektor", "Pfad", "D:\\"));
                // An empty stored value counts as absent, so the default comes back, just as for
                // the entry Fehlt, which does not exist.
                Assert.Equal("D:\\", bde.getParameterValue("G3Sektor", "Leer", "D:\\"));
                Assert.Equal("D:\\", bde.getParameterValue("G3Sektor", "Fehlt", "D:\\"));
                Assert.True(bde.getParameterValueAsBool("G3Sektor", "Aktiv", false));
                // A stored value other than "1" (here the path) reads as false even with default
                // true, so the default is not used for a present, non-boolean value.
                Assert.False(bde.getParameterValueAsBool("G3Sektor", "Pfad", true));
                Assert.Equal("1", bde.getParameter("G3Sektor", "Aktiv").Wert);
                // Sorted here because getParameters returns every sector and its order is not
                // asserted.
                Assert.Equal(new[] { "Aktiv", "Leer", "Pfad" }, bde.getParameters().Where(p => p.Sektor == "G3Sektor").Select(p => p.Eintrag).OrderBy(e => e));

                // The caller defines the tree schema; the service fills rows into this schema and
                // returns the filled table.
                var tree = new DataTable("Parameter");
                tree.Columns.Add("CNT", typeof(int));
                foreach (string column in new[] { "Image", "Key", "Value", "Parent", "Name" })
                    tree.Columns.Add(column, typeof(string));
                tree.Columns.Add("Sort", typeof(int));
                DataRow[] rows = bde.fillParameterTable(tree).Rows.Cast<DataRow>().ToArray();
                // A sector node gets the key "PG#" + sector; an entry gets "P#" + sector + "#" +
                // entry and points to its sector through Parent.
                Assert.Equal("G3Sektor", rows.Single(r => (string)r["Key"] == "PG#G3Sektor")["Name"]);
                // Children come in Sort_Sektor order (1 Pfad, 2 Aktiv, 3 Leer), not
                // alphabetically.
                Assert.Equal(new[] { "Pfad", "Aktiv", "Leer" }, rows.Where(r => (string)r["Parent"] == "PG#G3Sektor").Select(r => (string)r["Name"]));
                Assert.Equal("P#G3Sektor#Leer", rows.Single(r => (string)r["Parent"] == "PG#G3Sektor" && (int)r["Sort"] == 3)["Key"]);
                Assert.DoesNotContain(rows, r => (string)r["Name"] == "G3Versteckt" || (string)r["Name"] == "Geheim");

                // the client moves "Leer" to position 2, the service renumbers the sector
                Parameter leer = bde.getParameter("G3Sektor", "Leer");
                // Trace: Pfad 1, Aktiv 2, Leer 3 becomes Pfad 1, Leer 2, Aktiv 3, so the entry
                // Leer displaced is shifted one place down.
                leer.Sort_Sektor = 2;
                leer.MarkAsModified();
                Assert.True(bde.UpdateEntityBDE(new UpdateObject(leer), true).Successful);
                bde.updateParameterSortIndices("G3Sektor", "Leer");
                Assert.Equal(2, HostFixture.Sql("SELECT [Sort_Sektor] FROM [dbo].[Parameter] WHERE [Sektor] = N'G3Sektor' AND [Eintrag] = N'Leer'"));
                Assert.Equal(3, HostFixture.Sql("SELECT [Sort_Sektor] FROM [dbo].[Parameter] WHERE [Sektor] = N'G3Sektor' AND [Eintrag] = N'Aktiv'"));

                // moved to a later position, held in the context until the renumbering saves it
                Parameter pfad = bde.getParameter("G3Sektor", "Pfad");
                // Starting from Pfad 1, Leer 2, Aktiv 3, moving Pfad to 3 pulls the entries after
                // it up by one, so Aktiv goes from 3 to 2.
                pfad.Sort_Sektor = 3;
                pfad.MarkAsModified();
                Assert.True(bde.UpdateEntityBDE(new UpdateObject(pfad), false).Successful);
                bde.updateParameterSortIndices("G3Sektor", "Pfad");
                Assert.Equal(3, HostFixture.Sql("SELECT [Sort_Sektor] FROM [dbo].[Parameter] WHERE [Sektor] = N'G3Sektor' AND [Eintrag] = N'Pfad'"));
                Assert.Equal(2, HostFixture.Sql("SELECT [Sort_Sektor] FROM [dbo].[Parameter] WHERE [Sektor] = N'G3Sektor' AND [Eintrag] = N'Aktiv'"));
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }
    }
}
