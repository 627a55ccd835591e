/*
 * Seeds a tool resource with one insert beneath it, a storage place, lifetime limits, counters,
 * runtime, a state history entry and a machine-care mapping with two maintenance orders. It then
 * reads them back through four RM service calls: GetResourceInfoList, GetActualStateEvaluation,
 * fillActualResourceEvaluationStructure and GetAllResourceMaintenanceStates. Each call is expected
 * to report the same picture: the tool with its totals, its remaining life and exactly one open
 * task, and the insert with no maintenance applied. The channel is opened only after seeding and
 * is closed in finally, whatever the asserts do.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// maintenance-status overview of a resource and its sub-resource: totals, remaining life, open tasks.
    /// </summary>
    [Collection("Host")]
    public class ResourceMaintenanceStatusTests
    {
        /// <summary>
        /// xUnit runs the classes of the Host collection one after another, never in parallel with
        /// each other.
        /// </summary>
        private readonly HostFixture host;
        public ResourceMaintenanceStatusTests(HostFixture host) { this.host = host; }

        [Fact]
        public void Overview_ShowsTotalsRemainingLifeAndOpenTask()
        {
            int typ = HostFixture.Insert("INSERT INTO [RM].[Typ] ([Name]) VALUES (@p0)", "J40-Typ");
            int tool = HostFixture.Insert("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name]) VALUES (@p0, @p1)", typ, "J40-Werkzeug");
            int insert = HostFixture.Insert("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name]) VALUES (@p0, @p1)", typ, "J40-Einsatz");
            // The tool's structure node is marked as main resource, and the insert's node in the
            // next statement hangs under it through ID_Base, which is why GetResourceInfoList
            // returns both resources.
            int baseNode = HostFixture.Insert("INSERT INTO [RM].[Ressourcenaufbau] ([ID_Ressource], [ID_Kategorie], [Hauptressource]) VALUES (@p0, 0, 1)", tool);
            HostFixture.Sql("INSERT INTO [RM].[Ressourcenaufbau] ([ID_Base], [ID_Ressource], [ID_Kategorie]) VALUES (@p0, @p1, 0)", baseNode, insert);
            HostFixture.Sql("INSERT INTO [RM].[Stamm_Lagerort] ([ID_Ressource], [AktuellerOrt]) VALUES (@p0, @p1)", tool, "Halle 7");
            HostFixture.Sql("INSERT INTO [RM].[Stamm_Laufzeit] ([ID_Ressource], [LebensdauerMenge], [LebensdauerStunden]) VALUES (@p0, 1000, 10)", tool);
            // The two counter rows differ only in ID_CounterType and amount: the test expects the
            // row with type 1 to surface as TotalPieces 250 and the row with type 5 as TotalCycles
            // 40.
            HostFixture.Sql("INSERT INTO [RM].[Ressource_Menge] ([ID_Ressource], [ZyklusFaktor], [ID_CounterClass], [ID_CounterType], [Menge]) VALUES (@p0, 1, 1, 1, 250)", tool);
            HostFixture.Sql("INSERT INTO [RM].[Ressource_Menge] ([ID_Ressource], [ZyklusFaktor], [ID_CounterClass], [ID_CounterType], [Menge]) VALUES (@p0, 1, 1, 5, 40)", tool);
            // 7200 in production against a lifetime of 10 is expected as TotalRuntime 2 and
            // RemainingRuntime 8, that is 7200 / 3600 = 2 and 10 - 2 = 8; likewise RemainingPieces
            // 750 is 1000 - 250.
            HostFixture.Sql("INSERT INTO [RM].[Ressource_Laufzeit] ([ID_Ressource], [ZeitInRuesten], [ZeitInProduktion], [ZeitInUnterbrechung]) VALUES (@p0, 0, 7200, 0)", tool);
            // The overview is expected to name this history row, with ID_Status 2, as Belegt.
            HostFixture.Sql("INSERT INTO [RM].[Status_Historie] ([ID_Ressource], [ID_Status], [Start], [Ende]) VALUES (@p0, 2, '2024-01-01', '2024-01-02')", tool);
            int art = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Wartungsart] ([Name]) VALUES (@p0)", "J40-Art");
            int care = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Wartung] ([Name], [ID_Art]) VALUES (@p0, @p1)", "J40-Schärfen", art);
            // Cyclic interval of 1000; its clock part with AlleZaehlerklassen set is attached
            // next, and the mapping then ties interval, care and tool together.
            int interval = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Wartungsintervall] ([Zyklisch], [Intervall], [ID_Typ]) VALUES (1, 1000, 1)");
            HostFixture.Sql("INSERT INTO [RM.WARTUNG].[Wartungsintervall_Takt] ([ID_Wartungsintervall], [NurTaktSignal], [AlleZaehlerklassen]) VALUES (@p0, 0, 1)", interval);
            int mapping = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Zuordnung_Wartung_Ressource] ([ID_Wartung], [ID_Ressource], [Aktiv], [Name], [ID_Wartungsintervall]) VALUES (@p0, @p1, 1, @p2, @p3)", care, tool, "J40-Schärfen", interval);
            // Two orders sit on the same mapping: this one, with status 10 and target 500, must
            // not appear, and the status-5 order with target 1000 is the single task the asserts
            // expect.
            HostFixture.Sql("INSERT INTO [RM.WARTUNG].[Instandhaltungsauftrag] ([ID_Wartung], [ID_Ressource], [ID_InstandhaltungsauftragsStatus], [ID_InstandhaltungsauftragsTyp], [Name], [ID_Zuordnung_Wartung_Ressource], [Wert_Soll]) VALUES (@p0, @p1, 10, 2, @p2, @p3, 500)", care, tool, "J40-Alt", mapping);
            HostFixture.Sql("INSERT INTO [RM.WARTUNG].[Instandhaltungsauftrag] ([ID_Wartung], [ID_Ressource], [ID_InstandhaltungsauftragsStatus], [ID_InstandhaltungsauftragsTyp], [Name], [ID_Zuordnung_Wartung_Ressource], [Wert_Soll]) VALUES (@p0, @p1, 5, 2, @p2, @p3, 1000)", care, tool, "J40-Auftrag", mapping);

            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            try
            {
                rm.InitializeRM();
                List<ResourceInfo> infos = rm.GetResourceInfoList("J40-Werkzeug");
                // Order matters here: the tool comes first, then its insert.
                Assert.Equal(new[] { tool.ToString(), insert.ToString() }, infos.Select(i => i.ID));
                ResourceInfo info = infos[0];
                Assert.Equal("Belegt", info.ResourceState);
                Assert.Equal("Halle 7", info.ActualPlace);
                Assert.Equal(250d, info.TotalPieces);
                Assert.Equal(40d, info.TotalCycles);
                Assert.Equal(2d, info.TotalRuntime);
                Assert.Equal(750d, info.RemainingPieces);
                Assert.Equal(8d, info.RemainingRuntime);
                Assert.True(info.MaintenanceApplied);
                // Single fails the test if the status-10 order shows up in the task list as well.
                MaintenanceTaskInfo task = info.MaintenanceTaskInfos.Values.Single();
                Assert.Equal("In Bearbeitung", task.State);
                Assert.Equal(1000d, task.Pieces);
                Assert.False(infos[1].MaintenanceApplied);

                // The evaluation rows are numbered as text starting at 1, one per resource, and
                // column 12 of the tool's row is expected to read Ja.
                UpdateResponse response = rm.GetActualStateEvaluation(HostFixture.Table("Resource", 13), tool, 0);
                Assert.True(response.Successful);
                DataTable evaluation = (DataTable)response.UpdatedData.Data;
                Assert.Equal(new object[] { "1", "2" }, evaluation.Rows.Cast<DataRow>().Select(r => r[0]));
                Assert.Equal("Ja", evaluation.Rows[0][12]);

                var structure = new DataSet();
                structure.Tables.Add(HostFixture.Table("Resource", 13));
                structure.Tables.Add(HostFixture.Table("MaintenanceTask", 9));
                // Over the WCF channel the set passed in is sent as a copy, so the filled result
                // has to be taken from the return value.
                structure = rm.fillActualResourceEvaluationStructure(structure, tool);
                Assert.Equal(new object[] { "J40-Werkzeug", "J40-Einsatz" }, structure.Tables["Resource"].Rows.Cast<DataRow>().Select(r => r[3]));
                DataRow taskRow = structure.Tables["MaintenanceTask"].Rows.Cast<DataRow>().Single();
                Assert.Equal(tool.ToString(), taskRow[0]);
                Assert.Equal("J40-Schärfen", taskRow[2]);
                Assert.Equal("In Bearbeitung", taskRow[6]);
                // 750 is the interval of 1000 less the 250 counted pieces, and StartsWith lets the
                // text carry any formatting after the number.
                Assert.StartsWith("750", (string)taskRow[8]);

                // Keyed by the resource ID as text; ToDictionary throws if the service returns the
                // same ID twice.
                Dictionary<string, bool> states = rm.GetAllResourceMaintenanceStates().ToDictionary(i => i.ID, i => i.MaintenanceApplied);
                Assert.True(states[tool.ToString()]);
                Assert.False(states[insert.ToString()]);
            }
            finally
            {
                ((IClientChannel)rm).Close();
            }
        }
    }
}
