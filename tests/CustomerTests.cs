/*
 * Inserts one customer with a fixed number and reads it back as an entity, as a structure table
 * and as the order screen's pick list.
 */
using System.Data;
using System.Linq;
using System.ServiceModel;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// customers as entity, as structure and as the order screen's pick list.
    /// </summary>
    [Collection("Host")]
    public class CustomerTests
    {
        private readonly HostFixture host;
        public CustomerTests(HostFixture host) { this.host = host; }

        [Fact]
        public void Customers_ReadAsEntityAndTables()
        {
            // The fixed number is deleted first so the insert works on a rerun.
            HostFixture.Sql("DELETE FROM [dbo].[CUSTOMER] WHERE [CUSTUMERNUM] = 31501");
            HostFixture.Sql("INSERT INTO [dbo].[CUSTOMER] ([CUSTUMERNUM], [COMPANY], [CITY], [ShortCut], [CustomerBez]) VALUES (@p0, @p1, @p2, @p3, @p4)",
                31501, "G3 Federn GmbH", "Iserlohn", "G3FED", "Federn Iserlohn");

            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                Assert.Equal("Iserlohn", bde.getCustomer(31501).CITY);

                var structure = new DataSet();
                structure.Tables.Add(HostFixture.Table("Customer", "ID", "Value", "Label", "Description", "ShortCut"));
                DataRow row = bde.fillCustomerStructure(structure).Tables["Customer"].Rows.Cast<DataRow>().Single(r => (string)r["ID"] == "31501");
                // In the structure, Description holds CustomerBez and ShortCut has a column of its
                // own.
                Assert.Equal("Federn Iserlohn", row["Description"]);
                Assert.Equal("G3FED", row["ShortCut"]);

                // The pick list lays out the same customer differently: the number in Value,
                // ShortCut as Label and COMPANY as Description.
                DataRow pick = bde.fillCustomerTableForOrder(HostFixture.Table("Customer", "ID", "Value", "Label", "Description")).Rows.Cast<DataRow>().Single(r => (string)r["Value"] == "31501");
                Assert.Equal("G3FED", pick["Label"]);
                Assert.Equal("G3 Federn GmbH", pick["Description"]);
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }
    }
}
