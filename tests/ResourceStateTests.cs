/*
 * Seeds two states, a main resource and a sub-resource that follows its main resource's state,
 * both running since t0, and then drives the two drag-and-drop updates of the RM service. First
 * the main structure node is dragged to the fault state, after which only the sub-resource
 * changes. Then the sub-resource's node is dropped under the main node and takes the main
 * resource's state back. The full history of the sub-resource is checked last, for its states, its
 * end times and its resource navigation.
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
    /// resource states; dragging a main resource to a new state passes it to the sub-resource that follows it,
    /// dropping the sub-resource under its main resource takes over the main resource's state.
    /// </summary>
    [Collection("Host")]
    public class ResourceStateTests
    {
        private readonly HostFixture host;
        public ResourceStateTests(HostFixture host) { this.host = host; }

        private static int Neu(string sql, params object[] values)
        {
            return (int)HostFixture.Sql(sql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", values);
        }

        /// <summary>
        /// Client-side shape of the ResourceState table: an int Nr column, then ID and Name as
        /// text, which is why the filters below quote the ID.
        /// </summary>
        private static DataTable Tabelle()
        {
            var table = new DataTable("ResourceState");
            table.Columns.Add("Nr", typeof(int)); table.Columns.Add("ID"); table.Columns.Add("Name");
            return table;
        }

        [Fact]
        public void ResourceStates_FollowTheMainResourceOnDragAndDrop()
        {
            int laeuft = Neu("INSERT INTO [RM].[Status] ([Name], [Farbe]) VALUES (@p0, 65280)", "g6 Läuft");
            int stoerung = Neu("INSERT INTO [RM].[Status] ([Name], [Farbe]) VALUES (@p0, 255)", "g6 Störung");
            int typ = Neu("INSERT INTO [RM].[Typ] ([Name]) VALUES (@p0)", "g6 Statustyp");
            int kategorie = Neu("INSERT INTO [RM].[Kategorie] ([Name]) VALUES (@p0)", "g6 Statuskategorie");
            int haupt = Neu("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name], [StatusWieHauptressource]) VALUES (@p0, @p1, 0)", typ, "g6 Statuspresse");
            // StatusWieHauptressource is 1 only on this resource, and the test relies on that flag
            // for the sub-resource to follow its main resource.
            int unter = Neu("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name], [StatusWieHauptressource]) VALUES (@p0, @p1, 1)", typ, "g6 Statuswerkzeug");
            int hauptAufbau = Neu("INSERT INTO [RM].[Ressourcenaufbau] ([ID_Ressource], [ID_Kategorie], [Hauptressource]) VALUES (@p0, @p1, 1)", haupt, kategorie);
            int unterAufbau = Neu("INSERT INTO [RM].[Ressourcenaufbau] ([ID_Base], [ID_Ressource], [ID_Kategorie], [Hauptressource]) VALUES (@p0, @p1, @p2, 0)", hauptAufbau, unter, kategorie);
            DateTime t0 = new DateTime(2026, 6, 1, 6, 0, 0), t1 = t0.AddHours(2), t2 = t0.AddHours(5);
            // Each resource starts with one history row whose start and end are both t0.
            foreach (int ressource in new[] { haupt, unter })
                Neu("INSERT INTO [RM].[Status_Historie] ([ID_Ressource], [ID_Status], [Start], [Ende]) VALUES (@p0, @p1, @p2, @p2)", ressource, laeuft, t0);
            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            try
            {
                rm.InitializeRM();
                Assert.Equal("g6 Störung", rm.GetAllResourceStates().Single(s => s.ID == stoerung).Name);
                Assert.Equal(255, rm.GetResourceState(stoerung).Farbe);
                Assert.Equal("g6 Läuft", rm.fillResourceStateTable(Tabelle()).Select("ID = '" + laeuft + "'").Single()["Name"]);
                var set = new DataSet("ResourceStateStructure");
                set.Tables.Add(Tabelle());
                Assert.Equal("g6 Störung", rm.fillResourceStateStructure(set).Tables["ResourceState"].Select("ID = '" + stoerung + "'").Single()["Name"]);

                // Hauptressource auf Störung ziehen: die Unterressource folgt, die Hauptressource selbst nicht
                rm.UpdateDraggedResourceState(hauptAufbau, t1, stoerung);
                Assert.Equal(stoerung, rm.GetActualResourceState(unter).ID_Status);
                Assert.Equal(laeuft, rm.GetActualResourceState(haupt).ID_Status);
                // Looking up by the sub node's structure yields the state of its base, the main
                // resource, which is why it still reads running.
                Assert.Equal(laeuft, rm.getResourceStateForStructureBaseID(unterAufbau).ID_Status);

                // Unterressource unter die Hauptressource ziehen: sie übernimmt deren Zustand
                rm.updateResourceStatesForDragAndDrop(unterAufbau, hauptAufbau, t2);
                var historie = rm.GetResourceStateHistory(unter);
                // Three entries are expected after both moves: running closed at t1, fault closed
                // at t2, and running again with end t2; the first row was seeded with end t0 and
                // is now expected at t1.
                Assert.Equal(new[] { laeuft, stoerung, laeuft }, historie.Select(h => h.ID_Status));
                Assert.Equal(new[] { t1, t2, t2 }, historie.Select(h => h.Ende));
                Assert.Equal("g6 Statuswerkzeug", historie.Last().Ressource.Name);
            }
            finally
            {
                ((IClientChannel)rm).Close();
            }
        }
    }
}
