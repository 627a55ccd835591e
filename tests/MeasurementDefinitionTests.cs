/*
 * Seeds a part, a work step, a workstation, units and one measurement definition with its group,
 * type and acquisition kind, then reads all of it back through the BDE service. The definition is
 * mapped both to the part's step and to the workstation, each with its own target value. The
 * master-data lookups, the lists per description and per definition, and the two mapping lookups
 * all use the identity values the inserts return. That makes the seeding order matter: units and
 * types come before descriptions, descriptions before definitions, and all of them before the two
 * mapping rows.
 */
using System;
using System.Data;
using System.Linq;
using System.ServiceModel;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// Messwertstammdaten (Beschreibung, Gruppe, Typ, Einheit, Erfassungsart) und die Messwerte je Arbeitsgang des Artikels und je Arbeitsplatz.
    /// </summary>
    [Collection("Host")]
    public class MeasurementDefinitionTests
    {
        /// <summary>
        /// Fixture shared through the "Host" collection; here it is used only to open service
        /// channels.
        /// </summary>
        private readonly HostFixture host;
        public MeasurementDefinitionTests(HostFixture host) { this.host = host; }

        [Fact]
        public void MeasurementDefinitions_AndTheirMappings_AreListedAndLookedUp()
        {
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            // Removes rows left under the same fixed keys by an earlier run, starting with the
            // mapping rows and then the rows they name, so the inserts below start from the same
            // state each time.
            HostFixture.Sql("DELETE FROM [PDE].[Zuordnung_MesswertDefinition_DefOrderStep] WHERE [PartNum] = 'A40301'");
            HostFixture.Sql("DELETE FROM [PDE].[Zuordnung_MesswertDefinition_Workstation] WHERE [VTTermNum] = 4301");
            HostFixture.Sql("DELETE FROM [dbo].[DefOrderStep] WHERE [PARTNUM] = 'A40301'");
            HostFixture.Sql("DELETE FROM [dbo].[Artikel] WHERE [PARTNUM] = 'A40301'");
            HostFixture.Sql("DELETE FROM [dbo].[WORKSTATION] WHERE [VTTERMNUM] = 4301");
            HostFixture.Sql("DELETE FROM [dbo].[Arbeitsgang] WHERE [ORDERSTEP] = 4301");
            HostFixture.Sql("DELETE FROM [dbo].[EINHEIT] WHERE [IDNR] = 43001");
            // The unit must exist before the work step that points at IDNR 43001, and the part
            // before the DefOrderStep row for A40301; the inserts follow those references in this
            // order.
            HostFixture.Sql("INSERT INTO [dbo].[EINHEIT] ([IDNR], [NAME]) VALUES (@p0, @p1)", 43001, "Stk");
            HostFixture.Sql("INSERT INTO [dbo].[Arbeitsgang] ([ORDERSTEP], [STEPNAME], [IDNR_EINHEIT]) VALUES (@p0, @p1, @p2)", (short)4301, "Messen4301", 43001);
            HostFixture.Sql("INSERT INTO [dbo].[Artikel] ([PARTNUM], [PARTNAME]) VALUES (@p0, @p1)", "A40301", "Welle");
            HostFixture.Sql("INSERT INTO [dbo].[DefOrderStep] ([PARTNUM], [OrderStep], [CallNum]) VALUES (@p0, @p1, @p2)", "A40301", (short)4301, (short)1);
            HostFixture.Sql("INSERT INTO [dbo].[WORKSTATION] ([VTTERMNUM], [STATIONNAME]) VALUES (@p0, @p1)", (short)4301, "Messplatz4301");
            // The PDE rows carry no fixed keys, so each run adds new ones, and every later lookup
            // uses the identities returned here rather than constants.
            int einheit = HostFixture.Insert("INSERT INTO [PDE].[Einheit] ([Einheit]) VALUES (@p0)", "mm43");
            int typ = HostFixture.Insert("INSERT INTO [PDE].[MesswertTyp] ([Kommentar]) VALUES (@p0)", "Maximum43");
            int beschreibung = HostFixture.Insert("INSERT INTO [PDE].[MesswertBeschreibung] ([ID_Einheit], [Name], [Sortierindex]) VALUES (@p0, @p1, @p2)", einheit, "Durchmesser43", 4);
            int definition = HostFixture.Insert("INSERT INTO [PDE].[MesswertDefinition] ([ID_MesswertTyp], [ID_MesswertBeschreibung], [Sortierindex]) VALUES (@p0, @p1, @p2)", typ, beschreibung, 2);
            int gruppe = HostFixture.Insert("INSERT INTO [PDE].[MesswertGruppe] ([Name], [Sortierindex]) VALUES (@p0, @p1)", "Gruppe43", 1);
            int erfassung = HostFixture.Insert("INSERT INTO [PDE].[Erfassungsart] ([Name]) VALUES (@p0)", "Manuell43");
            // The target value is 12.5 on the part's step and 7.5 on the workstation mapping
            // below; because they differ, each mapping lookup proves it read its own row.
            HostFixture.Sql("INSERT INTO [PDE].[Zuordnung_MesswertDefinition_DefOrderStep] ([ID_MesswertDefinition], [PartNum], [OrderStep], [CallNum], [ID_MesswertGruppe], [ID_ReferenzEinheit], [VorgabeWert]) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                definition, "A40301", (short)4301, (short)1, gruppe, einheit, 12.5);
            HostFixture.Sql("INSERT INTO [PDE].[Zuordnung_MesswertDefinition_Workstation] ([ID_MesswertDefinition], [VTTermNum], [ID_MesswertGruppe], [ID_Erfassungsart], [VorgabeWert]) VALUES (@p0, @p1, @p2, @p3, @p4)",
                definition, (short)4301, gruppe, erfassung, 7.5);
            // Composite row key of the workstation structure, definition first and group second: a
            // definition of 17 and a group of 3 give "17#3".
            string key = definition + "#" + gruppe;
            try
            {
                // Every service call below runs after InitializeBDE on this same channel.
                bde.InitializeBDE();
                // Stammdaten
                Assert.Equal("Durchmesser43", HostFixture.Row(bde.fillMeasurementDescriptionTable(HostFixture.Table("Description", 4)), 0, beschreibung)[2]);
                // Column 3 of the description structure returns the sort index 4 as the string
                // "4".
                Assert.Equal("4", HostFixture.Row(bde.fillMeasurementDescriptionStructure(HostFixture.Set(HostFixture.Table("MeasurementDescription", 4))).Tables[0], 0, beschreibung)[3]);
                Assert.Equal("Durchmesser43", bde.getMeasurementDescription(beschreibung).Name);
                Assert.Equal("Gruppe43", HostFixture.Row(bde.fillMeasurementGroupTable(HostFixture.Table("Group", 4)), 0, gruppe)[2]);
                Assert.Equal("Gruppe43", HostFixture.Row(bde.fillMeasurementGroupStructure(HostFixture.Set(HostFixture.Table("MeasurementGroup", 4))).Tables[0], 0, gruppe)[2]);
                Assert.Equal("Gruppe43", bde.getMeasurementGroup(gruppe).Name);
                Assert.Equal("mm43", HostFixture.Row(bde.fillMeasurementUnitTable(HostFixture.Table("Unit", 3)), 0, einheit)[2]);
                Assert.Equal("Maximum43", HostFixture.Row(bde.fillMeasurementTypeTable(HostFixture.Table("Type", 3)), 0, typ)[2]);
                var referenceTypes = bde.fillMeasurementReferenceTypeTable(HostFixture.Table("ReferenceType", 3));
                // The reference-type table keys its rows in column 1, unlike the plain type table,
                // which keys them in column 0.
                Assert.Equal("Maximum43", HostFixture.Row(referenceTypes, 1, typ)[2]);
                // The reference-type list must hold no row whose key is "1".
                Assert.DoesNotContain(referenceTypes.Rows.Cast<DataRow>(), r => (string)r[1] == "1");
                Assert.Equal("Manuell43", HostFixture.Row(bde.fillAcquisitionTypeTable(HostFixture.Table("Acquisition", 3)), 1, erfassung)[2]);

                // Messwerte einer Beschreibung
                Assert.Equal(new object[] { beschreibung.ToString(), definition.ToString(), "Maximum43", "2" },
                    bde.fillMeasurementStructureForMeasurementDescription(HostFixture.Set(HostFixture.Table("Measurement", 4)), beschreibung).Tables[0].Rows.Cast<DataRow>().Single().ItemArray);
                Assert.Equal(typ, bde.getMeasurement(definition).ID_MesswertTyp);
                Assert.Equal("Maximum43", bde.fillMeasurementTypeTableForMeasurementDescription(HostFixture.Table("Type", 3), beschreibung).Rows.Cast<DataRow>().Single()[2]);
                Assert.Equal("Maximum43", bde.fillMeasurementTypeTableForMeasurementDefinition(HostFixture.Table("Type", 3), definition).Rows.Cast<DataRow>().Single()[2]);
                // The reference-unit list for a description starts with a "-" row before the
                // description's own unit, so it holds two rows; the definition variant below is
                // checked for the same count.
                Assert.Equal(new[] { "-", "mm43" }, bde.fillMeasurementReferenceUnitTableForMeasurementDescription(HostFixture.Table("RefUnit", 3), beschreibung).Rows.Cast<DataRow>().Select(r => (string)r[2]));
                Assert.Equal(2, bde.fillMeasurementReferenceUnitTableForMeasurementDefinition(HostFixture.Table("RefUnit", 3), definition).Rows.Count);
                Assert.Equal("mm43", bde.getUnitForMeasurementDescription(beschreibung));

                // Zuordnung zum Arbeitsgang des Artikels
                Assert.Equal("Maximum43", bde.fillMeasurementTypeTableForOrderStep(HostFixture.Table("Type", 3), "A40301", 4301, 1, beschreibung).Rows.Cast<DataRow>().Single()[2]);
                var forStep = bde.getMeasurementForOrderStep("A40301", 4301, 1, definition, gruppe);
                Assert.Equal(12.5, forStep.VorgabeWert);
                // Einheit1 holds the unit text, reached from the definition through its
                // description.
                Assert.Equal("mm43", forStep.MesswertDefinition.MesswertBeschreibung.Einheit.Einheit1);
                Assert.Equal("Gruppe43", forStep.MesswertGruppe.Name);

                // Zuordnung zum Arbeitsplatz
                Assert.Equal(new object[] { "4301", key, "Durchmesser43", "Gruppe43", "Maximum43", "4", "1", "2" },
                    bde.fillMeasurementStructureForWorkstation(HostFixture.Set(HostFixture.Table("Measurement", 8)), 4301).Tables[0].Rows.Cast<DataRow>().Single().ItemArray);
                var forWorkstation = bde.getMeasurementForWorkstation(4301, definition, gruppe);
                Assert.Equal(7.5, forWorkstation.VorgabeWert);
                Assert.Equal("Maximum43", forWorkstation.MesswertDefinition.MesswertTyp.Kommentar);
            }
            finally { ((IClientChannel)bde).Close(); }
        }
    }
}
