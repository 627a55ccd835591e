/*
 * Inserts three departments with fresh identities, flagged main, unflagged and flagged sub, and
 * checks how the service sorts them, both as entities and as tables it fills by column position.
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
    /// main and sub departments as entities and as table rows; a department without the
    /// Unterabteilung flag counts as a main department.
    /// </summary>
    [Collection("Host")]
    public class DepartmentTests
    {
        private readonly HostFixture host;
        public DepartmentTests(HostFixture host) { this.host = host; }

        /// <summary>
        /// Columns are named C0, C1 and so on and typed string, since the service fills them by
        /// position; the checks read them by index.
        /// </summary>
        private static DataTable tabelle(string name, int columns)
        {
            DataTable dataTable = new DataTable(name);
            for (int i = 0; i < columns; i++)
                dataTable.Columns.Add("C" + i, typeof(string));
            return dataTable;
        }

        private static int neu(string bezeichner, bool? unterabteilung)
        {
            // When unterabteilung is null the Unterabteilung column is left out of the insert, so
            // the row gets the column's default; every department gets Number N- plus its name and
            // SortIndex 1.
            string sql = unterabteilung == null
                ? "INSERT INTO [dbo].[Abteilung] ([Bezeichner], [Number], [SortIndex]) VALUES (@p0, @p1, 1)"
                : "INSERT INTO [dbo].[Abteilung] ([Bezeichner], [Number], [SortIndex], [Unterabteilung]) VALUES (@p0, @p1, 1, @p2)";
            // @p2 is always bound, as false when unterabteilung is null, but only the second
            // statement uses it.
            return Convert.ToInt32(HostFixture.Sql(sql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", bezeichner, "N-" + bezeichner, unterabteilung ?? false));
        }

        [Fact]
        public void Departments_AreSplitIntoMainAndSub()
        {
            int haupt = neu("J05 Fertigung", false);
            int ohneKennung = neu("J05 Versand", null);
            int unter = neu("J05 Dreherei", true);
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                var hauptIds = bde.GetAllMainDepartments().Select(a => (int)a.ID).ToList();
                Assert.Contains(haupt, hauptIds);
                Assert.Contains(ohneKennung, hauptIds);
                Assert.DoesNotContain(unter, hauptIds);
                // Only this test's two IDs are kept, so departments left by other runs don't
                // disturb the check; of the two, only unter is a sub department.
                Assert.Equal(new[] { unter }, bde.GetAllSubDepartments().Select(a => (int)a.ID).Where(id => id == unter || id == haupt));

                // Column 1 holds the ID and column 2 the name, joined here as ID|name.
                var hauptZeilen = bde.fillMainDepartmentTable(tabelle("MainDepartment", 3)).Rows.Cast<DataRow>().Select(r => (string)r[1] + "|" + r[2]).ToList();
                Assert.Contains(haupt + "|J05 Fertigung", hauptZeilen);
                Assert.Contains(ohneKennung + "|J05 Versand", hauptZeilen);
                Assert.DoesNotContain(unter + "|J05 Dreherei", hauptZeilen);
                Assert.Contains(unter + "|J05 Dreherei", bde.fillSubDepartmentTable(tabelle("SubDepartment", 3)).Rows.Cast<DataRow>().Select(r => (string)r[1] + "|" + r[2]));

                DataSet struktur = new DataSet("Struktur");
                struktur.Tables.Add(tabelle("Department", 5));
                DataRow zeile = bde.fillDepartmentStructure(struktur).Tables["Department"].Rows.Cast<DataRow>().Single(r => (string)r[0] == unter.ToString());
                // The first two columns both carry the ID as text, the third the name and the
                // fifth the Number.
                Assert.Equal(new object[] { unter.ToString(), unter.ToString(), "J05 Dreherei", "1", "N-J05 Dreherei" }, zeile.ItemArray);

                Assert.Equal("J05 Dreherei", bde.getDepartment(unter).Bezeichner);
                // An unknown ID gives null.
                Assert.Null(bde.getDepartment(-5));
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }
    }
}
