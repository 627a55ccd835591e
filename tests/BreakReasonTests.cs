/*
 * Integration test for the BDE service's break reason data. It replaces group 30800, its two error
 * texts and its two break reasons, the second naming the first as predecessor, then reads them as
 * entities, flat tables and structures. Break reasons link a group to an error text through
 * ErrorNum. Entity reads by error number therefore return ErrorTab rows, while the per-group
 * structure and the predecessor table are keyed by BRNr.
 */
using System.Data;
using System.Linq;
using System.ServiceModel;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// break reason groups and break reasons for the admin screens, as entities and as filled tables.
    /// </summary>
    [Collection("Host")]
    public class BreakReasonTests
    {
        private readonly HostFixture host;
        public BreakReasonTests(HostFixture host) { this.host = host; }

        [Fact]
        public void BreakReasonGroup_WithReasons_ReadAsEntitiesAndTables()
        {
            // Reasons are deleted first, then the group, then the error texts, so a rerun starts
            // empty without tripping the references between them.
            HostFixture.Sql("DELETE FROM [dbo].[BREAKREASONS] WHERE [BRGROUP] = 30800");
            HostFixture.Sql("DELETE FROM [dbo].[BREAKREASONGROUPS] WHERE [BRGROUP] = 30800");
            HostFixture.Sql("DELETE FROM [dbo].[ErrorTab] WHERE [Errornum] IN (30801, 30802)");
            // The group name ends in two spaces. Entity reads keep them, while the filled group
            // table is expected to return the name trimmed.
            HostFixture.Sql("INSERT INTO [dbo].[BREAKREASONGROUPS] ([BRGROUP], [UGG_Namen]) VALUES (@p0, @p1)", 30800, "G3 Gruppe  ");
            HostFixture.Sql("INSERT INTO [dbo].[ErrorTab] ([Errornum], [ErrorText]) VALUES (@p0, @p1)", 30801, "G3 Materialmangel");
            HostFixture.Sql("INSERT INTO [dbo].[ErrorTab] ([Errornum], [ErrorText]) VALUES (@p0, @p1)", 30802, "G3 Werkzeugbruch");
            // 3801 gets SortIndex 2, and 3802 gets SortIndex 1 and names 3801 as its predecessor.
            HostFixture.Sql("INSERT INTO [dbo].[BREAKREASONS] ([BRNr], [BRGROUP], [ErrorNum], [SortIndex]) VALUES (@p0, @p1, @p2, @p3)", (short)3801, 30800, 30801, 2);
            HostFixture.Sql("INSERT INTO [dbo].[BREAKREASONS] ([BRNr], [BRGROUP], [ErrorNum], [PreviousBrID], [SortIndex]) VALUES (@p0, @p1, @p2, @p3, @p4)", (short)3802, 30800, 30802, (short)3801, 1);

            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                Assert.Equal("G3 Gruppe  ", bde.GetAllBreakReasonGroups().Single(g => g.BRGROUP == 30800).UGG_Namen);
                Assert.Equal("G3 Gruppe  ", bde.GetBreakReasonGroup(30800).UGG_Namen);
                // Table cells are strings, so the group key is matched as text.
                DataRow group = bde.fillBreakReasonGroupTable(HostFixture.Table("BreakReasonGroup", "ID", "BRGROUP", "Name")).Rows.Cast<DataRow>().Single(r => (string)r[1] == "30800");
                Assert.Equal("G3 Gruppe", group[2]);
                var groupStructure = new DataSet();
                groupStructure.Tables.Add(HostFixture.Table("BreakReasonGroup", "ID", "BRGROUP", "Name"));
                Assert.Contains(bde.fillBreakReasonGroupStructure(groupStructure).Tables["BreakReasonGroup"].Rows.Cast<DataRow>(), r => (string)r[1] == "30800");

                Assert.Equal("G3 Werkzeugbruch", bde.GetAllBreakReasons().Single(e => e.Errornum == 30802).ErrorText);
                Assert.Equal("G3 Materialmangel", bde.GetBreakReason(30801).ErrorText);
                // Column 0 of this table holds the error number and column 2 its text.
                Assert.Contains(bde.fillBreakReasonTable(HostFixture.Table("BreakReason", "Id", "KeyId", "Name")).Rows.Cast<DataRow>(), r => (string)r[0] == "30801" && (string)r[2] == "G3 Materialmangel");
                var reasonStructure = new DataSet();
                reasonStructure.Tables.Add(HostFixture.Table("BreakReason", "Id", "KeyId", "Name"));
                Assert.Contains(bde.fillBreakReasonStructure(reasonStructure).Tables["BreakReason"].Rows.Cast<DataRow>(), r => (string)r[1] == "30802");

                var groupReasons = new DataSet();
                groupReasons.Tables.Add(HostFixture.Table("BreakReason", "ID", "Value", "Label", "ErrorText", "SortIndex"));
                DataRow[] rows = bde.fillBreakReasonStructureForBreakReasonGroup(groupReasons, 30800).Tables["BreakReason"].Rows.Cast<DataRow>().ToArray();
                // The rows are expected as 3801 before 3802, even though 3802 has the lower
                // SortIndex. SortIndex itself comes back as text.
                Assert.Equal(new[] { "3801", "3802" }, rows.Select(r => (string)r["Value"]));
                Assert.Equal(new[] { "G3 Materialmangel", "G3 Werkzeugbruch" }, rows.Select(r => (string)r["ErrorText"]));
                Assert.Equal("1", rows[1]["SortIndex"]);

                // For reason 3802, the predecessor table must hold only 3801, its PreviousBrID.
                DataTable previous = bde.fillPreviousBreakReasonTableForBreakReason(HostFixture.Table("PreviousBreakReason", "ID", "Value", "ErrorText"), 30800, 3802);
                Assert.Equal("3801", (string)previous.Rows.Cast<DataRow>().Single()["Value"]);

                // The entity is expected with its ErrorTab and its predecessor's ErrorTab loaded,
                // two levels deep.
                BREAKREASONS reason = bde.getBreakReasonForBreakReasonGroup(30800, 3802);
                Assert.Equal("G3 Werkzeugbruch", reason.ErrorTab.ErrorText);
                Assert.Equal("G3 Materialmangel", reason.BREAKREASONS_Previous.ErrorTab.ErrorText);
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }
    }
}
