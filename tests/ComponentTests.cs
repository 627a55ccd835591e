/*
 * Seeds articles, orders, steps, units and components straight into the database and checks how
 * the service reads component mappings and picks the material component of a first step. Seed,
 * Component and Identity are internal static so the container tests can build the same data; each
 * test passes its own key, step and unit numbers so its rows do not collide with another's. Each
 * test opens a channel from the shared host fixture, calls InitializeBDE first and closes the
 * channel in a finally block.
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
    /// components of article steps and order steps (in and out), their units, and the
    /// material component of an article's / order's first step.
    /// </summary>
    [Collection("Host")]
    public class ComponentTests
    {
        private readonly HostFixture host;
        public ComponentTests(HostFixture host) { this.host = host; }

        internal static int Identity(string sql, params object[] values)
        {
            // Convert.ToInt32 accepts whatever numeric type the identity scalar comes back as.
            return Convert.ToInt32(HostFixture.Sql(sql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", values));
        }

        /// <summary>Article and order with two steps each (PosNum 10, 20); the material has Name = number, Nummer = name.</summary>
        internal static void Seed(string key, short orderStep, int unit, out int materialCounter, out int callIndex, out int callIndex2)
        {
            // Every name carries the key: with key G5-23a the unit is StkG5-23a, the step
            // AGG5-23a, the article AG5-23a and the order OG5-23a.
            HostFixture.Sql("INSERT INTO [dbo].[EINHEIT] ([IDNR], [NAME]) VALUES (@p0, @p1)", unit, "Stk" + key);
            HostFixture.Sql("INSERT INTO [dbo].[Arbeitsgang] ([ORDERSTEP], [STEPNAME], [IDNR_EINHEIT]) VALUES (@p0, @p1, @p2)", orderStep, "AG" + key, unit);
            // The material's identity becomes the Counter of both the article and the order, which
            // ties both to this material for the material-component checks.
            materialCounter = Identity("INSERT INTO [dbo].[Material] ([Name], [Nummer]) VALUES (@p0, @p1)", "MN" + key, "MK" + key);
            HostFixture.Sql("INSERT INTO [dbo].[Artikel] ([PARTNUM], [Counter]) VALUES (@p0, @p1)", "A" + key, materialCounter);
            // Two article steps, CallNum 1 at PosNum 10 and CallNum 2 at PosNum 20; the PLANDATA
            // rows mirror them for the order, callIndex for the first step and callIndex2 for the
            // second.
            HostFixture.Sql("INSERT INTO [dbo].[DefOrderStep] ([PARTNUM], [OrderStep], [CallNum], [PosNum]) VALUES (@p0, @p1, 1, 10)", "A" + key, orderStep);
            HostFixture.Sql("INSERT INTO [dbo].[DefOrderStep] ([PARTNUM], [OrderStep], [CallNum], [PosNum]) VALUES (@p0, @p1, 2, 20)", "A" + key, orderStep);
            HostFixture.Sql("INSERT INTO [dbo].[Commision] ([ORDERNUM], [Counter], [PARTNUM]) VALUES (@p0, @p1, @p2)", "O" + key, materialCounter, "A" + key);
            callIndex = Identity("INSERT INTO [dbo].[PLANDATA] ([ORDERNUM], [VTTERMNUM], [CallNum], [OrderStep], [PosNum]) VALUES (@p0, 0, 1, @p1, 10)", "O" + key, orderStep);
            callIndex2 = Identity("INSERT INTO [dbo].[PLANDATA] ([ORDERNUM], [VTTERMNUM], [CallNum], [OrderStep], [PosNum]) VALUES (@p0, 0, 2, @p1, 20)", "O" + key, orderStep);
        }

        internal static int Component(string number, string name, int unit, bool material)
        {
            return Identity("INSERT INTO [dbo].[Component] ([Number], [Name], [ID_Unit], [MaterialComponent]) VALUES (@p0, @p1, @p2, @p3)", number, name, unit, material);
        }

        [Fact]
        public void Components_OfArticleAndOrderSteps_AreReadWithComponentAndUnit()
        {
            int materialCounter, callIndex, callIndex2;
            Seed("G5-23a", 5023, 50023, out materialCounter, out callIndex, out callIndex2);
            int component = Component("N-G5-23a", "K-G5-23a", 50023, false);
            // Each mapping gets its own numbers so a read from the wrong table would show:
            // article-in position 3 factor 2.5, article-out 1.5, order-in position 4 factor 7,
            // order-out 8. The out mappings carry no position, and their getters take none.
            HostFixture.Sql("INSERT INTO [dbo].[Mapping_DefOrderStep_Component] ([PartNum], [OrderStep], [CallNum], [ID_Component], [Position], [PieceFactor]) VALUES (@p0, @p1, 1, @p2, 3, 2.5)", "AG5-23a", (short)5023, component);
            HostFixture.Sql("INSERT INTO [dbo].[Mapping_DefOrderStep_Component_Out] ([PartNum], [OrderStep], [CallNum], [ID_Component], [PieceFactor]) VALUES (@p0, @p1, 1, @p2, 1.5)", "AG5-23a", (short)5023, component);
            HostFixture.Sql("INSERT INTO [dbo].[Mapping_Plandata_Component] ([CallIndex], [ID_Component], [Position], [PieceFactor]) VALUES (@p0, @p1, 4, 7)", callIndex, component);
            HostFixture.Sql("INSERT INTO [dbo].[Mapping_Plandata_Component_Out] ([Callindex], [ID_Component], [PieceFactor]) VALUES (@p0, @p1, 8)", callIndex, component);

            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                bde.InitializeBDE();
                Assert.Equal("K-G5-23a", bde.getComponent(component).Name);

                // Arguments are part number, step, CallNum, component and position, matching the
                // key of the article-in mapping above.
                var articleIn = bde.getComponentForArticleOrderStep("AG5-23a", 5023, 1, component, 3);
                Assert.Equal(2.5m, articleIn.PieceFactor);
                Assert.Equal("N-G5-23a", articleIn.Component.Number);
                Assert.Equal(1.5m, bde.getComponentoutForArticleOrderStep("AG5-23a", 5023, 1, component).PieceFactor);
                var orderIn = bde.getComponentForOrderOrderStep(callIndex, component, 4);
                Assert.Equal(7m, orderIn.PieceFactor);
                Assert.Equal("K-G5-23a", orderIn.Component.Name);
                var orderOut = bde.getComponentOutForOrderOrderStep(callIndex, component);
                Assert.Equal(8m, orderOut.PieceFactor);
                // getComponentUnits is indexed by component ID and yields the unit row, here the
                // one named StkG5-23a.
                Assert.Equal("StkG5-23a", bde.getComponentUnits()[component].NAME);

                // Columns added without a type are strings, which the (string) casts on the filled
                // rows rely on.
                var structure = new DataSet("Structure");
                DataTable table = structure.Tables.Add("Component");
                foreach (string column in new[] { "Key", "ID", "Number", "Name" }) table.Columns.Add(column);
                DataRow row = bde.fillComponentStructure(structure).Tables["Component"].Rows.Cast<DataRow>().Single(r => (string)r["ID"] == component.ToString());
                // Key and ID both carry the component ID as text, followed by Number and Name.
                Assert.Equal(new object[] { component.ToString(), component.ToString(), "N-G5-23a", "K-G5-23a" }, row.ItemArray);

                var forArticle = new DataTable("Component");
                foreach (string column in new[] { "Nr", "ID", "Number", "Name" }) forArticle.Columns.Add(column);
                DataRow articleRow = bde.fillComponentTableForArticle(forArticle).Rows.Cast<DataRow>().Single(r => (string)r["ID"] == component.ToString());
                Assert.Equal("K-G5-23a", articleRow["Name"]);
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }

        [Fact]
        public void MaterialComponent_MatchesOnlyFirstStep_AndIsSetByUpdate()
        {
            int materialCounter, callIndex, callIndex2;
            Seed("G5-23b", 5024, 50024, out materialCounter, out callIndex, out callIndex2);
            // the component of the material: Name = material Nummer, Number = material Name
            int matching = Component("MNG5-23b", "MKG5-23b", 50024, true);
            // old is flagged as material component but matches nothing of the material, so the
            // update must replace it; other is a plain component at position 2 that the update
            // must leave alone.
            int old = Component("alt-G5-23b", "alt-G5-23b", 50024, true);
            int other = Component("N-G5-23b", "K-G5-23b", 50024, false);
            HostFixture.Sql("INSERT INTO [dbo].[Mapping_DefOrderStep_Component] ([PartNum], [OrderStep], [CallNum], [ID_Component], [Position]) VALUES (@p0, @p1, 1, @p2, 1)", "AG5-23b", (short)5024, old);
            HostFixture.Sql("INSERT INTO [dbo].[Mapping_DefOrderStep_Component] ([PartNum], [OrderStep], [CallNum], [ID_Component], [Position]) VALUES (@p0, @p1, 1, @p2, 2)", "AG5-23b", (short)5024, other);
            HostFixture.Sql("INSERT INTO [dbo].[Mapping_Plandata_Component] ([CallIndex], [ID_Component], [Position]) VALUES (@p0, @p1, 1)", callIndex, old);

            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                bde.InitializeBDE();
                // Only CallNum 1, the first step, counts: the matching component on CallNum 2
                // gives false, and a non-matching one gives false even on the first step.
                Assert.True(bde.isMaterialComponentForArticle("AG5-23b", 5024, 1, matching.ToString()));
                Assert.False(bde.isMaterialComponentForArticle("AG5-23b", 5024, 2, matching.ToString()));
                Assert.False(bde.isMaterialComponentForArticle("AG5-23b", 5024, 1, other.ToString()));
                // The order checks mirror this by call index: callIndex belongs to CallNum 1,
                // callIndex2 to CallNum 2.
                Assert.True(bde.isMaterialComponentForOrder(callIndex.ToString(), matching.ToString()));
                Assert.False(bde.isMaterialComponentForOrder(callIndex2.ToString(), matching.ToString()));

                // Afterwards position 1 of the article step and of the order step hold matching in
                // place of old, while position 2 keeps other.
                bde.updateArticleMaterialComponent("AG5-23b");
                bde.updateOrderMaterialComponent("OG5-23b");
                Assert.Equal(matching, HostFixture.Sql("SELECT [ID_Component] FROM [dbo].[Mapping_DefOrderStep_Component] WHERE [PartNum] = @p0 AND [Position] = 1", "AG5-23b"));
                Assert.Equal(other, HostFixture.Sql("SELECT [ID_Component] FROM [dbo].[Mapping_DefOrderStep_Component] WHERE [PartNum] = @p0 AND [Position] = 2", "AG5-23b"));
                Assert.Equal(matching, HostFixture.Sql("SELECT [ID_Component] FROM [dbo].[Mapping_Plandata_Component] WHERE [CallIndex] = @p0", callIndex));
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }
    }
}
