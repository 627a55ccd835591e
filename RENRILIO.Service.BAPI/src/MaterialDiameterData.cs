/*
 * Loads size records (diameter, length, thickness) of a material from the MaterialDia table,
 * selected by its Counter column. Raw SQL through BAPIConnection readers appends rows to
 * caller-supplied DataTables for a size structure, a list of distinct diameters, a full size list,
 * and the lengths for one chosen diameter. Existence checks and single-record lookups use the
 * Entity Framework context instead. generateDiameterKey builds the composite
 * "counter#diameter#length#thickness" string that identifies a size in the tables. Public fill
 * methods log failures and return null, while the private helpers rethrow to them.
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
    public class MaterialDiameterData : IDisposable {

        #region Private Fields

        /// <summary>
        /// Context supplied by the caller and queried only by existMaterialHeight and getDiameter.
        /// Dispose leaves it untouched, so the caller owns it.
        /// </summary>
        private BDEEntities _context = null;

        #endregion

        #region Constructor & Dispose

        public MaterialDiameterData(BDEEntities context) {
            _context = context;
        }

        public void Dispose() {

        }

        #endregion

        #region Table fill methods

        /// <summary>
        /// The DataSet must contain a table named "Diameter". The helper appends one row per size
        /// of the material directly to that table.
        /// </summary>
        public DataSet fillDiameterStructureForMaterial(DataSet diameterStructure, int materialID) {

            try {
                var diametersForMaterial = this.fillDiametersForMaterial(diameterStructure.Tables["Diameter"], materialID);
                {
                    // The helper returns the same instance it filled, so this Merge is called with
                    // the table it is called on.
                    diameterStructure.Tables["Diameter"].Merge(diametersForMaterial);
                }
                return diameterStructure;
            } catch (Exception exc) {
                Logging.Error("Material mit Counter = " + Convert.ToString(materialID) + ": Laden der Abmessungsliste fehlgeschlagen. - ", exc);
                // The error is logged with the material Counter, and null is returned instead of
                // the partly filled DataSet.
                return null;
            }
        }

        private DataTable fillDiametersForMaterial(DataTable diameters, int materialID) {
            try {

                // Selects every size row of the material, not distinct values, so each
                // diameter/length/thickness combination becomes its own row.
                var sSQL = "SELECT Counter, Diameter, Length, Thickness FROM MaterialDia WHERE Counter = " + Convert.ToString(materialID);

                // connection to database and get the reader
                using (var connection = new BAPIConnection()) {

                    // get the reader of query
                    SqlDataReader diameterReader = connection.executeSQLReader(sSQL);

                    // fill the measurement DataTable
                    while (diameterReader.Read()) {
                        DataRow row = diameters.NewRow();
                        // The first and second columns both receive the composite key, so a row's
                        // identifier and its second column are equal.
                        row[0] = this.generateDiameterKey(diameterReader);
                        row[1] = this.generateDiameterKey(diameterReader);
                        // Null dimensions become 0.0 here, the same value generateDiameterKey uses
                        // for them, so the numeric columns agree with the key.
                        row[2] = (DBNull.Value.Equals(diameterReader["Diameter"]) ? 0.0 : Convert.ToDouble(diameterReader["Diameter"]));
                        row[3] = (DBNull.Value.Equals(diameterReader["Length"]) ? 0.0 : Convert.ToDouble(diameterReader["Length"]));
                        row[4] = (DBNull.Value.Equals(diameterReader["Thickness"]) ? 0.0 : Convert.ToDouble(diameterReader["Thickness"]));
       
                        // add row to Datatable
                        diameters.Rows.Add(row);
                    }
                }
                return diameters;
            } catch (Exception exc) {
                throw exc;
            }
        }

        /// <summary>
        /// Null fields count as 0. For example, Counter 7, Diameter 12.5, Length 100 and Thickness
        /// 2 give "7#12.5#100#2". Convert.ToString follows the current culture, so under a culture
        /// with a comma decimal separator the same row gives "7#12,5#100#2".
        /// </summary>
        private string generateDiameterKey(SqlDataReader reader) {
            var counter = DBNull.Value.Equals(reader["Counter"]) ? 0 : Convert.ToInt32(reader["Counter"]);
            var diameter = DBNull.Value.Equals(reader["Diameter"]) ? 0.0 : Convert.ToDouble(reader["Diameter"]);
            var length = DBNull.Value.Equals(reader["Length"]) ? 0.0 : Convert.ToDouble(reader["Length"]);
            var thickness = DBNull.Value.Equals(reader["Thickness"]) ? 0.0 : Convert.ToDouble(reader["Thickness"]);

            return Convert.ToString(counter) + "#" + Convert.ToString(diameter) + "#" + Convert.ToString(length) + "#" + Convert.ToString(thickness); 
        }

        #endregion 

        #region GetTable methods

        /// <summary>
        /// With a null materialID no query runs and the table is returned unchanged. Otherwise the
        /// distinct diameters of the material are appended to it.
        /// </summary>
        public DataTable fillDiameterTableForArticleMaterial(DataTable diameterTable, int? materialID) {
            try {
                if (materialID != null) {
                    var diametersForMaterial = this.fillDiametersForArticleMaterial(diameterTable, materialID);
                    {
                        diameterTable.Merge(diametersForMaterial);
                    }
                }
                return diameterTable;
            } catch (Exception exc) {
                Logging.Error("Material mit Counter = " + (materialID == null ? "" : Convert.ToString(materialID)) + ": Laden der Durchmesserliste fehlgeschlagen. - ", exc);
                return null;
            }
        }

        private DataTable fillDiametersForArticleMaterial(DataTable diameters, int? materialID) {
            try {

                // DISTINCT lists each diameter once, even when several lengths or thicknesses
                // share it. The public method calls this only with a non-null materialID, so the
                // text inserted here is the number's digits.
                var sSQL = "SELECT DISTINCT Diameter FROM MaterialDia WHERE Counter = " + Convert.ToString(materialID);

                // connection to database and get the reader
                using (var connection = new BAPIConnection()) {

                    // get the reader of query
                    SqlDataReader diameterReader = connection.executeSQLReader(sSQL);

                    // fill the measurement DataTable
                    while (diameterReader.Read()) {
                        DataRow row = diameters.NewRow();
                        // The running number continues from the table's current row count, as in
                        // the other list fillers.
                        row[0] = (diameters.Rows.Count + 1);
                        // The same diameter text goes into both columns, except that a null
                        // diameter becomes "0" in the first column and an empty string in the
                        // second.
                        row[1] = (DBNull.Value.Equals(diameterReader["Diameter"]) ? "0" : Convert.ToString(diameterReader["Diameter"]));
                        row[2] = (DBNull.Value.Equals(diameterReader["Diameter"]) ? "" : Convert.ToString(diameterReader["Diameter"]));

                        // add row to Datatable
                        diameters.Rows.Add(row);
                    }
                }
                return diameters;
            } catch (Exception exc) {
                throw exc;
            }
        }

        /// <summary>
        /// With a null materialID nothing is queried and the table comes back unchanged. Otherwise
        /// one row is appended per size of the material.
        /// </summary>
        public DataTable fillSizeTableForArticleMaterial(DataTable sizeTable, int? materialID) {
            try {
                if (materialID != null) {
                    var sizesForMaterial = this.fillSizesForArticleMaterial(sizeTable, materialID);
                    {
                        sizeTable.Merge(sizesForMaterial);
                    }
                }
                return sizeTable;
            } catch (Exception exc) {
                Logging.Error("Material mit Counter = " + (materialID == null ? "" : Convert.ToString(materialID)) + ": Laden der Abmessungsliste fehlgeschlagen. - ", exc);
                return null;
            }
        }

        private DataTable fillSizesForArticleMaterial(DataTable sizes, int? materialID) {
            try {

                // Although all columns are selected, the row must still provide Counter, Diameter,
                // Length and Thickness, because generateDiameterKey reads them by name.
                var sSQL = "SELECT * FROM MaterialDia WHERE Counter = " + Convert.ToString(materialID);

                // connection to database and get the reader
                using (var connection = new BAPIConnection()) {

                    // get the reader of query
                    SqlDataReader sizeReader = connection.executeSQLReader(sSQL);

                    // fill the measurement DataTable
                    while (sizeReader.Read()) {
                        DataRow row = sizes.NewRow();
                        row[0] = (sizes.Rows.Count + 1);
                        // Column 1 holds the composite key, while the dimensions follow as text
                        // with null written as "0". This matches the 0 that the key uses for null
                        // fields.
                        row[1] = this.generateDiameterKey(sizeReader);
                        row[2] = (DBNull.Value.Equals(sizeReader["Diameter"]) ? "0" : Convert.ToString(sizeReader["Diameter"]));
                        row[3] = (DBNull.Value.Equals(sizeReader["Length"]) ? "0" : Convert.ToString(sizeReader["Length"]));
                        row[4] = (DBNull.Value.Equals(sizeReader["Thickness"]) ? "0" : Convert.ToString(sizeReader["Thickness"]));

                        // add row to Datatable
                        sizes.Rows.Add(row);
                    }
                }
                return sizes;
            } catch (Exception exc) {
                throw exc;
            }
        }

        /// <summary>
        /// Both materialID and diameter must be set; if either is null, no query runs and the table
        /// is returned unchanged. Otherwise the lengths stored for that diameter are appended.
        /// </summary>
        public DataTable fillHeightTableForArticleMaterial(DataTable heightTable, int? materialID, double? diameter)
        {
            try
            {
                if (materialID != null && diameter != null) {
                    var heightsForMaterial = this.fillHeightsForArticleMaterial(heightTable, materialID, diameter);
                    {
                        heightTable.Merge(heightsForMaterial);
                    }
                }
                return heightTable;
            } catch (Exception exc) {
                Logging.Error("Material mit Counter = " + (materialID == null ? "" : Convert.ToString(materialID)) + ": Laden der Höhenliste für Durchmesser = " + (materialID == null ? "" : Convert.ToString(diameter)) + " fehlgeschlagen. - ", exc);
                return null;
            }
        }

        private DataTable fillHeightsForArticleMaterial(DataTable heights, int? materialID, double? diameter) {
            try {

                // Convert.ToString uses the current culture, so a comma decimal separator is
                // replaced by a point to form the SQL number literal; for example, "12,5" becomes
                // 12.5. The comparison is exact equality against the stored Diameter.
                var sSQL = "SELECT Length FROM MaterialDia WHERE Counter = " + Convert.ToString(materialID) + " AND Diameter = " + Convert.ToString(diameter).Replace(",",".");

                // connection to database and get the reader
                using (var connection = new BAPIConnection()) {

                    // get the reader of query
                    SqlDataReader heightReader = connection.executeSQLReader(sSQL);

                    // fill the measurement DataTable
                    while (heightReader.Read()) {
                        DataRow row = heights.NewRow();
                        // The running number continues from the current row count. The length text
                        // then fills the next two columns, with null stored as "0" in the first
                        // and as an empty string in the second.
                        row[0] = (heights.Rows.Count + 1);
                        row[1] = (DBNull.Value.Equals(heightReader["Length"]) ? "0" : Convert.ToString(heightReader["Length"]));
                        row[2] = (DBNull.Value.Equals(heightReader["Length"]) ? "" : Convert.ToString(heightReader["Length"]));
                        
                        // add row to Datatable
                        heights.Rows.Add(row);
                    }
                }
                return heights;
            } catch (Exception exc) {
                throw exc;
            }
        }

        /// <summary>
        /// Returns true when at least one MaterialDia row of the material has a non-zero Length, so
        /// rows with Length 0 count as having no height. The count is computed by the query. There
        /// is no try/catch here, so database errors reach the caller rather than being logged.
        /// </summary>
        public bool existMaterialHeight(int materialID) {

            int exist;
            exist = _context.MaterialDia
                .Where(md => md.Counter == materialID && md.Length != 0)
                .Count();

            return exist > 0 ? true : false;
        }

        #endregion

        #region Read methods

        /// <summary>
        /// The double arguments are cast to decimal to compare with the entity's decimal columns,
        /// and all four values must match exactly; for example, the parts of the key "7#12.5#100#2"
        /// select that single size. If no row matches, First throws, and the catch logs the error
        /// and returns null.
        /// </summary>
        public MaterialDia getDiameter(int materialID, double diameter, double length, double thickness)
        {
            try {
                var materialDiameterQuery = _context.MaterialDia
                            .Where(md => md.Counter == materialID && md.Diameter == (decimal)diameter && md.Length == (decimal)length && md.Thickness == (decimal)thickness);
                var materialDiameter = materialDiameterQuery.First();
                return materialDiameter;
            } catch (Exception exc) {
                Logging.Error("Material mit Counter = " + Convert.ToString(materialID) + ": Laden der Abmessungsdaten mit Durchmesser = "
                              + Convert.ToString(diameter) + ", Höhe " + Convert.ToString(length) + " und Dicke = " + Convert.ToString(thickness) + " fehlgeschlagen. - ", exc);
                return null;
            }
        }
        #endregion 
	}
}
