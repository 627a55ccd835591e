/*
 * Fills caller-supplied DataTables with lookup lists for measurement setup (reference types,
 * measurement types, reference units) and loads one order-step measurement mapping together with
 * its related entities. Each public fill method hands its table to a private reader that runs a
 * SQL query over a new BAPIConnection and appends rows to that same table. The public method then
 * merges the result back and returns the table, or logs and returns null on any failure. Every
 * appended row writes columns 0 to 2 by position, so the passed table needs at least three columns
 * in that order. Lookups that start from a measurement definition first resolve its description ID
 * through the injected entity context.
 */
using RENRILIO.Model.Shared;
using System;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using RENRILIO.Service.BAPI.Utilities;
using System.Linq.Expressions;

namespace RENRILIO.Service.BAPI
{
    public class MappingOrderStepMeasurementData : IDisposable
    {
        #region Constructor
        private BDEEntities _context = null;
        public MappingOrderStepMeasurementData(BDEEntities context)
        {
            _context = context;
        }
        #endregion

        #region Measurement Reference Type
        /// <summary>
        /// The helper appends its rows to measurementReferenceTypeTable itself and returns that
        /// same object. By the time Merge runs, the rows are already in the table.
        /// </summary>
        public DataTable fillMeasurementReferenceTypeTable(DataTable measurementReferenceTypeTable)
        {
            try
            {
                DataTable measurementReferenceTypeSourceTable = this.fillMeasurementReferenceTypes(measurementReferenceTypeTable);
                measurementReferenceTypeTable.Merge(measurementReferenceTypeSourceTable);
                return measurementReferenceTypeTable;
            }
            catch (Exception ex)
            {
                // Any exception, including one rethrown by the helper, ends here as a logged error
                // and a null return, so callers must check for null.
                ServiceLog.Logging.Error("Laden der Referenztypliste fehlgeschlagen. - ", ex);
                return null;
            }
        }
        private DataTable fillMeasurementReferenceTypes(DataTable measurementReferenceTypes)
        {
            try
            {
                // The type with ID 1 is never included in this list.
                String strSQL = "SELECT * FROM [PDE].MesswertTyp WHERE ID <> 1";
                using (BAPIConnection conn = new BAPIConnection())
                {
                    // The reader is read to the end inside the using block, before the connection
                    // is disposed.
                    SqlDataReader dr = conn.executeSQLReader(strSQL);

                    while (dr.Read())
                    {
                        DataRow _newRow = measurementReferenceTypes.NewRow();

                        // Column 0 is a 1-based running number taken from the table's current row
                        // count, so a table that already holds 2 rows numbers the first read row
                        // 3. A NULL ID becomes "0" and a NULL comment becomes "".
                        _newRow[0] = measurementReferenceTypes.Rows.Count + 1;
                        _newRow[1] = DBNull.Value.Equals(dr["ID"]) ? "0" : Convert.ToString(dr["ID"]);
                        _newRow[2] = DBNull.Value.Equals(dr["Kommentar"]) ? "" : Convert.ToString(dr["Kommentar"]);

                        //Messwertreferenztyp zur Grundtabelle hinzufügen
                        measurementReferenceTypes.Rows.Add(_newRow);
                    }
                }

                return measurementReferenceTypes;
            }
            catch (Exception ex)
            {
                // Rethrown so the public wrapper does the logging and the null return.
                throw ex;
            }
        }
        #endregion
        #region Measurement Type
        /// <summary>
        /// Lists the measurement types configured for one article, order step and call number
        /// within one measurement description. On failure all four keys go into the log and the
        /// result is null.
        /// </summary>
        public DataTable fillMeasurementTypeTableForOrderStep(DataTable measurementTypeTable, String articleID, Int16 orderStepID, Int16 callNumber, int measurementDescriptionID)
        {
            try
            {
                //Messwerttypen bestimmen
                DataTable measurementTypeSourceTable = this.fillMeasurementTypesForOrderStep(measurementTypeTable, articleID, orderStepID, callNumber, measurementDescriptionID);
                measurementTypeTable.Merge(measurementTypeSourceTable);
                return measurementTypeTable;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Messwertbeschreibung mit ID = "+ Convert.ToString(measurementDescriptionID) +": Laden des Messwerts für Arbeitsgang = " + Convert.ToString(orderStepID) + " und CallNum = " + Convert.ToString(callNumber) + " des Artikels " + articleID + " fehlgeschlagen. - ", ex);
                return null;
            }
        }
        private DataTable fillMeasurementTypesForOrderStep(DataTable measurementTypes, String articleID, Int16 orderStepID, Int16 callNumber, int measurementDescriptionID)
        {
            try
            {
                // Walks from the step mapping through the definition to its description and type,
                // and leaves out type ID 1. A null articleID becomes an empty string, and each
                // apostrophe is doubled so the value stays inside the quoted literal, e.g. A'1
                // becomes A''1. There is no DISTINCT, so a type reached through several matching
                // definitions appears once per definition. The inner join to MesswertBeschreibung
                // drops definitions that have no matching description row.
                String strSQL = "SELECT mt.ID, mt.Kommentar " +

                                "FROM [PDE].Zuordnung_MesswertDefinition_DefOrderStep AS zmd " +
                                "JOIN [PDE].MesswertDefinition AS md ON zmd.ID_MesswertDefinition = md.ID " +
                                "JOIN [PDE].MesswertBeschreibung AS mb ON md.ID_MesswertBeschreibung = mb.ID " +
                                "JOIN [PDE].MesswertTyp AS mt ON md.ID_MesswertTyp = mt.ID " +

                                "WHERE zmd.PartNum = '" + (articleID ?? "").Replace("'", "''") + "' AND zmd.OrderStep = " + Convert.ToString(orderStepID) + " AND zmd.CallNum = " + Convert.ToString(callNumber) +
                                " AND md.ID_MesswertBeschreibung = " + Convert.ToString(measurementDescriptionID) + " AND mt.ID <> 1" +
                                " ORDER BY mt.Kommentar ASC";


                using (BAPIConnection conn = new BAPIConnection())
                {
                    SqlDataReader dr = conn.executeSQLReader(strSQL);

                    while (dr.Read())
                    {
                        DataRow _newRow = measurementTypes.NewRow();

                        // Same row layout as the reference types: running number, ID as text ("0"
                        // for NULL), comment ("" for NULL).
                        _newRow[0] = measurementTypes.Rows.Count + 1;
                        _newRow[1] = DBNull.Value.Equals(dr["ID"]) ? "0" : Convert.ToString(dr["ID"]);
                        _newRow[2] = DBNull.Value.Equals(dr["Kommentar"]) ? "" : Convert.ToString(dr["Kommentar"]);

                        //Messwerttyp zur Grundtabelle hinzufügen
                        measurementTypes.Rows.Add(_newRow);
                    }
                }

                return measurementTypes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Resolves the definition's description ID and then lists every definition of that
        /// description. First throws when no definition has this ID; the catch logs that and
        /// returns null. A definition without a description also gives null, but without a log
        /// entry.
        /// </summary>
        public DataTable fillMeasurementTypeTableForMeasurementDefinition(DataTable measurementTypeTable, Int32 measurementDefinitionID)
        {
            try
            {
                MesswertDefinition measurementDefinition = _context.MesswertDefinition.Where(md => md.ID == measurementDefinitionID).First();
                if (measurementDefinition != null && measurementDefinition.ID_MesswertBeschreibung != null)
                {
                    //Messwerttypen bestimmen
                    DataTable measurementTypeSourceTable = this.fillMeasurementTypeTableForMeasurementDescription(measurementTypeTable, measurementDefinition.ID_MesswertBeschreibung);
                    measurementTypeTable.Merge(measurementTypeSourceTable);
                    return measurementTypeTable;
                }
                return null;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Messwert mit ID = " + Convert.ToString(measurementDefinitionID) + ": Laden der Messwerttypenliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Shared entry point, also called by the definition-based method above with the
        /// description ID it resolved.
        /// </summary>
        public DataTable fillMeasurementTypeTableForMeasurementDescription(DataTable measurementTypeTable, int? measurementDescriptionID)
        {
            //Messwerttypen bestimmen
            try
            {
                DataTable measurementTypeSourceTable = this.fillMeasurementTypesForMeasurementDescription(measurementTypeTable, measurementDescriptionID);
                measurementTypeTable.Merge(measurementTypeSourceTable);
                return measurementTypeTable;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Messwertbeschreibung mit ID = " + Convert.ToString(measurementDescriptionID) + ": Laden der Messwerttypenliste fehlgeschlagen. - ", ex);
                return null;
            }
        }
        private DataTable fillMeasurementTypesForMeasurementDescription(DataTable measurementTypes, int? measurementDescriptionID)
        {
            try
            {
                // Selects md.id, the definition ID, paired with its type's comment. Column 1 of
                // each row therefore holds a measurement definition ID, not a type ID. Rows follow
                // the definitions' SortierIndex.
                String strSQL = "SELECT md.id, mt.Kommentar " +

                                "FROM [PDE].MesswertDefinition AS md " +
                                "JOIN [PDE].MesswertTyp AS mt ON md.ID_MesswertTyp = mt.ID " +

                                "WHERE md.ID_MesswertBeschreibung = " + Convert.ToString(measurementDescriptionID) +
                                " ORDER BY md.SortierIndex ASC";

                using (BAPIConnection conn = new BAPIConnection())
                {
                    SqlDataReader dr = conn.executeSQLReader(strSQL);

                    while (dr.Read())
                    {
                        DataRow _newRow = measurementTypes.NewRow();

                        _newRow[0] = measurementTypes.Rows.Count + 1;
                        // "ID" finds the selected column md.id because SqlDataReader's name lookup
                        // falls back to a case-insensitive match.
                        _newRow[1] = DBNull.Value.Equals(dr["ID"]) ? "0" : Convert.ToString(dr["ID"]);
                        _newRow[2] = DBNull.Value.Equals(dr["Kommentar"]) ? "" : Convert.ToString(dr["Kommentar"]);

                        //Messwerttyp zur Grundtabelle hinzufügen
                        measurementTypes.Rows.Add(_newRow);
                    }
                }
                return measurementTypes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region Measurement ReferenceUnit
        /// <summary>
        /// Same resolution as the measurement-type variant. The description ID found on the
        /// definition picks the unit list; a missing definition or a null description ID yields
        /// null.
        /// </summary>
        public DataTable fillMeasurementReferenceUnitTableForMeasurementDefinition(DataTable measurementReferenceUnitTable, Int32 measurementDefinitionID)
        {
            try
            {
                MesswertDefinition measurementDefinition = _context.MesswertDefinition.Where(md => md.ID == measurementDefinitionID).First();
                if (measurementDefinition != null && measurementDefinition.ID_MesswertBeschreibung != null)
                {
                    //Messwerteinheiten bestimmen
                    DataTable measurementReferenceUnitSourceTable = this.fillMeasurementReferenceUnitTableForMeasurementDescription(measurementReferenceUnitTable, measurementDefinition.ID_MesswertBeschreibung);
                    measurementReferenceUnitTable.Merge(measurementReferenceUnitSourceTable);
                    return measurementReferenceUnitTable;
                }
                return null;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Messwert mit ID = " + Convert.ToString(measurementDefinitionID) + ": Laden der Referenzeinheitenliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Shared entry point for the unit list, also reached from the definition-based method
        /// above.
        /// </summary>
        public DataTable fillMeasurementReferenceUnitTableForMeasurementDescription(DataTable measurementReferenceUnitTable, int? measurementDescriptionID)
        {
            //Messwerteinheiten bestimmen
            try
            {
                DataTable measurementReferenceUnitSourceTable = this.fillMeasurementReferenceUnitsForMeasurementDescription(measurementReferenceUnitTable, measurementDescriptionID);
                measurementReferenceUnitTable.Merge(measurementReferenceUnitSourceTable);
                return measurementReferenceUnitTable;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Messwertbeschreibung mit ID = " + (measurementDescriptionID == null ? "" : Convert.ToString(measurementDescriptionID)) + ": Laden der Referenzeinheitenliste fehlgeschlagen. - ", ex);
                return null;
            }
        }
        private DataTable fillMeasurementReferenceUnitsForMeasurementDescription(DataTable measurementReferenceUnits, int? measurementDescriptionID)
        {
            try
            {
                // Combines the description's own unit with the unit row whose ID is 0, sorted
                // ascending by ID. For a description with unit 5 this gives the rows 0, then 5.
                // UNION removes duplicates, so a description whose unit is 0 yields one row. An
                // unknown description still yields the ID 0 row if it exists.
                String strSQL = "SELECT e.ID, e.Einheit " +
                                "FROM [PDE].MesswertBeschreibung AS mb " +
                                "JOIN [PDE].Einheit AS e ON mb.ID_Einheit = e.ID " +
                                "WHERE mb.ID = " + Convert.ToString(measurementDescriptionID) + " " +

                                "UNION " +

                                "SELECT e.ID, e.Einheit " +
                                "FROM [PDE].Einheit AS e " +
                                "WHERE e.ID = 0 " +

                                "ORDER BY e.ID";
                using (BAPIConnection conn = new BAPIConnection())
                {
                    SqlDataReader dr = conn.executeSQLReader(strSQL);

                    while (dr.Read())
                    {
                        DataRow _newRow = measurementReferenceUnits.NewRow();

                        // Running number, unit ID as text ("0" for NULL) and unit name ("" for
                        // NULL), in the same layout as the other lists.
                        _newRow[0] = measurementReferenceUnits.Rows.Count + 1;
                        _newRow[1] = DBNull.Value.Equals(dr["ID"]) ? "0" : Convert.ToString(dr["ID"]);
                        _newRow[2] = DBNull.Value.Equals(dr["Einheit"]) ? "" : Convert.ToString(dr["Einheit"]);

                        //Messwerteinheiten zur Grundtabelle hinzufügen
                        measurementReferenceUnits.Rows.Add(_newRow);
                    }
                }
                return measurementReferenceUnits;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Measurement
        /// <summary>
        /// Matches on all five keys and eager-loads the definition with its description, type and
        /// the description's unit. It also loads the group and the mapping's own reference unit and
        /// reference type, so callers can read these navigations without more queries. If nothing
        /// matches, First throws and the method logs and returns null.
        /// </summary>
        public Zuordnung_MesswertDefinition_DefOrderStep getOrderStepMeasurementForOrderStep(String articleID, Int16 orderStepID, Int16 callNumber, Int32 measurementDefinitionID, Int32 measurementGroupID)
        {
            try
            {
                return _context.Zuordnung_MesswertDefinition_DefOrderStep
                    .Where(zmd => zmd.PartNum == articleID && zmd.OrderStep == orderStepID && zmd.CallNum == callNumber && zmd.ID_MesswertDefinition == measurementDefinitionID && zmd.ID_MesswertGruppe == measurementGroupID)
                    .Include(mb => mb.MesswertDefinition.MesswertBeschreibung)
                    .Include(mg => mg.MesswertGruppe).Include(mt => mt.MesswertDefinition.MesswertTyp).Include(e => e.MesswertDefinition.MesswertBeschreibung.Einheit).Include(re => re.Einheit).Include(rt => rt.MesswertTyp).First();
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden des Messwerts für Arbeitsgang = " + Convert.ToString(orderStepID) + " und CallNum = " + Convert.ToString(callNumber) + " des Artikels " + articleID + " mit Messwert = " + Convert.ToString(measurementDefinitionID) +
                    " und Messwertgruppe = " + Convert.ToString(measurementGroupID) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }
        #endregion

        #region Helper Functions
        /// <summary>
        /// Returns the unit name of one measurement description as a single scalar.
        /// </summary>
        public String getUnitForMeasurementDescription(int measurementDescriptionID)
        {
            try
            {
                String strSQL = "SELECT e.Einheit " +
                                "FROM [PDE].MesswertBeschreibung AS mb " +
                                "JOIN [PDE].Einheit AS e " +
                                " ON mb.ID_Einheit = e.ID " +
                                "WHERE mb.ID = " + Convert.ToString(measurementDescriptionID);

                using (BAPIConnection conn = new BAPIConnection())
                {
                    // A null or DBNull scalar converts to an empty string, so a null return from
                    // this method only signals a logged exception.
                    return Convert.ToString(conn.executeScalar(strSQL));
                }
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Messwertbeschreibung mit ID = " + Convert.ToString(measurementDescriptionID) + ": Bestimmung der Messwerteinheit fehlgeschlagen. - ", ex);
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Empty: the context passed to the constructor is neither created nor disposed here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
