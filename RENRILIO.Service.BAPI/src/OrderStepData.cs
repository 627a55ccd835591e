/*
 * Loads work steps from the Arbeitsgang table in several table layouts and offers two entity-based
 * lookups. Three public fill methods each call a private reader loop. The loop runs a SELECT
 * through a BAPIConnection, appends rows straight into the caller's DataTable and returns that
 * table for merging. On error the fill methods log and return null. One list covers all steps,
 * while the other two keep only rows with ERP_AG = 0, and all three are sorted by DefReihenfolge.
 * getOrderStep and getOrderSteps instead query the BDEEntities context given to the constructor,
 * which this class never disposes.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Collections.Generic;
using RENRILIO.Model.Shared;
using ServiceLog;

namespace RENRILIO.Service.BAPI
{
    public class OrderStepData: IDisposable
    {
        /**
         * Daten-Context
         */
        private BDEEntities _context = null;

        /**
         * Konstruktor
         * 
         * OrderStepData-Objekt
         */
        public OrderStepData(BDEEntities context)
        {
            // The context is used only by getOrderStep and getOrderSteps; the reader-based fill
            // methods open their own connection.
            _context = context;
        }
        
        /**
         * Erzeugt eine Arbeitsgangliste aus der Datenbank und liefert diese 
         * als DataSet zurück 
         */
        public DataSet fillOrderStepStructure(DataSet orderStepStructure)
        {
            try
            {
                // The table is looked up by name, so a DataSet without an "OrderStep" table ends
                // in an exception that is logged and turned into a null return.
                DataTable orderSteps = fillOrderSteps(orderStepStructure.Tables["OrderStep"]);                
                orderStepStructure.Tables["OrderStep"].Merge(orderSteps);

                return orderStepStructure;
            }
            catch (Exception e)
            {
                // Fehler loggen
                Logging.Error("Laden der Arbeitsgangliste fehlgeschlagen. - ", e);
                return null;
            }
        } //fillOrderStepStructure
                
        /**
         * Felder der OrderDataTable
         */
        private DataTable fillOrderSteps(DataTable orderSteps)
        {
            try
            {
                String sqlStatement = "SELECT ORDERSTEP, STEPNAME, DefReihenfolge " +
                                      "FROM Arbeitsgang " +
                                      "ORDER BY DefReihenfolge";

                using (RENRILIO.Service.BAPI.Utilities.BAPIConnection bapiConnection = new RENRILIO.Service.BAPI.Utilities.BAPIConnection())
                {
                    // The reader is consumed inside the using block, before the connection is
                    // disposed.
                    SqlDataReader dataReader = bapiConnection.executeSQLReader(sqlStatement);
                    while (dataReader.Read())
                    {
                        DataRow dataRow = orderSteps.NewRow();
                        // ORDERSTEP fills the first three columns, STEPNAME the fourth and
                        // DefReihenfolge the fifth. NULL keys become "0" and NULL names an empty
                        // string.
                        dataRow[0] = (DBNull.Value.Equals(dataReader["ORDERSTEP"]) ? "0" : Convert.ToString(dataReader["ORDERSTEP"]));
                        dataRow[1] = (DBNull.Value.Equals(dataReader["ORDERSTEP"]) ? "0" : Convert.ToString(dataReader["ORDERSTEP"]));
                        dataRow[2] = (DBNull.Value.Equals(dataReader["ORDERSTEP"]) ? "0" : Convert.ToString(dataReader["ORDERSTEP"]));
                        dataRow[3] = (DBNull.Value.Equals(dataReader["STEPNAME"]) ? "" : Convert.ToString(dataReader["STEPNAME"]));
                        // For a NULL DefReihenfolge the column keeps the value NewRow gave it,
                        // which is the column default or DBNull.
                        dataRow[4] = DBNull.Value.Equals(dataReader["DefReihenfolge"]) ? dataRow[4] : Convert.ToString(dataReader["DefReihenfolge"]);
                        orderSteps.Rows.Add(dataRow);
                    }
                }

                return orderSteps;
            }
            catch (Exception e)
            {
                throw e;
            }

        } //fillOrderSteps
                
        /**
         * Erzeugt eine Arbeitsgangliste aus der Datenbank und liefert diese 
         * als DataTable zurück 
         */
        public DataTable fillBdeOrderStepTable(DataTable bdeOrderStepTable)
        {
            try
            {
                DataTable orderSteps = fillBdeOrderSteps(bdeOrderStepTable);
                bdeOrderStepTable.Merge(orderSteps);

                // The returned table is the one passed in; a null return means the load failed and
                // was logged.
                return bdeOrderStepTable;
            }
            catch (Exception e)
            {
                // Fehler loggen
                Logging.Error("Laden der BDE-Arbeitsgangliste fehlgeschlagen. - ", e);
                return null;
            }
        } //fillBdeOrderStepTable

        /**
         * Felder der OrderDataTable
         */
        private DataTable fillBdeOrderSteps(DataTable bdeOrderSteps)
        {
            try
            {
                // ERP_AG = 0 limits the list to steps with that flag. Only this filter and the
                // four-column layout set it apart from fillOrderSteps.
                String sqlStatement = "SELECT ORDERSTEP, STEPNAME, DefReihenfolge " +
                                      "FROM Arbeitsgang WHERE ERP_AG = 0 " +
                                      "ORDER BY DefReihenfolge";

                using (RENRILIO.Service.BAPI.Utilities.BAPIConnection bapiConnection = new RENRILIO.Service.BAPI.Utilities.BAPIConnection())
                {
                    SqlDataReader dataReader = bapiConnection.executeSQLReader(sqlStatement);
                    while (dataReader.Read())
                    {
                        DataRow dataRow = bdeOrderSteps.NewRow();
                        dataRow[0] = (DBNull.Value.Equals(dataReader["ORDERSTEP"]) ? "0" : Convert.ToString(dataReader["ORDERSTEP"]));
                        dataRow[1] = (DBNull.Value.Equals(dataReader["ORDERSTEP"]) ? "0" : Convert.ToString(dataReader["ORDERSTEP"]));
                        dataRow[2] = (DBNull.Value.Equals(dataReader["STEPNAME"]) ? "" : Convert.ToString(dataReader["STEPNAME"]));
                        // A NULL order value leaves the column at its NewRow value, as in
                        // fillOrderSteps.
                        dataRow[3] = DBNull.Value.Equals(dataReader["DefReihenfolge"]) ? dataRow[3] : Convert.ToString(dataReader["DefReihenfolge"]);
                        bdeOrderSteps.Rows.Add(dataRow);
                    }
                }

                return bdeOrderSteps;
            }
            catch (Exception e)
            {
                throw e;
            }

        } //fillBdeOrderSteps

        /***
         * Liefert den zur ArbeitsgangsID passenden
         * Arbeitsgang als Entity
         */ 
        public Arbeitsgang getOrderStep(int orderStepID)
        {
            try
            {
                // Laden des Arbeitsgangs
                Arbeitsgang currentOrderStep = _context.Arbeitsgang.Where(a => a.ORDERSTEP == orderStepID).First();

                return currentOrderStep;
            }
            catch
            {
                return null;
            }             
        }
            
        /**
         * Erzeugt eine Arbeitsgangliste aus der Datenbank und liefert diese 
         * als DataTable zurück 
         */
        public DataTable fillOrderStepTableForArticle(DataTable orderStepTable)
        {
            try
            {
                DataTable orderSteps = fillOrderStepsForArticle(orderStepTable);
                orderStepTable.Merge(orderSteps);

                return orderStepTable;
            }
            catch (Exception e)
            {
                // Fehler loggen
                Logging.Error("Laden der Auswahlarbeitsgangliste fehlgeschlagen. - ", e);
                return null;
            }
        } //fillOrderStepTableForArticle
       
        /**
         * Felder der OrderDataTable
         */
        private DataTable fillOrderStepsForArticle(DataTable orderSteps)
        {
            try
            {
                // Same query and filter as fillBdeOrderSteps; the rows differ only in column 0.
                String sqlStatement = "SELECT ORDERSTEP, STEPNAME, DefReihenfolge " +
                                      "FROM Arbeitsgang WHERE ERP_AG = 0 " +
                                      "ORDER BY DefReihenfolge";

                using (RENRILIO.Service.BAPI.Utilities.BAPIConnection bapiConnection = new RENRILIO.Service.BAPI.Utilities.BAPIConnection())
                {
                    SqlDataReader dataReader = bapiConnection.executeSQLReader(sqlStatement);
                    while (dataReader.Read())
                    {
                        DataRow dataRow = orderSteps.NewRow();
                        // Column 0 is a running number counted from the rows already in the table:
                        // with three existing rows the first row read gets 4, the next 5. Each row
                        // is counted before it is added, so each number is one past the previous.
                        dataRow[0] = orderSteps.Rows.Count + 1;
                        dataRow[1] = (DBNull.Value.Equals(dataReader["ORDERSTEP"]) ? "0" : Convert.ToString(dataReader["ORDERSTEP"]));
                        dataRow[2] = (DBNull.Value.Equals(dataReader["STEPNAME"]) ? "" : Convert.ToString(dataReader["STEPNAME"]));
                        dataRow[3] = DBNull.Value.Equals(dataReader["DefReihenfolge"]) ? dataRow[3] : Convert.ToString(dataReader["DefReihenfolge"]);
                        orderSteps.Rows.Add(dataRow);
                    }
                }

                return orderSteps;
            }
            catch (Exception e)
            {
                throw e;
            }

        } //fillOrderStepsForArticle
                
        /**
         * Liefert die Liste der Arbeitsgänge
         */
        public List<Arbeitsgang> getOrderSteps()
        {
            try
            {
                // Loads every Arbeitsgang row into memory. On failure the error is logged and an
                // empty list is returned, so callers cannot tell a failure from an empty table.
                List<Arbeitsgang> orderSteps = _context.Arbeitsgang.Select(os => os).ToList();
                
                return orderSteps;
            }
            catch (Exception e)
            {
                Logging.Error("Laden der Arbeitsgänge fehlgeschlagen. - ",
                              e);

                return new List<Arbeitsgang>();
            }
        } //getOrderSteps
                
        /**
         * IDispusable
         */
        public void Dispose()
        {

        }
        
    } //OrderStepData

} //namespace
