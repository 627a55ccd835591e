/*
 * Each test seeds conflicting data by SQL, initializes the contexts it uses, and sends a change
 * through the BDE or RM write path. It asserts three things: the response failed, its non-null
 * error codes are exactly the expected list, and a direct SQL read shows the database unchanged.
 * The cases cover a duplicate name on insert and on rename, a delete while dependent rows exist,
 * and a key change after pieces were recorded. Channels are closed in finally.
 */
using System.Linq;
using System.ServiceModel;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// the validation rules of BDEEntities and MData_VollIte_Entities that the write path asks before it
    /// adds, changes or deletes; a refused change answers with the rule's code and writes nothing.
    /// </summary>
    [Collection("Host")]
    public class ValidationTests
    {
        private readonly HostFixture host;
        public ValidationTests(HostFixture host) { this.host = host; }

        /// <summary>
        /// Null entries are skipped before Number is read, so a null slot does not throw. Order is
        /// kept, so the asserts compare the exact code list.
        /// </summary>
        private static string[] Codes(UpdateResponse response)
        {
            return response.ErrorMessages.Where(e => e != null).Select(e => e.Number).ToArray();
        }

        /// <summary>
        /// Converts the scalar a COUNT(*) query returns into an int for the asserts.
        /// </summary>
        private static int Count(string sql, params object[] values)
        {
            return System.Convert.ToInt32(HostFixture.Sql(sql, values));
        }

        [Fact]
        public void Duplicate_IsRefusedWithItsCode()
        {
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            // 10103 is cleared as well, because the test asserts it never gets written.
            HostFixture.Sql("DELETE FROM [dbo].[CounterClasses] WHERE [ID] IN (10101, 10102, 10103)");
            HostFixture.Sql("INSERT INTO [dbo].[CounterClasses] ([ID], [Name]) VALUES (10101, @p0), (10102, @p1)", "J02 Doppelt", "J02 Einzeln");
            HostFixture.Sql("INSERT INTO [RM].[Kategorie] ([Name]) VALUES (@p0)", "J02 Kategorie");
            try
            {
                bde.InitializeBDE();
                rm.InitializeRM();

                // The new class has an unused ID but the name of 10101, so CC102 is expected and
                // no row for 10103 is written.
                UpdateResponse response = bde.UpdateEntityBDE(new UpdateObject(new CounterClasses { ID = 10103, Name = "J02 Doppelt" }), true);
                Assert.False(response.Successful);
                Assert.Equal(new[] { "CC102" }, Codes(response));
                Assert.Equal(0, Count("SELECT COUNT(*) FROM [dbo].[CounterClasses] WHERE [ID] = 10103"));

                // Renaming an existing class to a name already taken gives the same code, and the
                // stored name stays "J02 Einzeln".
                CounterClasses klasse = bde.GetCounterClass(10102);
                klasse.Name = "J02 Doppelt";
                response = bde.UpdateEntityBDE(new UpdateObject(klasse), true);
                Assert.False(response.Successful);
                Assert.Equal(new[] { "CC102" }, Codes(response));
                Assert.Equal("J02 Einzeln", HostFixture.Sql("SELECT [Name] FROM [dbo].[CounterClasses] WHERE [ID] = 10102"));

                // The RM category has the same name as the seeded one and is refused with RC101;
                // the count stays at one row with that name.
                response = rm.UpdateResourceCategory(new UpdateObject(new Kategorie { Name = "J02 Kategorie" }));
                Assert.False(response.Successful);
                Assert.Equal(new[] { "RC101" }, Codes(response));
                Assert.Equal(1, Count("SELECT COUNT(*) FROM [RM].[Kategorie] WHERE [Name] = @p0", "J02 Kategorie"));
            }
            finally
            {
                ((IClientChannel)bde).Close();
                ((IClientChannel)rm).Close();
            }
        }

        [Fact]
        public void Delete_IsRefusedWhileDependantsExist()
        {
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            // The order is deleted before its customer, and after the inserts the order at 361
            // still refers to customer 10201.
            HostFixture.Sql("DELETE FROM [dbo].[Commision] WHERE [ORDERNUM] = @p0", "J02-10201");
            HostFixture.Sql("DELETE FROM [dbo].[CUSTOMER] WHERE [CUSTUMERNUM] = 10201");
            HostFixture.Sql("INSERT INTO [dbo].[CUSTOMER] ([CUSTUMERNUM], [COMPANY]) VALUES (10201, @p0)", "J02 Kunde");
            HostFixture.Sql("INSERT INTO [dbo].[Commision] ([ORDERNUM], [CUSTUMERNUM]) VALUES (@p0, 10201)", "J02-10201");
            object art = HostFixture.Sql("INSERT INTO [RM.WARTUNG].[Wartungsart] ([Name]) VALUES (@p0); SELECT CAST(SCOPE_IDENTITY() AS int)", "J02 Wartungsart");
            HostFixture.Sql("INSERT INTO [RM.WARTUNG].[Wartung] ([Name], [ID_Art]) VALUES (@p0, @p1)", "J02 Wartung", art);
            try
            {
                bde.InitializeBDE();
                rm.InitializeRM();

                // The entity carries only its key before MarkAsDeleted; the refusal C201 comes
                // while the order row refers to it.
                var kunde = new CUSTOMER { CUSTUMERNUM = 10201 };
                kunde.MarkAsDeleted();
                UpdateResponse response = bde.UpdateEntityBDE(new UpdateObject(kunde), true);
                Assert.False(response.Successful);
                Assert.Equal(new[] { "C201" }, Codes(response));
                Assert.Equal(1, Count("SELECT COUNT(*) FROM [dbo].[CUSTOMER] WHERE [CUSTUMERNUM] = 10201"));

                // The maintenance row inserted at 363 refers to this type through ID_Art, and the
                // delete is expected to fail with MCK201.
                var wartungsart = new Wartungsart { ID = (int)art };
                wartungsart.MarkAsDeleted();
                response = rm.UpdateEntity(new UpdateObject(wartungsart));
                Assert.False(response.Successful);
                Assert.Equal(new[] { "MCK201" }, Codes(response));
                Assert.Equal(1, Count("SELECT COUNT(*) FROM [RM.WARTUNG].[Wartungsart] WHERE [ID] = @p0", art));
            }
            finally
            {
                ((IClientChannel)bde).Close();
                ((IClientChannel)rm).Close();
            }
        }

        [Fact]
        public void KeyChange_IsRefusedOnceDataIsRecorded()
        {
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            // The recorded piece is removed before its counter class so the setup starts clean on
            // reruns.
            HostFixture.Sql("DELETE FROM [dbo].[MDEDATA_Pieces] WHERE [CounterClass] = 10301");
            HostFixture.Sql("DELETE FROM [dbo].[CounterClasses] WHERE [ID] IN (10301, 10302)");
            HostFixture.Sql("INSERT INTO [dbo].[CounterClasses] ([ID], [Name]) VALUES (10301, @p0)", "J02 Erfasst");
            // This piece row refers to counter class 10301, which makes it recorded data for that
            // key.
            HostFixture.Sql("INSERT INTO [dbo].[MDEDATA_Pieces] ([MDECounter], [Pieces], [ZyklusPiece], [CounterClass], [CounterType], [UserID], [Reason]) VALUES (10301, 1, 1, 10301, 0, @p0, @p1)", "J02", "");
            try
            {
                bde.InitializeBDE();
                CounterClasses klasse = bde.GetCounterClass(10301);
                // Changing the key of a class with recorded pieces is refused with CC103, and the
                // row stays under ID 10301.
                klasse.ID = 10302;
                UpdateResponse response = bde.UpdateEntityBDE(new UpdateObject(klasse), true);
                Assert.False(response.Successful);
                Assert.Equal(new[] { "CC103" }, Codes(response));
                Assert.Equal(1, Count("SELECT COUNT(*) FROM [dbo].[CounterClasses] WHERE [ID] = 10301"));
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }
    }
}
