/*
 * Seeds one test part, QS40401, with a QSHeader and three QSInstruction rows numbered 1 to 3. It
 * checks the BDE service's structure tables and lookups, and the renumbering after an instruction
 * is moved. Instructions are deleted before the header. HostFixture builds the structure tables
 * from a name and a column count only, so the assertions address columns by index.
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
    /// Prüfaufträge (QSHeader) und ihre Prüfanweisungen; Neunummerierung der Prüfnummern nach dem Verschieben einer Anweisung.
    /// </summary>
    [Collection("Host")]
    public class QualityAssuranceTests
    {
        private readonly HostFixture host;
        public QualityAssuranceTests(HostFixture host) { this.host = host; }

        /// <summary>
        /// Inserts an instruction for QS40401 with the given check number and short text and
        /// returns its new ID.
        /// </summary>
        private static int Instruction(int pruefNr, string kurz)
        {
            return HostFixture.Insert("INSERT INTO [dbo].[QSInstruction] ([SachNr], [PruefNr], [KurzBesch]) VALUES (@p0, @p1, @p2)", "QS40401", pruefNr, kurz);
        }

        [Fact]
        public void QualityAssurance_HeadersAndInstructions_AndRenumbering()
        {
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            HostFixture.Sql("DELETE FROM [dbo].[QSInstruction] WHERE [SachNr] = 'QS40401'");
            HostFixture.Sql("DELETE FROM [dbo].[QSHeader] WHERE [SachNr] = 'QS40401'");
            HostFixture.Sql("INSERT INTO [dbo].[QSHeader] ([SachNr], [Benennung], [ZeichNr]) VALUES (@p0, @p1, @p2)", "QS40401", "Sichtprüfung", "Z-40401");
            int first = Instruction(1, "Maß");
            int second = Instruction(2, "Oberfläche");
            int third = Instruction(3, "Härte");
            try
            {
                bde.InitializeBDE();
                DataRow header = bde.fillQualityAssuranceStructure(HostFixture.Set(HostFixture.Table("QualityAssurance", 3))).Tables[0].Rows.Cast<DataRow>().Single(r => (string)r[0] == "QS40401");
                // All three columns of the header row are expected to hold the part number.
                Assert.Equal(new object[] { "QS40401", "QS40401", "QS40401" }, header.ItemArray);
                Assert.Equal("Sichtprüfung", bde.getQualityAssurance("QS40401").Benennung);
                // Rows come in PruefNr order; column 3 holds the short description.
                Assert.Equal(new[] { "Maß", "Oberfläche", "Härte" },
                    bde.fillQAInstructionStructureForQualityAssurance(HostFixture.Set(HostFixture.Table("QAInstruction", 4)), "QS40401").Tables[0].Rows.Cast<DataRow>().Select(r => (string)r[3]));
                QSInstruction moved = bde.getQAInstruction(third);
                Assert.Equal("Härte", moved.KurzBesch);

                // Die dritte Anweisung wird an die erste Stelle gesetzt, die übrigen rücken nach
                moved.PruefNr = 1;
                // Trace: Härte goes from 3 to 1, then the renumbering shifts Maß from 1 to 2 and
                // Oberfläche from 2 to 3, giving the ID order third, first, second.
                moved.MarkAsModified();
                Assert.True(bde.UpdateEntityBDE(new UpdateObject(moved), true).Successful);
                bde.updateQAInstructionControlNumbers(third);
                Assert.Equal(new[] { third, first, second },
                    bde.fillQAInstructionStructureForQualityAssurance(HostFixture.Set(HostFixture.Table("QAInstruction", 4)), "QS40401").Tables[0].Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[1])));
                // Also checked in the table, since the structure shows only the order, not the
                // stored number.
                Assert.Equal(3, Convert.ToInt32(HostFixture.Sql("SELECT [PruefNr] FROM [dbo].[QSInstruction] WHERE [ID] = @p0", second)));
            }
            finally { ((IClientChannel)bde).Close(); }
        }
    }
}
