/*
 * Exercises the generic save paths of both services with self-tracking entities edited on the
 * client. The BDE tests add, change, re-key and delete counter classes, re-key a workstation, and
 * save a list in which one item fails. They also show that passing false defers the write until
 * SaveChangesBDE. The RM tests add, change and delete a type, and copy a machine-care interval
 * together with its clock part. Rows with fixed keys are deleted first so a rerun does not hit
 * rows left by an earlier run, and every test closes its channel in finally.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// a client saves edited self-tracking entities through the generic write path of both contexts
    /// (UpdateEntityBDE / UpdateEntityBDEList / SaveChangesBDE and UpdateEntity / UpdateEntityList / CopyEntity).
    /// </summary>
    [Collection("Host")]
    public class SaveTests
    {
        private readonly HostFixture host;
        public SaveTests(HostFixture host) { this.host = host; }

        /// <summary>
        /// Joins all non-null error entries as Number: Message, separated by a pipe, and serves as
        /// the assert message so a failed save shows the service's errors.
        /// </summary>
        private static string Fehler(UpdateResponse response)
        {
            return string.Join(" | ", response.ErrorMessages.Where(e => e != null).Select(e => e.Number + ": " + e.Message));
        }

        /// <summary>
        /// Alias of HostFixture.Sql, used where the test reads a value straight from the database
        /// instead of through the service.
        /// </summary>
        private static object Scalar(string sql, params object[] values)
        {
            return HostFixture.Sql(sql, values);
        }

        [Fact]
        public void Bde_CounterClass_AddedModifiedKeyChangedDeleted()
        {
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            // Removes leftovers of an earlier run before the explicit IDs 10001 and 10002 are used
            // again.
            HostFixture.Sql("DELETE FROM [dbo].[CounterClasses] WHERE [ID] IN (10001, 10002)");
            try
            {
                bde.InitializeBDE();
                var neu = new CounterClasses { ID = 10001, Name = "J02 Klasse" };
                // Passing true writes at once; the deferred test further down shows false leaving
                // the database untouched until SaveChangesBDE.
                UpdateResponse response = bde.UpdateEntityBDE(new UpdateObject(neu), true);
                Assert.True(response.Successful, Fehler(response));
                Assert.Equal("J02 Klasse", bde.GetCounterClass(10001).Name);

                CounterClasses klasse = bde.GetCounterClass(10001);
                klasse.Name = "J02 Klasse geändert";
                response = bde.UpdateEntityBDE(new UpdateObject(klasse), true);
                Assert.True(response.Successful, Fehler(response));
                Assert.Equal("J02 Klasse geändert", bde.GetCounterClass(10001).Name);

                klasse = bde.GetCounterClass(10001);
                // This changes the key of a fetched entity, after which the row is expected under
                // 10002 only, with the changed name kept.
                klasse.ID = 10002;
                response = bde.UpdateEntityBDE(new UpdateObject(klasse), true);
                Assert.True(response.Successful, Fehler(response));
                Assert.Equal("J02 Klasse geändert", bde.GetCounterClass(10002).Name);
                Assert.Null(bde.GetCounterClass(10001));

                klasse = bde.GetCounterClass(10002);
                // After MarkAsDeleted, the same UpdateEntityBDE call is expected to remove the
                // row.
                klasse.MarkAsDeleted();
                response = bde.UpdateEntityBDE(new UpdateObject(klasse), true);
                Assert.True(response.Successful, Fehler(response));
                Assert.Null(bde.GetCounterClass(10002));
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }

        [Fact]
        public void Bde_Workstation_KeyChange_UpdatesTheMappedTable()
        {
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            HostFixture.Sql("DELETE FROM [dbo].[WORKSTATION] WHERE [VTTERMNUM] IN (1001, 1002)");
            HostFixture.Sql("INSERT INTO [dbo].[WORKSTATION] ([VTTERMNUM], [STATIONNUM], [STATIONNAME], [ArbeitsplatzBezeichung]) VALUES (@p0, @p1, @p2, @p3)", (short)1001, "J02-1001", "J02 Platz", "J02 AP 1001");
            try
            {
                bde.InitializeBDE();
                BDEWORKSTATION platz = bde.getWorkstation(1001);
                platz.VTTERMNUM = 1002;
                UpdateResponse response = bde.UpdateEntityBDE(new UpdateObject(platz), true);
                Assert.True(response.Successful, Fehler(response));
                Assert.Equal("J02 Platz", bde.getWorkstation(1002).STATIONNAME);
                // The old key must be gone and not copied: after the re-key, no row with 1001 may
                // remain beside 1002.
                Assert.Equal(0, System.Convert.ToInt32(Scalar("SELECT COUNT(*) FROM [dbo].[WORKSTATION] WHERE [VTTERMNUM] = @p0", (short)1001)));
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }

        [Fact]
        public void Rm_ResourceType_AddedModifiedDeleted()
        {
            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            object aufbau = Scalar("INSERT INTO [RM].[Typenaufbau] ([Name]) VALUES (@p0); SELECT CAST(SCOPE_IDENTITY() AS int)", "J02 Aufbau");
            try
            {
                rm.InitializeRM();
                // No ID is set; the saved entity comes back in UpdatedData, and the new ID is read
                // from it.
                var neu = new Typ { Name = "J02 Typ", ID_Typenaufbau = (int)aufbau };
                UpdateResponse response = rm.UpdateEntity(new UpdateObject(neu));
                Assert.True(response.Successful, Fehler(response));
                int id = ((Typ)response.UpdatedData.Data).ID;
                Assert.Equal("J02 Typ", rm.GetResourceType(id).Name);

                Typ typ = rm.GetResourceType(id);
                typ.Name = "J02 Typ geändert";
                response = rm.UpdateEntity(new UpdateObject(typ));
                Assert.True(response.Successful, Fehler(response));
                Assert.Equal("J02 Typ geändert", rm.GetResourceType(id).Name);
                // Exactly one type may carry this name prefix, which shows that the modify step
                // did not insert a second row.
                Assert.Equal(1, rm.GetAllResourceTypes().Count(t => t.Name.StartsWith("J02 Typ")));

                typ = rm.GetResourceType(id);
                typ.MarkAsDeleted();
                response = rm.UpdateEntity(new UpdateObject(typ));
                Assert.True(response.Successful, Fehler(response));
                Assert.DoesNotContain(rm.GetAllResourceTypes(), t => t.ID == id);
            }
            finally
            {
                ((IClientChannel)rm).Close();
            }
        }

        [Fact]
        public void Bde_List_SavesEachItem_AndReportsTheFailedOne()
        {
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            HostFixture.Sql("DELETE FROM [dbo].[CounterClasses] WHERE [ID] IN (10011, 10012, 10013)");
            try
            {
                bde.InitializeBDE();
                // 10012 repeats the name of 10011, and the test expects this item alone to fail
                // while the items before and after it are saved.
                var liste = new List<UpdateObject>
                {
                    new UpdateObject(new CounterClasses { ID = 10011, Name = "J02 Liste 1" }),
                    new UpdateObject(new CounterClasses { ID = 10012, Name = "J02 Liste 1" }),
                    new UpdateObject(new CounterClasses { ID = 10013, Name = "J02 Liste 3" }),
                };
                UpdateResponseList responses = bde.UpdateEntityBDEList(liste);

                // The list as a whole reports failure and carries one error message, while each
                // item keeps its own Successful flag in input order.
                Assert.False(responses.Successful);
                Assert.Equal(new[] { true, false, true }, responses.UpdatedDataList.Select(r => r.Successful).ToArray());
                Assert.Equal("Speicherfehler", responses.ErrorMessages.Single().Message);
                Assert.Equal("J02 Liste 1", bde.GetCounterClass(10011).Name);
                Assert.Null(bde.GetCounterClass(10012));
                Assert.Equal("J02 Liste 3", bde.GetCounterClass(10013).Name);
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }

        [Fact]
        public void Bde_DeferredChange_IsWrittenBySaveChangesBDE()
        {
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            HostFixture.Sql("DELETE FROM [dbo].[CounterClasses] WHERE [ID] = 10021");
            HostFixture.Sql("INSERT INTO [dbo].[CounterClasses] ([ID], [Name]) VALUES (@p0, @p1)", 10021, "J02 Später");
            try
            {
                bde.InitializeBDE();
                CounterClasses klasse = bde.GetCounterClass(10021);
                klasse.Name = "J02 Später gespeichert";
                UpdateResponse response = bde.UpdateEntityBDE(new UpdateObject(klasse), false);
                Assert.True(response.Successful, Fehler(response));
                // Read straight from the database: after a deferred update the old name is still
                // stored.
                Assert.Equal("J02 Später", Scalar("SELECT [Name] FROM [dbo].[CounterClasses] WHERE [ID] = @p0", 10021));

                bde.SaveChangesBDE();
                Assert.Equal("J02 Später gespeichert", Scalar("SELECT [Name] FROM [dbo].[CounterClasses] WHERE [ID] = @p0", 10021));

                // a user is one of the types whose save rebuilds the context: the unsaved change stays until SaveChangesBDE
                HostFixture.Sql("DELETE FROM [dbo].[Benutzer] WHERE [USERID] = 2021");
                // The department row is created first because the user references it; its identity
                // comes back as smallint and is passed as the user's Abteilung.
                object abteilung = HostFixture.Sql("INSERT INTO [dbo].[Abteilung] ([Bezeichner]) VALUES (@p0); SELECT CAST(SCOPE_IDENTITY() AS smallint)", "J02 Später");
                HostFixture.Sql("INSERT INTO [dbo].[Benutzer] ([USERID], [USERNAME], [USERFIRSTNAME], [Mail], [Abteilung]) VALUES (2021, @p0, @p1, @p2, @p3)", "Später", "Sven", "alt@j02.example", abteilung);
                Benutzer benutzer = bde.GetUserComplete(2021);
                benutzer.Mail = "neu@j02.example";
                response = bde.UpdateEntityBDE(new UpdateObject(benutzer), false);
                Assert.True(response.Successful, Fehler(response));
                // The database still holds the old mail until the following SaveChangesBDE.
                Assert.Equal("alt@j02.example", Scalar("SELECT [Mail] FROM [dbo].[Benutzer] WHERE [USERID] = 2021"));
                bde.SaveChangesBDE();
                Assert.Equal("neu@j02.example", Scalar("SELECT [Mail] FROM [dbo].[Benutzer] WHERE [USERID] = 2021"));
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }

        [Fact]
        public void Rm_CopyEntity_CopiesMachineCareIntervalWithItsClockPart()
        {
            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            // The copy is later expected to carry this interval of 10031, the preview of 17 and
            // the cyclic flag.
            object original = Scalar("INSERT INTO [RM.WARTUNG].[Wartungsintervall] ([Zyklisch], [Intervall], [VorschauIntervall], [ID_Typ]) VALUES (1, @p0, @p1, 1); SELECT CAST(SCOPE_IDENTITY() AS int)", 10031, 17);
            HostFixture.Sql("INSERT INTO [RM.WARTUNG].[Wartungsintervall_Takt] ([ID_Wartungsintervall], [NurTaktSignal], [AlleZaehlerklassen]) VALUES (@p0, 1, 0)", original);
            try
            {
                rm.InitializeRM();
                rm.getMachineCareClockInterval((int)original);
                Wartungsintervall intervall = rm.getMachineCareInterval((int)original);
                // The interval sent to CopyEntity is required to hold its clock part.
                Assert.NotNull(intervall.Wartungsintervall_Takt);

                UpdateResponse response = rm.CopyEntity(new UpdateObject(intervall));
                Assert.True(response.Successful, Fehler(response));
                int kopie = ((Wartungsintervall)response.UpdatedData.Data).ID;
                // The copy is saved as a new row, and its ID comes back in UpdatedData and must
                // differ from the original's.
                Assert.NotEqual((int)original, kopie);

                Wartungsintervall gelesen = rm.getMachineCareInterval(kopie);
                Assert.Equal(10031, gelesen.Intervall);
                Assert.Equal(17, gelesen.VorschauIntervall);
                Assert.True(gelesen.Zyklisch);
                Wartungsintervall_Takt takt = rm.getMachineCareClockInterval(kopie);
                // The copied clock part points at the new interval and keeps NurTaktSignal true
                // and AlleZaehlerklassen false from the original.
                Assert.Equal(kopie, takt.ID_Wartungsintervall);
                Assert.Equal(true, takt.NurTaktSignal);
                Assert.Equal(false, takt.AlleZaehlerklassen);
            }
            finally
            {
                ((IClientChannel)rm).Close();
            }
        }
    }
}
