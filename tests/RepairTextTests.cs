/*
 * Seeds two repair texts for break reason 31001 in reverse sort order. It checks that the RM
 * service lists them by Sortierindex, finds one by ID and fills a caller-built structure. Old rows
 * for 31001 are deleted first, so every run starts from the same two texts.
 */
using System.Data;
using System.Linq;
using System.ServiceModel;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// the maintenance client reads the repair texts of a break reason.
    /// </summary>
    [Collection("Host")]
    public class RepairTextTests
    {
        private readonly HostFixture host;
        public RepairTextTests(HostFixture host) { this.host = host; }

        [Fact]
        public void RepairTexts_OfBreakReason_SortedAndAsTable()
        {
            HostFixture.Sql("DELETE FROM [RM].[Reparaturtext] WHERE [Errornum] = 31001");
            // Each insert returns the new identity; first gets Sortierindex 2 and second gets 1.
            object first = HostFixture.Sql("INSERT INTO [RM].[Reparaturtext] ([Errornum], [Kurzbeschreibung], [Sortierindex]) VALUES (@p0, @p1, @p2); SELECT CAST(SCOPE_IDENTITY() AS int)", 31001, "Lager fetten", 2);
            object second = HostFixture.Sql("INSERT INTO [RM].[Reparaturtext] ([Errornum], [Kurzbeschreibung], [Sortierindex]) VALUES (@p0, @p1, @p2); SELECT CAST(SCOPE_IDENTITY() AS int)", 31001, "Riemen tauschen", 1);

            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            try
            {
                // Sortierindex, not insert order, decides the order: Riemen tauschen (1) comes
                // before Lager fetten (2).
                Assert.Equal(new[] { "Riemen tauschen", "Lager fetten" }, rm.GetAllRepairTextByBreakReasonID(31001).Select(r => r.Kurzbeschreibung));
                Assert.Equal("Lager fetten", rm.GetRepairText((int)first).Kurzbeschreibung);

                var structure = new DataSet();
                DataTable table = structure.Tables.Add("RepairText");
                foreach (string column in new[] { "ID", "Value", "Label", "SortIndex" })
                    table.Columns.Add(column, typeof(string));
                // Every column is a string, so the row is matched by its ID as text, and SortIndex
                // reads "1".
                DataRow row = rm.fillRepairTextStructureForBreakReason(structure, 31001).Tables["RepairText"].Rows.Cast<DataRow>().Single(r => (string)r[0] == second.ToString());
                Assert.Equal("Riemen tauschen", row[2]);
                Assert.Equal("1", row[3]);
            }
            finally
            {
                ((IClientChannel)rm).Close();
            }
        }
    }
}
