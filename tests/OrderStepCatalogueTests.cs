/*
 * Seeds two work steps that share one unit, one marked ERP_AG and one not, plus a cycle unit. It
 * then checks that the full step structure lists both steps while the BDE step table and the
 * selection table leave out the ERP step. Unit and cycle-unit lists are read with "GERMAN" as the
 * language column, so the German name takes the place of the plain one.
 */
using System.Data;
using System.Linq;
using System.ServiceModel;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// Arbeitsgangkatalog (alle bzw. nur BDE-Arbeitsgänge ohne ERP_AG), Einheiten und Takteinheiten in der Sprache des Clients.
    /// </summary>
    [Collection("Host")]
    public class OrderStepCatalogueTests
    {
        private readonly HostFixture host;
        public OrderStepCatalogueTests(HostFixture host) { this.host = host; }

        [Fact]
        public void OrderSteps_Units_AndCycleUnits_AreListed()
        {
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            HostFixture.Sql("DELETE FROM [dbo].[Arbeitsgang] WHERE [ORDERSTEP] IN (4001, 4002)");
            HostFixture.Sql("DELETE FROM [dbo].[EINHEIT] WHERE [IDNR] = 40001");
            HostFixture.Sql("INSERT INTO [dbo].[EINHEIT] ([IDNR], [NAME], [GERMAN]) VALUES (@p0, @p1, @p2)", 40001, "Stk", "Stück4");
            // With ERP_AG false, step 4001 stays in the BDE-only lists; step 4002, set to true,
            // shows up only in the full structure.
            HostFixture.Sql("INSERT INTO [dbo].[Arbeitsgang] ([ORDERSTEP], [STEPNAME], [DefReihenfolge], [IDNR_EINHEIT], [ERP_AG]) VALUES (@p0, @p1, @p2, @p3, @p4)", (short)4001, "Drehen4001", (short)1, 40001, false);
            HostFixture.Sql("INSERT INTO [dbo].[Arbeitsgang] ([ORDERSTEP], [STEPNAME], [DefReihenfolge], [IDNR_EINHEIT], [ERP_AG]) VALUES (@p0, @p1, @p2, @p3, @p4)", (short)4002, "ERP4002", (short)2, 40001, true);
            int takt = HostFixture.Insert("INSERT INTO [dbo].[TAKT_EINHEIT] ([GERMAN], [Faktor], [ZeitProTakt]) VALUES (@p0, @p1, @p2)", "Minute4", 60m, 1m);
            try
            {
                bde.InitializeBDE();
                DataTable all = bde.fillOrderStepStructure(HostFixture.Set(HostFixture.Table("OrderStep", 5))).Tables["OrderStep"];
                // Row keyed by column 0 of the full structure: the step number appears three times
                // as text, followed by the name and DefReihenfolge "1".
                Assert.Equal(new object[] { "4001", "4001", "4001", "Drehen4001", "1" }, HostFixture.Row(all, 0, 4001).ItemArray);
                Assert.Equal("ERP4002", HostFixture.Row(all, 0, 4002)[3]);
                DataTable bdeSteps = bde.fillBdeOrderStepTable(HostFixture.Table("OrderStep", 4));
                Assert.Equal("Drehen4001", HostFixture.Row(bdeSteps, 1, 4001)[2]);
                Assert.DoesNotContain(bdeSteps.Rows.Cast<DataRow>(), r => (string)r[1] == "4002");
                DataTable selection = bde.fillOrderStepTable(HostFixture.Table("OrderStep", 4));
                Assert.Equal("Drehen4001", HostFixture.Row(selection, 1, 4001)[2]);
                Assert.DoesNotContain(selection.Rows.Cast<DataRow>(), r => (string)r[1] == "4002");
                Assert.Equal("Drehen4001", bde.getOrderStep(4001).STEPNAME);

                // "GERMAN" selects the language column, so the row shows "Stück4" instead of NAME
                // "Stk".
                Assert.Equal("Stück4", HostFixture.Row(bde.fillUnitTable(HostFixture.Table("Unit", 3), "GERMAN"), 1, 40001)[2]);
                Assert.Equal("Minute4", HostFixture.Row(bde.fillCycleUnitTable(HostFixture.Table("CycleUnit", 5), "GERMAN"), 0, takt)[2]);
                // Faktor 60 comes back unchanged through the typed cycle-unit list.
                Assert.Equal(60m, bde.getCycleUnits().Single(u => u.ID == takt).Faktor);
            }
            finally { ((IClientChannel)bde).Close(); }
        }
    }
}
