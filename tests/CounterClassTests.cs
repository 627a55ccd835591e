/*
 * Inserts a counter class with a fixed ID and checks it through the service's entity getters and
 * table filler, then checks that the behaviour list and table hold behaviour 3 but not that class.
 */
using System.Data;
using System.Linq;
using System.ServiceModel;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// counter classes and their count behaviour, as entities and as filled tables.
    /// </summary>
    [Collection("Host")]
    public class CounterClassTests
    {
        private readonly HostFixture host;
        public CounterClassTests(HostFixture host) { this.host = host; }

        private static DataTable Tabelle(string name)
        {
            // The caller's table has CNT, ID and Name as string columns, which the (string) casts
            // on its rows rely on.
            var table = new DataTable(name);
            foreach (string column in new[] { "CNT", "ID", "Name" })
                table.Columns.Add(column, typeof(string));
            return table;
        }

        [Fact]
        public void CounterClasses_AndBehaviors_ReadBack()
        {
            // Deleting the fixed ID first lets the insert succeed again on a rerun.
            HostFixture.Sql("DELETE FROM [dbo].[CounterClasses] WHERE [ID] = 31101");
            HostFixture.Sql("INSERT INTO [dbo].[CounterClasses] ([ID], [Name], [CountBehaviorID]) VALUES (@p0, @p1, @p2)", 31101, "G3 Gutteile", 2);
            // behaviour 3 is a fixed row other tests may share: made only when missing
            if (HostFixture.Sql("SELECT [Name] FROM [dbo].[CounterClasses] WHERE [ID] = 3") == null)
                HostFixture.Sql("INSERT INTO [dbo].[CounterClasses] ([ID], [Name]) VALUES (3, @p0)", "Rückwärts");
            // The name is read back rather than assumed, since an existing row 3 keeps whatever
            // name it already had.
            string behaviorName = (string)HostFixture.Sql("SELECT [Name] FROM [dbo].[CounterClasses] WHERE [ID] = 3");

            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                Assert.Equal("G3 Gutteile", bde.GetAllCounterClasses().Single(c => c.ID == 31101).Name);
                Assert.Equal("G3 Gutteile", bde.GetCounterClass(31101).Name);
                // The behaviour is the CountBehaviorID given at insert; an ID with no row gives
                // null.
                Assert.Equal(2, bde.GetCounterClassBehavior(31101));
                Assert.Null(bde.GetCounterClassBehavior(31199));

                var structure = new DataSet();
                structure.Tables.Add(Tabelle("CounterClass"));
                DataRow row = bde.fillCounterClassStructure(structure).Tables["CounterClass"].Rows.Cast<DataRow>().Single(r => (string)r["ID"] == "31101");
                Assert.Equal("G3 Gutteile", row["Name"]);

                // behaviours are the classes with the low IDs
                Assert.Equal(behaviorName, bde.GetAllCounterClassBehaviors().Single(c => c.ID == 3).Name);
                // Class 31101 must be missing from both the behaviour list and the behaviour
                // table.
                Assert.DoesNotContain(bde.GetAllCounterClassBehaviors(), c => c.ID == 31101);
                DataRow[] behaviors = bde.fillCounterClassBehaviorTable(Tabelle("CounterClassBehavior")).Rows.Cast<DataRow>().ToArray();
                Assert.Equal(behaviorName, behaviors.Single(r => (string)r["ID"] == "3")["Name"]);
                Assert.DoesNotContain(behaviors, r => (string)r["ID"] == "31101");
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }
    }
}
