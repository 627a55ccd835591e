/*
 * Seeds a unit, two order steps 4101 and 4102, a department and workstation 4101, whose default
 * ORDERSTEP is 4101 and which is mapped to 4101 only. Reads the workstation back through the BDE
 * and RM services and lists its allowed and not-yet-allowed steps. It then edits the mapping with
 * updateMappingWorkStationOrderStep: adding 4102 succeeds, removing the default step is refused
 * with WSOS202, and removing 4102 leaves 4101 alone. Rows with fixed keys are deleted with the
 * referring tables first.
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
    /// Arbeitsplätze und die ihnen erlaubten Arbeitsgänge (Zuordnung_Workstation_Arbeitsgang).
    /// </summary>
    [Collection("Host")]
    public class WorkstationTests
    {
        private readonly HostFixture host;
        public WorkstationTests(HostFixture host) { this.host = host; }

        [Fact]
        public void Workstations_AndTheirAllowedOrderSteps_AreListedAndMapped()
        {
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            HostFixture.Sql("DELETE FROM [dbo].[Zuordnung_Workstation_Arbeitsgang] WHERE [VTTermNum] = 4101");
            HostFixture.Sql("DELETE FROM [dbo].[WORKSTATION] WHERE [VTTERMNUM] = 4101");
            HostFixture.Sql("DELETE FROM [dbo].[Arbeitsgang] WHERE [ORDERSTEP] IN (4101, 4102)");
            HostFixture.Sql("DELETE FROM [dbo].[EINHEIT] WHERE [IDNR] = 41001");
            HostFixture.Sql("INSERT INTO [dbo].[EINHEIT] ([IDNR], [NAME]) VALUES (@p0, @p1)", 41001, "Stk");
            HostFixture.Sql("INSERT INTO [dbo].[Arbeitsgang] ([ORDERSTEP], [STEPNAME], [IDNR_EINHEIT]) VALUES (@p0, @p1, @p2)", (short)4101, "Fräsen4101", 41001);
            HostFixture.Sql("INSERT INTO [dbo].[Arbeitsgang] ([ORDERSTEP], [STEPNAME], [IDNR_EINHEIT]) VALUES (@p0, @p1, @p2)", (short)4102, "Bohren4102", 41001);
            // Insert returns the new department's identity directly.
            int abteilung = HostFixture.Insert("INSERT INTO [dbo].[Abteilung] ([Bezeichner]) VALUES (@p0)", "Dreherei4");
            // StationGroup 3 and SortIndex 7 come back as the last two columns of the workstation
            // row.
            HostFixture.Sql("INSERT INTO [dbo].[WORKSTATION] ([VTTERMNUM], [STATIONNUM], [STATIONNAME], [ORDERSTEP], [Devision_ID], [StationGroup], [SortIndex]) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                (short)4101, "AP4101", "Platz4101", (short)4101, abteilung, (short)3, (short)7);
            HostFixture.Sql("INSERT INTO [dbo].[Zuordnung_Workstation_Arbeitsgang] ([VTTermNum], [OrderStep]) VALUES (@p0, @p1)", (short)4101, (short)4101);
            try
            {
                bde.InitializeBDE();
                rm.InitializeRM();
                DataTable workstations = bde.fillWorkstationStructure(HostFixture.Set(HostFixture.Table("Workstation", 10))).Tables["Workstation"];
                // Positions 0 and 1 both hold the VTTERMNUM, then station number, name and default
                // step. The department name is at position 6, and positions 5 and 7 are expected
                // empty.
                Assert.Equal(new object[] { "4101", "4101", "AP4101", "Platz4101", "4101", "", "Dreherei4", "", "3", "7" }, HostFixture.Row(workstations, 0, 4101).ItemArray);
                Assert.Equal("Platz4101", bde.getWorkstation(4101).STATIONNAME);
                Assert.Equal("Platz4101", bde.getAllWorkstations().Single(w => w.VTTERMNUM == 4101).STATIONNAME);
                Assert.Equal("Platz4101", rm.GetWorkstationName(4101));

                DataTable allowed = bde.fillOrderStepStructureForWorkstation(HostFixture.Set(HostFixture.Table("OrderStep", 5)), 4101).Tables["OrderStep"];
                // Exactly one step is allowed before the ADD call, the mapped 4101.
                Assert.Equal(new object[] { "4101", "4101", "Fräsen4101", "True", "0" }, allowed.Rows.Cast<DataRow>().Single().ItemArray);
                // Steps not yet mapped to 4101 are listed here; 4102 is among them and 4101 is
                // not.
                DataTable others = bde.fillExceptOrderStepStructureForWorkstation(HostFixture.Set(HostFixture.Table("OrderStep", 3)), 4101).Tables["OrderStep"];
                Assert.Equal("Bohren4102", HostFixture.Row(others, 0, 4102)[2]);
                Assert.DoesNotContain(others.Rows.Cast<DataRow>(), r => (string)r[0] == "4101");

                UpdateResponse added = bde.updateMappingWorkStationOrderStep(4101, 4102, MappingState.ADD);
                // The joined error messages serve as the assert's message if the ADD fails.
                Assert.True(added.Successful, string.Join("; ", added.ErrorMessages.Select(e => e.Message)));
                // Sorted before comparing because the collection's order is not asserted.
                Assert.Equal(new short[] { 4101, 4102 }, bde.getWorkstation(4101).Arbeitsgang.Select(a => a.ORDERSTEP).OrderBy(o => o));

                // Der Standard-Arbeitsgang des Arbeitsplatzes darf nicht entfernt werden
                UpdateResponse standard = bde.updateMappingWorkStationOrderStep(4101, 4101, MappingState.REMOVE);
                Assert.False(standard.Successful);
                // Exactly one error is returned, because 4101 is the workstation's ORDERSTEP.
                Assert.Equal("WSOS202", standard.ErrorMessages.Single().Number);

                Assert.True(bde.updateMappingWorkStationOrderStep(4101, 4102, MappingState.REMOVE).Successful);
                // Read straight from the mapping table, 4101 is the step left for workstation 4101
                // after 4102 is removed.
                Assert.Equal(4101, Convert.ToInt32(HostFixture.Sql("SELECT [OrderStep] FROM [dbo].[Zuordnung_Workstation_Arbeitsgang] WHERE [VTTermNum] = 4101")));
            }
            finally
            {
                ((IClientChannel)bde).Close();
                ((IClientChannel)rm).Close();
            }
        }
    }
}
