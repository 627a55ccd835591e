/*
 * Reads container types from the database in two ways: through the entity context passed to the
 * constructor, which returns ContainerType entities, and through raw SQL over a BAPIConnection,
 * which copies ID and Name rows into a DataSet or DataTable that the caller supplies. The entity
 * getters log failures and return an empty list or an empty ContainerType instead of throwing. The
 * DataSet filler logs failures and returns null, while the ComboBox filler passes the exception
 * on. Apart from the context field, which is set once in the constructor and never replaced, no
 * state is kept between calls.
 */
using RENRILIO.Model.Shared;
using ServiceLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI
{
    #region Class

    public class ContainerTypeData : System.IDisposable
    {
        #region Init

        /// <summary>
        /// Only the LINQ getters use this; the SQL fillers open their own BAPIConnection for each
        /// call.
        /// </summary>
        private BDEEntities _context = null;

        public ContainerTypeData(BDEEntities context)
        {
            _context = context;
        }

        #endregion

        #region get

        /// <summary>
        /// Holt alle Behältertypen.
        /// </summary>
        /// <returns>Liste aller Behältertypen.</returns>
        public List<ContainerType> getAllContainerTypes()
        {
            try
            {
                // ToList runs the query at once, so any database error is raised inside this try
                // and becomes an empty list, which callers cannot tell apart from a table with no
                // rows.
                return (from t in _context.ContainerType select t).ToList();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden aller Behältertypen fehlgeschlagen. - ", ex);
                return new List<ContainerType>();
            }
        }

        #endregion

        #region fill

        /// <summary>
        /// Holt alle Behältertypen und fügt diese in die übergebene ContainerTypeTable ein.
        /// </summary>
        /// <param name="containerTypeStructure">fertig besiedelte ContainerTypeStruktur.</param>
        /// <returns>Die befüllte ContainerTypeStruktur, bei einem Fehler null.</returns>
        public DataSet fillContainerTypeStructure(DataSet containerTypeStructure)
        {
            try
            {
                // The DataSet must hold a table named ContainerType with at least three columns
                // that accept strings; otherwise the first row write throws and the method returns
                // null.
                DataTable containerTypeTable = containerTypeStructure.Tables["ContainerType"];
                string executeSQL = "SELECT ID, Name FROM ContainerType";
                //Container-Tabelle mit den grundlegenden Behältertypinformationen befüllen.
                using (var bapiConnection = new BAPIConnection())
                {
                    SqlDataReader containerTypeReader = bapiConnection.executeSQLReader(executeSQL);
                    while (containerTypeReader.Read())
                    {
                        DataRow containerTypeRow = containerTypeTable.NewRow();
                        // Columns 0 and 1 both receive the ID as text, with a database null
                        // written as "0", and column 2 gets the name, with null turned into an
                        // empty string.
                        containerTypeRow[0] = DBNull.Value.Equals(containerTypeReader["ID"]) ? "0" : Convert.ToString(containerTypeReader["ID"]);

                        containerTypeRow[1] = DBNull.Value.Equals(containerTypeReader["ID"]) ? "0" : Convert.ToString(containerTypeReader["ID"]);
                        containerTypeRow[2] = DBNull.Value.Equals(containerTypeReader["Name"]) ? "" : Convert.ToString(containerTypeReader["Name"]);
                        containerTypeTable.Rows.Add(containerTypeRow);
                    }
                }
                return containerTypeStructure;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Behältertypliste fehlgeschlagen. - ", ex);
                // Null tells the caller that loading failed, but any rows added before the error
                // stay in the table.
                return null;
            }
        }

        /// <summary>
        /// Holt alle Behältertypen und fügt diese in die übergebene Tabelle ein.
        /// </summary>
        /// <param name="table">ContainerTypeTabelle, die befüllt werden soll.</param>
        /// <returns>Die befüllte Tabelle.</returns>
        public DataTable fillContainerTypeStructureForComboBox(DataTable table)
        {
            try
            {
                string executeSQL = "SELECT ID, Name FROM ContainerType";
                //Container-Tabelle mit den grundlegenden Behältertypinformationen befüllen.
                using (var bapiConnection = new BAPIConnection())
                {
                    SqlDataReader containerTypeReader = bapiConnection.executeSQLReader(executeSQL);
                    while (containerTypeReader.Read())
                    {
                        DataRow containerTypeRow = table.NewRow();
                        // Column 0 is a running position taken from the current row count: an
                        // empty table gets rows numbered 1, 2, 3, and if the table already holds
                        // two rows the first new one gets 3.
                        containerTypeRow[0] = table.Rows.Count + 1;
                        containerTypeRow[1] = DBNull.Value.Equals(containerTypeReader["ID"]) ? "0" : Convert.ToString(containerTypeReader["ID"]);
                        containerTypeRow[2] = DBNull.Value.Equals(containerTypeReader["Name"]) ? "" : Convert.ToString(containerTypeReader["Name"]);
                        table.Rows.Add(containerTypeRow);
                    }
                }
                return table;
            }
            catch (Exception ex)
            {
                // Unlike fillContainerTypeStructure, this method does not log the error and passes
                // it on to the caller.
                throw ex;
            }
        }

        #endregion

        #region get

        /// <summary>
        /// Holt ein bestimmten Behältertyp.
        /// </summary>
        /// <param name="containerTypeID">ID des Behältertyps</param>
        /// <returns>Behältertyp</returns>
        public ContainerType getContainerType(int containerTypeID)
        {
            ContainerType containerType;
            // First throws when no row has this ID, and the catch logs that case like any other
            // error and returns a new, empty ContainerType instead of null.
            try { containerType = _context.ContainerType.Where(p => p.ID == containerTypeID).First(); }
            catch (Exception ex) { Logging.Error("Laden des Behältertyps mit ID = " + Convert.ToString(containerTypeID) + " fehlgeschlagen. - ", ex); containerType = new ContainerType(); }

            return containerType;
        }

        #endregion

        #region IDisposable Member

        /// <summary>
        /// Nothing is released here, because the context came from the caller and its disposal is
        /// left to the caller.
        /// </summary>
        public void Dispose()
        {

        }

        #endregion
    }

    #endregion
}
