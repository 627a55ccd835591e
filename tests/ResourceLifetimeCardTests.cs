/*
 * Seeds a resource's production, status, maintenance and spare part history directly in the
 * database and checks the three RM evaluation reports built from it. Each report is filled into an
 * untyped table with a fixed column count made by Table, and comes back in
 * UpdateResponse.UpdatedData. RowsById asserts success and keys the rows by one ID column; since
 * ToDictionary throws on a duplicate key, every test also checks that each ID occurs once. The
 * second and third tests vary the setup: a booking held by a sub-resource, and history without
 * planned pieces, amounts, maintenance history or spare part time.
 */
using System;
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
    /// lifetime card, booking report and spare-part report of a resource.
    /// </summary>
    [Collection("Host")]
    public class ResourceLifetimeCardTests
    {
        private readonly HostFixture host;
        public ResourceLifetimeCardTests(HostFixture host) { this.host = host; }

        /// <summary>
        /// Columns are named C0 to C(n-1) and get the default type string; the reports address them
        /// by position only.
        /// </summary>
        private static DataTable Table(int columns)
        {
            var table = new DataTable("Evaluation");
            for (int i = 0; i < columns; i++)
                table.Columns.Add("C" + i);
            return table;
        }

        private static Dictionary<string, DataRow> RowsById(UpdateResponse response, int idColumn)
        {
            Assert.True(response.Successful);
            // Keys go through Convert.ToString, so numeric and text ID columns both give string
            // keys.
            return ((DataTable)response.UpdatedData.Data).Rows.Cast<DataRow>().ToDictionary(r => Convert.ToString(r[idColumn]));
        }

        [Fact]
        public void LifetimeCard_BookingAndSparePartReports()
        {
            // The terminal number also serves as the order step; each test uses its own number, so
            // the seeded rows do not mix.
            const short vtterm = 7041;
            HostFixture.Sql("INSERT INTO [dbo].[WORKSTATION] ([VTTERMNUM], [STATIONNAME]) VALUES (@p0, @p1)", vtterm, "J41-Presse");
            HostFixture.Sql("INSERT INTO [dbo].[EINHEIT] ([IDNR], [NAME]) VALUES (70041, @p0)", "J41-Stück");
            HostFixture.Sql("INSERT INTO [dbo].[Arbeitsgang] ([ORDERSTEP], [IDNR_EINHEIT]) VALUES (@p0, 70041)", vtterm);
            // PIECESTEP 100 gives the order a planned pieces value, which the third test leaves
            // out.
            int callIndex = HostFixture.Insert("INSERT INTO [dbo].[PLANDATA] ([ORDERNUM], [VTTERMNUM], [CallNum], [OrderStep], [PIECESTEP]) VALUES (@p0, @p1, 1, @p1, 100)", "J41-A1", vtterm);
            int typ = HostFixture.Insert("INSERT INTO [RM].[Typ] ([Name]) VALUES (@p0)", "J41-Typ");
            int resource = HostFixture.Insert("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name]) VALUES (@p0, @p1)", typ, "J41-Werkzeug");
            // Status 2 from 08:00 to 14:00; it becomes the card's S# row.
            int state = HostFixture.Insert("INSERT INTO [RM].[Status_Historie] ([ID_Ressource], [ID_Status], [Start], [Ende]) VALUES (@p0, 2, '2024-05-02 08:00', '2024-05-02 14:00')", resource);
            // Production from 06:00 to 14:00 with ZeitInProduktion 3600, plus the amount 80 added
            // below; the booking report reads these back.
            int booking = HostFixture.Insert("INSERT INTO [RM].[Buchungssatz_Produktion] ([Start], [Ende], [VTTERMNUM], [Evaluierungsdatum], [ZeitInProduktion], [ZeitInUnterbrechungWKZBedingt]) VALUES ('2024-05-02 06:00', '2024-05-02 14:00', @p0, '2024-05-02 14:00', 3600, 0)", vtterm);
            HostFixture.Sql("INSERT INTO [RM].[Zuordnung_Buchungssatz_Ressource] ([ID_Buchungssatz_Prod], [ID_Ressource]) VALUES (@p0, @p1)", booking, resource);
            HostFixture.Sql("INSERT INTO [RM].[Zuordnung_Buchungssatz_Plandata] ([ID_Buchungssatz_Produktion], [CallIndex]) VALUES (@p0, @p1)", booking, callIndex);
            HostFixture.Sql("INSERT INTO [RM].[Buchungssatz_Produktion_Menge] ([ID_Buchungssatz_Produktion], [ZyklusFaktor], [ID_CounterClass], [ID_CounterType], [Menge]) VALUES (@p0, 1, 1, 1, 80)", booking);
            // A maintenance task in status 4 with one measure that used material; the task becomes
            // the W# row and the measure the M# row.
            int task = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Instandhaltungsauftrag] ([ID_Ressource], [ID_InstandhaltungsauftragsStatus], [ID_InstandhaltungsauftragsTyp], [Name]) VALUES (@p0, 4, 2, @p1)", resource, "J41-Wartung");
            int action = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Instandhaltungsmaßnahme] ([ID_Instandhaltungsauftrag], [Name], [VerbrauchtesMaterial]) VALUES (@p0, @p1, @p2)", task, "J41-Maßnahme", "Fett");
            // Three history entries: status 7 at 09:00, then status 4 at 10:00 twice, the second
            // one tied to the measure.
            HostFixture.Sql("INSERT INTO [RM.WARTUNG].[Instandhaltung_Historie] ([ID_Instandhaltungsauftrag], [ID_InstandhaltungsauftragsStatus], [ErstelltAm]) VALUES (@p0, 7, '2024-05-03 09:00')", task);
            HostFixture.Sql("INSERT INTO [RM.WARTUNG].[Instandhaltung_Historie] ([ID_Instandhaltungsauftrag], [ID_InstandhaltungsauftragsStatus], [ErstelltAm]) VALUES (@p0, 4, '2024-05-03 10:00')", task);
            HostFixture.Sql("INSERT INTO [RM.WARTUNG].[Instandhaltung_Historie] ([ID_Instandhaltungsauftrag], [ID_InstandhaltungsauftragsStatus], [ErstelltAm], [ID_Instandhaltungsmaßnahme]) VALUES (@p0, 4, '2024-05-03 10:00', @p1)", task, action);
            // The language text "ersetzt" for language 1, referenced by the action taken that both
            // spare part rows record.
            int text = HostFixture.Insert("INSERT INTO [LAN].[Sprachtexte] DEFAULT VALUES");
            HostFixture.Sql("INSERT INTO [LAN].[Zuordnung_Sprachen_Texte] ([TextID], [SprachID], [Sprachtext]) VALUES (@p0, 1, @p1)", text, "ersetzt");
            int done = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[ErgriffeneMaßnahme] ([ID_Sprachtext]) VALUES (@p0)", text);
            // Shared template for both parts D-41 Dichtung, bound to the same measure and action
            // and written with 2 and 3 pieces at 09:30 and 09:45.
            string spare = "INSERT INTO [RM.WARTUNG].[Zuordnung_Ersatzteil_Instandhaltungsmaßnahme] ([Artikelnummer], [ID_Instandhaltungsmaßnahme], [Anzahl], [ID_ErgriffeneMaßnahme], [ID_Benutzer], [Uhrzeit], [Artikelname]) VALUES (@p0, @p1, @p2, @p3, 7041, @p4, @p5)";
            int spare1 = HostFixture.Insert(spare, "D-41", action, 2, done, new DateTime(2024, 5, 3, 9, 30, 0), "Dichtung");
            int spare2 = HostFixture.Insert(spare, "D-41", action, 3, done, new DateTime(2024, 5, 3, 9, 45, 0), "Dichtung");

            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            try
            {
                rm.InitializeRM();
                // The card has 25 columns and is keyed by column 3.
                Dictionary<string, DataRow> card = RowsById(rm.GetLifetimeCardEvaluation(Table(25), resource, false), 3);
                // Expected keys are E# with each spare part ID, M# with the measure ID, O# with
                // the resource ID and "-1" for the order, S# with the status entry ID, W# with the
                // task ID, and one bare R. Ordinal sorting makes the comparison independent of row
                // order.
                Assert.Equal(new[] { "E#" + spare1, "E#" + spare2, "M#" + action, "O#" + resource + "-1", "R", "S#" + state, "W#" + task }, card.Keys.OrderBy(k => k, StringComparer.Ordinal));
                Assert.Equal("J41-A1", card["O#" + resource + "-1"][8]);
                Assert.Equal("J41-Wartung", card["W#" + task][15]);
                // The measure is numbered beneath its task: the task's number plus ".1".
                Assert.Equal(card["W#" + task][0] + ".1", card["M#" + action][0]);
                // Built from Anzahl, "x ", Artikelname and the language text: 2, Dichtung and
                // ersetzt give "2x Dichtung ersetzt".
                Assert.Equal("2x Dichtung ersetzt", card["E#" + spare1][22]);

                // The booking report has 12 columns and is keyed by the booking ID in column 1.
                Dictionary<string, DataRow> bookings = RowsById(rm.GetReservationSentencesEvaluation(Table(12), resource), 1);
                DataRow bookingRow = bookings[booking.ToString()];
                Assert.Equal("J41-Presse", bookingRow[3]);
                // With ZeitInProduktion 3600 seeded, column 7 is expected to read 1.
                Assert.Equal(1d, Convert.ToDouble(bookingRow[7]));
                // Column 10 carries the booked amount of 80.
                Assert.Equal(80d, Convert.ToDouble(bookingRow[10]));

                UpdateResponse spares = rm.GetSparePartEvaluation(Table(15), resource, false, true);
                Assert.True(spares.Successful);
                // The summary row is the one whose column 3 reads "0".
                DataRow summary = ((DataTable)spares.UpdatedData.Data).Rows.Cast<DataRow>().Single(r => Convert.ToString(r[3]) == "0");
                Assert.Equal("Dichtung", summary[12]);
                // The summary adds both rows of the same part: 2 + 3 = 5 Dichtung.
                Assert.Equal(5, Convert.ToInt32(summary[10]));
            }
            finally
            {
                ((IClientChannel)rm).Close();
            }
        }
            /// <summary>
            /// A tool with one insert as its sub-resource, where the booking belongs to the insert
            /// only. With sub-resources included, the insert's order row appears on the tool's
            /// card, and RowsById fails if it shows up twice.
            /// </summary>
            [Fact]
        public void LifetimeCard_WithSubResources_ListsTheSubResourceOrderChangeOnce()
        {
            const short vtterm = 7042;
            HostFixture.Sql("INSERT INTO [dbo].[WORKSTATION] ([VTTERMNUM], [STATIONNAME]) VALUES (@p0, @p1)", vtterm, "J41-Presse 2");
            HostFixture.Sql("INSERT INTO [dbo].[EINHEIT] ([IDNR], [NAME]) VALUES (70042, @p0)", "J41-Stück");
            HostFixture.Sql("INSERT INTO [dbo].[Arbeitsgang] ([ORDERSTEP], [IDNR_EINHEIT]) VALUES (@p0, 70042)", vtterm);
            int callIndex = HostFixture.Insert("INSERT INTO [dbo].[PLANDATA] ([ORDERNUM], [VTTERMNUM], [CallNum], [OrderStep], [PIECESTEP]) VALUES (@p0, @p1, 1, @p1, 50)", "J41-A2", vtterm);
            int typ = HostFixture.Insert("INSERT INTO [RM].[Typ] ([Name]) VALUES (@p0)", "J41-Typ");
            int tool = HostFixture.Insert("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name]) VALUES (@p0, @p1)", typ, "J41-Werkzeug 2");
            int insert = HostFixture.Insert("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name]) VALUES (@p0, @p1)", typ, "J41-Einsatz");
            // The tool is the main resource, and the insert hangs under it through ID_Base.
            int baseNode = HostFixture.Insert("INSERT INTO [RM].[Ressourcenaufbau] ([ID_Ressource], [ID_Kategorie], [Hauptressource]) VALUES (@p0, 0, 1)", tool);
            HostFixture.Sql("INSERT INTO [RM].[Ressourcenaufbau] ([ID_Base], [ID_Ressource], [ID_Kategorie]) VALUES (@p0, @p1, 0)", baseNode, insert);
            // Only the tool has a status entry.
            HostFixture.Sql("INSERT INTO [RM].[Status_Historie] ([ID_Ressource], [ID_Status], [Start], [Ende]) VALUES (@p0, 2, '2024-06-03 08:00', '2024-06-03 14:00')", tool);
            int booking = HostFixture.Insert("INSERT INTO [RM].[Buchungssatz_Produktion] ([Start], [Ende], [VTTERMNUM], [Evaluierungsdatum]) VALUES ('2024-06-03 06:00', '2024-06-03 14:00', @p0, '2024-06-03 14:00')", vtterm);
            // The booking is assigned to the insert, not to the tool.
            HostFixture.Sql("INSERT INTO [RM].[Zuordnung_Buchungssatz_Ressource] ([ID_Buchungssatz_Prod], [ID_Ressource]) VALUES (@p0, @p1)", booking, insert);
            HostFixture.Sql("INSERT INTO [RM].[Zuordnung_Buchungssatz_Plandata] ([ID_Buchungssatz_Produktion], [CallIndex]) VALUES (@p0, @p1)", booking, callIndex);

            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            try
            {
                rm.InitializeRM();
                // The third argument is true here and false in the other tests; the order row is
                // keyed by the insert's ID, not the tool's.
                Dictionary<string, DataRow> card = RowsById(rm.GetLifetimeCardEvaluation(Table(25), tool, true), 3);
                Assert.Equal("J41-A2", card["O#" + insert + "-1"][8]);
                // Column 7 holds the insert's name, the resource the booking belongs to.
                Assert.Equal("J41-Einsatz", card["O#" + insert + "-1"][7]);
            }
            finally
            {
                ((IClientChannel)rm).Close();
            }
        }

        [Fact]
        public void LifetimeCard_WithoutPlannedPiecesOrOrderHistory_IsStillFilled()
        {
            // Same seed shape as the first test, minus several optional values, to show the card
            // is still filled.
            const short vtterm = 7043;
            HostFixture.Sql("INSERT INTO [dbo].[WORKSTATION] ([VTTERMNUM], [STATIONNAME]) VALUES (@p0, @p1)", vtterm, "J41-Presse 3");
            HostFixture.Sql("INSERT INTO [dbo].[EINHEIT] ([IDNR], [NAME]) VALUES (70043, @p0)", "J41-Stück");
            HostFixture.Sql("INSERT INTO [dbo].[Arbeitsgang] ([ORDERSTEP], [IDNR_EINHEIT]) VALUES (@p0, 70043)", vtterm);
            // No PIECESTEP here, unlike the first test.
            int callIndex = HostFixture.Insert("INSERT INTO [dbo].[PLANDATA] ([ORDERNUM], [VTTERMNUM], [CallNum], [OrderStep]) VALUES (@p0, @p1, 1, @p1)", "J41-A3", vtterm);
            int typ = HostFixture.Insert("INSERT INTO [RM].[Typ] ([Name]) VALUES (@p0)", "J41-Typ");
            int resource = HostFixture.Insert("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name]) VALUES (@p0, @p1)", typ, "J41-Werkzeug 3");
            HostFixture.Sql("INSERT INTO [RM].[Status_Historie] ([ID_Ressource], [ID_Status], [Start], [Ende]) VALUES (@p0, 2, '2024-07-01 08:00', '2024-07-01 14:00')", resource);
            // A booking without any quantity row.
            int booking = HostFixture.Insert("INSERT INTO [RM].[Buchungssatz_Produktion] ([Start], [Ende], [VTTERMNUM], [Evaluierungsdatum]) VALUES ('2024-07-01 06:00', '2024-07-01 14:00', @p0, '2024-07-01 14:00')", vtterm);
            HostFixture.Sql("INSERT INTO [RM].[Zuordnung_Buchungssatz_Ressource] ([ID_Buchungssatz_Prod], [ID_Ressource]) VALUES (@p0, @p1)", booking, resource);
            HostFixture.Sql("INSERT INTO [RM].[Zuordnung_Buchungssatz_Plandata] ([ID_Buchungssatz_Produktion], [CallIndex]) VALUES (@p0, @p1)", booking, callIndex);
            // A task in status 5 with no Instandhaltung_Historie rows at all.
            int task = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Instandhaltungsauftrag] ([ID_Ressource], [ID_InstandhaltungsauftragsStatus], [ID_InstandhaltungsauftragsTyp], [Name]) VALUES (@p0, 5, 2, @p1)", resource, "J41-Wartung 3");
            // A measure without consumed material.
            int action = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Instandhaltungsmaßnahme] ([ID_Instandhaltungsauftrag], [Name]) VALUES (@p0, @p1)", task, "J41-Maßnahme 3");
            // The action taken points to a new language text that has no translation row.
            int done = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[ErgriffeneMaßnahme] ([ID_Sprachtext]) VALUES (@p0)", HostFixture.Insert("INSERT INTO [LAN].[Sprachtexte] DEFAULT VALUES"));
            // A spare part without Uhrzeit.
            int spare = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Zuordnung_Ersatzteil_Instandhaltungsmaßnahme] ([Artikelnummer], [ID_Instandhaltungsmaßnahme], [Anzahl], [ID_ErgriffeneMaßnahme], [ID_Benutzer], [Artikelname]) VALUES (@p0, @p1, 1, @p2, 7043, @p3)", "D-43", action, done, "Dichtung");

            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            try
            {
                rm.InitializeRM();
                Dictionary<string, DataRow> card = RowsById(rm.GetLifetimeCardEvaluation(Table(25), resource, false), 3);
                // The order row and the spare part row are still expected despite the missing
                // values.
                Assert.Equal("J41-A3", card["O#" + resource + "-1"][8]);
                Assert.Contains("E#" + spare, card.Keys);
            }
            finally
            {
                ((IClientChannel)rm).Close();
            }
        }
    }
}
