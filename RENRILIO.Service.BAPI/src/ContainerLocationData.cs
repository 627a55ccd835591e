/*
 * Reads container locations from the database in two ways: as entities through the injected
 * BDEEntities context, and through raw SELECT statements on a BAPIConnection whose reader rows are
 * copied into DataTables supplied by the caller. Both DataTable fillers read the same ID, Code and
 * Name columns but map them differently. The structure version keys each row by the database ID
 * and shows Code as its label. The combo-box version numbers its rows in sequence and shows Name
 * as the label. Failures are logged and turned into empty, default or null results, except in the
 * combo-box filler, which passes them on to the caller.
 */
using ServiceLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI {
    public class ContainerLocationData : IDisposable {
        /// <summary>
        /// Only a reference to the caller's context is kept, and Dispose leaves it untouched, so
        /// the caller owns the context's lifetime.
        /// </summary>
        private BDEEntities _context = null;

        // constructor
        public ContainerLocationData(BDEEntities context) {
            _context = context;
        }

        /// <summary>
        /// Any query failure is logged and yields an empty list, so callers cannot tell a failure
        /// from a table with no rows.
        /// </summary>
        public List<ContainerLocation> getAllContainerLocations() {
            try {
                return _context.ContainerLocation.Select(t => t).ToList();
            } catch (Exception ex) {
                Logging.Error("Laden aller BehälterLocationn fehlgeschlagen. - ", ex);
                return new List<ContainerLocation>();
            }
        }

        /// <summary>
        /// The set must contain a "ContainerLocation" table with ID, Value, Label and Description
        /// columns; otherwise the error is logged and null is returned. Rows are appended, so
        /// filling the same set twice adds every location twice.
        /// </summary>
        public DataSet fillContainerLocationStructure(DataSet containerLocationStructure) {
            try {
                string getContainerLocations = null;
                DataTable containerLocations = containerLocationStructure.Tables["ContainerLocation"];

                getContainerLocations =   "SELECT ID, Code, Name"
                                           + " FROM ContainerLocation";

                using (BAPIConnection connection = new BAPIConnection()) {
                    SqlDataReader tableReader = connection.executeSQLReader(getContainerLocations);

                    while (tableReader.Read()) {
                        DataRow row = containerLocations.NewRow();
                        // A null ID becomes "0" in both ID and Value; for example, ID 7 with Code
                        // "A1" gives ID "7", Value "7", Label "A1".
                        row["ID"] = (Equals(tableReader["ID"], DBNull.Value)) ? "0" : Convert.ToString(tableReader["ID"]);
                        row["Value"] = (Equals(tableReader["ID"], DBNull.Value)) ? "0" : Convert.ToString(tableReader["ID"]);
                        row["Label"] = (Equals(tableReader["Code"], DBNull.Value)) ? "0" : Convert.ToString(tableReader["Code"]);
                        row["Description"] = (Equals(tableReader["Name"], DBNull.Value)) ? "" : Convert.ToString(tableReader["Name"]);
                        
                        containerLocations.Rows.Add(row);
                    }
                }
                return containerLocationStructure;
            } catch (Exception ex) {
                Logging.Error("Laden der BehälterOrtliste fehlgeschlagen. - ", ex);

                return null;
            }
        }

        public DataTable fillContainerLocationStructureForComboBox(DataTable table) {
            string getContainerLocations = null;

            try {
                getContainerLocations = "SELECT ID, Code, Name"
                                       + " FROM ContainerLocation";

                using (BAPIConnection connection = new BAPIConnection()) {
                    SqlDataReader tableReader = connection.executeSQLReader(getContainerLocations);

                    while (tableReader.Read()) {
                        DataRow row = table.NewRow();
                        // ID is a running index taken before the add: on an empty table the rows
                        // get 1, 2, 3, and if four rows are already present the next one gets 5.
                        row["ID"] = (table.Rows.Count + 1);
                        row["Value"] = (Equals(tableReader["ID"], DBNull.Value)) ? "0" : Convert.ToString(tableReader["ID"]);
                        row["Label"] = (Equals(tableReader["Name"], DBNull.Value)) ? "" : Convert.ToString(tableReader["Name"]);
                        row["Description"] = (Equals(tableReader["Code"], DBNull.Value)) ? "0" : Convert.ToString(tableReader["Code"]);

                        table.Rows.Add(row);
                    }
                }
                return table;
            } catch (Exception ex) {
                // Errors are not logged here; they reach the caller.
                throw ex;
            }
        }

        /// <summary>
        /// First throws when no row has this ID; that is logged, and a new, empty ContainerLocation
        /// is returned, so the result is never null.
        /// </summary>
        public ContainerLocation getContainerLocation(int containerLocationID) {
            ContainerLocation containerLocation;

            try {
                containerLocation = (from p in _context.ContainerLocation.Where(p => p.ID == containerLocationID)
                                     select p).First();
            } catch (Exception ex) {
                Logging.Error("Laden des Behälterorts mit ID = " + Convert.ToString(containerLocationID) + " fehlgeschlagen. - ", ex);
                containerLocation = new ContainerLocation();
            }
            return containerLocation;
        }

        /// <summary>
        /// Holds nothing of its own to release.
        /// </summary>
        public void Dispose() { }
    }
}
