/*
 * Builds a container type, a location, two containers and their contents on top of the component
 * test data, then reads them back through the service as entities and as filled tables. One
 * container has a location and an open content; the other has no location and only a cleared
 * content, so the tables show how both gaps are rendered. The channel comes from the shared host
 * fixture and InitializeBDE is called on it first.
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
    /// container types, containers with location, their uncleared contents and the capacities.
    /// </summary>
    [Collection("Host")]
    public class ContainerTests
    {
        private readonly HostFixture host;
        public ContainerTests(HostFixture host) { this.host = host; }

        [Fact]
        public void Containers_TypesLocationsContentsAndCapacity_AreRead()
        {
            int materialCounter, callIndex, callIndex2;
            // Reuses the component tests' seed, giving the article AG5-24, the step AGG5-24 and
            // callIndex for the first step.
            ComponentTests.Seed("G5-24", 5124, 50124, out materialCounter, out callIndex, out callIndex2);
            int component = ComponentTests.Component("N-G5-24", "K-G5-24", 50124, false);
            HostFixture.Sql("INSERT INTO [dbo].[Mapping_DefOrderStep_Component] ([PartNum], [OrderStep], [CallNum], [ID_Component], [Position]) VALUES (@p0, @p1, 1, @p2, 1)", "AG5-24", (short)5124, component);
            HostFixture.Sql("INSERT INTO [dbo].[Mapping_Plandata_Component] ([CallIndex], [ID_Component], [Position]) VALUES (@p0, @p1, 1)", callIndex, component);
            // The type's default capacity is 40; the capacity row for the article step below says
            // 25, so getContainerCapacity is seen to read that row and not the default.
            int type = ComponentTests.Identity("INSERT INTO [dbo].[ContainerType] ([Name], [DefaultCapacity]) VALUES (@p0, 40)", "Typ-G5-24");
            int location = ComponentTests.Identity("INSERT INTO [dbo].[ContainerLocation] ([Code], [Name]) VALUES (@p0, @p1)", "L-G5-24", "Lager-G5-24");
            int container = ComponentTests.Identity("INSERT INTO [dbo].[Container] ([ID_ContainerType], [Code], [ID_ContainerLocation]) VALUES (@p0, @p1, @p2)", type, "B-G5-24", location);
            int empty = ComponentTests.Identity("INSERT INTO [dbo].[Container] ([ID_ContainerType], [Code]) VALUES (@p0, @p1)", type, "B-G5-24-leer");
            var created = new DateTime(2024, 3, 5, 6, 7, 8);
            int content = ComponentTests.Identity("INSERT INTO [dbo].[ContainerContent] ([ID_Container], [ID_Component], [Callindex_Created], [Position_Component_Created], [Created], [Pieces], [Capacity], [ApprovalState]) VALUES (@p0, @p1, @p2, 1, @p3, 30, 40, 2)", container, component, callIndex, created);
            // Cleared content of the container without location; being cleared, it is left out of
            // the content table.
            HostFixture.Sql("INSERT INTO [dbo].[ContainerContent] ([ID_Container], [ID_Component], [Callindex_Created], [Position_Component_Created], [Created], [Pieces], [Cleared]) VALUES (@p0, @p1, @p2, 1, @p3, 5, 1)", empty, component, callIndex, created);
            int capacity = ComponentTests.Identity("INSERT INTO [dbo].[ContainerCapacity] ([ID_ContainerType], [Partnum], [OrderStep], [CallNum], [Capacity], [ID_Component], [ID_Component_Position]) VALUES (@p0, @p1, @p2, 1, 25, @p3, 1)", type, "AG5-24", (short)5124, component);

            IBAPIServiceBDE bde = host.Open<IBAPIServiceBDE>();
            try
            {
                bde.InitializeBDE();
                Assert.Equal("Typ-G5-24", bde.getContainerType(type).Name);
                Assert.Equal("B-G5-24", bde.getContainer(container).Code);
                var read = bde.getContainerContent(content);
                Assert.Equal(30m, read.Pieces);
                Assert.Equal("B-G5-24", read.Container.Code);
                Assert.Equal(25m, bde.getContainerCapacity(capacity).Capacity);

                var types = new DataSet("Structure");
                types.Tables.Add(HostFixture.Table("ContainerType", "Key", "ID", "Name"));
                // Structure and combo box tables differ only in their first column, Key or Nr; the
                // location combo box puts the ID in Value, the Name in Label and the Code in
                // Description.
                Assert.Contains(bde.fillContainerTypeStructure(types).Tables["ContainerType"].Rows.Cast<DataRow>(), r => (string)r["ID"] == type.ToString() && (string)r["Name"] == "Typ-G5-24");
                Assert.Contains(bde.fillContainerTypeStructureForComboBox(HostFixture.Table("ContainerType", "Nr", "ID", "Name")).Rows.Cast<DataRow>(), r => (string)r["ID"] == type.ToString() && (string)r["Name"] == "Typ-G5-24");
                Assert.Contains(bde.fillContainerLocationStructureForComboBox(HostFixture.Table("ContainerLocation", "ID", "Value", "Label", "Description")).Rows.Cast<DataRow>(), r => (string)r["Value"] == location.ToString() && (string)r["Label"] == "Lager-G5-24" && (string)r["Description"] == "L-G5-24");

                var containers = new DataSet("Structure");
                containers.Tables.Add(HostFixture.Table("Container", "Key", "ID", "Location", "Code", "Type"));
                DataRow[] rows = bde.fillContainerStructure(containers).Tables["Container"].Rows.Cast<DataRow>().ToArray();
                Assert.Equal(new object[] { container.ToString(), container.ToString(), "Lager-G5-24", "B-G5-24", "Typ-G5-24" }, rows.Single(r => (string)r["ID"] == container.ToString()).ItemArray);
                // A container without location gets an empty string, not DBNull, in the Location
                // column.
                Assert.Equal("", rows.Single(r => (string)r["ID"] == empty.ToString())["Location"]);

                var contents = new DataSet("Structure");
                DataTable contentTable = HostFixture.Table("ContainerContent", "CID", "CCID", "Type", "Code", "Location", "Component", "Step", "ApprovalState");
                contents.Tables.Add(contentTable);
                // The numeric and date columns are added with their types after the string ones,
                // so the ItemArray below holds decimals and a DateTime that compare equal to the
                // expected values.
                contentTable.Columns.Add("Pieces", typeof(decimal));
                contentTable.Columns.Add("Capacity", typeof(decimal));
                contentTable.Columns.Add("Filling", typeof(decimal));
                contentTable.Columns.Add("Created", typeof(DateTime));
                rows = bde.fillContainerContentStructure(contents).Tables["ContainerContent"].Rows.Cast<DataRow>().ToArray();
                // Filling is derived: 30 pieces in a capacity of 40 gives 75. Step is the step
                // name, and approval state 2 comes back as the text ApprovalState#2.
                Assert.Equal(new object[] { container.ToString(), content.ToString(), "Typ-G5-24", "B-G5-24", "Lager-G5-24", "K-G5-24", "AGG5-24", "ApprovalState#2", 30m, 40m, 75m, created },
                    rows.Single(r => (string)r["CID"] == container.ToString()).ItemArray);
                // the cleared content is not joined: the container shows up empty
                Assert.Equal(new object[] { "0", "" }, new[] { rows.Single(r => (string)r["CID"] == empty.ToString())["CCID"], rows.Single(r => (string)r["CID"] == empty.ToString())["Component"] });
            }
            finally
            {
                ((IClientChannel)bde).Close();
            }
        }
    }
}
