/*
 * Integration test for the BDE service's article master data. It clears rows left by an earlier
 * run, then seeds one article with its material, a routing step with a quality plan and a
 * measurement assignment, a foreign part and a plan group. It reads these back as the article
 * table and entity, as a routing tree of step, detail and measurement rows, and as the step entity
 * with its navigations. It also reads the plan-workstation and quality tables and the foreign
 * parts, and finally checks the article weight that the service writes to the database.
 */
using System;
using System.Data;
using System.Linq;
using System.ServiceModel;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// Artikelstamm, Arbeitsplan des Artikels (DefOrderStep mit Messwerten), Kaufteile und Artikelgewicht.
    /// </summary>
    [Collection("Host")]
    public class ArticleTests
    {
        private readonly HostFixture host;
        public ArticleTests(HostFixture host) { this.host = host; }

        [Fact]
        public void Articles_TheirRouting_ForeignParts_AndWeight()
        {
            // The channel is opened before seeding, but InitializeBDE and every service call come
            // only after the data is in place.
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            // Rows are deleted children first: measurement assignments, foreign parts and step
            // definitions go before the article, and the article before step and unit. This way
            // references do not block a rerun on the same database.
            HostFixture.Sql("DELETE FROM [PDE].[Zuordnung_MesswertDefinition_DefOrderStep] WHERE [PartNum] = 'A40201'");
            HostFixture.Sql("DELETE FROM [dbo].[DefForeignPart] WHERE [PARTNUM] = 'A40201'");
            HostFixture.Sql("DELETE FROM [dbo].[DefOrderStep] WHERE [PARTNUM] = 'A40201'");
            HostFixture.Sql("DELETE FROM [dbo].[Artikel] WHERE [PARTNUM] = 'A40201'");
            HostFixture.Sql("DELETE FROM [dbo].[Arbeitsgang] WHERE [ORDERSTEP] = 4201");
            HostFixture.Sql("DELETE FROM [dbo].[EINHEIT] WHERE [IDNR] = 42001");
            HostFixture.Sql("DELETE FROM [dbo].[QSHeader] WHERE [SachNr] = 'QS40201'");
            HostFixture.Sql("DELETE FROM [dbo].[PlanGroup] WHERE [Nummer] = 40201");
            // The material is inserted anew on each run, and its identity links both the diameter
            // row and the article to it.
            int counter = HostFixture.Insert("INSERT INTO [dbo].[Material] ([Name], [Nummer], [Specgravity]) VALUES (@p0, @p1, @p2)", "Messing", "M-40201", 8.5m);
            HostFixture.Sql("INSERT INTO [dbo].[MaterialDia] ([Counter], [Diameter], [Length], [Thickness]) VALUES (@p0, @p1, @p2, @p3)", counter, 20m, 100m, 0m);
            HostFixture.Sql("INSERT INTO [dbo].[Artikel] ([PARTNUM], [PARTNAME], [Counter], [Diameter], [MatLength], [Thickness], [Zeichnungsnummer], [PartNumCustomer]) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                "A40201", "Bolzen", counter, 20m, 100m, 0m, "Z-40201", "K-40201");
            HostFixture.Sql("INSERT INTO [dbo].[EINHEIT] ([IDNR], [NAME]) VALUES (@p0, @p1)", 42001, "Stk");
            HostFixture.Sql("INSERT INTO [dbo].[Arbeitsgang] ([ORDERSTEP], [STEPNAME], [DefReihenfolge], [IDNR_EINHEIT]) VALUES (@p0, @p1, @p2, @p3)", (short)4201, "Sägen4201", (short)9, 42001);
            HostFixture.Sql("INSERT INTO [dbo].[QSHeader] ([SachNr], [Benennung]) VALUES (@p0, @p1)", "QS40201", "Prüfplan");
            HostFixture.Sql("INSERT INTO [dbo].[DefOrderStep] ([PARTNUM], [OrderStep], [CallNum], [PosNum], [QSSachnummer]) VALUES (@p0, @p1, @p2, @p3, @p4)", "A40201", (short)4201, (short)1, (short)10, "QS40201");
            HostFixture.Sql("INSERT INTO [dbo].[DefForeignPart] ([PARTNUM], [Foreignpartnum], [Foreignpartname], [PosNum]) VALUES (@p0, @p1, @p2, @p3)", "A40201", "F1", "Schraube", (short)1);
            HostFixture.Sql("INSERT INTO [dbo].[PlanGroup] ([Nummer], [Arbeitsplatznummer], [Arbeitsplatzname]) VALUES (@p0, @p1, @p2)", 40201, 40201, "Plan40201");
            int einheit = HostFixture.Insert("INSERT INTO [PDE].[Einheit] ([Einheit]) VALUES (@p0)", "mm42");
            int typ = HostFixture.Insert("INSERT INTO [PDE].[MesswertTyp] ([Kommentar]) VALUES (@p0)", "Minimum42");
            int beschreibung = HostFixture.Insert("INSERT INTO [PDE].[MesswertBeschreibung] ([ID_Einheit], [Name]) VALUES (@p0, @p1)", einheit, "Länge42");
            int definition = HostFixture.Insert("INSERT INTO [PDE].[MesswertDefinition] ([ID_MesswertTyp], [ID_MesswertBeschreibung]) VALUES (@p0, @p1)", typ, beschreibung);
            int gruppe = HostFixture.Insert("INSERT INTO [PDE].[MesswertGruppe] ([Name]) VALUES (@p0)", "Gruppe42");
            // This assignment ties a definition and a group to step 4201, call 1, and both
            // identities reappear in the measurement row's ID below.
            HostFixture.Sql("INSERT INTO [PDE].[Zuordnung_MesswertDefinition_DefOrderStep] ([ID_MesswertDefinition], [PartNum], [OrderStep], [CallNum], [ID_MesswertGruppe]) VALUES (@p0, @p1, @p2, @p3, @p4)",
                definition, "A40201", (short)4201, (short)1, gruppe);
            try
            {
                bde.InitializeBDE();
                // The article row carries the part number three times, then name, drawing number
                // and customer part number. It ends with a material text built from the material's
                // name and number.
                DataTable articles = bde.fillArticleStructure(HostFixture.Set(HostFixture.Table("Article", 7))).Tables["Article"];
                Assert.Equal(new object[] { "A40201", "A40201", "A40201", "Bolzen", "Z-40201", "K-40201", "Messing - ( M-40201)" }, HostFixture.Row(articles, 0, "A40201").ItemArray);
                Assert.Equal("Bolzen", bde.getArticle("A40201").PARTNAME);

                // Arbeitsplan als Baum: Arbeitsgang → Detailzeile "Measurements" → Messwert; leere Detailzeilen entfallen
                DataSet routing = bde.fillOrderStepStructureForArticle(HostFixture.Set(
                    HostFixture.Table("OrderStep", 6),
                    HostFixture.Table("Detail", "ParentID", "ID", "Text"),
                    HostFixture.Table("Measurement", "ParentID", "ID", "Beschreibung", "Gruppe", "Wert"),
                    HostFixture.Table("Component", "ParentID", "ID", "Number", "Name", "Position"),
                    HostFixture.Table("Resource", "ParentID", "ID", "Name"),
                    HostFixture.Table("Container", "ParentID", "ID", "Name", "Capacity")), "A40201");
                // All tree values come back as strings. The step ID joins article, step and call
                // with #, as in A40201#4201#1, followed by call 1, PosNum 10 and DefReihenfolge 9.
                Assert.Equal(new object[] { "A40201", "A40201#4201#1", "Sägen4201", "1", "10", "9" }, routing.Tables["OrderStep"].Rows.Cast<DataRow>().Single().ItemArray);
                // The detail row's ID is the step ID with index 0 appended.
                Assert.Equal(new object[] { "A40201#4201#1", "A40201#4201#1#0", "Measurements" }, routing.Tables["Detail"].Rows.Cast<DataRow>().Single().ItemArray);
                // The measurement ID extends the detail ID with the definition and group
                // identities, and its texts come from description, group and type.
                Assert.Equal(new object[] { "A40201#4201#1#0", "A40201#4201#1#0#" + definition + "#" + gruppe, "Länge42", "Gruppe42", "Minimum42" },
                    routing.Tables["Measurement"].Rows.Cast<DataRow>().Single().ItemArray);

                // The step entity is expected to arrive with its Arbeitsgang and QSHeader
                // navigations loaded.
                DefOrderStep step = bde.getOrderStepForArticle("A40201", 4201, 1);
                Assert.Equal((short)10, step.PosNum);
                Assert.Equal("Sägen4201", step.Arbeitsgang.STEPNAME);
                Assert.Equal("Prüfplan", step.QSHeader.Benennung);
                // These tables are filled without a filter argument, so the seeded row is looked
                // up by its key in column 1, and column 2 holds its name.
                Assert.Equal("Plan40201", HostFixture.Row(bde.fillPlanWorkstationTableForOrderStep(HostFixture.Table("PlanWorkstation", 3)), 1, 40201)[2]);
                Assert.Equal("QS40201", HostFixture.Row(bde.fillQualityAssuranceTableForOrderStep(HostFixture.Table("QualityAssurance", 3)), 1, "QS40201")[2]);

                DataTable parts = bde.fillForeignPartStructureForArticle(HostFixture.Set(HostFixture.Table("ForeignPart", 3)), "A40201").Tables["ForeignPart"];
                // The foreign part ID joins the article and the foreign part number with #.
                Assert.Equal(new object[] { "A40201", "A40201#F1", "Schraube" }, parts.Rows.Cast<DataRow>().Single().ItemArray);
                Assert.Equal("Schraube", bde.getForeignPartForArticle("A40201", "F1").Foreignpartname);

                // 20 mm Durchmesser, 100 mm Länge, 8,5 g/cm³
                bde.updateArticleWeight("A40201");
                // Cylinder volume is π · 1 cm² · 10 cm ≈ 31.42 cm³, and 31.42 × 8.5 g/cm³ ≈ 267.04
                // g. In kilograms that matches 0.2670 at four places. The value is read from the
                // table, not from the service.
                Assert.Equal(0.2670m, Convert.ToDecimal(HostFixture.Sql("SELECT [Artikelgewicht] FROM [dbo].[Artikel] WHERE [PARTNUM] = 'A40201'")));
            }
            finally { ((IClientChannel)bde).Close(); }
        }
    }
}
