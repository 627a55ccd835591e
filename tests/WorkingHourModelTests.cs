/*
 * Tests the BDE service's working-hour model calls against rows written straight into the database
 * through HostFixture.Sql. Each test inserts models, standard-day shifts, holidays and exception
 * days with the small helpers below, opens a session with the host, asserts on what the service
 * returns and closes the channel in finally. Durations are inserted in seconds, and the expected
 * work times come back in hours.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// working-hour models with their standard days, holidays and exception days, and the
    /// possible work time summed over the shifts of a date range.
    /// </summary>
    [Collection("Host")]
    public class WorkingHourModelTests
    {
        private readonly HostFixture host;
        public WorkingHourModelTests(HostFixture host) { this.host = host; }

        /// <summary>
        /// The INSERT and the SCOPE_IDENTITY query run in one batch of one command, so the identity
        /// returned belongs to this insert.
        /// </summary>
        private static int neu(string sql, params object[] values)
        {
            return Convert.ToInt32(HostFixture.Sql(sql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", values));
        }

        private static int modell(string name)
        {
            return neu("INSERT INTO [dbo].[Kal_Modelle] ([AZ_ModelName]) VALUES (@p0)", name);
        }

        /// <summary>
        /// Every shift runs from 06:00 to 14:00. Only Dauer, in seconds, changes the computed work
        /// time, and a missing shift type is stored as 0.
        /// </summary>
        private static void schicht(int modell, int tag, int schicht, int pos, int dauer, int? schichttyp = null)
        {
            HostFixture.Sql("INSERT INTO [dbo].[Kal_Standarttage] ([ID_Model], [Tag], [Schicht], [Pos], [Anfang], [Ende], [Dauer], [Schichttyp]) VALUES (@p0, @p1, @p2, @p3, '06:00', '14:00', @p4, @p5)",
                modell, (short)tag, (short)schicht, pos, dauer, (byte)(schichttyp ?? 0));
        }

        [Fact]
        public void PossibleWorkTime_SumsTheShiftsOfTheModelValidOnEachDay()
        {
            // 2030-03-04 is a Monday, so Tag 1 to 5 are Monday to Friday with 8 h in shift 1 and 7
            // h in shift 2, and Tag 6 is Saturday with 4 h.
            int zweischicht = modell("J06 Zweischicht");
            for (int tag = 1; tag <= 5; tag++)
            {
                schicht(zweischicht, tag, 1, 1, 8 * 3600);
                schicht(zweischicht, tag, 2, 1, 7 * 3600);
            }
            schicht(zweischicht, 6, 1, 1, 4 * 3600);
            // The expected totals leave out this half-hour entry with Schichttyp 1. Shift 1 over
            // five days gives 5 × 8 = 40, not 40.5.
            schicht(zweischicht, 1, 1, 2, 1800, 1);
            HostFixture.Sql("INSERT INTO [dbo].[Kal_Feiertages_Eintraege] ([ID_Model], [ID_Feiertage]) VALUES (@p0, 4)", zweischicht);
            int einschicht = modell("J06 Einschicht");
            schicht(einschicht, 3, 1, 1, 10 * 3600);
            // These rows may remain from an earlier run. Clearing them lets this run insert its
            // own workstation and keeps its change date as the only one for 2006.
            HostFixture.Sql("DELETE FROM [dbo].[AZModell_Change] WHERE [VTTermnum] = 2006");
            HostFixture.Sql("DELETE FROM [dbo].[WORKSTATION] WHERE [VTTERMNUM] = 2006");
            HostFixture.Sql("INSERT INTO [dbo].[WORKSTATION] ([VTTERMNUM], [STATIONNAME]) VALUES (2006, @p0)", "J06 Presse");
            HostFixture.Sql("INSERT INTO [dbo].[AZModell_Change] ([VTTermnum], [AZModell_Num], [Datum]) VALUES (2006, @p0, @p1)", einschicht, new DateTime(2030, 3, 6));
            // Open retries up to three times. The channel is closed in finally, so a failed
            // assertion does not leave the session open.
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                DateTime montag = new DateTime(2030, 3, 4);
                // Both shifts over Monday to Friday give 5 × 15 = 75. The whole week adds
                // Saturday's 4 h for 79. Workstation 2999 gives the totals of the model that is
                // passed.
                Assert.Equal(40, bde.getPossibleWorkTimeForSpecifiedShiftNumber(montag, montag.AddDays(4), 1, zweischicht, 2999));
                Assert.Equal(75, bde.getPossibleWorktimeForMultipleShiftNumbers(montag, montag.AddDays(4), zweischicht, new List<int> { 1, 2 }, 2999));
                Assert.Equal(79, bde.getPossibleWorkTimeForAllShifts(montag, montag.AddDays(6), zweischicht, 2999));
                // Ab Mittwoch gilt für Arbeitsplatz 2006 das Einschichtmodell
                Assert.Equal(15 + 15 + 10, bde.getPossibleWorkTimeForAllShifts(montag, montag.AddDays(2), zweischicht, 2006));
                // Karfreitag 2049 ist der 16.04. (Ostern am 18.04.) und im Modell als Feiertag eingetragen
                Assert.Equal(0, bde.getPossibleWorkTimeForAllShifts(new DateTime(2049, 4, 16), new DateTime(2049, 4, 16), zweischicht, 2999));
                // One week after the holiday, Friday the 23rd is an ordinary Tag 5 with 8 + 7 = 15
                // hours.
                Assert.Equal(15, bde.getPossibleWorkTimeForAllShifts(new DateTime(2049, 4, 23), new DateTime(2049, 4, 23), zweischicht, 2999));
                // Ein Ausnahmetag im Modell fällt aus der Berechnung mit den Standardtagen heraus
                HostFixture.Sql("INSERT INTO [dbo].[Kal_Ausnahmetage] ([ID_Model], [Schicht], [Pos], [Anfang], [Ende], [Datum], [Dauer]) VALUES (@p0, 1, 1, '08:00', '10:00', '26.04.2049', 7200)", zweischicht);
                // 2049-04-26 is a Monday. The two hours of the exception row's own shift are not
                // counted either.
                Assert.Equal(0, bde.getPossibleWorkTimeForAllShifts(new DateTime(2049, 4, 26), new DateTime(2049, 4, 26), zweischicht, 2999));
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }

        [Fact]
        public void ModelsHolidaysAndExceptionDays_AreListed()
        {
            int modellId = modell("J06 Tagschicht");
            // Position 2 is inserted before position 1. The assertion on 7200, 3600 shows that the
            // shifts of a day come back ordered by Pos, not by insertion.
            schicht(modellId, 2, 1, 2, 3600);
            schicht(modellId, 2, 1, 1, 7200);
            HostFixture.Sql("INSERT INTO [dbo].[Kal_Feiertages_Eintraege] ([ID_Model], [ID_Feiertage]) VALUES (@p0, 16)", modellId);
            // An exception work day, read back later with its Datum as the text "24.12.2030".
            HostFixture.Sql("INSERT INTO [dbo].[Kal_AusnahmetageAT] ([ID_Model], [Datum], [ID_Datum]) VALUES (@p0, '24.12.2030', 1)", modellId);
            HostFixture.Sql("INSERT INTO [dbo].[Kal_Ausnahmetage] ([ID_Model], [Schicht], [Pos], [Anfang], [Ende], [Datum], [Dauer]) VALUES (@p0, 1, 1, '08:00', '10:00', '05.11.2030', 7200)", modellId);
            HostFixture.Sql("INSERT INTO [dbo].[Kal_Ausnahmetage] ([ID_Model], [Schicht], [Pos], [Anfang], [Ende], [Datum], [Dauer]) VALUES (@p0, 1, 1, '08:00', '09:00', '30.04.2031', 3600)", modellId);
            // A bonus factor row with only default values, used just to get an ID to look for in
            // getBonusFactorTable.
            int bonus = neu("INSERT INTO [dbo].[BONUS_FACTOR] DEFAULT VALUES");
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                Assert.Contains(bde.GetAllWorkingHourModels(), m => m.ID_Model == modellId);
                Assert.Equal("J06 Tagschicht", bde.getWorkingHourModel(modellId).AZ_ModelName);
                // Three text columns C0 to C2. fillWorkingHourModelTable puts the model ID in
                // column 1 and the name in column 2.
                DataTable tabelle = new DataTable("WorkingHourModel");
                for (int i = 0; i < 3; i++)
                    tabelle.Columns.Add("C" + i, typeof(string));
                Assert.Contains(bde.fillWorkingHourModelTable(tabelle).Rows.Cast<DataRow>(), r => (string)r[1] == modellId.ToString() && (string)r[2] == "J06 Tagschicht");
                DataSet struktur = new DataSet("Struktur");
                // Clone copies the table name and columns without rows. In the structure, the ID
                // comes back in column 0 instead.
                struktur.Tables.Add(tabelle.Clone());
                Assert.Contains(bde.fillWorkingHourModelStructure(struktur).Tables["WorkingHourModel"].Rows.Cast<DataRow>(), r => (string)r[0] == modellId.ToString() && (string)r[2] == "J06 Tagschicht");
                Assert.Contains(bde.getWorkingHourModelTable().Rows.Cast<DataRow>(), r => Convert.ToInt32(r["ID_Model"]) == modellId);

                Assert.Equal("Weihnachten 1. Tag", bde.getHolidays().Single(f => f.ID_Feiertag == 16).Bezeichnung);
                Assert.Equal(new[] { 16 }, bde.getHolidaysForWorkingHourModel(modellId).Select(f => f.ID_Feiertage));
                Assert.Equal(new[] { 7200, 3600 }, bde.getDefaultDayShiftsForWorkingHourModel(modellId, 2).Select(s => s.Dauer));
                Assert.Contains(bde.getBonusFactorTable().Rows.Cast<DataRow>(), r => Convert.ToInt32(r["ID"]) == bonus);

                Assert.Equal(new[] { "24.12.2030" }, bde.getExceptionWorkDaysForWorkingHourModel(modellId).Select(a => a.Datum));
                DataSet ausnahmen = new DataSet("Struktur");
                // The service fills the exception days by column position: Id receives the date as
                // dd.MM.yyyy text and Date receives it as a DateTime.
                DataTable ausnahmeTage = ausnahmen.Tables.Add("ExceptionDay");
                ausnahmeTage.Columns.Add("Id", typeof(string));
                ausnahmeTage.Columns.Add("ExternalKeyId", typeof(string));
                ausnahmeTage.Columns.Add("Date", typeof(DateTime));
                // The rows are sorted by the Date column, so the assertions do not depend on the
                // order the service returns.
                DataRow[] tage = bde.fillExceptionDayStructure(ausnahmen, modellId).Tables["ExceptionDay"].Rows.Cast<DataRow>().OrderBy(r => (DateTime)r[2]).ToArray();
                Assert.Equal(new[] { "05.11.2030", "30.04.2031" }, tage.Select(r => (string)r[0]));
                Assert.Equal(new[] { new DateTime(2030, 11, 5), new DateTime(2031, 4, 30) }, tage.Select(r => (DateTime)r[2]));
                // Exception-day shifts are looked up by the date text. Only the 05.11.2030 row
                // with 7200 seconds matches.
                Assert.Equal(new int?[] { 7200 }, bde.getExceptionDayShiftsForWorkingHourModel(modellId, "05.11.2030").Select(s => s.Dauer));
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }
    }
}
