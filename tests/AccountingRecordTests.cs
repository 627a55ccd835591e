/*
 * Integration tests for the BDE service's accounting-record reads and its delete cascade, run
 * against a live host and database. Tests in the same xUnit collection do not run in parallel with
 * each other. The static constructor seeds the unit, step 5028 and workstation 5028 once for the
 * class. Each test then creates its own MDEDATA counter and calls Seed with its own order number,
 * so the two tests share the static rows but never each other's records. Each test opens a service
 * channel, calls InitializeBDE first and closes the channel in finally.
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
    /// accounting records (BS, BS_USER, BS_Consumption): order and user lists, the choice tree
    /// order / step / workstation / consumption / user, the record lists and the delete cascade.
    /// </summary>
    [Collection("Host")]
    public class AccountingRecordTests
    {
        /// <summary>
        /// Injected by xUnit and used only to open service channels.
        /// </summary>
        private readonly HostFixture host;
        public AccountingRecordTests(HostFixture host) { this.host = host; }

        /// <summary>
        /// Runs once for the class before its first use, so these three rows are inserted a single
        /// time however many tests run; Seed and the expected tree texts rely on them.
        /// </summary>
        static AccountingRecordTests()
        {
            HostFixture.Sql("INSERT INTO [dbo].[EINHEIT] ([IDNR], [NAME]) VALUES (50028, 'Stk')");
            HostFixture.Sql("INSERT INTO [dbo].[Arbeitsgang] ([ORDERSTEP], [STEPNAME], [IDNR_EINHEIT]) VALUES (5028, 'Buchen-G5', 50028)");
            HostFixture.Sql("INSERT INTO [dbo].[WORKSTATION] ([VTTERMNUM], [STATIONNAME]) VALUES (5028, 'Platz-G5-28')");
        }

        /// <summary>Order with one step (5028 / 1) on terminal 5028, booked by user 5028; gives the BS counter.</summary>
        private static int Seed(string order, short user, string userName, int counter)
        {
            // The department is inserted first and its identity converted to short for the user's
            // Abteilung column. The order row follows, then PLANDATA, whose identity becomes
            // ID_Plandata of the consumption row.
            HostFixture.Sql("INSERT INTO [dbo].[Benutzer] ([USERID], [USERNAME], [USERFIRSTNAME], [Abteilung]) VALUES (@p0, @p1, 'Hans', @p2)", user, userName,
                Convert.ToInt16(ComponentTests.Identity("INSERT INTO [dbo].[Abteilung] ([Bezeichner]) VALUES ('Abteilung-G5')")));
            HostFixture.Sql("INSERT INTO [dbo].[Commision] ([ORDERNUM]) VALUES (@p0)", order);
            int callIndex = ComponentTests.Identity("INSERT INTO [dbo].[PLANDATA] ([ORDERNUM], [VTTERMNUM], [CallNum], [OrderStep]) VALUES (@p0, 5028, 1, 5028)", order);
            // The BS and BS_USER rows share counter, order, call and terminal, and the reading
            // test expects each to be found from the other. PIECE 17 and PT 33 are the values it
            // asserts.
            HostFixture.Sql("INSERT INTO [dbo].[BS] ([BS_MDECounter], [ORDERNUM], [CALLINDEX], [callnum], [VTTERMNUM], [USERID], [PIECE], [ExportError]) VALUES (@p0, @p1, 5028, 1, 5028, @p2, 17, 1)", counter, order, user);
            HostFixture.Sql("INSERT INTO [dbo].[BS_USER] ([BS_MDECounter], [ORDERNUM], [CALLINDEX], [callnum], [VTTERMNUM], [USERID], [PT]) VALUES (@p0, @p1, 5028, 1, 5028, @p2, 33)", counter, order, user);
            HostFixture.Sql("INSERT INTO [dbo].[BS_Consumption] ([ID_Plandata], [Charge], [Timestamp], [Ordernum], [OrderStep], [CallNum], [VttermNum]) VALUES (@p0, 'Charge-G5', @p1, @p2, 5028, 1, 5028)", callIndex, DateTime.Today, order);
            return counter;
        }

        [Fact]
        public void AccountingRecords_ListsTreeAndRecords_AreRead()
        {
            // The EvalDate set here falls inside the first filter window below and before the
            // second, so the order is expected in one result and not in the other.
            int counter = ComponentTests.Identity("INSERT INTO [dbo].[MDEDATA] ([ORDERNUM], [EvalDate]) VALUES ('OG5-28', @p0)", new DateTime(2024, 3, 5));
            Seed("OG5-28", 5028, "Meier", counter);

            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                bde.InitializeBDE();
                // Each fill call gets a freshly built DataSet with an empty Order table, so rows
                // returned by one call cannot satisfy the next assertion.
                var orders = new DataSet("Structure");
                orders.Tables.Add(HostFixture.Table("Order", "Nr", "ID", "ORDERNUM"));
                Assert.Contains(bde.fillOrderStructureForAccountingRecords(orders).Tables["Order"].Rows.Cast<DataRow>(), r => (string)r["ID"] == "OG5-28");
                orders = new DataSet("Structure");
                orders.Tables.Add(HostFixture.Table("Order", "Nr", "ID", "ORDERNUM"));
                Assert.Contains(bde.fillOrderStructureForAccountingRecordsTimeAndErrors(orders, true, new DateTime(2024, 3, 4), new DateTime(2024, 3, 6), true).Tables["Order"].Rows.Cast<DataRow>(), r => (string)r["ID"] == "OG5-28");
                orders = new DataSet("Structure");
                orders.Tables.Add(HostFixture.Table("Order", "Nr", "ID", "ORDERNUM"));
                Assert.DoesNotContain(bde.fillOrderStructureForAccountingRecordsTimeAndErrors(orders, true, new DateTime(2024, 3, 6), new DateTime(2024, 3, 7), false).Tables["Order"].Rows.Cast<DataRow>(), r => (string)r["ID"] == "OG5-28");
                var users = new DataSet("Structure");
                users.Tables.Add(HostFixture.Table("User", "Nr", "ID", "USERNAME", "USERFIRSTNAME"));
                // User IDs come back as strings, so 5028 is compared as text.
                Assert.Contains(bde.fillUserStructureForAccountingRecords(users).Tables["User"].Rows.Cast<DataRow>(), r => (string)r["ID"] == "5028" && (string)r["USERNAME"] == "Meier");

                string[] columns = { "ID", "StructureID", "ParentStructureID", "IDPara", "StructureText", "OrderNum", "OrderStep", "CallNum", "VTTermNum", "UserID" };
                // There is one expected row per tree level, and each StructureID puts a level tag
                // in front of the keys of its parent chain. For example, the workstation row
                // WS#5028#5028#1#OG5-28 adds terminal 5028 ahead of step 5028, call 1 and the
                // order.
                string[] expected = { "O#OG5-28|OG5-28", "OS#5028#1#OG5-28|Buchen-G5 / 1", "WS#5028#5028#1#OG5-28|Platz-G5-28", "C#5028#5028#1#OG5-28|ChargeConsumption", "U#5028#5028#5028#1#OG5-28|Meier, Hans" };
                // All four fill methods, by order or by user and as table or choice tree, must
                // yield exactly these rows in this order. Each one gets a new empty table.
                foreach (DataTable tree in new[] { bde.fillAccountingRecordTableForOrder(HostFixture.Table("Tree", columns), "OG5-28"), bde.fillAccountingRecordChoiceTreeForOrder(HostFixture.Table("Tree", columns), "OG5-28"),
                                                    bde.fillAccountingRecordTableForUser(HostFixture.Table("Tree", columns), 5028), bde.fillAccountingRecordChoiceTreeForUser(HostFixture.Table("Tree", columns), 5028) })
                    Assert.Equal(expected, tree.Rows.Cast<DataRow>().Select(r => r["StructureID"] + "|" + r["StructureText"]).ToArray());

                Assert.Contains(bde.getWorkstations(), w => w.VTTERMNUM == 5028 && w.STATIONNAME == "Platz-G5-28");
                // Only a lower bound can be asserted, because other workstation rows in the shared
                // database may have higher terminal numbers.
                Assert.True(bde.getMaxVttermnum() >= 5028);
                Assert.Contains(bde.getOrderSteps(), s => s.ORDERSTEP == 5028 && s.STEPNAME == "Buchen-G5");
                Assert.Contains(bde.getUsers(), u => u.USERID == 5028 && u.USERNAME == "Meier");

                // Single() also checks that the seed produced exactly one record for this order,
                // step, call and terminal.
                BS record = bde.getWorkstationAccountingRecords("OG5-28", 5028, 1, 5028).Single();
                Assert.Equal(17m, record.PIECE);
                Assert.Equal(record.ID, bde.getAccountingRecordsForWorkstation("OG5-28", 5028, 1, 5028).Single().ID);
                BS_User userRecord = bde.getUserAccountingRecords("OG5-28", 5028, 1, 5028, 5028).Single();
                Assert.Equal(33, userRecord.PT);
                Assert.Equal(userRecord.ID, bde.getAccountingRecordsForUser("OG5-28", 5028, 1, 5028, 5028).Single().ID);
                // These two lookups cross the pair in both directions: from the BS record to its
                // BS_USER row and back.
                Assert.Equal(userRecord.ID, bde.getUserAccountingRecord(record).ID);
                Assert.Equal(record.ID, bde.getAccountingRecord(userRecord).ID);
                Assert.Equal("Charge-G5", bde.getChargeConsumptionAccountingRecords("OG5-28", 5028, 1, 5028).Single().Charge);

                // Raw SQL through the service returns PIECE as a decimal, hence 17m.
                DataTable selected = bde.executeDataTableBDE("SELECT PIECE FROM BS WHERE ORDERNUM = 'OG5-28'");
                Assert.Equal(17m, selected.Rows.Cast<DataRow>().Single()[0]);
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }

        [Fact]
        public void DeletingUserRecord_InOneUserMode_DeletesItsRecord()
        {
            // Buchungssaetze/InsertMode is OneUser (db/40_rows.sql)
            int counter = ComponentTests.Identity("INSERT INTO [dbo].[MDEDATA] ([ORDERNUM]) VALUES ('OG5-28b')");
            // A different user number from the other test avoids a clash in Benutzer, while the
            // step and terminal rows are the shared static ones.
            Seed("OG5-28b", 5029, "Schulz", counter);

            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                bde.InitializeBDE();
                BS_User record = bde.getUserAccountingRecords("OG5-28b", 5028, 1, 5028, 5029).Single();
                // Marking the entity Deleted and saving it through UpdateEntityBDE is the delete
                // path, and the test expects the call to report success.
                record.MarkAsDeleted();
                Assert.True(bde.UpdateEntityBDE(new UpdateObject(record), true).Successful);
                // The cascade is expected to remove the matching BS row as well, so both tables
                // must be empty for this order.
                Assert.Equal(0, Convert.ToInt32(HostFixture.Sql("SELECT COUNT(*) FROM [dbo].[BS_USER] WHERE [ORDERNUM] = 'OG5-28b'")));
                Assert.Equal(0, Convert.ToInt32(HostFixture.Sql("SELECT COUNT(*) FROM [dbo].[BS] WHERE [ORDERNUM] = 'OG5-28b'")));
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }
    }
}
