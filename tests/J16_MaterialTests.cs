using System;
using System.Data;
using System.Linq;
using System.ServiceModel;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// Leere Tabellen, wie die Clients sie übergeben: die Dienste füllen sie nach Spaltenposition.
    /// </summary>
    internal static class StammdatenTabellen
    {
        public static DataTable Table(string name, int columns)
        {
            return Table(name, Enumerable.Range(0, columns).Select(i => "C" + i).ToArray());
        }

        public static DataTable Table(string name, params string[] columns)
        {
            var table = new DataTable(name);
            foreach (string column in columns)
                table.Columns.Add(column);
            return table;
        }

        public static DataSet Set(params DataTable[] tables)
        {
            var set = new DataSet("Structure");
            set.Tables.AddRange(tables);
            return set;
        }

        /// <summary>Die eine Zeile, deren Spalte column den Schlüssel key enthält.</summary>
        public static DataRow Row(DataTable table, int column, object key)
        {
            return table.Rows.Cast<DataRow>().Single(r => (string)r[column] == Convert.ToString(key));
        }

        /// <summary>INSERT in eine Tabelle mit Identity-Spalte; liefert den neuen Schlüssel.</summary>
        public static int Identity(string sql, params object[] values)
        {
            return Convert.ToInt32(HostFixture.Sql(sql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", values));
        }
    }

    /// <summary>
    /// J16: Materialien und ihre Abmessungen (Durchmesser, Länge, Dicke) für Listen, Artikel und Aufträge.
    /// </summary>
    [Collection("Host")]
    public class J16_MaterialTests
    {
        private readonly HostFixture host;
        public J16_MaterialTests(HostFixture host) { this.host = host; }

        [Fact]
        public void Materials_AndTheirDimensions_AreListedAndLookedUp()
        {
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            int counter = StammdatenTabellen.Identity("INSERT INTO [dbo].[Material] ([Name], [Nummer], [Quality], [Specgravity]) VALUES (@p0, @p1, @p2, @p3)", "Stahl40001", "M-40001", "S235", 7.85m);
            HostFixture.Sql("INSERT INTO [dbo].[MaterialDia] ([Counter], [Diameter], [Length], [Thickness]) VALUES (@p0, @p1, @p2, @p3)", counter, 25m, 100m, 2m);
            HostFixture.Sql("INSERT INTO [dbo].[MaterialDia] ([Counter], [Diameter], [Length], [Thickness]) VALUES (@p0, @p1, @p2, @p3)", counter, 30m, 0m, 0m);
            try
            {
                bde.InitializeBDE();
                DataSet materials = bde.fillMaterialStructure(StammdatenTabellen.Set(StammdatenTabellen.Table("Material", 4)));
                Assert.Equal("M-40001", StammdatenTabellen.Row(materials.Tables["Material"], 0, counter)[3]);
                Assert.Equal("Stahl40001", bde.getMaterial(counter).Name);
                DataRow forArticle = StammdatenTabellen.Row(bde.fillMaterialTableForArticle(StammdatenTabellen.Table("Material", 6)), 1, counter);
                Assert.Equal("Stahl40001 - (M-40001)", forArticle[2]);
                Assert.Equal("S235", forArticle[4]);
                Assert.Equal("Stahl40001 - (M-40001)", StammdatenTabellen.Row(bde.fillMaterialTableForOrder(StammdatenTabellen.Table("Material", 6)), 1, counter)[2]);

                DataSet diameters = bde.fillDiameterStructureForMaterial(StammdatenTabellen.Set(StammdatenTabellen.Table("Diameter", 5)), counter);
                Assert.Equal(2, diameters.Tables["Diameter"].Rows.Count);
                Assert.Equal(100m, bde.getDiameter(counter, 25, 100, 2).Length);
                Assert.Equal(new[] { 25.0, 30.0 }, bde.fillDiameterTableForArticleMaterial(StammdatenTabellen.Table("Diameter", 3), counter).Rows.Cast<DataRow>().Select(r => Convert.ToDouble(r[1])).OrderBy(d => d));
                Assert.Equal(2, bde.fillSizeTableForArticleMaterial(StammdatenTabellen.Table("Size", 5), counter).Rows.Count);
                Assert.Equal(100.0, Convert.ToDouble(bde.fillHeightTableForArticleMaterial(StammdatenTabellen.Table("Height", 3), counter, 25).Rows.Cast<DataRow>().Single()[1]));
                Assert.True(bde.isMaterialRectangular(counter));
                Assert.False(bde.isMaterialRectangular(null));
            }
            finally { ((IClientChannel)bde).Close(); }
        }
    }
}
