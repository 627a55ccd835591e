/*
 * Builds a type with prefix ST, a category with two positions, and a main resource g6 Presse and a
 * sub-resource g6 Werkzeug linked as two structure nodes. It adds a compatibility VtTerm, an order
 * on the sub-resource and a maintenance mapping on the main resource. The first block checks that
 * the RM lookups walk the tree both ways: from base to child, from child to main resource, by
 * name, by VtTerm and by resource ID. The second block hands client-built tables to the fill
 * methods. IDs carry an R# prefix in the tree and search tables, while the branch and the full
 * resource table use plain IDs.
 */
using System.Data;
using System.Linq;
using System.ServiceModel;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// a main resource with one sub-resource in one category; the tree, the lookups and the tables built from it.
    /// </summary>
    [Collection("Host")]
    public class ResourceStructureTests
    {
        private readonly HostFixture host;
        public ResourceStructureTests(HostFixture host) { this.host = host; }

        private static int Neu(string sql, params object[] values)
        {
            return (int)HostFixture.Sql(sql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", values);
        }

        /// <summary>
        /// The first column is always int and the rest are text; the table name Ressourcen stays
        /// fixed whatever columns are asked for.
        /// </summary>
        private static DataTable Tabelle(params string[] spalten)
        {
            var table = new DataTable("Ressourcen");
            table.Columns.Add(spalten[0], typeof(int));
            foreach (string spalte in spalten.Skip(1))
                table.Columns.Add(spalte);
            return table;
        }

        [Fact]
        public void ResourceTree_IsWalkedUpAndDown_AndFillsTheTables()
        {
            int typ = Neu("INSERT INTO [RM].[Typ] ([Name], [Praefix]) VALUES (@p0, @p1)", "g6 Strukturtyp", "ST");
            int kategorie = Neu("INSERT INTO [RM].[Kategorie] ([Name]) VALUES (@p0)", "g6 Strukturkategorie");
            Neu("INSERT INTO [RM].[Kategorienaufbau] ([ID_Kategorie], [Position]) VALUES (@p0, 1)", kategorie);
            Neu("INSERT INTO [RM].[Kategorienaufbau] ([ID_Kategorie], [Position]) VALUES (@p0, 2)", kategorie);
            int haupt = Neu("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name], [Erfassungsrelevant]) VALUES (@p0, @p1, 1)", typ, "g6 Presse");
            int unter = Neu("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name], [Erfassungsrelevant]) VALUES (@p0, @p1, 0)", typ, "g6 Werkzeug");
            int hauptAufbau = Neu("INSERT INTO [RM].[Ressourcenaufbau] ([ID_Ressource], [ID_Kategorie], [Hauptressource]) VALUES (@p0, @p1, 1)", haupt, kategorie);
            int unterAufbau = Neu("INSERT INTO [RM].[Ressourcenaufbau] ([ID_Base], [ID_Ressource], [ID_Kategorie], [Hauptressource]) VALUES (@p0, @p1, @p2, 0)", hauptAufbau, unter, kategorie);
            // GetResourceStructureIDByVTTermNum looks up this VtTerm value again and must lead to
            // the main node.
            Neu("INSERT INTO [RM].[Stamm_MaschinenKompatibilitaet] ([ID_Ressource], [VtTerm]) VALUES (@p0, 60031)", haupt);
            // This is the only order in the test and it sits on the sub-resource; IsResourceLocked
            // is expected to be true for the sub-resource and false for the main resource.
            Neu("INSERT INTO [RM.WARTUNG].[Instandhaltungsauftrag] ([ID_Ressource], [ID_InstandhaltungsauftragsStatus], [ID_InstandhaltungsauftragsTyp]) VALUES (@p0, 5, 1)", unter);
            // The inner Neu runs first, so the maintenance type exists before the maintenance that
            // references it.
            int wartung = Neu("INSERT INTO [RM.WARTUNG].[Wartung] ([Name], [ID_Art]) VALUES (@p0, @p1)", "g6 Wartung", Neu("INSERT INTO [RM.WARTUNG].[Wartungsart] ([Name]) VALUES (@p0)", "g6 Art"));
            // The mapping sits on the main resource only, and it is what puts the main resource,
            // but not the sub-resource, into the machine-care message table.
            Neu("INSERT INTO [RM.WARTUNG].[Zuordnung_Wartung_Ressource] ([ID_Wartung], [ID_Ressource], [Aktiv], [Name]) VALUES (@p0, @p1, 1, @p2)", wartung, haupt, "g6 Wartung");
            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            try
            {
                rm.InitializeRM();
                // Baum und Suche
                Assert.Equal("ST", rm.GetAllResourceStructuresByBaseID(hauptAufbau).Single().Ressource.Typ.Praefix);
                // With a null base and the category, the single node expected is the main one, the
                // only node without ID_Base.
                Assert.Equal(hauptAufbau, rm.GetAllResourceStructuresByBaseAndCategoryID(null, kategorie).Single().ID);
                Assert.Equal(hauptAufbau, rm.GetRessourcenAufbauIDByName("g6 Presse"));
                Assert.Equal(hauptAufbau, rm.GetResourceStructure(unterAufbau).ID_Base);
                Assert.Equal(unterAufbau, rm.GetAllResourceStructuresByResourceID(unter).Single().ID);
                Assert.Equal(hauptAufbau, rm.GetResourceStructureIDByVTTermNum(60031));
                Assert.Equal(new[] { haupt }, rm.GetAllMainResourcesForResourceId(unter).Select(r => r.ID));
                Assert.Equal(new[] { unter }, rm.getAllSubResourcesForResource(haupt).Select(r => r.ID));
                Assert.Equal("g6 Strukturtyp", rm.GetResource(unter).Typ.Name);
                Assert.Equal(unter, rm.GetResourceIDByName("g6 Werkzeug"));
                Assert.Equal("g6 Werkzeug", rm.GetAllResources().Single(r => r.ID == unter).Name);
                Assert.True(rm.IsResourceLocked(unter));
                Assert.False(rm.IsResourceLocked(haupt));

                // Tabellen
                DataRow knoten = rm.getResourceTreeViewTableForBaseAndCategoryID(null, kategorie).Rows.Cast<DataRow>().Single();
                // Convert accepts whatever numeric type the service uses for childCount; the
                // expected 1 counts the sub node.
                Assert.Equal(1, System.Convert.ToInt32(knoten["childCount"]));
                DataTable ressourcen = rm.fillResourceTable(Tabelle("Nr", "Key", "ID", "StructureID", "StructureBaseID", "Name", "Typ", "Kategorie", "KategorieAufbau", "Typenaufbau", "Bild"));
                // Name is built as prefix, colon, two spaces and resource name, so ST plus g6
                // Werkzeug gives the expected text; ID and StructureBaseID carry R# before the
                // number.
                Assert.Equal("ST:  g6 Werkzeug", ressourcen.Select("ID = 'R#" + unter + "'").Single()["Name"]);
                Assert.Equal("R#" + hauptAufbau, ressourcen.Select("ID = 'R#" + unter + "'").Single()["StructureBaseID"]);
                DataTable wartungen = rm.fillResourceTableForMachineCareMessages(Tabelle("Nr", "Key", "ID", "StructureID", "StructureBaseID", "Name", "Typ", "Kategorie", "KategorieAufbau", "Typenaufbau", "Bild"));
                Assert.Single(wartungen.Select("ID = 'R#" + haupt + "'"));
                Assert.Empty(wartungen.Select("ID = 'R#" + unter + "'"));
                Assert.Single(rm.fillResourceTableForSearch(Tabelle("Nr", "ID", "Name")).Select("ID = 'R#" + unter + "'"));
                Assert.Single(rm.fillMainResourceTableForSearch(Tabelle("Nr", "ID", "Name")).Select("ID = 'R#" + haupt + "'"));
                // The sub-resource is not a main resource, so the main search table leaves it out.
                Assert.Empty(rm.fillMainResourceTableForSearch(Tabelle("Nr", "ID", "Name")).Select("ID = 'R#" + unter + "'"));
                DataTable haupttabelle = rm.fillMainResourceTable(Tabelle("Nr", "Key", "ID", "StructureID", "StructureBaseID", "Name", "Typ", "Pos", "IstRessource", "Rohname"));
                Assert.Equal("g6 Presse", haupttabelle.Select("ID = 'R#" + haupt + "'").Single()["Rohname"]);
                DataTable zweig = rm.fillSubResourceTableForResource(Tabelle("Nr", "Key", "ID", "StructureID", "StructureBaseID", "Name", "Typ", "Erfassungsrelevant"), haupt);
                // The branch lists the given resource first and then its sub-resource, with plain
                // IDs and no R# prefix.
                Assert.Equal(new[] { haupt.ToString(), unter.ToString() }, zweig.Rows.Cast<DataRow>().Select(r => (string)r["ID"]));
                DataTable alle = (DataTable)rm.GetAllResourcesAsDatatable().UpdatedData.Data;
                Assert.Equal("g6 Werkzeug", alle.Select("ID = " + unter).Single()["Name"]);
            }
            finally
            {
                ((IClientChannel)rm).Close();
            }
        }
    }
}
