/*
 * Fills the caller's DataSet with container rows read by raw SQL through a BAPIConnection, and
 * loads single Container entities through the context. Failures are logged. The DataSet method
 * then returns null, and getContainer returns a blank Container. Rows are added to the existing
 * "Container" table of the passed DataSet, and that same DataSet instance is returned.
 */
using System;
using System.Linq;
using RENRILIO.Model.Shared;
using System.Data;
using System.Data.SqlClient;
using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI
{
    public class ContainerData : IDisposable
    {
        BDEEntities _context = null;

        public ContainerData(BDEEntities context)
        {
            _context = context;
        }

        public DataSet fillContainerStructure(DataSet containerStructure)
        {
            try
            {
                DataTable containers = containerStructure.Tables["Container"];

                // The inner join drops containers that have no ContainerType. The left join keeps
                // containers without a location, and their Location value comes back as DBNull.
                string sqlQueryContainers = "SELECT c.ID, c.Code, loc.Name as Location, ct.Name " +
                    "FROM Container as c Join ContainerType as ct on ct.ID = c.ID_ContainerType " +
                    "left Join ContainerLocation as loc on loc.ID = c.ID_ContainerLocation";

                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    SqlDataReader readerContainer = bapiConnection.executeSQLReader(sqlQueryContainers);

                    while (readerContainer.Read())
                    {
                        DataRow containerRow = containers.NewRow();
                        // Values are set by column index, so the caller's Container table must
                        // have at least five columns in this order. Each DBNull becomes "0" for ID
                        // columns and an empty string for text columns.
                        containerRow[0] = DBNull.Value.Equals(readerContainer["ID"]) ? "0" : Convert.ToString(readerContainer["ID"]);
                        containerRow[1] = DBNull.Value.Equals(readerContainer["ID"]) ? "0" : Convert.ToString(readerContainer["ID"]);
                        containerRow[2] = DBNull.Value.Equals(readerContainer["Location"]) ? "" : Convert.ToString(readerContainer["Location"]);
                        containerRow[3] = DBNull.Value.Equals(readerContainer["Code"]) ? "" : Convert.ToString(readerContainer["Code"]);
                        containerRow[4] = DBNull.Value.Equals(readerContainer["Name"]) ? "" : Convert.ToString(readerContainer["Name"]);

                        containers.Rows.Add(containerRow);
                    }
                }

                return containerStructure;

            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden der Behälterliste fehlgeschlagen. - ", ex);
                return null;
            }
        }


        public Container getContainer(int id)
        {
            try
            {
                // First throws when no container has this ID. The catch logs the error and returns
                // an empty Container instead of null.
                Container container = _context.Container.Where(p => p.ID == id).First();

                return container;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden des Behälters mit ID = " + Convert.ToString(id) + " fehlgeschlagen. - ", ex);
                return new Container();
            }
        }

        public void Dispose()
        {

        }
    }
}
