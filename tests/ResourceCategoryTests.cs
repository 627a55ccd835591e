/*
 * Builds a category Halle with a sub-category Linie, and a chain of three resource structures
 * under Halle. It checks the RM service's category lookups and tables, and moving a resource
 * branch to Linie. The move runs first, so the tree counts read afterwards reflect it. Neu returns
 * the identity of each inserted row; Tabelle builds the caller-side table that the fill methods
 * write into.
 */
using System.Data;
using System.Linq;
using System.ServiceModel;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// a category with one sub-category; lookups, tree and combo tables, and moving a resource branch to another category.
    /// </summary>
    [Collection("Host")]
    public class ResourceCategoryTests
    {
        private readonly HostFixture host;
        public ResourceCategoryTests(HostFixture host) { this.host = host; }

        private static int Neu(string sql, params object[] values)
        {
            // Appends an identity select to the insert, so the same call returns the new ID.
            return (int)HostFixture.Sql(sql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", values);
        }

        private static DataTable Tabelle(params string[] spalten)
        {
            var table = new DataTable("Kategorien");
            // The first column is int; the rest get the DataTable default type string, which is
            // why the Select filters below quote their values.
            table.Columns.Add(spalten[0], typeof(int));
            foreach (string spalte in spalten.Skip(1))
                table.Columns.Add(spalte);
            return table;
        }

        [Fact]
        public void ResourceCategories_AreRead_AndSubResourcesMoveToAnotherCategory()
        {
            int halle = Neu("INSERT INTO [RM].[Kategorie] ([Name], [Icon]) VALUES (@p0, @p1)", "g6 Halle", new byte[] { 6, 3, 2 });
            int linie = Neu("INSERT INTO [RM].[Kategorie] ([Name]) VALUES (@p0)", "g6 Linie");
            int halleAufbau = Neu("INSERT INTO [RM].[Kategorienaufbau] ([ID_Kategorie], [Position]) VALUES (@p0, 1)", halle);
            // Linie's structure hangs under Halle's through ID_Base, at position 1.
            int linieAufbau = Neu("INSERT INTO [RM].[Kategorienaufbau] ([ID_Base], [ID_Kategorie], [Position]) VALUES (@p0, @p1, 1)", halleAufbau, linie);
            int typ = Neu("INSERT INTO [RM].[Typ] ([Name]) VALUES (@p0)", "g6 Kategorietyp");
            int[] aufbau = new int[3];
            for (int i = 0; i < 3; i++)
            {
                int ressource = Neu("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name]) VALUES (@p0, @p1)", typ, "g6 Kategorieressource " + i);
                // Only the first resource is a main resource without ID_Base; each further one
                // points to the structure before it, forming the chain 0, 1, 2, all in Halle.
                aufbau[i] = i == 0
                    ? Neu("INSERT INTO [RM].[Ressourcenaufbau] ([ID_Ressource], [ID_Kategorie], [Hauptressource]) VALUES (@p0, @p1, 1)", ressource, halle)
                    : Neu("INSERT INTO [RM].[Ressourcenaufbau] ([ID_Base], [ID_Ressource], [ID_Kategorie], [Hauptressource]) VALUES (@p0, @p1, @p2, 0)", aufbau[i - 1], ressource, halle);
            }
            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            try
            {
                rm.InitializeRM();
                // The move starts at the branch root: the root keeps Halle while the two
                // structures below it move to Linie, as the next assertion expects.
                rm.UpdateSubResourcesCategory(aufbau[0], linie);
                Assert.Equal(new[] { halle, linie, linie }, aufbau.Select(id => (int)HostFixture.Sql("SELECT [ID_Kategorie] FROM [RM].[Ressourcenaufbau] WHERE [ID] = @p0", id)));

                Assert.Equal("g6 Linie", rm.GetAllResourceCategories().Single(k => k.ID == linie).Name);
                // Images are keyed by category ID as a string and come back as the stored bytes.
                Assert.Equal(new byte[] { 6, 3, 2 }, rm.getResourceCategoryImages()[halle.ToString()]);
                Assert.Equal(halleAufbau, rm.GetResourceCategory(halle).Kategorienaufbau.Single().ID);
                Assert.Equal("g6 Linie", rm.GetAllResourceCategoryStructuresByBaseID(halleAufbau).Single().Kategorie.Name);
                // Counts the direct child structures of Halle's node, which is Linie alone.
                Assert.Equal(1, rm.getNumberOfResourceCategoryStructuresForBaseID(halleAufbau));
                Assert.Equal(halleAufbau, rm.GetResourceCategoryStructure(linieAufbau).ID_Base);

                DataRow knoten = rm.getResourceCategoryTreeViewTableForBaseID(halleAufbau).Rows.Cast<DataRow>().Single();
                Assert.Equal(linieAufbau, System.Convert.ToInt32(knoten["structureID"]));
                // After the move, both sub-resources belong to Linie, and its node reports two.
                Assert.Equal(2, System.Convert.ToInt32(knoten["childCountResource"]));
                // This table is filtered by structure ID, not by category ID.
                Assert.Equal("g6 Linie", rm.getResourceCategoryTable().Select("ID = " + linieAufbau).Single()["Name"]);
                DataRow zeile = rm.fillResourceCategoryTable(Tabelle("Nr", "ID", "StructureID", "StructureBaseID", "Name")).Select("StructureID = '" + linieAufbau + "'").Single();
                Assert.Equal(halleAufbau.ToString(), zeile["StructureBaseID"]);
                // The search table is keyed by category ID instead.
                Assert.Equal("g6 Halle", rm.fillResourceCategoryTableForSearch(Tabelle("Nr", "ID", "Name")).Select("ID = '" + halle + "'").Single()["Name"]);
            }
            finally
            {
                ((IClientChannel)rm).Close();
            }
        }
    }
}
