/*
 * Seeds one type structure and one type with a prefix, a position, a three-byte icon and a
 * reference to that structure. It then reads them through the RM service as entities, as an icon
 * map and as rows in two client-built tables. The filters quote the ID because the ID columns are
 * created as text.
 */
using System.Data;
using System.Linq;
using System.ServiceModel;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// resource types and type structures are read as entities, as combo tables and as icons.
    /// </summary>
    [Collection("Host")]
    public class ResourceTypeTests
    {
        private readonly HostFixture host;
        public ResourceTypeTests(HostFixture host) { this.host = host; }

        [Fact]
        public void ResourceTypes_AreReadWithStructureTablesAndIcons()
        {
            int aufbauId = (int)HostFixture.Sql("INSERT INTO [RM].[Typenaufbau] ([Name]) VALUES (@p0); SELECT CAST(SCOPE_IDENTITY() AS int)", "g6 Aufbau");
            int typId = (int)HostFixture.Sql("INSERT INTO [RM].[Typ] ([Name], [Praefix], [Position], [Icon], [ID_Typenaufbau]) VALUES (@p0, @p1, @p2, @p3, @p4); SELECT CAST(SCOPE_IDENTITY() AS int)",
                "g6 Typ", "G6", 60001, new byte[] { 1, 2, 3 }, aufbauId);
            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            try
            {
                rm.InitializeRM();
                Assert.Equal("G6", rm.GetResourceType(typId).Praefix);
                // Unlike GetResourceType, the complete read is expected to bring the referenced
                // Typenaufbau along.
                Assert.Equal("g6 Aufbau", rm.GetResourceTypeComplete(typId).Typenaufbau.Name);
                Assert.Equal("g6 Typ", rm.GetAllResourceTypes().Single(t => t.ID == typId).Name);
                // Icons are keyed by the type ID as text, and the bytes must come back unchanged.
                Assert.Equal(new byte[] { 1, 2, 3 }, rm.getResourceTypeImages()[typId.ToString()]);
                Assert.Equal("g6 Aufbau", rm.GetAllResourceTypeStructures().Single(a => a.ID == aufbauId).Name);

                var set = new DataSet("ResourceTypeStructure");
                DataTable types = set.Tables.Add("ResourceType");
                types.Columns.Add("Nr"); types.Columns.Add("ID"); types.Columns.Add("Name");
                // Inside the set the table must be named ResourceType, because the result is read
                // back by that name.
                DataTable typeRows = rm.fillResourceTypeStructure(set).Tables["ResourceType"];
                Assert.Equal("g6 Typ", typeRows.Select("ID = '" + typId + "'").Single()["Name"]);

                var table = new DataTable("ResourceTypeStructure");
                table.Columns.Add("Nr", typeof(int)); table.Columns.Add("ID"); table.Columns.Add("Name");
                DataTable structures = rm.fillResourceTypeStructureTable(table);
                Assert.Equal("g6 Aufbau", structures.Select("ID = '" + aufbauId + "'").Single()["Name"]);
            }
            finally
            {
                ((IClientChannel)rm).Close();
            }
        }
    }
}
