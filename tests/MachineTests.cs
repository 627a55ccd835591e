/*
 * Seeds machine 4001 and checks it against the BDE service's machine structure fill, its
 * selection-table fill and its single lookup; the channel is closed in finally.
 */
using System.ServiceModel;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// Maschinentypen als Struktur, als Auswahltabelle und einzeln.
    /// </summary>
    [Collection("Host")]
    public class MachineTests
    {
        private readonly HostFixture host;
        public MachineTests(HostFixture host) { this.host = host; }

        [Fact]
        public void Machines_AreListedAndLookedUp()
        {
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            // Deleting 4001 first makes reruns start from one known row.
            HostFixture.Sql("DELETE FROM [dbo].[MASCHINE] WHERE [MACHINENUM] = 4001");
            HostFixture.Sql("INSERT INTO [dbo].[MASCHINE] ([MACHINENUM], [Name]) VALUES (@p0, @p1)", (short)4001, "Presse4001");
            try
            {
                bde.InitializeBDE();
                var structure = bde.fillMachineStructure(HostFixture.Set(HostFixture.Table("Machine", 4)));
                // The first three columns all hold the machine number as text and the fourth holds
                // the name.
                Assert.Equal(new object[] { "4001", "4001", "4001", "Presse4001" }, HostFixture.Row(structure.Tables["Machine"], 0, 4001).ItemArray);
                Assert.Equal("Presse4001", HostFixture.Row(bde.fillMachineTable(HostFixture.Table("Machine", 3)), 1, 4001)[2]);
                Assert.Equal("Presse4001", bde.getMachine(4001).Name);
            }
            finally { ((IClientChannel)bde).Close(); }
        }
    }
}
