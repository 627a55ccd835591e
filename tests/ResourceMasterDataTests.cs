/*
 * Checks that each master-data read of the RM service returns the row seeded for one resource:
 * finance, storage place, drawing, runtime, illustration, documents and spare-part file. It also
 * checks the article number lookup through a maintenance measure. A neighbouring resource shares
 * the document path, so the used-by-other-resource check comes out true for the document and false
 * for the illustration and the spare-part file. Finally a client-built DocumentStructure set with
 * five columns is filled, and its one row is compared cell by cell.
 */
using System;
using System.Data;
using System.Linq;
using System.ServiceModel;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// the master-data tabs of a resource (finance, storage, drawing, runtime, illustration, documents, spare parts).
    /// </summary>
    [Collection("Host")]
    public class ResourceMasterDataTests
    {
        private readonly HostFixture host;
        public ResourceMasterDataTests(HostFixture host) { this.host = host; }

        /// <summary>
        /// Returns the identity of the row the given insert just created; it is read in the same
        /// batch as the insert, so SCOPE_IDENTITY sees that insert.
        /// </summary>
        private static int Neu(string sql, params object[] values)
        {
            return (int)HostFixture.Sql(sql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", values);
        }

        [Fact]
        public void MasterDataTabs_AreReadForTheResource()
        {
            int typ = Neu("INSERT INTO [RM].[Typ] ([Name]) VALUES (@p0)", "g6 Stammdatentyp");
            int ressource = Neu("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name]) VALUES (@p0, @p1)", typ, "g6 Stammdatenpresse");
            int andere = Neu("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name]) VALUES (@p0, @p1)", typ, "g6 Nachbarpresse");
            Neu("INSERT INTO [RM].[Stamm_Finanz] ([ID_Ressource], [Inventarnummer], [Anschaffungsdatum]) VALUES (@p0, @p1, @p2)", ressource, "INV-60034", new DateTime(2020, 3, 4));
            Neu("INSERT INTO [RM].[Stamm_Lagerort] ([ID_Ressource], [Ort]) VALUES (@p0, @p1)", ressource, "Halle 6");
            Neu("INSERT INTO [RM].[Stamm_Zeichnung] ([ID_Ressource], [Zeichnungsnummer], [Zeichnungsindex]) VALUES (@p0, @p1, 3)", ressource, "Z-60034");
            Neu("INSERT INTO [RM].[Stamm_Laufzeit] ([ID_Ressource], [LebensdauerTakte]) VALUES (@p0, 600000)", ressource);
            Neu("INSERT INTO [RM].[Stamm_Abbildung] ([ID_Ressource], [Pfad]) VALUES (@p0, @p1)", ressource, @"\\portal\g6\presse.png");
            int dokument = Neu("INSERT INTO [RM].[Stamm_Dokument] ([ID_Ressource], [DateiPfad]) VALUES (@p0, @p1)", ressource, @"\\portal\g6\handbuch.pdf");
            // This is the same document path on the neighbour resource, which is why
            // GetDocumentUsedByOtherRessource is expected to be true while
            // GetAllDocumentsByResourceID still yields only the resource's own document.
            Neu("INSERT INTO [RM].[Stamm_Dokument] ([ID_Ressource], [DateiPfad]) VALUES (@p0, @p1)", andere, @"\\portal\g6\handbuch.pdf");
            Neu("INSERT INTO [RM].[Stamm_Ersatzteil] ([ID_Ressource], [DateiPfad], [Trennzeichen]) VALUES (@p0, @p1, @p2)", ressource, @"\\portal\g6\teile.csv", ";");
            // Builds the chain of order, measure, taken action and spare-part assignments, each
            // row referencing the identity returned by the step before it.
            int auftrag = Neu("INSERT INTO [RM.WARTUNG].[Instandhaltungsauftrag] ([ID_Ressource], [ID_InstandhaltungsauftragsStatus], [ID_InstandhaltungsauftragsTyp]) VALUES (@p0, 4, 1)", ressource);
            int massnahme = Neu("INSERT INTO [RM.WARTUNG].[Instandhaltungsmaßnahme] ([ID_Instandhaltungsauftrag]) VALUES (@p0)", auftrag);
            int ergriffen = Neu("INSERT INTO [RM.WARTUNG].[ErgriffeneMaßnahme] ([ID_Sprachtext]) VALUES (60034)");
            // Both assignments carry the same article name, and the lookup is expected to answer
            // A-2, the later of the two.
            foreach (string nummer in new[] { "A-1", "A-2" })
                Neu("INSERT INTO [RM.WARTUNG].[Zuordnung_Ersatzteil_Instandhaltungsmaßnahme] ([Artikelnummer], [ID_Instandhaltungsmaßnahme], [Anzahl], [ID_ErgriffeneMaßnahme], [ID_Benutzer], [Artikelname]) VALUES (@p0, @p1, 1, @p2, 1, @p3)",
                    nummer, massnahme, ergriffen, "g6 Dichtung");
            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            try
            {
                rm.InitializeRM();
                Assert.Equal(new DateTime(2020, 3, 4), rm.GetFinance(ressource).Anschaffungsdatum);
                Assert.Equal("Halle 6", rm.GetStorage(ressource).Ort);
                Assert.Equal(3, rm.GetDrawing(ressource).Zeichnungsindex);
                Assert.Equal(600000, rm.GetRuntime(ressource).LebensdauerTakte);
                Assert.Equal(@"\\portal\g6\presse.png", rm.GetIllustration(ressource).Pfad);
                Assert.False(rm.GetIllustrationUsedByOtherResource(ressource, @"\\portal\g6\presse.png"));
                Assert.Equal(dokument, rm.GetDocument(@"\\portal\g6\handbuch.pdf", ressource).ID);
                Assert.Equal(dokument, rm.GetAllDocumentsByResourceID(ressource).Single().ID);
                Assert.True(rm.GetDocumentUsedByOtherRessource(ressource, @"\\portal\g6\handbuch.pdf"));
                Assert.Equal(";", rm.GetSparePart(ressource).Trennzeichen);
                Assert.Equal(@"\\portal\g6\teile.csv", rm.GetSpareFileInformation(ressource).DateiPfad);
                Assert.False(rm.GetSparepartUsedByOtherRessource(ressource, @"\\portal\g6\teile.csv"));
                Assert.Equal("A-2", rm.getArticleNumberFromName("g6 Dichtung", ressource));
                Assert.Equal("", rm.getPortalPath());
                Assert.Equal("", rm.getUsername());
                Assert.Equal("", rm.getUserPassword());

                // The set is named and shaped on the client: four text columns and an int Art
                // column, matching the five values compared against ItemArray below.
                var set = new DataSet("DocumentStructure");
                DataTable dokumente = set.Tables.Add("Document");
                foreach (string spalte in new[] { "ParentID", "ID", "Name", "Pfad" })
                    dokumente.Columns.Add(spalte);
                dokumente.Columns.Add("Art", typeof(int));
                // Single asserts that the neighbour's copy of the same path is not added; the
                // expected row has the resource ID as ParentID text, the file name cut from the
                // path as Name, and Art 0.
                DataRow zeile = rm.fillDocumentStructureForResource(set, ressource).Tables["Document"].Rows.Cast<DataRow>().Single();
                Assert.Equal(new object[] { ressource.ToString(), dokument.ToString(), "handbuch.pdf", @"\\portal\g6\handbuch.pdf", 0 }, zeile.ItemArray);
            }
            finally
            {
                ((IClientChannel)rm).Close();
            }
        }
    }
}
