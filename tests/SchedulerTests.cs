/*
 * Seeds a department, two working-hour models and three workstations, then saves a calendar area
 * for workstation 2071 through the BDE service and checks what the scheduler reads back.
 * Workstation 2073 is tied to a plan group, and the asserts expect it to be left out of the
 * scheduler tree and the search table but to resolve through getPlanWorkstationForVTTermNum.
 * Department and model rows are inserted fresh on every run and addressed by the identity that neu
 * returns. Workstation and plan group rows use fixed keys and are deleted before they are
 * re-added. The channel is closed in finally even when an assert fails.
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
    /// the graphical scheduler lists departments and their workstations (those not planned
    /// through a plan group) with the current working-hour model, and the calendar areas saved
    /// for a workstation.
    /// </summary>
    [Collection("Host")]
    public class SchedulerTests
    {
        /// <summary>
        /// Injected through the xUnit "Host" collection, so every test class in that collection
        /// shares one fixture; Open&lt;T&gt; hands out the client channels.
        /// </summary>
        private readonly HostFixture host;
        public SchedulerTests(HostFixture host) { this.host = host; }

        /// <summary>
        /// Appends a SELECT of SCOPE_IDENTITY to the insert so the batch yields the identity it
        /// just generated, converted to int; callers use this id because identity values differ
        /// from run to run.
        /// </summary>
        private static int neu(string sql, params object[] values)
        {
            return Convert.ToInt32(HostFixture.Sql(sql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", values));
        }

        /// <summary>
        /// The workstation's calendar areas are removed before the workstation row is replaced, so
        /// no area from an earlier run survives; the single-area asserts for 2071 depend on this.
        /// Every workstation gets SortIndex 1.
        /// </summary>
        private static void arbeitsplatz(short vtterm, string name, int abteilung, int modell)
        {
            HostFixture.Sql("DELETE FROM [dbo].[AZModell_Schedule] WHERE [VTTERMNUM] = @p0", vtterm);
            HostFixture.Sql("DELETE FROM [dbo].[WORKSTATION] WHERE [VTTERMNUM] = @p0", vtterm);
            HostFixture.Sql("INSERT INTO [dbo].[WORKSTATION] ([VTTERMNUM], [STATIONNAME], [Devision_ID], [ID_Model], [SortIndex]) VALUES (@p0, @p1, @p2, @p3, 1)", vtterm, name, abteilung, modell);
        }

        [Fact]
        public void Scheduler_ShowsWorkstationsWithModelAndSavedCalendarAreas()
        {
            int abteilung = neu("INSERT INTO [dbo].[Abteilung] ([Bezeichner], [SortIndex]) VALUES (@p0, 1)", "J07 Montage");
            int modell = neu("INSERT INTO [dbo].[Kal_Modelle] ([AZ_ModelName]) VALUES (@p0)", "J07 Früh");
            int spaet = neu("INSERT INTO [dbo].[Kal_Modelle] ([AZ_ModelName]) VALUES (@p0)", "J07 Spät");
            arbeitsplatz(2071, "J07 Band 1", abteilung, modell);
            arbeitsplatz(2072, "J07 Band 2", abteilung, modell);
            arbeitsplatz(2073, "J07 Planplatz", abteilung, modell);
            // The fixed plan group number is deleted first so the insert below does not collide
            // with a row from an earlier run.
            HostFixture.Sql("DELETE FROM [dbo].[PlanGroup] WHERE [Nummer] = 20073");
            // This plan group points at 2073, the workstation the scheduler and search asserts
            // expect to be missing.
            HostFixture.Sql("INSERT INTO [dbo].[PlanGroup] ([Nummer], [Arbeitsplatzname], [AZModell], [VTTERMNUM]) VALUES (20073, @p0, @p1, 2073)", "J07 Plangruppe", modell);
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                // The area is attached directly to workstation 2071 with ID_PlanGroup 0, and it
                // carries the second model, spaet, so the checks can tell it apart from the
                // workstation's own model.
                AZModell_Schedule bereich = new AZModell_Schedule { ID_PlanGroup = 0, ID_Kal_Modelle = spaet, Start = new DateTime(2030, 1, 7), RecordingRelevant = true, VTTERMNUM = 2071 };
                Assert.True(bde.UpdateEntityBDE(new UpdateObject(bereich)).Successful);

                // Exactly one area is expected, the one saved above, because arbeitsplatz cleared
                // older areas for 2071.
                Assert.Equal(new[] { spaet }, bde.getCalendarAreasForVTTermNum(2071).Select(s => s.ID_Kal_Modelle));
                WorkstationSchedulerInfo platz = bde.getWorkstationScheduler(2071);
                // For an area starting 2030-01-07, the expected current model is still the
                // workstation's own one, modell, not spaet.
                Assert.Equal("J07 Band 1|J07 Früh|" + modell, platz.Name + "|" + platz.ActualWorkstationModel + "|" + platz.ActualWorkstationModelID);
                Assert.Equal(new DateTime(2030, 1, 7), platz.CalendarAreaInfos.Single().CalendarArea.Start);

                DepartmentSchedulerInfo abteilungsplan = bde.getDepartmentScheduler(abteilung);
                Assert.Equal("J07 Montage", abteilungsplan.Name);
                // Sorted by VTTermNum because the service's order is not asserted. 2071 is
                // expected with one area and 2072 with none, and 2073 must not appear.
                Assert.Equal(new[] { "J07 Band 1:1", "J07 Band 2:0" }, abteilungsplan.Workstations.OrderBy(w => w.VTTermNum).Select(w => w.Name + ":" + w.CalendarAreaInfos.Count));

                // The service fills columns by position, so the table needs seven string columns.
                // Column 2 holds a node key, column 4 its parent key and column 5 the name, which
                // builds a tree of "D#" department nodes over "WS#" workstation nodes.
                DataTable plan = new DataTable("WorkstationScheduler");
                for (int i = 0; i < 7; i++)
                    plan.Columns.Add("C" + i, typeof(string));
                var zeilen = bde.fillWorkstationSchedulerTable(plan).Rows.Cast<DataRow>().Select(r => r[2] + "|" + r[4] + "|" + r[5]).ToList();
                Assert.Contains("D#" + abteilung + "||J07 Montage", zeilen);
                Assert.Contains("WS#2071|D#" + abteilung + "|J07 Band 1", zeilen);
                Assert.DoesNotContain(zeilen, z => z.StartsWith("WS#2073|"));

                // The search table uses three columns; column 1 is the "WS#" key and column 2 the
                // name.
                DataTable suche = new DataTable("Workstation");
                for (int i = 0; i < 3; i++)
                    suche.Columns.Add("C" + i, typeof(string));
                var gefunden = bde.fillWorkstationTableForSearch(suche).Rows.Cast<DataRow>().Select(r => r[1] + "|" + r[2]).ToList();
                Assert.Contains("WS#2072|J07 Band 2", gefunden);
                Assert.DoesNotContain("WS#2073|J07 Planplatz", gefunden);

                Assert.Equal("J07 Plangruppe", bde.getPlanWorkstationForVTTermNum(2073).Arbeitsplatzname);
                // The model table is expected to list every model, including one that only a
                // calendar area uses.
                Assert.Contains(bde.getWorkingHourModelTable().Rows.Cast<DataRow>(), r => (string)r["AZ_ModelName"] == "J07 Spät");
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }
    }
}
