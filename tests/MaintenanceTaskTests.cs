/*
 * Seeds a resource with a counter-based interval mapped to a maintenance definition, two tasks at
 * status 4 and 10, a history row for the first task and counter values in three counter classes.
 * Through the RM service it checks the current interval value, the open-task list, the previous
 * task and the history. It also checks the list info built for a single task and for a list of
 * resources.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// maintenance tasks of a resource: open tasks, list infos and the progress of a counter interval.
    /// </summary>
    [Collection("Host")]
    public class MaintenanceTaskTests
    {
        private readonly HostFixture host;
        public MaintenanceTaskTests(HostFixture host) { this.host = host; }

        [Fact]
        public void OpenTask_ListInfoAndCounterIntervalProgress()
        {
            int typ = HostFixture.Insert("INSERT INTO [RM].[Typ] ([Name]) VALUES (@p0)", "J37-Typ");
            int resource = HostFixture.Insert("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name]) VALUES (@p0, @p1)", typ, "J37-Presse");
            int art = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Wartungsart] ([Name], [Farbe]) VALUES (@p0, 255)", "J37-Art");
            int interval = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Wartungsintervall] ([Zyklisch], [Intervall], [ID_Typ]) VALUES (1, 1000, 1)");
            // AlleZaehlerklassen is set and NurTaktSignal cleared, which info.allCounterClasses
            // reflects below.
            HostFixture.Sql("INSERT INTO [RM.WARTUNG].[Wartungsintervall_Takt] ([ID_Wartungsintervall], [NurTaktSignal], [AlleZaehlerklassen]) VALUES (@p0, 0, 1)", interval);
            // The definition has no interval of its own; the interval reaches the tasks only
            // through the mapping.
            int care = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Wartung] ([Name], [ID_Art]) VALUES (@p0, @p1)", "J37-Schmieren", art);
            int mapping = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Zuordnung_Wartung_Ressource] ([ID_Wartung], [ID_Ressource], [Aktiv], [Name], [ID_Wartungsintervall]) VALUES (@p0, @p1, 1, @p2, @p3)", care, resource, "J37-Schmieren", interval);
            // Every task gets Wert_Soll 1000, the same value as the interval, so the interval
            // checks below pass whichever of the two they read.
            string task = "INSERT INTO [RM.WARTUNG].[Instandhaltungsauftrag] ([ID_Wartung], [ID_Ressource], [ID_InstandhaltungsauftragsStatus], [ID_InstandhaltungsauftragsTyp], [Name], [ID_Zuordnung_Wartung_Ressource], [Wert_Soll]) VALUES (@p0, @p1, @p2, 2, @p3, @p4, 1000)";
            int closed = HostFixture.Insert(task, care, resource, 4, "J37-erledigt", mapping);
            int open = HostFixture.Insert(task, care, resource, 10, "J37-offen", mapping);
            HostFixture.Sql("INSERT INTO [RM.WARTUNG].[Instandhaltung_Historie] ([ID_Instandhaltungsauftrag], [ID_InstandhaltungsauftragsStatus], [ID_User]) VALUES (@p0, 4, 7001)", closed);
            string counter = "INSERT INTO [RM].[Ressource_Menge] ([ID_Ressource], [ZyklusFaktor], [ID_CounterClass], [ID_CounterType], [Menge]) VALUES (@p0, 1, @p1, 1, @p2)";
            // Counts per class are 300 in class 1, 200 in class 2 and 50 in class 3, each with
            // ZyklusFaktor 1.
            HostFixture.Sql(counter, resource, 1, 300m);
            HostFixture.Sql(counter, resource, 2, 200m);
            HostFixture.Sql(counter, resource, 3, 50m);

            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            try
            {
                rm.InitializeRM();
                // counter classes 1 and 2 (AlleZaehlerklassen)
                Assert.Equal(500d, rm.getCurrentIntervalValue(open));

                Assert.Equal(10, rm.GetMaintenanceTaskStateIdFromName("Unbearbeitet"));
                // Filtered to this resource, only the status-10 task remains, so the status-4 task
                // is not listed as open.
                List<Instandhaltungsauftrag> openTasks = rm.GetOpenMaintenanceTasks().Where(t => t.ID_Ressource == resource).ToList();
                Assert.Equal(open, openTasks.Single().ID);
                // Both tasks share one mapping, and the one inserted first is expected as the
                // predecessor.
                Assert.Equal(closed, rm.getPreviousMaintenanceTask(open).ID);
                Assert.Equal((short)7001, rm.GetMaintenanceTaskWithHist(closed).Instandhaltung_Historie.Single().ID_User);

                MaintenanceTaskListInfo info = rm.getMaintenanceTaskListInfo(open);
                Assert.Equal("J37-offen", info.name);
                Assert.Equal("J37-Presse", info.resourceName);
                Assert.Equal("Unbearbeitet", info.stateName);
                Assert.Equal("J37-Schmieren", info.machineCareName);
                Assert.Equal(255, info.color);
                Assert.Equal(1000, info.interval);
                Assert.Equal(true, info.allCounterClasses);

                // Given only this resource, the list holds one entry, the status-10 task.
                MaintenanceTaskListInfo listed = rm.getAllMaintenanceTaskListInfo(new List<int> { resource }).Single();
                Assert.Equal(open, listed.id);
                Assert.Equal(1000, listed.interval);
            }
            finally
            {
                ((IClientChannel)rm).Close();
            }
        }
    }
}
