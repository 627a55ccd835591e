/*
 * Covers two scenarios for the link between a maintenance definition and a resource, each seeded
 * with raw SQL through HostFixture and checked through the RM service. The first creates the link
 * through the service and expects it to carry its own copy of the interval with the same values.
 * The second seeds a link whose recorded last task is one row while a later task with status 10
 * exists, and expects that later task to be shown instead.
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
    /// a maintenance definition is assigned to a resource (own copy of the interval) and read back per resource.
    /// </summary>
    [Collection("Host")]
    public class MachineCareResourceTests
    {
        private readonly HostFixture host;
        public MachineCareResourceTests(HostFixture host) { this.host = host; }

        [Fact]
        public void CreateMapping_CopiesIntervalAndIsReadBackForTheResource()
        {
            int typ = HostFixture.Insert("INSERT INTO [RM].[Typ] ([Name]) VALUES (@p0)", "J36-Typ");
            int resource = HostFixture.Insert("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name]) VALUES (@p0, @p1)", typ, "J36-Presse");
            int art = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Wartungsart] ([Name]) VALUES (@p0)", "J36-Art");
            // Interval type 1 is taken as already present in the database.
            int interval = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Wartungsintervall] ([Zyklisch], [Intervall], [ID_Typ]) VALUES (1, 500, 1)");
            HostFixture.Sql("INSERT INTO [RM.WARTUNG].[Wartungsintervall_Takt] ([ID_Wartungsintervall], [NurTaktSignal]) VALUES (@p0, 1)", interval);
            int care = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Wartung] ([Name], [ID_Art], [ID_Wartungsintervall]) VALUES (@p0, @p1, @p2)", "J36-Schmieren", art, interval);
            // The step name ends in a space, and the read further down expects it without one.
            HostFixture.Sql("INSERT INTO [RM.WARTUNG].[Wartungsschritt] ([ID_Wartung], [Position], [Name]) VALUES (@p0, 1, @p1)", care, "Fett nachfüllen ");

            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            try
            {
                rm.InitializeRM();
                UpdateResponse response = rm.createMappingMachineCareResource(care, resource);
                // On failure the assertion message joins every returned error text with its
                // add-on, so the reason shows in the test output.
                Assert.True(response.Successful, string.Join("; ", response.ErrorMessages.Select(e => e.Message + " " + e.MessageAddOn)));

                Zuordnung_Wartung_Ressource mapping = rm.GetMachineCareMappingsByResourceIDForRM(resource).Single();
                Assert.Equal("J36-Schmieren", mapping.Name);
                Assert.Equal(care, mapping.ID_Wartung);
                Assert.True(mapping.Aktiv);
                // A different interval ID with equal values below shows the interval was copied
                // for the mapping rather than shared with the definition.
                Assert.NotEqual(interval, mapping.ID_Wartungsintervall.Value);
                Assert.Equal(500, mapping.Wartungsintervall.Intervall);
                Assert.Equal(1, mapping.Wartungsintervall.ID_Typ);
                Assert.Equal(true, mapping.Wartungsintervall.Wartungsintervall_Takt.NurTaktSignal);

                // Looking up the mapping by its own ID must return the same row.
                Assert.Equal(mapping.ID, rm.GetMappingMachineCareResource(mapping.ID).ID);
                // getAllMachineCareForResource yields definitions, so its ID is the care ID, not
                // the mapping ID.
                Assert.Equal(care, rm.getAllMachineCareForResource(resource).Single().ID);
                Assert.Equal("Fett nachfüllen", rm.getMachineCareStepsForResource(resource, false).Single().Name);

                var structure = new DataSet();
                DataTable table = structure.Tables.Add("MachineCare");
                table.Columns.Add("ID"); table.Columns.Add("Key"); table.Columns.Add("Name");
                DataRow row = rm.fillMachineCareStructureForResource(structure, resource).Tables["MachineCare"].Rows.Cast<DataRow>().Single();
                // Column 0 holds the mapping's ID, not the definition's, and column 2 the name;
                // the columns are string-typed, hence ToString.
                Assert.Equal(mapping.ID.ToString(), row[0]);
                Assert.Equal("J36-Schmieren", row[2]);
            }
            finally
            {
                ((IClientChannel)rm).Close();
            }
        }
            [Fact]
        public void MappingsForRM_ShowTheOpenTaskInsteadOfTheLastClosedOne()
        {
            int typ = HostFixture.Insert("INSERT INTO [RM].[Typ] ([Name]) VALUES (@p0)", "J36-Typ");
            int resource = HostFixture.Insert("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name]) VALUES (@p0, @p1)", typ, "J36-Stanze");
            int art = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Wartungsart] ([Name]) VALUES (@p0)", "J36-Art");
            int care = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Wartung] ([Name], [ID_Art]) VALUES (@p0, @p1)", "J36-Prüfen", art);
            int mapping = HostFixture.Insert("INSERT INTO [RM.WARTUNG].[Zuordnung_Wartung_Ressource] ([ID_Wartung], [ID_Ressource], [Aktiv], [Name]) VALUES (@p0, @p1, 1, @p2)", care, resource, "J36-Prüfen");
            // One insert statement is reused for both tasks; only the status and the name differ.
            string task = "INSERT INTO [RM.WARTUNG].[Instandhaltungsauftrag] ([ID_Wartung], [ID_Ressource], [ID_InstandhaltungsauftragsStatus], [ID_InstandhaltungsauftragsTyp], [Name], [ID_Zuordnung_Wartung_Ressource]) VALUES (@p0, @p1, @p2, 2, @p3, @p4)";
            int closed = HostFixture.Insert(task, care, resource, 4, "J36-erledigt", mapping);
            int open = HostFixture.Insert(task, care, resource, 10, "J36-offen", mapping);
            // The mapping's stored last task points at the status-4 row, so the read below must
            // replace it with the status-10 task rather than follow the stored link.
            HostFixture.Sql("UPDATE [RM.WARTUNG].[Zuordnung_Wartung_Ressource] SET [ID_LetzteInstandhaltung] = @p0 WHERE [ID] = @p1", closed, mapping);

            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            try
            {
                rm.InitializeRM();
                Zuordnung_Wartung_Ressource shown = rm.GetMachineCareMappingsByResourceIDForRM(resource).Single();
                Assert.Equal(open, shown.LetzteInstandhaltung.ID);
                Assert.Equal("J36-offen", shown.LetzteInstandhaltung.Name);

                // While the newer task is still at status 10 this returns false; after it moves to
                // status 7 the same call returns true.
                Assert.False(rm.isNewIAAlreadyCreated(resource, closed, "J36-offen"));
                HostFixture.Sql("UPDATE [RM.WARTUNG].[Instandhaltungsauftrag] SET [ID_InstandhaltungsauftragsStatus] = 7 WHERE [ID] = @p0", open);
                Assert.True(rm.isNewIAAlreadyCreated(resource, closed, "J36-offen"));
            }
            finally
            {
                ((IClientChannel)rm).Close();
            }
        }
    }
}
