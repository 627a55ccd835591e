/*
 * Seeds users, departments, user groups, a rights category with two rights, and the mappings
 * between them. It then reads them through the BDE service both as entities and as rows that fill
 * methods write into DataSets built by structure. The fill methods write by position, so each
 * DataSet is given the column count its table needs: 6 for users, 3 for groups, 7 for rights.
 * Users with fixed IDs and their mappings are deleted first; departments, groups, categories and
 * rights are inserted fresh and addressed by their identity.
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
    /// the user administration reads users, their groups and the group rights per category,
    /// as entities and as rows of the screen's DataSets.
    /// </summary>
    [Collection("Host")]
    public class UserRightsTests
    {
        private readonly HostFixture host;
        public UserRightsTests(HostFixture host) { this.host = host; }

        /// <summary>
        /// Builds a DataSet named "Struktur" holding one table of string columns C0, C1, … Every
        /// cell the service writes therefore reads back as a string.
        /// </summary>
        private static DataSet structure(string table, int columns)
        {
            DataSet dataSet = new DataSet("Struktur");
            DataTable dataTable = dataSet.Tables.Add(table);
            for (int i = 0; i < columns; i++)
                dataTable.Columns.Add("C" + i, typeof(string));
            return dataSet;
        }

        /// <summary>
        /// Same identity-returning insert helper as in the other test classes.
        /// </summary>
        private static int neu(string sql, params object[] values)
        {
            return Convert.ToInt32(HostFixture.Sql(sql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", values));
        }

        [Fact]
        public void Users_AreListedWithTheirDepartment()
        {
            // The user is removed before the insert because USERID is a fixed key; the department
            // is always a new row.
            HostFixture.Sql("DELETE FROM [dbo].[Benutzer] WHERE [USERID] = 2002");
            int abteilung = neu("INSERT INTO [dbo].[Abteilung] ([Bezeichner]) VALUES (@p0)", "Benutzerverwaltung");
            HostFixture.Sql("INSERT INTO [dbo].[Benutzer] ([USERID], [UserKey], [USERNAME], [USERFIRSTNAME], [Abteilung]) VALUES (2002, @p0, @p1, @p2, @p3)",
                "K2002", "Verwalter", "Vera", abteilung);
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                Assert.Equal("Vera", bde.GetAllUsers().Single(u => u.USERID == 2002).USERFIRSTNAME);
                Assert.Equal("Benutzerverwaltung", bde.GetUserComplete(2002).Abteilung1.Bezeichner);

                // The user's row is picked by its first column, "2002".
                DataRow row = bde.fillUserStructure(structure("User", 6)).Tables["User"].Rows.Cast<DataRow>().Single(r => (string)r[0] == "2002");
                // The user ID is expected in both of the first two columns, followed by name,
                // first name, UserKey and the department's name resolved from the Abteilung id.
                Assert.Equal(new object[] { "2002", "2002", "Verwalter", "Vera", "K2002", "Benutzerverwaltung" }, row.ItemArray);
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }

        [Fact]
        public void UserGroupsAndRights_FollowTheMappings()
        {
            // Mappings of user 2003 are deleted before the user row they point at.
            HostFixture.Sql("DELETE FROM [BEN].[Zuordnung_Benutzer_Benutzergruppe] WHERE [ID_Benutzer] = 2003");
            HostFixture.Sql("DELETE FROM [dbo].[Benutzer] WHERE [USERID] = 2003");
            int abteilung = neu("INSERT INTO [dbo].[Abteilung] ([Bezeichner]) VALUES (@p0)", "Rechte");
            HostFixture.Sql("INSERT INTO [dbo].[Benutzer] ([USERID], [USERNAME], [Abteilung]) VALUES (2003, @p0, @p1)", "Gruppenmitglied", abteilung);
            int mitglied = neu("INSERT INTO [BEN].[Benutzergruppe] ([Name]) VALUES (@p0)", "J04 Schichtleiter");
            int andere = neu("INSERT INTO [BEN].[Benutzergruppe] ([Name]) VALUES (@p0)", "J04 Instandhalter");
            // The user joins only mitglied and is marked as group leader; GetMappingUserUserGroup
            // reads that flag back below.
            HostFixture.Sql("INSERT INTO [BEN].[Zuordnung_Benutzer_Benutzergruppe] ([ID_Benutzer], [ID_Benutzergruppe], [Gruppenleiter]) VALUES (2003, @p0, 1)", mitglied);
            int kategorie = neu("INSERT INTO [BEN].[Gruppenkategorie] ([Name], [Visible], [SortIndex]) VALUES (@p0, 1, 1)", "J04 Planung");
            // Both rights have Grouping 4 and differ only in SortIndex, 1 and 2.
            int lesen = neu("INSERT INTO [BEN].[Gruppenrecht] ([Name], [ID_Gruppenkategorie], [Grouping], [SortIndex], [Visible]) VALUES (@p0, @p1, 4, 1, 1)", "Lesen", kategorie);
            int schreiben = neu("INSERT INTO [BEN].[Gruppenrecht] ([Name], [ID_Gruppenkategorie], [Grouping], [SortIndex], [Visible]) VALUES (@p0, @p1, 4, 2, 1)", "Schreiben", kategorie);
            // One statement maps mitglied to both rights, with ID_Befugnis 1 for lesen and 2 for
            // schreiben.
            HostFixture.Sql("INSERT INTO [BEN].[Zuordnung_Benutzergruppe_Gruppenrecht] ([ID_Benutzergruppe], [ID_Gruppenrecht], [ID_Befugnis]) VALUES (@p0, @p1, 1), (@p0, @p2, 2)", mitglied, lesen, schreiben);
            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                Assert.Contains(bde.GetAllUserGroups(), g => g.ID == andere);
                Assert.Equal("J04 Instandhalter", bde.GetUserGroupComplete(andere).Name);
                Assert.Contains(bde.fillUserGroupStructure(structure("UserGroup", 3)).Tables["UserGroup"].Rows.Cast<DataRow>(), r => (string)r[2] == "J04 Instandhalter");

                Assert.Equal(new[] { mitglied }, bde.GetUserGroupsByUserID(2003).Select(g => g.ID));
                Assert.Equal(new[] { "J04 Schichtleiter" }, bde.fillUserGroupStructureForUser(structure("UserGroup", 3), 2003).Tables["UserGroup"].Rows.Cast<DataRow>().Select(r => (string)r[2]));
                Assert.True(bde.GetMappingUserUserGroup(2003, mitglied).Gruppenleiter);

                // Expected to list the groups user 2003 is not in: andere is included and mitglied
                // is not.
                var ausser = bde.GetExceptUserGroupsByUserID(2003).Select(g => g.ID).ToList();
                Assert.Contains(andere, ausser);
                Assert.DoesNotContain(mitglied, ausser);
                var ausserZeilen = bde.fillExceptUserGroupStructureForUser(structure("UserGroup", 3), 2003).Tables["UserGroup"].Rows.Cast<DataRow>().Select(r => (string)r[0]).ToList();
                Assert.Contains(andere.ToString(), ausserZeilen);
                Assert.DoesNotContain(mitglied.ToString(), ausserZeilen);

                Assert.Contains(bde.GetAllUserGroupCategories(), k => k.ID == kategorie);
                Assert.Equal(new[] { "Lesen", "Schreiben" }, bde.GetUserGroupRightsByCategoryID(kategorie).Select(r => r.Name));
                DataSet rechte = structure("UserGroupRight", 7);
                // A row with id -1 and the name "Alle" comes first, then the rights in SortIndex
                // order. Column 6 is expected to be 4 for Lesen and 0 for both other rows.
                Assert.Equal(new[] { "-1|Alle|0", lesen + "|Lesen|4", schreiben + "|Schreiben|0" },
                    bde.fillUserGroupRightStructureForUserGroupRightCategory(rechte, kategorie).Tables["UserGroupRight"].Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[3] + "|" + r[6]));

                // Both mappings from this category to mitglied are returned.
                Assert.Equal(2, bde.GetMappingUserGroupGroupRight(kategorie, mitglied).Count);
                // Assert.Equal on sequences checks order, so schreiben must come before lesen
                // here, the reverse of their SortIndex.
                Assert.Equal(new[] { schreiben, lesen }, bde.GetUserRights(2003).Select(z => z.ID_Gruppenrecht));
                Assert.Equal(new[] { schreiben, lesen }, bde.GetUserRightsByCategory(2003, kategorie).Select(z => z.ID_Gruppenrecht));
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }
    }
}
