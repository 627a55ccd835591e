/*
 * Integration test for the RM service's resource mapping on an article's order step. It seeds a
 * step definition with UseResourceMapping set, a resource type, a root resource and two part
 * resources, plus one chosen-setup row for the upper part. Two mappings are saved through
 * UpdateEntity, read back by step and root, and checked for the call-2 fallback and the chosen
 * setup. A single delete call then removes them, and the removal is confirmed both through the
 * service and directly in the table.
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
    /// resources are mapped to an article's order step; the mapping is read, used for new orders and deleted.
    /// </summary>
    [Collection("Host")]
    public class ArticleStepResourceMappingTests
    {
        private readonly HostFixture host;
        public ArticleStepResourceMappingTests(HostFixture host) { this.host = host; }

        [Fact]
        public void StepResourceMapping_IsSavedFoundForTheStepAndDeleted()
        {
            const short step = 7142;
            const string article = "J42-ART";
            HostFixture.Sql("INSERT INTO [dbo].[EINHEIT] ([IDNR], [NAME]) VALUES (70142, @p0)", "J42-Stück");
            HostFixture.Sql("INSERT INTO [dbo].[Arbeitsgang] ([ORDERSTEP], [IDNR_EINHEIT]) VALUES (@p0, 70142)", step);
            HostFixture.Sql("INSERT INTO [dbo].[Artikel] ([PARTNUM]) VALUES (@p0)", article);
            HostFixture.Sql("INSERT INTO [dbo].[DefOrderStep] ([PARTNUM], [OrderStep], [CallNum], [UseResourceMapping]) VALUES (@p0, @p1, 1, 1)", article, step);
            // The identity values from these inserts are the resource IDs that the mappings and
            // assertions compare against.
            int typ = HostFixture.Insert("INSERT INTO [RM].[Typ] ([Name]) VALUES (@p0)", "J42-Typ");
            int root = HostFixture.Insert("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name]) VALUES (@p0, @p1)", typ, "J42-Maschine");
            int upper = HostFixture.Insert("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name]) VALUES (@p0, @p1)", typ, "J42-Oberteil");
            int lower = HostFixture.Insert("INSERT INTO [RM].[Ressource] ([ID_Typ], [Name]) VALUES (@p0, @p1)", typ, "J42-Unterteil");
            // Only the upper resource gets a chosen setup under group 70042, so the setup lookup
            // must return exactly that one.
            HostFixture.Sql("INSERT INTO [RM].[ChosenResourceSetup] ([ID_Ressource], [ID_RootRessource], [ResourceGroupID]) VALUES (@p0, @p1, 70042)", upper, root);

            IBAPIServiceRM rm = host.Open<IBAPIServiceRM>();
            try
            {
                rm.InitializeRM();
                // Each mapping is a new entity saved on its own call, and each save must report
                // success.
                foreach (int resource in new[] { upper, lower })
                {
                    var mapping = new Mapping_DefOrderStep_Ressource { PartNum = article, OrderStep = step, CallNum = 1, ID_Ressource = resource, ID_RootRessource = root };
                    Assert.True(rm.UpdateEntity(new UpdateObject(mapping)).Successful);
                }

                // Both sides are sorted, so the check does not depend on the order in which the
                // service returns mappings.
                Assert.Equal(new[] { upper, lower }.OrderBy(i => i), rm.getArticleOrderStepResources(article, step, 1, root).Select(m => m.ID_Ressource).OrderBy(i => i));
                Assert.True(rm.useResourceMappingForDefOrderStep(article, step, 1));
                // no step definition for call 2: the one of call 1 is used
                Assert.Equal(new[] { upper, lower }.OrderBy(i => i), rm.getActiveResourcesForDefOrderStep(article, step, 2).OrderBy(i => i));
                Assert.Equal("J42-Oberteil", rm.getChosenResouceSetups(70042).Single().Ressource.Name);

                rm.deleteAllArticleOrderStepResources(article, step, 1, root);
                Assert.Empty(rm.getArticleOrderStepResources(article, step, 1, root));
                // Counting rows in the table shows the delete reached the database, not only the
                // service's result.
                Assert.Equal(0, (int)HostFixture.Sql("SELECT COUNT(*) FROM [dbo].[Mapping_DefOrderStep_Ressource] WHERE [PartNum] = @p0", article));
            }
            finally
            {
                ((IClientChannel)rm).Close();
            }
        }
    }
}
