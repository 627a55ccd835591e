/*
 * Covers orders and their plan steps through the BDE service: reading the lists and the step tree,
 * copying an order or a single step, rebuilding steps and foreign parts from an article, and
 * changing step states. A static constructor seeds the unit, work step, machine and workstation
 * that all three tests share. The Order and OrderStep helpers add order heads and plan rows on
 * that step and terminal. Column turns result tables into sorted strings for comparison.
 * STEPSTATUS 1 is what FINISHED writes and 2 is what STARTED writes.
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
    /// orders and their steps: lists, the step tree, copying (CopyCommisionEntry, CopyPlandataEntry),
    /// steps and foreign parts created from the article (CreatePlandataEntryFromArticle), step states.
    /// </summary>
    [Collection("Host")]
    public class OrderTests
    {
        /// <summary>
        /// Step and Terminal share the number 5025; the workstation row uses it both as its
        /// terminal and as its machine number.
        /// </summary>
        private const short Step = 5025;
        private const short Terminal = 5025;
        private readonly HostFixture host;
        public OrderTests(HostFixture host) { this.host = host; }

        /// <summary>
        /// Runs once before the class is first used, so the shared master rows are inserted a
        /// single time for all three tests.
        /// </summary>
        static OrderTests()
        {
            HostFixture.Sql("INSERT INTO [dbo].[EINHEIT] ([IDNR], [NAME], [FAKTOR], [GERMAN]) VALUES (50025, 'Stueck', 1, 'Stk')");
            HostFixture.Sql("INSERT INTO [dbo].[Arbeitsgang] ([ORDERSTEP], [STEPNAME], [IDNR_EINHEIT], [DefReihenfolge]) VALUES (@p0, 'Drehen-G5', 50025, 3)", Step);
            HostFixture.Sql("INSERT INTO [dbo].[MASCHINE] ([MACHINENUM], [Name]) VALUES (@p0, 'Maschine-G5')", Terminal);
            HostFixture.Sql("INSERT INTO [dbo].[WORKSTATION] ([VTTERMNUM], [STATIONNAME], [ORDERSTEP], [MACHINENUM]) VALUES (@p0, 'Platz-G5', @p1, @p0)", Terminal, Step);
            HostFixture.Sql("INSERT INTO [dbo].[Zuordnung_Workstation_Arbeitsgang] ([VTTermNum], [OrderStep]) VALUES (@p0, @p1)", Terminal, Step);
        }

        /// <summary>
        /// Every order gets 10 pieces, week 7 and a geometry row whose GeoNum20 is "Geo-" plus the
        /// order number, which the reads below look for.
        /// </summary>
        private static void Order(string order, string article)
        {
            HostFixture.Sql("INSERT INTO [dbo].[Commision] ([ORDERNUM], [PARTNUM], [ORDERPIECE], [KW]) VALUES (@p0, @p1, 10, 7)", order, article);
            HostFixture.Sql("INSERT INTO [dbo].[Geometrie] ([ORDERNUM], [GeoNum20]) VALUES (@p0, @p1)", order, "Geo-" + order);
        }

        /// <summary>
        /// Adds a plan row on the shared terminal and step with IDENT 12 and ErrPiece 1, and
        /// returns its identity, which the service looks up as the step's CALLINDEX.
        /// </summary>
        private static int OrderStep(string order, short callNum, short posNum, short state)
        {
            return ComponentTests.Identity("INSERT INTO [dbo].[PLANDATA] ([ORDERNUM], [VTTERMNUM], [CallNum], [OrderStep], [PosNum], [STEPSTATUS], [IDENT], [ErrPiece]) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 12, 1)",
                order, Terminal, callNum, Step, posNum, state);
        }

        /// <summary>
        /// Converts the chosen column of the matching rows to strings and sorts them ordinally, so
        /// comparisons don't depend on row order. "1 [Stk]" sorts before "12 [Stk]" because a space
        /// ranks below "2", and both sort before "Ready".
        /// </summary>
        private static string[] Column(DataTable table, string column, Func<DataRow, bool> where)
        {
            return table.Rows.Cast<DataRow>().Where(where).Select(r => Convert.ToString(r[column])).OrderBy(s => s, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void Orders_ListsAndStepTree_AreRead()
        {
            HostFixture.Sql("INSERT INTO [dbo].[Artikel] ([PARTNUM], [PARTNAME]) VALUES ('AG5-25a', 'Welle-G5')");
            Order("OG5-25a", "AG5-25a");
            Order("OG5-25b", "AG5-25a");
            Order("OG5-25c", "AG5-25a");
            // Order a gets one step in state 1, order b gets states 1 and 0, and order c gets no
            // step; below these give Ready, ReadyWithPart and Unmachined.
            int ready = OrderStep("OG5-25a", 1, 10, 1);
            OrderStep("OG5-25b", 1, 10, 1);
            OrderStep("OG5-25b", 2, 20, 0);
            int component = ComponentTests.Component("N-G5-25", "K-G5-25", 50025, false);
            // Ties the component at position 2 to step "ready"; the container content below is
            // created by the same step and position, which places it under that component in the
            // tree.
            HostFixture.Sql("INSERT INTO [dbo].[Mapping_Plandata_Component] ([CallIndex], [ID_Component], [Position]) VALUES (@p0, @p1, 2)", ready, component);
            int type = ComponentTests.Identity("INSERT INTO [dbo].[ContainerType] ([Name]) VALUES ('Kiste-G5-25')");
            int container = ComponentTests.Identity("INSERT INTO [dbo].[Container] ([ID_ContainerType], [Code]) VALUES (@p0, 'B-G5-25')", type);
            int content = ComponentTests.Identity("INSERT INTO [dbo].[ContainerContent] ([ID_Container], [ID_Component], [Callindex_Created], [Position_Component_Created], [Created], [Pieces]) VALUES (@p0, @p1, @p2, 2, @p3, 12.6)", container, component, ready, DateTime.Today);
            HostFixture.Sql("INSERT INTO [dbo].[DefForeignPart] ([PARTNUM], [Foreignpartnum], [Foreignpartname]) VALUES ('AG5-25a', 'FG5-25', 'Schraube-G5')");
            HostFixture.Sql("INSERT INTO [dbo].[ForeignPart] ([ORDERNUM], [ForeignPartnum], [AmountPerOrder]) VALUES ('OG5-25a', 'FG5-25', 4)");

            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                bde.InitializeBDE();
                Commision order = bde.getOrder("OG5-25a");
                Assert.Equal("AG5-25a", order.PARTNUM);
                Assert.Equal("Geo-OG5-25a", order.Geometrie.GeoNum20);
                // The identity returned by OrderStep is the CALLINDEX the service looks up.
                Assert.Equal(ready, bde.getOrderStepForOrder(ready).CALLINDEX);
                // The unit map is keyed by work step and returns NAME "Stueck", not the GERMAN
                // text "Stk".
                Assert.Equal("Stueck", bde.getOrderStepUnits()[Step].NAME);

                var orders = new DataSet("Structure");
                // The "ID" column carries the order number that the Column calls below use to pick
                // rows.
                orders.Tables.Add(HostFixture.Table("Order", "Key", "ID", "ORDERNUM", "PARTNUM", "Geo", "State", "KW", "Year", "Deliver", "Planstart", "Material", "Sheet", "Customer"));
                DataTable orderTable = bde.fillOrderStructure(orders).Tables["Order"];
                Assert.Equal(new[] { "Ready", "ReadyWithPart", "Unmachined" }, new[] { "OG5-25a", "OG5-25b", "OG5-25c" }.SelectMany(o => Column(orderTable, "State", r => (string)r["ID"] == o)));
                Assert.Equal(new[] { "Geo-OG5-25a" }, Column(orderTable, "Geo", r => (string)r["ID"] == "OG5-25a"));

                Assert.Equal(new[] { "Welle-G5" }, Column(bde.fillArticleTableForOrder(HostFixture.Table("Article", "Nr", "ID", "PARTNUM", "PARTNAME")), "PARTNAME", r => (string)r["ID"] == "AG5-25a"));
                // The workstation row for the shared terminal carries the name of the step
                // assigned to it.
                Assert.Equal(new[] { "Drehen-G5" }, Column(bde.fillWorkstationTableForOrderStep(HostFixture.Table("Workstation", "Pos", "VTTERMNUM", "STATIONNAME", "MACHINENUM", "Name", "ORDERSTEP", "STEPNAME")), "STEPNAME", r => (string)r["VTTERMNUM"] == Terminal.ToString()));

                var tree = new DataSet("Structure");
                tree.Tables.Add(HostFixture.Table("OrderStep", "ParentID", "ID", "Image", "StepName", "CallNum", "PosNum", "Station", "State", "Order"));
                tree.Tables.Add(HostFixture.Table("Detail", "ParentID", "ID", "Name"));
                tree.Tables.Add(HostFixture.Table("Information", "ParentID", "ID", "Code", "Text"));
                tree.Tables.Add(HostFixture.Table("Component", "ParentID", "ID", "Number", "Name", "Position", "Changed"));
                tree.Tables.Add(HostFixture.Table("ContainerIn", "ParentID", "ID", "Code", "Name", "State", "Pieces", "Date"));
                tree.Tables.Add(HostFixture.Table("ContainerOut", "ParentID", "ID", "Code", "Name", "State", "Pieces", "Date"));
                // Fills the given set for order OG5-25a with "GERMAN" as the language column,
                // which yields the unit text "Stk"; the result is assigned back to tree.
                tree = bde.fillOrderStepStructureForOrder(tree, "OG5-25a", "GERMAN");
                // Expected step row: parent order, CALLINDEX, no image, step name, CallNum 1,
                // PosNum 10, station, state 1, and DefReihenfolge 3 from the shared step.
                Assert.Equal(new object[] { "OG5-25a", ready.ToString(), DBNull.Value, "Drehen-G5", "1", "10", "Platz-G5", "1", "3" }, tree.Tables["OrderStep"].Rows.Cast<DataRow>().Single().ItemArray);
                // the container-in branch stays empty: its containers hang under their component
                Assert.Equal(new[] { ready + "#0", ready + "#1" }, Column(tree.Tables["Detail"], "ID", r => true));
                // Rows with code "3" are left out; the remaining texts match IDENT 12 and ErrPiece
                // 1 in unit "Stk", plus the step state.
                Assert.Equal(new[] { "1 [Stk]", "12 [Stk]", "Ready" }, Column(tree.Tables["Information"], "Text", r => (string)r["Code"] != "3"));
                // Component IDs extend the detail ID with the component id and position 2: a step
                // 40 with component 8 gives "40#1#8#2".
                Assert.Equal(new[] { ready + "#1#" + component + "#2" }, Column(tree.Tables["Component"], "ID", r => true));
                // The content's 12.6 pieces come back rounded as "13"; its ID appends the content
                // identity to the component ID, which is also its parent.
                Assert.Equal(new object[] { ready + "#1#" + component + "#2", ready + "#1#" + component + "#2#" + content, "B-G5-25", "Kiste-G5-25", "ApprovalState#0", "13" },
                    tree.Tables["ContainerIn"].Rows.Cast<DataRow>().Single().ItemArray.Take(6).ToArray());

                var parts = new DataSet("Structure");
                parts.Tables.Add(HostFixture.Table("ForeignPart", "ParentID", "ID", "Name", "Amount"));
                // Parent and ID are both "0"; the name comes from DefForeignPart through the part
                // number, and the amount from AmountPerOrder 4.
                Assert.Equal(new object[] { "0", "0", "Schraube-G5", "4" }, bde.fillForeignPartStructureForOrder(parts, "OG5-25a").Tables["ForeignPart"].Rows.Cast<DataRow>().Single().ItemArray);
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }

        [Fact]
        public void CopyOrder_CopiesHeadAndSteps_CopyOrderStep_TakesNewCallNumber()
        {
            HostFixture.Sql("INSERT INTO [dbo].[Artikel] ([PARTNUM]) VALUES ('AG5-25d')");
            Order("OG5-25d", "AG5-25d");
            int first = OrderStep("OG5-25d", 1, 10, 0);
            OrderStep("OG5-25d", 2, 20, 0);

            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                bde.InitializeBDE();
                // The copy's order number is the old one with "copy" appended, and the head, the
                // geometry and both steps are copied.
                UpdateResponse copy = bde.copyOrder("OG5-25d");
                Assert.True(copy.Successful);
                Assert.Equal("OG5-25dcopy", ((Commision)copy.UpdatedData.Data).ORDERNUM);
                Assert.Equal("Geo-OG5-25d", bde.getOrder("OG5-25dcopy").Geometrie.GeoNum20);
                Assert.Equal(2, Convert.ToInt32(HostFixture.Sql("SELECT COUNT(*) FROM [dbo].[PLANDATA] WHERE [ORDERNUM] = 'OG5-25dcopy' AND [CallNum] IN (1, 2) AND [OrderStep] = @p0", Step)));

                // The copied step gets a new CALLINDEX and CallNum 99, while PosNum 10 is kept.
                UpdateResponse step = bde.copyOrderStep("OG5-25d", first, true);
                Assert.True(step.Successful);
                var copied = (BDEPLANDATA)step.UpdatedData.Data;
                Assert.NotEqual(first, copied.CALLINDEX);
                Assert.Equal(new object[] { "OG5-25d", (short)99, (short)10 }, new object[] { copied.ORDERNUM, copied.CallNum, copied.PosNum });

                // Article data may be copied while no step has started; setting one step to
                // STARTED turns the check false.
                Assert.True(bde.checkOrderForCopyArticleData("OG5-25d"));
                Assert.True(bde.updateStateForOrderStep(first, OrderStepState.STARTED).Successful);
                Assert.False(bde.checkOrderForCopyArticleData("OG5-25d"));
                // STARTED is stored as STEPSTATUS 2.
                Assert.Equal((short)2, bde.getOrderStepForOrder(first).STEPSTATUS);
                // After FINISHED is set on all steps, no row for the order has a status other than
                // 1.
                Assert.True(bde.updateStateForAllOrderSteps("OG5-25d", OrderStepState.FINISHED).Successful);
                Assert.Equal(0, Convert.ToInt32(HostFixture.Sql("SELECT COUNT(*) FROM [dbo].[PLANDATA] WHERE [ORDERNUM] = 'OG5-25d' AND [STEPSTATUS] <> 1")));
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }

        [Fact]
        public void CreateFromArticle_ReplacesStepsAndForeignParts()
        {
            HostFixture.Sql("INSERT INTO [dbo].[Artikel] ([PARTNUM]) VALUES ('AG5-25e')");
            // The first article step carries PosNum 10 and a tool; the second has no PosNum, and
            // the rebuilt step keeps that as NULL.
            HostFixture.Sql("INSERT INTO [dbo].[DefOrderStep] ([PARTNUM], [OrderStep], [CallNum], [PosNum], [Tool]) VALUES ('AG5-25e', @p0, 1, 10, 'Meissel-G5')", Step);
            HostFixture.Sql("INSERT INTO [dbo].[DefOrderStep] ([PARTNUM], [OrderStep], [CallNum]) VALUES ('AG5-25e', @p0, 2)", Step);
            // With 10 order pieces, 2 per piece and 5 percent extra, the order amount becomes 10 ×
            // 2 × 1.05 = 21.
            HostFixture.Sql("INSERT INTO [dbo].[DefForeignPart] ([PARTNUM], [Foreignpartnum], [AmountPerPiece], [AmountPercent]) VALUES ('AG5-25e', 'FG5-25e', 2, 5)");
            Order("OG5-25e", "AG5-25e");
            // The old step (CallNum 7) and the old foreign part "alt-G5" are expected to give way
            // to the article's data.
            int old = OrderStep("OG5-25e", 7, 70, 0);
            HostFixture.Sql("INSERT INTO [dbo].[ForeignPart] ([ORDERNUM], [ForeignPartnum], [AmountPerOrder]) VALUES ('OG5-25e', 'alt-G5', 1)");
            Order("OG5-25f", "AG5-25e");
            // Order f has a step in status 2, which is what blocks rebuilding its steps below.
            int started = OrderStep("OG5-25f", 1, 10, 2);

            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                bde.InitializeBDE();
                // Steps are rebuilt before the foreign parts; the piece count 10 passed next
                // matches the order's 10 pieces.
                Assert.True(bde.createAllOrderStepsFromArticle("OG5-25e", "AG5-25e").Successful);
                Assert.True(bde.createAllForeignPartsFromArticle("OG5-25e", 10, "AG5-25e").Successful);

                // The old step's CALLINDEX no longer resolves, so the step was removed rather than
                // kept alongside the new ones.
                Assert.Null(bde.getOrderStepForOrder(old));
                Assert.Equal(2, Convert.ToInt32(HostFixture.Sql("SELECT COUNT(*) FROM [dbo].[PLANDATA] WHERE [ORDERNUM] = 'OG5-25e'")));
                // The new step lands on the shared terminal with PIECESTEP equal to the order's 10
                // pieces, and takes CallNum, PosNum and tool from the article.
                Assert.Equal("Meissel-G5", HostFixture.Sql("SELECT [Tool] FROM [dbo].[PLANDATA] WHERE [ORDERNUM] = 'OG5-25e' AND [CallNum] = 1 AND [PosNum] = 10 AND [VTTERMNUM] = @p0 AND [PIECESTEP] = 10", Terminal));
                Assert.Equal(DBNull.Value, HostFixture.Sql("SELECT [PosNum] FROM [dbo].[PLANDATA] WHERE [ORDERNUM] = 'OG5-25e' AND [CallNum] = 2"));
                // the new steps are unmachined: article data may still be copied; one step finished makes the order partly ready
                Assert.True(bde.checkOrderForCopyArticleData("OG5-25e"));
                // The CALLINDEX of the CallNum 1 row is read from the table, because the rebuild
                // assigned new identities.
                Assert.True(bde.updateStateForOrderStep(Convert.ToInt32(HostFixture.Sql("SELECT [CALLINDEX] FROM [dbo].[PLANDATA] WHERE [ORDERNUM] = 'OG5-25e' AND [CallNum] = 1")), OrderStepState.FINISHED).Successful);
                var orders = new DataSet("Structure");
                orders.Tables.Add(HostFixture.Table("Order", "Key", "ID", "ORDERNUM", "PARTNUM", "Geo", "State", "KW", "Year", "Deliver", "Planstart", "Material", "Sheet", "Customer"));
                Assert.Equal(new[] { "ReadyWithPart" }, Column(bde.fillOrderStructure(orders).Tables["Order"], "State", r => (string)r["ID"] == "OG5-25e"));
                Assert.Equal("FG5-25e", HostFixture.Sql("SELECT [ForeignPartnum] FROM [dbo].[ForeignPart] WHERE [ORDERNUM] = 'OG5-25e'"));
                // The check allows three decimal places, so floating rounding of 21 does not make
                // it fail.
                Assert.Equal(21.0, Convert.ToDouble(HostFixture.Sql("SELECT [AmountPerOrder] FROM [dbo].[ForeignPart] WHERE [ORDERNUM] = 'OG5-25e'")), 3);

                // a started step can't be deleted: the order keeps its steps
                UpdateResponse refused = bde.createAllOrderStepsFromArticle("OG5-25f", "AG5-25e");
                Assert.False(refused.Successful);
                Assert.Contains(refused.ErrorMessages, e => e != null && e.Number == "PD202");
                Assert.Equal(started, bde.getOrderStepForOrder(started).CALLINDEX);
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }
    }
}
