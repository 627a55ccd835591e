/*
 * Seeds two error entries and two break reasons that share reason number 3901 but sit in groups
 * 30900 and 30910. It then puts a machine in group 30900 and workstation 3901 on that machine.
 * Queries for workstation 3901 and reason 3901 must return the flag, repair text and error text of
 * error 30901. Because the other group's entry has a different text, no repair text and
 * WerkzeugBedingt false, any lookup that ignored the machine's group would fail these asserts.
 * Rows are deleted with the referring tables first and inserted in the reverse order.
 */
using System.ServiceModel;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// a terminal asks for the break reason of its machine's break reason group: tool-conditioned flag, repair and error text.
    /// </summary>
    [Collection("Host")]
    public class ToolConditionedBreakReasonTests
    {
        private readonly HostFixture host;
        public ToolConditionedBreakReasonTests(HostFixture host) { this.host = host; }

        [Fact]
        public void Terminal_ReadsBreakReasonOfItsMachineGroup()
        {
            HostFixture.Sql("DELETE FROM [dbo].[WORKSTATION] WHERE [VTTERMNUM] = 3901");
            HostFixture.Sql("DELETE FROM [dbo].[MASCHINE] WHERE [MACHINENUM] = 3901");
            HostFixture.Sql("DELETE FROM [dbo].[BREAKREASONS] WHERE [BRGROUP] IN (30900, 30910)");
            HostFixture.Sql("DELETE FROM [dbo].[ErrorTab] WHERE [Errornum] IN (30901, 30911)");
            HostFixture.Sql("INSERT INTO [dbo].[ErrorTab] ([Errornum], [ErrorText], [WerkzeugBedingt], [Reparaturtext]) VALUES (@p0, @p1, @p2, @p3)", 30901, "G3 Stempel gebrochen", true, "Stempel tauschen");
            // The decoy entry has no repair text and its tool flag is false.
            HostFixture.Sql("INSERT INTO [dbo].[ErrorTab] ([Errornum], [ErrorText], [WerkzeugBedingt]) VALUES (@p0, @p1, @p2)", 30911, "G3 andere Gruppe", false);
            // The same BRNr appears in both groups; only BRGROUP separates them.
            HostFixture.Sql("INSERT INTO [dbo].[BREAKREASONS] ([BRNr], [BRGROUP], [ErrorNum]) VALUES (@p0, @p1, @p2)", (short)3901, 30900, 30901);
            HostFixture.Sql("INSERT INTO [dbo].[BREAKREASONS] ([BRNr], [BRGROUP], [ErrorNum]) VALUES (@p0, @p1, @p2)", (short)3901, 30910, 30911);
            // The machine's BRGROUP selects which of the two reasons applies.
            HostFixture.Sql("INSERT INTO [dbo].[MASCHINE] ([MACHINENUM], [Name], [BRGROUP]) VALUES (@p0, @p1, @p2)", (short)3901, "G3 Presse", 30900);
            HostFixture.Sql("INSERT INTO [dbo].[WORKSTATION] ([VTTERMNUM], [STATIONNAME], [MACHINENUM]) VALUES (@p0, @p1, @p2)", (short)3901, "G3 Platz", (short)3901);

            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                // Both arguments are 3901 here, so this call alone does not show which parameter
                // is the workstation and which the reason.
                Assert.True(bde.IsBreakReasonConditionedByTool(3901, 3901));
                Assert.Equal("Stempel tauschen", bde.GetBreakReasonConditionedReparaturtext(3901, 3901));
                Assert.Equal("G3 Stempel gebrochen", bde.GetBreakReasonConditionedErrorText(3901, 3901));
                ErrorTab item = bde.GetBreakReasonErrorTabItem(3901, 3901);
                // The item must be the group 30900 entry, 30901, not 30911.
                Assert.Equal(30901, item.Errornum);

                // a reason the machine's group does not hold gives no text
                Assert.Equal("", bde.GetBreakReasonConditionedErrorText(3901, 3902));
                // The unknown reason yields a null item rather than an exception, while the text
                // lookup above returns an empty string.
                Assert.Null(bde.GetBreakReasonErrorTabItem(3901, 3902));
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }
    }
}
