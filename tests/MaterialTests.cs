/*
 * Seeds one material with two dimension rows and checks the BDE service's material lists and
 * lookups. It also checks the diameter, size and height tables derived from those rows, parsing
 * numbers read back from the filled tables with Deutsch.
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
    /// Materialien und ihre Abmessungen (Durchmesser, Länge, Dicke) für Listen, Artikel und Aufträge.
    /// </summary>
    [Collection("Host")]
    public class MaterialTests
    {
        private readonly HostFixture host;
        public MaterialTests(HostFixture host) { this.host = host; }

        // the service runs under de-DE and writes the dimensions as its text
        private static readonly System.Globalization.CultureInfo Deutsch = new System.Globalization.CultureInfo("de-DE");

        [Fact]
        public void Materials_AndTheirDimensions_AreListedAndLookedUp()
        {
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            // The returned identity, named counter, keys both the material and its dimension rows.
            int counter = HostFixture.Insert("INSERT INTO [dbo].[Material] ([Name], [Nummer], [Quality], [Specgravity]) VALUES (@p0, @p1, @p2, @p3)", "Stahl40001", "M-40001", "S235", 7.85m);
            HostFixture.Sql("INSERT INTO [dbo].[MaterialDia] ([Counter], [Diameter], [Length], [Thickness]) VALUES (@p0, @p1, @p2, @p3)", counter, 25m, 100m, 2m);
            // The second row has diameter 30 with zero length and thickness; the first has 25, 100
            // and 2.
            HostFixture.Sql("INSERT INTO [dbo].[MaterialDia] ([Counter], [Diameter], [Length], [Thickness]) VALUES (@p0, @p1, @p2, @p3)", counter, 30m, 0m, 0m);
            try
            {
                bde.InitializeBDE();
                DataSet materials = bde.fillMaterialStructure(HostFixture.Set(HostFixture.Table("Material", 4)));
                Assert.Equal("M-40001", HostFixture.Row(materials.Tables["Material"], 0, counter)[3]);
                Assert.Equal("Stahl40001", bde.getMaterial(counter).Name);
                DataRow forArticle = HostFixture.Row(bde.fillMaterialTableForArticle(HostFixture.Table("Material", 6)), 1, counter);
                // Article and order tables show the name followed by the number in parentheses.
                Assert.Equal("Stahl40001 - (M-40001)", forArticle[2]);
                Assert.Equal("S235", forArticle[4]);
                Assert.Equal("Stahl40001 - (M-40001)", HostFixture.Row(bde.fillMaterialTableForOrder(HostFixture.Table("Material", 6)), 1, counter)[2]);

                DataSet diameters = bde.fillDiameterStructureForMaterial(HostFixture.Set(HostFixture.Table("Diameter", 5)), counter);
                // Both dimension rows count, including the one with zero length.
                Assert.Equal(2, diameters.Tables["Diameter"].Rows.Count);
                Assert.Equal(100m, bde.getDiameter(counter, 25, 100, 2).Length);
                // Column 1 holds the diameters, and sorting makes the comparison independent of
                // row order, expecting 25 and then 30.
                Assert.Equal(new[] { 25.0, 30.0 }, bde.fillDiameterTableForArticleMaterial(HostFixture.Table("Diameter", 3), counter).Rows.Cast<DataRow>().Select(r => Convert.ToDouble(r[1], Deutsch)).OrderBy(d => d));
                // The size table has one row per dimension row, two here.
                Assert.Equal(2, bde.fillSizeTableForArticleMaterial(HostFixture.Table("Size", 5), counter).Rows.Count);
                // Only the diameter-25 row has a height here, giving a single row with length 100.
                Assert.Equal(100.0, Convert.ToDouble(bde.fillHeightTableForArticleMaterial(HostFixture.Table("Height", 3), counter, 25).Rows.Cast<DataRow>().Single()[1], Deutsch));
                Assert.True(bde.isMaterialRectangular(counter));
                // A null material gives false rather than an exception.
                Assert.False(bde.isMaterialRectangular(null));
            }
            finally { ((IClientChannel)bde).Close(); }
        }
    }
}
