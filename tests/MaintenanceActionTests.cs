/*
 * Seeds one task for a resource with a single completed action. The action's step has material, an
 * illustration and a document, and the task gets three history rows, a spare part and an
 * action-taken row tied to a language text. The RM service is then checked for the combined action
 * details and the action list per resource. It is also checked for the users and entries in the
 * history, the spare part, and the lookup of an action taken from its text ID.
 */
using System.Linq;
using System.ServiceModel;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// actions of a maintenance task with their history, spare parts used and the action taken.
    /// </summary>
    [Collection("Host")]
    public class MaintenanceActionTests
    {
        private readonly HostFixture host;
        public MaintenanceActionTests(HostFixture host) { this.host = host; }

        [Fact]
        public void ActionDetails_HistoryUsersAndSpareParts()
        {
            int typ = HostFixture.Insert("INSERT INTO [RM].[Typ] ([Name]) VALUES (@p0)", "J38-Typ");
            int resource = HostFixture.Insert("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name]) VALUES (@p0, @p1)", typ, "J38-Presse");
            int art = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Wartungsart] ([Name]) VALUES (@p0)", "J38-Art");
            int care = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Wartung] ([Name], [ID_Art]) VALUES (@p0, @p1)", "J38-Wechsel", art);
            // Position 3 and material "Filter F1" reappear as details.position and
            // details.stepMaterial.
            int step = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Wartungsschritt] ([ID_Wartung], [Position], [Name], [Material]) VALUES (@p0, 3, @p1, @p2)", care, "Filter", "Filter F1");
            HostFixture.Sql("INSERT INTO [RM.WARTUNG].[Wartungsabbildung] ([ID_Wartungsschritt], [Pfad]) VALUES (@p0, @p1)", step, "bild/j38.png");
            HostFixture.Sql("INSERT INTO [RM.WARTUNG].[Wartungsdokument] ([ID_Wartungsschritt], [Pfad]) VALUES (@p0, @p1)", step, "doku/j38.pdf");
            int mapping = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Zuordnung_Wartung_Ressource] ([ID_Wartung], [ID_Ressource], [Aktiv], [Name]) VALUES (@p0, @p1, 1, @p2)", care, resource, "J38-Wechsel");
            int task = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Instandhaltungsauftrag] ([ID_Wartung], [ID_Ressource], [ID_InstandhaltungsauftragsStatus], [ID_InstandhaltungsauftragsTyp], [Name], [ID_Zuordnung_Wartung_Ressource]) VALUES (@p0, @p1, 5, 2, @p2, @p3)", care, resource, "J38-Auftrag", mapping);
            HostFixture.Sql("UPDATE [RM.WARTUNG].[Zuordnung_Wartung_Ressource] SET [ID_LetzteInstandhaltung] = @p0 WHERE [ID] = @p1", task, mapping);
            // The action name ends in two spaces; GetMaintenanceActionsForResource is expected to
            // return it trimmed.
            int action = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Instandhaltungsmaßnahme] ([ID_Instandhaltungsauftrag], [ID_User], [ID_Wartungsschritt], [Dauer], [Abgeschlossen], [Name]) VALUES (@p0, 7002, @p1, 15, 1, @p2)", task, step, "Filter wechseln  ");
            string history = "INSERT INTO [RM.WARTUNG].[Instandhaltung_Historie] ([ID_Instandhaltungsauftrag], [ID_InstandhaltungsauftragsStatus], [ID_User], [ID_Instandhaltungsmaßnahme]) VALUES (@p0, @p1, @p2, @p3)";
            // Unlike the two rows built from history, this row has status 7 and no action ID;
            // GetCreatedEntryForMaintenanceTask is expected to return exactly this one.
            int created = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Instandhaltung_Historie] ([ID_Instandhaltungsauftrag], [ID_InstandhaltungsauftragsStatus], [ID_User]) VALUES (@p0, 7, 7002)", task);
            HostFixture.Insert(history, task, 5, 7003, action);
            HostFixture.Insert(history, task, 5, 7002, action);
            // Sets start, end and duration on both rows for the action, which details.workStart,
            // workEnd and workDuration read back; the created entry has no action ID and keeps
            // none of them.
            HostFixture.Sql("UPDATE [RM.WARTUNG].[Instandhaltung_Historie] SET [Von] = @p0, [Bis] = @p1, [Dauer] = 1.5 WHERE [ID_Instandhaltungsmaßnahme] = @p2", new System.DateTime(2034, 2, 1, 8, 0, 0), new System.DateTime(2034, 2, 1, 9, 30, 0), action);
            // An empty language-text row supplies an ID to link the action taken to, for the
            // text-ID lookup at the end.
            int text = HostFixture.Insert("INSERT INTO [LAN].[Sprachtexte] DEFAULT VALUES");
            int done = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[ErgriffeneMaßnahme] ([ID_Sprachtext]) VALUES (@p0)", text);
            // details.sparesUsed is expected to list the article name, not the article number.
            HostFixture.Sql("INSERT INTO [RM.WARTUNG].[Zuordnung_Ersatzteil_Instandhaltungsmaßnahme] ([Artikelnummer], [ID_Instandhaltungsmaßnahme], [Anzahl], [ID_ErgriffeneMaßnahme], [ID_Benutzer], [Artikelname]) VALUES (@p0, @p1, 2, @p2, 7002, @p3)", "A-7001", action, done, "Filterpatrone");

            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            try
            {
                rm.InitializeRM();
                MaintenanceActionDetails details = rm.getMaintenanceActionDetailsForTask(task).Single();
                Assert.Equal(action, details.id);
                Assert.Equal(resource, details.idResource);
                Assert.Equal(3, details.position);
                Assert.Equal("Filter F1", details.stepMaterial);
                Assert.Equal("bild/j38.png", details.illustration);
                Assert.Equal("doku/j38.pdf", details.documents.Single());
                Assert.Equal("Filterpatrone", details.sparesUsed.Single());
                Assert.True(details.completed);
                Assert.Equal(new System.DateTime(2034, 2, 1, 8, 0, 0), details.workStart);
                Assert.Equal(new System.DateTime(2034, 2, 1, 9, 30, 0), details.workEnd);
                Assert.Equal(1.5, details.workDuration);

                Assert.Equal("Filter wechseln", rm.GetMaintenanceActionsForResource(resource).Single().Name);
                // For the task, the history holds 7002 twice and 7003 once, yet two users are
                // expected, so duplicates are dropped. For the action, its two rows already hold
                // distinct users. Sorting removes any dependence on result order.
                Assert.Equal(new short?[] { 7002, 7003 }, rm.GetUsersInMaintenanceHistoryForMaintenanceTask(task).OrderBy(u => u).ToArray());
                Assert.Equal(new short?[] { 7002, 7003 }, rm.GetUsersInMaintenanceHistoryForMaintenanceAction(action).OrderBy(u => u).ToArray());
                Assert.Equal(created, rm.GetCreatedEntryForMaintenanceTask(task).ID);
                // For action and user 7002 only the action row counts, since the created entry has
                // no action. Task and user 7003 has one row, so 1 + 1 = 2, and only the sum is
                // checked.
                Assert.Equal(2, rm.GetMaintenanceHistoryForMaintenanceActionAndUser(action, 7002).Count + rm.GetMaintenanceHistoryForMaintenanceTaskAndUser(task, 7003).Count);
                // Anzahl 2 comes from the single spare-part row.
                Assert.Equal(2, rm.GetUsedSpare(action).Single().Anzahl);
                Assert.Equal(done, rm.GetActionDoneFromTextId(text).ID);
            }
            finally
            {
                ((IClientChannel)rm).Close();
            }
        }
    }
}
