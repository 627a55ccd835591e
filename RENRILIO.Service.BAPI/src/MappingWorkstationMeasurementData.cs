/*
 * Reads workstation measurement assignments, keyed by the short VTTermNum, from tables in the PDE
 * schema. Lists are loaded with raw SQL through a BAPIConnection reader and appended into
 * DataTables that the caller supplies, so column order in those tables must match the indexes
 * written here. A single assignment, with its definition, group, type and unit entities, is loaded
 * through the Entity Framework context passed to the constructor. Public methods log failures and
 * return null, while the private fill helper rethrows so that its public caller can log the error
 * with the workstation number.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using System.Data.Entity;
using ServiceLog;

namespace RENRILIO.Service.BAPI
{
    public class MappingWorkstationMeasurementData : IDisposable {

        #region Private Fields

        /// <summary>
        /// Entity Framework context supplied by the caller. Only getMeasurementForWorkstation
        /// queries it, and Dispose does nothing with it, so the caller keeps ownership of its
        /// lifetime.
        /// </summary>
        private BDEEntities _context = null;

        #endregion

        #region Constructor & Dispose

        public MappingWorkstationMeasurementData(BDEEntities context) {
            _context = context;
        }

        public void Dispose() {
            
        }

        #endregion 

        #region GetTable methods

        /// <summary>
        /// Appends one row per Erfassungsart record to the passed table and returns that same
        /// instance. The table needs at least three columns: a running number, the ID as text and
        /// the name.
        /// </summary>
        public DataTable fillAcquisitionTypeTable(DataTable acquisitionTypeTable)
        {
            try
            {
                // SQL for load Article types
                var sSQL = "SELECT ID, Name FROM [PDE].Erfassungsart";

                // connection to database and get the reader
                using (var connection = new BAPIConnection())
                {
                    // get the reader of query
                    SqlDataReader acquisitionTypesReader = connection.executeSQLReader(sSQL);

                    // while to fill the datatable
                    while (acquisitionTypesReader.Read())
                    {
                        DataRow row = acquisitionTypeTable.NewRow();
                        // The running number is the row count before the add plus one, so
                        // numbering continues after existing rows: a table that already holds 2
                        // rows gets 3, 4 and so on for the new ones.
                        row[0] = acquisitionTypeTable.Rows.Count + 1;
                        // A null ID is stored as "0", and a null name is stored as an empty string
                        // in the next line.
                        row[1] = DBNull.Value.Equals(acquisitionTypesReader["ID"]) ? "0" : Convert.ToString(acquisitionTypesReader["ID"]);
                        row[2] = DBNull.Value.Equals(acquisitionTypesReader["Name"]) ? "" : Convert.ToString(acquisitionTypesReader["Name"]);

                        // add row to Datatable
                        acquisitionTypeTable.Rows.Add(row);
                    }
                }
                return acquisitionTypeTable;
            }
            catch (Exception exc)
            {
                Logging.Error("Laden der Erfassungsartliste fehlgeschlagen. - ", exc);
                // Rows added before the failure stay in the caller's table even though null is
                // returned.
                return null;
            }
        }

        #endregion

        #region Table filling methods

        /// <summary>
        /// The DataSet must contain a table named "Measurement". The helper writes its rows
        /// straight into that table, and the filled DataSet is returned.
        /// </summary>
        public DataSet fillMeasurementStructureForWorkstation(DataSet measurementStructure, short vttermNum) {

            try {
                var measurementsForWorkstation = this.fillMeasurementsForWorkstation(measurementStructure.Tables["Measurement"], vttermNum);
                {
                    // The helper returns the same table instance it filled, so this Merge is
                    // called with the table it is called on.
                    measurementStructure.Tables["Measurement"].Merge(measurementsForWorkstation);
                }
                return measurementStructure;
            } catch (Exception exc) {
                Logging.Error("Arbeitsplatz mit VTTermNum = " + Convert.ToString(vttermNum) + ": Laden der Messwertliste fehlgeschlagen. - ", exc);
                // The error is logged with the VTTermNum, and null is returned instead of the
                // partly filled DataSet.
                return null;
            }
        }

        private DataTable fillMeasurementsForWorkstation(DataTable measurements, short vttermNum) {
            try {

                // The ID column joins the definition ID and the group ID as
                // "definitionID#groupID"; for example, definition 12 in group 3 gives "12#3". This
                // keeps a definition that appears in several groups of the same workstation
                // distinct, and both parts match the separate arguments of
                // getMeasurementForWorkstation.
                var sSQL = "SELECT zmw.VTTermNum AS ParentID, CAST(md.ID AS varchar) + '#' + CAST(mg.ID AS varchar) AS ID, mb.Name AS Beschreibung, mg.Name AS Gruppe, mt.Kommentar AS Wert, mb.Sortierindex AS BeschreibungIndex, mg.Sortierindex AS GruppeIndex, md.Sortierindex AS WertIndex " +
                            "FROM [PDE].Zuordnung_MesswertDefinition_Workstation AS zmw " +
                            "JOIN [PDE].MesswertGruppe AS mg ON zmw.ID_MesswertGruppe = mg.ID " +
                            "JOIN [PDE].MesswertDefinition AS md ON zmw.ID_MesswertDefinition = md.ID " +
                            "JOIN [PDE].MesswertBeschreibung AS mb ON md.ID_MesswertBeschreibung = mb.ID " +
                            "JOIN [PDE].MesswertTyp AS mt on md.ID_MesswertTyp = mt.ID " +
                            "WHERE zmw.VTTermNum = " + Convert.ToString(vttermNum);

                // connection to database and get the reader
                using (var connection = new BAPIConnection()) {
                    
                    // get the reader of query
                    SqlDataReader measurementReader = connection.executeSQLReader(sSQL);

                    // fill the measurement DataTable
                    while (measurementReader.Read()) {
                        DataRow row = measurements.NewRow();
                        // The first column holds the workstation's VTTermNum as the parent key.
                        // Null text fields become "0" for IDs and an empty string for names, and
                        // the value column takes the type's Kommentar.
                        row[0] = (DBNull.Value.Equals(measurementReader["ParentID"]) ? "0" : Convert.ToString(measurementReader["ParentID"]));
                        row[1] = (DBNull.Value.Equals(measurementReader["ID"]) ? "0" : Convert.ToString(measurementReader["ID"]));
                        row[2] = (DBNull.Value.Equals(measurementReader["Beschreibung"]) ? "" : Convert.ToString(measurementReader["Beschreibung"]));
                        row[3] = (DBNull.Value.Equals(measurementReader["Gruppe"]) ? "" : Convert.ToString(measurementReader["Gruppe"]));
                        row[4] = (DBNull.Value.Equals(measurementReader["Wert"]) ? "" : Convert.ToString(measurementReader["Wert"]));
                        // For a null sort index the column keeps the value NewRow gave it: the
                        // column's DefaultValue, or DBNull if none is set.
                        row[5] = DBNull.Value.Equals(measurementReader["BeschreibungIndex"]) ? row[5] : Convert.ToString(measurementReader["BeschreibungIndex"]);
                        row[6] = DBNull.Value.Equals(measurementReader["GruppeIndex"]) ? row[6] : Convert.ToString(measurementReader["GruppeIndex"]);
                        row[7] = DBNull.Value.Equals(measurementReader["WertIndex"]) ? row[7] : Convert.ToString(measurementReader["WertIndex"]);
                        
                        // add row to Datatable
                        measurements.Rows.Add(row);
                    }
                }
                return measurements;
            } catch (Exception exc) {
                // Rethrows so that fillMeasurementStructureForWorkstation logs the failure with
                // the workstation number.
                throw exc;
            }
        }

        #endregion

        #region Read methods

        /// <summary>
        /// Looks up one assignment by workstation, definition ID and group ID, and eager-loads the
        /// definition's description and type, the description's unit, the group, and the
        /// assignment's own unit and type, so these navigation properties are already populated on
        /// the returned entity.
        /// </summary>
        public Zuordnung_MesswertDefinition_Workstation getMeasurementForWorkstation(short vttermNum, int measurementDefinitionID, int measurementGroupID) {
            try {
                var zmwQuery = _context.Zuordnung_MesswertDefinition_Workstation
                            .Where(zmw => zmw.VTTermNum == vttermNum && zmw.ID_MesswertDefinition == measurementDefinitionID && zmw.ID_MesswertGruppe == measurementGroupID)
                            .Include(mb => mb.MesswertDefinition.MesswertBeschreibung)
                            .Include(mg => mg.MesswertGruppe)
                            .Include(mt => mt.MesswertDefinition.MesswertTyp)
                            .Include(e => e.MesswertDefinition.MesswertBeschreibung.Einheit)
                            .Include(re => re.Einheit)
                            .Include(rt => rt.MesswertTyp);
                // First throws when no row matches. The catch below logs this and returns null, so
                // null means either no match or a failed query.
                var zmw = zmwQuery.First();
                return zmw;
            } catch (Exception exc) {
                Logging.Error("Arbeitsplatz mit VTTermNum = " + Convert.ToString(vttermNum) + ": Laden des Messwerts mit ID = " 
                              + Convert.ToString(measurementDefinitionID) + " und Messwertgruppe = " + Convert.ToString(measurementGroupID) + "fehlgeschlagen. - ", exc);
                return null;
            }
        }

        #endregion 
    }
}
