/*
 * Seeds two plan groups straight into the database and checks the BDE service's plan group
 * lookups, the tree and search tables it fills, the workstation list, and the refusal to delete a
 * group in use. The first group's plan workstation 50027 is tied to terminal 5027. The second
 * group's plan workstation 50028 has no terminal and is referenced only as PlanAP of a PLANDATA
 * row, which is the case the delete check relies on.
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
    /// plan groups with their plan workstations (tree keys PG#/PW#), the search list and the
    /// workstation list for a plan workstation.
    /// </summary>
    [Collection("Host")]
    public class PlanGroupTests
    {
        private readonly HostFixture host;
        public PlanGroupTests(HostFixture host) { this.host = host; }

        [Fact]
        public void PlanGroups_TreeSearchAndLookups_AreRead()
        {
            // ComponentTests.Identity returns the identity of the inserted row; that ID becomes
            // the suffix of the group's tree key.
            int group = ComponentTests.Identity("INSERT INTO [dbo].[AllPlanGroups] ([Bezeichnung], [Reihenfolge]) VALUES ('Gruppe-G5-27', 1)");
            HostFixture.Sql("INSERT INTO [dbo].[PlanGroup] ([Nummer], [PlanGroupID], [Arbeitsplatzname], [Reihenfolge], [VTTERMNUM]) VALUES (50027, @p0, 'Planplatz-G5-27', 1, 5027)", group);
            HostFixture.Sql("INSERT INTO [dbo].[WORKSTATION] ([VTTERMNUM], [STATIONNAME]) VALUES (5027, 'Platz-G5-27')");
            int usedGroup = ComponentTests.Identity("INSERT INTO [dbo].[AllPlanGroups] ([Bezeichnung], [Reihenfolge]) VALUES ('Gruppe-G5-27b', 2)");
            // No VTTERMNUM here, so this plan workstation is linked to an order only through
            // PLANDATA.PlanAP below.
            HostFixture.Sql("INSERT INTO [dbo].[PlanGroup] ([Nummer], [PlanGroupID], [Arbeitsplatzname], [Reihenfolge], [Arbeitsplatznummer]) VALUES (50028, @p0, 'Planplatz-G5-27b', 1, 50028)", usedGroup);
            // The unit and order step rows that the PLANDATA row's OrderStep 5027 refers to.
            HostFixture.Sql("INSERT INTO [dbo].[EINHEIT] ([IDNR], [NAME]) VALUES (50027, 'Stück-G5-27')");
            HostFixture.Sql("INSERT INTO [dbo].[Arbeitsgang] ([ORDERSTEP], [IDNR_EINHEIT]) VALUES (5027, 50027)");
            HostFixture.Sql("INSERT INTO [dbo].[PLANDATA] ([ORDERNUM], [VTTERMNUM], [CallNum], [OrderStep], [PlanAP]) VALUES ('A-G5-27', 5027, 1, 5027, 50028)");

            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                // Initialised before the fill calls; a lookup by an unknown ID such as -1 is
                // expected to return null rather than throw.
                bde.InitializeBDE();
                Assert.Equal("Gruppe-G5-27", bde.getPlanGroup(group).Bezeichnung);
                Assert.Equal(group, bde.getPlanWorkstation(50027).PlanGroupID);
                Assert.Null(bde.getPlanGroup(-1));

                // HostFixture.Table builds the caller-side schema from the given table name and
                // column names.
                DataRow[] tree = bde.fillPlanGroupTable(HostFixture.Table("PlanGroup", "Nr", "Image", "ID", "Key", "ParentID", "Name")).Rows.Cast<DataRow>().ToArray();
                // A top-level group carries an empty ParentID, and a plan workstation is keyed by
                // its Nummer, not by the group ID.
                Assert.Equal(new object[] { "PG#" + group, "", "Gruppe-G5-27" }, new[] { "ID", "ParentID", "Name" }.Select(c => tree.Single(r => (string)r["ID"] == "PG#" + group)[c]).ToArray());
                Assert.Equal(new object[] { "PW#50027", "PG#" + group, "Planplatz-G5-27" }, new[] { "ID", "ParentID", "Name" }.Select(c => tree.Single(r => (string)r["ID"] == "PW#50027")[c]).ToArray());

                DataTable search = bde.fillPlanWorkstationTableForSearch(HostFixture.Table("PlanWorkstation", "Nr", "ID", "Name"));
                Assert.Equal("Planplatz-G5-27", search.Rows.Cast<DataRow>().Single(r => (string)r["ID"] == "PW#50027")["Name"]);
                // The workstation list holds VTTERMNUM as text, hence the comparison with "5027".
                DataTable workstations = bde.fillWorkstationTableForPlanWorkstation(HostFixture.Table("Workstation", "Pos", "VTTERMNUM", "STATIONNAME", "MACHINENUM", "Name", "ORDERSTEP", "STEPNAME"));
                Assert.Equal("Platz-G5-27", workstations.Rows.Cast<DataRow>().Single(r => (string)r["VTTERMNUM"] == "5027")["STATIONNAME"]);

                // a group whose plan workstation holds orders only in PLANDATA is refused as in use
                AllPlanGroups used = bde.getPlanGroup(usedGroup);
                used.MarkAsDeleted();
                UpdateResponse deleted = bde.UpdateEntityBDE(new UpdateObject(used), true);
                // PG201 is the only error expected for this delete.
                Assert.Equal(new[] { "PG201" }, deleted.ErrorMessages.Select(e => e.Number));
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }
    }
}
