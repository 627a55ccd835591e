/*
 * Seeds four time slices on machine 3201, two unchecked and two already checked, plus a pieces
 * row. It then queries them through the BDE service by date range, order, counter and index, and
 * walks the unchecked-item cursor. Marking the second slice with CheckMdeData and the first
 * through the RM service's update leaves nothing unchecked, so the cursor calls return null. Both
 * service channels are closed in finally.
 */
using System;
using System.Linq;
using System.ServiceModel;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// unchecked time slices (MDEDATA without BS_RM_erstellt) are read by date, order, counter and index, and marked as checked.
    /// </summary>
    [Collection("Host")]
    public class MdeDataTests
    {
        private readonly HostFixture host;
        public MdeDataTests(HostFixture host) { this.host = host; }

        private static int Zeitscheibe(string order, DateTime begin, bool checkedAlready)
        {
            // Every slice gets call number 1, call index 10 and machine 3201, ends one hour after
            // it begins, and stores NULL or 1 in BS_RM_erstellt according to the flag.
            return (int)HostFixture.Sql("INSERT INTO [dbo].[MDEDATA] ([ORDERNUM], [callnum], [CALLINDEX], [VTTERMNUM], [DateBegin], [DateEnd], [TIMEBEGIN], [BS_RM_erstellt]) "
                + "VALUES (@p0, 1, 10, 3201, @p1, @p2, @p1, " + (checkedAlready ? "1" : "NULL") + "); SELECT CAST(SCOPE_IDENTITY() AS int)", order, begin, begin.AddHours(1));
        }

        [Fact]
        public void UncheckedTimeSlices_ReadAndMarkedChecked()
        {
            HostFixture.Sql("DELETE FROM [dbo].[MDEDATA] WHERE [VTTERMNUM] = 3201");
            // Marks every other unchecked row as checked, so global queries such as the cursor and
            // UncheckedItemsCount see only this test's slices.
            HostFixture.Sql("UPDATE [dbo].[MDEDATA] SET [BS_RM_erstellt] = 1 WHERE [BS_RM_erstellt] IS NULL");
            // second is inserted first but begins a day later, so lists that come back as first,
            // second are ordered by date, not by counter.
            int second = Zeitscheibe("G3-A1201", new DateTime(2033, 3, 2, 8, 0, 0), false);
            int first = Zeitscheibe("G3-A1201", new DateTime(2033, 3, 1, 8, 0, 0), false);
            int done = Zeitscheibe("G3-A1202", new DateTime(2033, 3, 3, 8, 0, 0), true);
            // This slice has the same order as the unchecked ones but is already checked, so the
            // order query must skip it.
            Zeitscheibe("G3-A1201", new DateTime(2033, 3, 4, 8, 0, 0), true);
            HostFixture.Sql("INSERT INTO [dbo].[MDEDATA_Pieces] ([MDECounter], [Pieces], [ZyklusPiece], [CounterClass], [CounterType], [UserID], [Reason]) VALUES (@p0, 12, 1, 31201, 0, N'3201', N'G3')", first);

            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            try
            {
                Assert.Equal(new[] { first, second }, bde.GetMdeDataUncheckedDateIntervall(new DateTime(2033, 1, 1), new DateTime(2033, 12, 31)).Where(m => m.VTTERMNUM == 3201).Select(m => m.MDECounter));
                // The arguments after the order number match the call number 1, machine 3201 and
                // index 10 set in Zeitscheibe.
                Assert.Equal(new[] { first, second }, bde.GetUncheckedDataForOrderOnMachine("G3-A1201", 1, 3201, 10).Select(m => m.MDECounter));
                Assert.Equal("G3-A1202", bde.GetMdeDataForMdeCounter(done).ORDERNUM);
                Assert.Equal(12m, bde.GetMdeData_PiecesForMdeCounter(first).Single().Pieces);

                var offen = bde.GetMdeDataUncheckedIntervall(second, 0).Select(m => m.MDECounter).ToList();
                Assert.Contains(second, offen);
                Assert.DoesNotContain(done, offen);
                Assert.Contains(first, bde.GetMdeDataUncheckedIndexIntervall(0, -1).Select(m => m.MDECounter));
                // At least two, because both seeded unchecked slices are still unchecked at this
                // point.
                Assert.True(bde.UncheckedItemsCount() >= 2);
                // The unchecked slice before second by date is first.
                Assert.Equal(first, bde.LastUncheckedOpenItem(bde.GetMdeDataForMdeCounter(second)).MDECounter);

                // the cursor over the unchecked slices, with the client's copies of them
                Assert.Equal(first, bde.UncheckedItemFirst().MDECounter);
                Assert.Equal(second, bde.UncheckedItemLast().MDECounter);
                Assert.Equal(second, bde.UncheckedItemNext(bde.UncheckedItemFirst()).MDECounter);
                Assert.Null(bde.UncheckedItemNext(bde.UncheckedItemLast()));

                // a slice already marked counts as checked; an unchecked one is marked and saved
                Assert.True(bde.CheckMdeData(done, true));
                Assert.True(bde.CheckMdeData(second, true));
                // The bit column comes back as a boxed bool, so it is compared with true.
                Assert.Equal(true, HostFixture.Sql("SELECT [BS_RM_erstellt] FROM [dbo].[MDEDATA] WHERE [MDECounter] = @p0", second));

                MDEDATA slice = rm.GetMDEData(first);
                slice.BS_RM_erstellt = true;
                // UpdateObject wraps the changed slice; success should mean the flag was stored,
                // which the empty order query below confirms.
                Assert.True(rm.UpdateMDEData(new UpdateObject(slice)).Successful);
                Assert.Empty(bde.GetUncheckedDataForOrderOnMachine("G3-A1201", 1, 3201, 10));
                Assert.Equal(true, HostFixture.Sql("SELECT [BS_RM_erstellt] FROM [dbo].[MDEDATA] WHERE [MDECounter] = @p0", first));

                // nothing unchecked is left: the cursor has no item
                Assert.Null(bde.UncheckedItemFirst());
                Assert.Null(bde.UncheckedItemLast());
                Assert.Null(bde.UncheckedItemNext(null));
            }
            finally
            {
                ((IClientChannel)bde).Close();
                ((IClientChannel)rm).Close();
            }
        }
    }
}
