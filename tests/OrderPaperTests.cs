/*
 * Seeds one order with geometry, material and customer, plus two plan steps and a logo. One step
 * sits on a workstation with a machine and a plan group; the other sits on terminal 0 with
 * neither. The test then checks the order paper data set and the logo lookup. It reads the
 * "Order", "OrderStep" and "Article" tables of the returned set by column name and expects the
 * step rows in PosNum order.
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
    /// the order paper: order head with geometry, material and customer, the steps with workstation,
    /// machine, step name and plan group, the article; and the logo.
    /// </summary>
    [Collection("Host")]
    public class OrderPaperTests
    {
        /// <summary>
        /// Fixture shared through the "Host" collection; here it is used only to open service
        /// channels.
        /// </summary>
        private readonly HostFixture host;
        public OrderPaperTests(HostFixture host) { this.host = host; }

        [Fact]
        public void OrderPaper_JoinsOrderStepsAndArticle_AndLogoIsRead()
        {
            HostFixture.Sql("INSERT INTO [dbo].[EINHEIT] ([IDNR], [NAME]) VALUES (50026, 'Stk')");
            HostFixture.Sql("INSERT INTO [dbo].[Arbeitsgang] ([ORDERSTEP], [STEPNAME], [IDNR_EINHEIT]) VALUES (5026, 'Fraesen-G5', 50026)");
            HostFixture.Sql("INSERT INTO [dbo].[MASCHINE] ([MACHINENUM], [Name]) VALUES (5026, 'Fraese-G5')");
            HostFixture.Sql("INSERT INTO [dbo].[WORKSTATION] ([VTTERMNUM], [STATIONNUM], [STATIONNAME], [MACHINENUM]) VALUES (5026, 'S26', 'Platz-G5-26', 5026)");
            HostFixture.Sql("INSERT INTO [dbo].[PlanGroup] ([Nummer], [Arbeitsplatzname]) VALUES (50026, 'Gruppe-G5-26')");
            HostFixture.Sql("INSERT INTO [dbo].[CUSTOMER] ([CUSTUMERNUM], [COMPANY], [ShortCut]) VALUES (50026, 'Kunde-G5', 'KG5')");
            // The material's identity goes into Counter of both the article and the order, and the
            // paper's order row is expected to carry that material's name and number.
            int material = ComponentTests.Identity("INSERT INTO [dbo].[Material] ([Name], [Nummer]) VALUES ('Stahl-G5', 'M-G5-26')");
            HostFixture.Sql("INSERT INTO [dbo].[Artikel] ([PARTNUM], [PARTNAME], [Counter]) VALUES ('AG5-26', 'Flansch-G5', @p0)", material);
            HostFixture.Sql("INSERT INTO [dbo].[Commision] ([ORDERNUM], [CUSTUMERNUM], [PARTNUM], [Counter], [ORDERPIECE]) VALUES ('OG5-26', 50026, 'AG5-26', @p0, 40)", material);
            HostFixture.Sql("INSERT INTO [dbo].[Geometrie] ([ORDERNUM], [GeoNum1], [GeoNum20]) VALUES ('OG5-26', 2.5, 'Zeichnung-G5')");
            // PosNum 20 here and PosNum 10 on the next row reverse the CallNum order, so sorting
            // by PosNum puts CallNum 2 first.
            HostFixture.Sql("INSERT INTO [dbo].[PLANDATA] ([ORDERNUM], [VTTERMNUM], [CallNum], [OrderStep], [PosNum], [PlanAP]) VALUES ('OG5-26', 5026, 1, 5026, 20, 50026)");
            // Terminal 0 and the missing PlanAP are expected to leave station, machine and
            // plan-group names as DBNull in this step's row.
            HostFixture.Sql("INSERT INTO [dbo].[PLANDATA] ([ORDERNUM], [VTTERMNUM], [CallNum], [OrderStep], [PosNum]) VALUES ('OG5-26', 0, 2, 5026, 10)");
            int logo = ComponentTests.Identity("INSERT INTO [dbo].[Logo] ([LogoAuswertungTopLeft]) VALUES (@p0)", new byte[] { 1, 2, 3 });

            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                bde.InitializeBDE();
                DataSet paper = bde.getOrderPaperData("OG5-26");
                DataRow order = paper.Tables["Order"].Rows.Cast<DataRow>().Single();
                // Numeric columns come back as decimals, hence 2.5m and 40m in the expected
                // values.
                Assert.Equal(new object[] { "OG5-26", 2.5m, "Zeichnung-G5", 40m, "Stahl-G5", "M-G5-26", "KG5", "Kunde-G5" },
                    new[] { "ORDERNUM", "GeoNum1", "GeoNum20", "ORDERPIECE", "Name", "Nummer", "ShortCut", "COMPANY" }.Select(c => order[c]).ToArray());
                // ordered by PosNum: the step without workstation and plan group comes first
                DataRow[] steps = paper.Tables["OrderStep"].Rows.Cast<DataRow>().ToArray();
                Assert.Equal(new object[] { (short)2, DBNull.Value, DBNull.Value, "Fraesen-G5", DBNull.Value }, new[] { "CallNum", "STATIONNAME", "Name", "STEPNAME", "Arbeitsplatzname" }.Select(c => steps[0][c]).ToArray());
                Assert.Equal(new object[] { (short)1, "Platz-G5-26", "Fraese-G5", "Fraesen-G5", "Gruppe-G5-26" }, new[] { "CallNum", "STATIONNAME", "Name", "STEPNAME", "Arbeitsplatzname" }.Select(c => steps[1][c]).ToArray());
                Assert.Equal("Flansch-G5", paper.Tables["Article"].Rows.Cast<DataRow>().Single()["PARTNAME"]);

                // the first logo row, whichever that is
                Logo read = bde.getLogo();
                // The Logo table may already hold other rows, so only the range up to the inserted
                // ID is checked, and the bytes are compared with whichever row came back.
                Assert.True(read.ID > 0 && read.ID <= logo);
                Assert.Equal((byte[])HostFixture.Sql("SELECT [LogoAuswertungTopLeft] FROM [dbo].[Logo] WHERE [ID] = @p0", read.ID), read.LogoAuswertungTopLeft);
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }
    }
}
