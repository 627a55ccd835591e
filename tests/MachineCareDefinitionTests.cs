/*
 * Builds a full maintenance definition with raw SQL and reads it back through the RM service: a
 * kind, a counter-type interval with clock, time and runtime parts, two steps, two documents and
 * one illustration. Neu inserts a row and returns its new identity. Struktur builds the empty
 * DataSet shape that the service's fill methods populate, and NameZu pulls one name out of a
 * filled table by ID. The assertions cover single reads, complete graphs, selection lists, and
 * step, document and illustration lookups.
 */
using System.Data;
using System.Linq;
using System.ServiceModel;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// a machine care with kind, counter interval, two steps and their documents and illustration.
    /// </summary>
    [Collection("Host")]
    public class MachineCareDefinitionTests
    {
        private readonly HostFixture host;
        public MachineCareDefinitionTests(HostFixture host) { this.host = host; }

        /// <summary>
        /// Appends a SCOPE_IDENTITY query so the same batch returns the generated key; the cast to
        /// int in SQL makes the unboxing cast here valid.
        /// </summary>
        private static int Neu(string sql, params object[] values)
        {
            return (int)HostFixture.Sql(sql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", values);
        }

        /// <summary>
        /// Columns added by name only are string-typed, so every value the service writes into them
        /// comes back as text.
        /// </summary>
        private static DataSet Struktur(string tabelle, params string[] spalten)
        {
            var set = new DataSet(tabelle + "Structure");
            DataTable table = set.Tables.Add(tabelle);
            foreach (string spalte in spalten)
                table.Columns.Add(spalte);
            return set;
        }

        private static string NameZu(DataTable table, int id)
        {
            // The ID is quoted because the column holds strings; Single throws when no row or more
            // than one row matches, so a missing or duplicated entry fails the test.
            return (string)table.Select("ID = '" + id + "'").Single()["Name"];
        }

        [Fact]
        public void MachineCare_IsReadWithKindIntervalStepsAndDocuments()
        {
            // Type ID 1 is taken as already present; the assertions further down expect it to be
            // named "Takte".
            const int takte = 1;
            int art = Neu("INSERT INTO [RM.WARTUNG].[Wartungsart] ([Name], [Farbe]) VALUES (@p0, 6)", "g6 Schmierung");
            int intervall = Neu("INSERT INTO [RM.WARTUNG].[Wartungsintervall] ([Zyklisch], [Intervall], [VorschauIntervall], [ID_Typ]) VALUES (1, 5000, 500, @p0)", takte);
            HostFixture.Sql("INSERT INTO [RM.WARTUNG].[Wartungsintervall_Takt] ([ID_Wartungsintervall], [NurTaktSignal]) VALUES (@p0, 1)", intervall);
            HostFixture.Sql("INSERT INTO [RM.WARTUNG].[Wartungsintervall_Zeit] ([ID_Wartungsintervall], [Wert_Tag]) VALUES (@p0, 6)", intervall);
            HostFixture.Sql("INSERT INTO [RM.WARTUNG].[Wartungsintervall_Laufzeit] ([ID_Wartungsintervall]) VALUES (@p0)", intervall);
            int wartung = Neu("INSERT INTO [RM.WARTUNG].[Wartung] ([Name], [ID_Art], [ID_Wartungsintervall]) VALUES (@p0, @p1, @p2)", "g6 Presse schmieren", art, intervall);
            // The position-2 step is inserted before the position-1 step, so a list that comes
            // back as erster, zweiter is ordered by position and not by insert order.
            int zweiter = Neu("INSERT INTO [RM.WARTUNG].[Wartungsschritt] ([ID_Wartung], [Position], [Name]) VALUES (@p0, 2, @p1)", wartung, "g6 Abschmieren");
            int erster = Neu("INSERT INTO [RM.WARTUNG].[Wartungsschritt] ([ID_Wartung], [Position], [Name]) VALUES (@p0, 1, @p1)", wartung, "g6 Abschalten");
            int dokument = Neu("INSERT INTO [RM.WARTUNG].[Wartungsdokument] ([ID_Wartungsschritt], [Pfad]) VALUES (@p0, @p1)", zweiter, @"\\portal\g6\fettplan.pdf");
            // Both documents share one path. That makes getDocumentUsedInOtherMachineCareSteps
            // true for zweiter and lets GetMachineCareDocumentByPath return either row.
            int zweitesDokument = Neu("INSERT INTO [RM.WARTUNG].[Wartungsdokument] ([ID_Wartungsschritt], [Pfad]) VALUES (@p0, @p1)", erster, @"\\portal\g6\fettplan.pdf");
            int abbildung = Neu("INSERT INTO [RM.WARTUNG].[Wartungsabbildung] ([ID_Wartungsschritt], [Pfad]) VALUES (@p0, @p1)", zweiter, @"\\portal\g6\nippel.png");
            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            try
            {
                rm.InitializeRM();
                // Wartung, Art, Typ und Intervall
                Assert.Equal("g6 Presse schmieren", rm.GetMachineCare(wartung).Name);
                var komplett = rm.GetMachineCareComplete(wartung);
                Assert.Equal("g6 Schmierung", komplett.Wartungsart.Name);
                Assert.Equal(2, komplett.Wartungsschritt.Count);
                Assert.Equal("Takte", komplett.Wartungsintervall.Wartungstyp.Name);
                Assert.True(komplett.Wartungsintervall.Wartungsintervall_Takt.NurTaktSignal);
                // GetAllMachineCares must also load the interval and its type, not just the care
                // row.
                Assert.Equal("Takte", rm.GetAllMachineCares().Single(w => w.ID == wartung).Wartungsintervall.Wartungstyp.Name);
                Assert.Equal(2, rm.GetAllMachineCaresComplete().Single(w => w.ID == wartung).Wartungsschritt.Count);
                Assert.Equal(6, rm.GetMachineCareKind(art).Farbe);
                Assert.Equal("g6 Schmierung", rm.GetAllMachineCareKinds().Single(a => a.ID == art).Name);
                Assert.Equal("Takte", rm.GetAllMachineCareTypes().Single(t => t.ID == takte).Name);
                Assert.Equal(5000, rm.getMachineCareInterval(intervall).Intervall);
                Assert.True(rm.getMachineCareClockInterval(intervall).NurTaktSignal);
                Assert.Equal(6, rm.getMachineCareTimeInterval(intervall).Wert_Tag);
                Assert.Equal(intervall, rm.getMachineCareRuntimeInterval(intervall).ID_Wartungsintervall);

                // Auswahllisten
                Assert.Equal("g6 Presse schmieren", NameZu(rm.fillMachineCareStructure(Struktur("MachineCare", "Nr", "ID", "Name")).Tables["MachineCare"], wartung));
                // Filtered by type 1 and the new kind, the list must still contain this care.
                DataTable auswahl = rm.fillMachineCareStructureForTypeAndKind(Struktur("MachineCare", "Nr", "ID", "Name"), takte, art).Tables["MachineCare"];
                Assert.Equal("g6 Presse schmieren", NameZu(auswahl, wartung));
                Assert.Equal("g6 Schmierung", NameZu(rm.fillMachineCareKindStructure(Struktur("MachineCareKind", "Nr", "ID", "Name")).Tables["MachineCareKind"], art));
                Assert.Equal("g6 Schmierung", NameZu(rm.fillMachineCareKindTable(Struktur("MachineCareKind", "Nr", "ID", "Name").Tables[0]), art));
                Assert.Equal("Takte", NameZu(rm.fillMachineCareTypeTable(Struktur("MachineCareType", "Nr", "ID", "Name").Tables[0]), takte));

                // Schritte, Dokumente, Abbildung
                Assert.Equal(new[] { erster, zweiter }, rm.GetAllMachineCareSteps(wartung).Select(s => s.ID));
                Assert.Equal("g6 Abschmieren", rm.GetMachineCareStep(zweiter).Name);
                DataTable schritte = rm.fillMachineCareStepStructureForMachineCare(Struktur("MachineCareStep", "Nr", "ID", "Name", "Position"), wartung).Tables["MachineCareStep"];
                // Position arrives as the string "2" because the Struktur column is string-typed.
                Assert.Equal("2", schritte.Select("ID = '" + zweiter + "'").Single()["Position"]);
                Assert.Equal(dokument, rm.GetAllMachineCareDocuments(zweiter).Single().ID);
                Assert.Contains(rm.GetMachineCareDocumentByPath(@"\\portal\g6\fettplan.pdf").ID, new[] { dokument, zweitesDokument });
                Assert.True(rm.getDocumentUsedInOtherMachineCareSteps(zweiter, @"\\portal\g6\fettplan.pdf"));
                Assert.Equal(abbildung, rm.GetMachineCareIllustration(zweiter).ID);
                Assert.Equal(@"\\portal\g6\nippel.png", rm.getMachineCareIllustrationForMachineCareStep(zweiter).Pfad);
                // The illustration path is used only by zweiter, so no other step shares it.
                Assert.False(rm.getIllustrationUsedInOtherMachineCareSteps(zweiter, @"\\portal\g6\nippel.png"));
                DataSet dokumente = Struktur("MachineCareStepDocument", "ParentID", "ID", "Name", "Pfad");
                // Art is typed int, so the expected 0 below is an int while the other items are
                // strings.
                dokumente.Tables[0].Columns.Add("Art", typeof(int));
                DataRow zeile = rm.fillMachineCareStepDocumentStructureForMachineCareStep(dokumente, zweiter).Tables["MachineCareStepDocument"].Rows.Cast<DataRow>().Single();
                // The expected Name is the last segment of the stored path; ParentID holds the
                // step and ID holds the document.
                Assert.Equal(new object[] { zweiter.ToString(), dokument.ToString(), "fettplan.pdf", @"\\portal\g6\fettplan.pdf", 0 }, zeile.ItemArray);
            }
            finally
            {
                ((IClientChannel)rm).Close();
            }
        }
    }
}
