using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ServiceLog;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using System.Data.SqlClient;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Klassen-Beschreibung: "CounterClass".
    /// </summary>
    public class CounterClassData : IDisposable
    {
        // Initialisieren des Datencontext.
        private BDEEntities _context = null;
        
        #region Klassen-Konstruktor

        /// <summary>
        /// Initialisiert eine neue Instanz der Klasse <see cref="CounterClassData"/>.
        /// </summary>
        /// <param name="context">The context.</param>
        public CounterClassData(BDEEntities context)
        {
            _context = context;
        }

        /// <summary>
        /// Fills the counter class structure.
        /// </summary>
        /// <param name="counterClassStructure">The counter class structure.</param>
        /// <returns></returns>
        public DataSet fillCounterClassStructure(DataSet counterClassStructure)
        {
            try
            {
                DataTable counterClasses = fillCounterClasses(counterClassStructure.Tables["CounterClass"]);
                counterClassStructure.Tables["CounterClass"].Merge(counterClasses);

                return counterClassStructure;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Zählerklassenliste fehlgeschlagen. - ", ex);
                return null;
            }
        } // End of the function fillCounterClassStructure
        private DataTable fillCounterClasses(DataTable counterClasses)
        {
            try
            {
                // There is no ORDER BY, so the row order is whatever the database returns.
                string sqlString = "SELECT ID, Name FROM CounterClasses";

                using (BAPIConnection apiConn = new BAPIConnection())
                {
                    SqlDataReader resultReader = apiConn.executeSQLReader(sqlString);
                    while (resultReader.Read())
                    {
                        DataRow newRow = counterClasses.NewRow(); // new DataRow from DataTable
                        // Ergebniszeile mit Ausgabe-Tabelle belegen.
                        newRow[(int)CounterClasses.CounterClassesEnum.CNT] = System.DBNull.Value.Equals(resultReader["ID"]) ? "0" : Convert.ToString(resultReader["ID"]);
                        newRow[(int)CounterClasses.CounterClassesEnum.ID] = System.DBNull.Value.Equals(resultReader["ID"]) ? "0" : Convert.ToString(resultReader["ID"]);
                        newRow[(int)CounterClasses.CounterClassesEnum.Name] = System.DBNull.Value.Equals(resultReader["Name"]) ? "" : Convert.ToString(resultReader["Name"]);

                        counterClasses.Rows.Add(newRow);
                    } // End of while loop
                } // End of the using

                return counterClasses;
            }
            catch (System.Exception e)
            {
                throw e;
            }
        } // End of the function fillCounterClasses

        /// <summary>
        /// Gets all counter classes.
        /// </summary>
        /// <returns></returns>
        public List<CounterClasses> getAllCounterClasses()
        {
            try
            {
                // select all counter classes in database table CounterClasses
                IQueryable<CounterClasses> query = from cc in _context.CounterClasses
                                                   select cc;
                List<CounterClasses> counterClassesAfterQuery = query.ToList();

                return counterClassesAfterQuery;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden aller Zählerklassen fehlgeschlagen. - ", ex);
                return new List<CounterClasses>();
            }
        } // End of the function getAllCounterClasses

        /// <summary>
        /// Gets the counter class.
        /// </summary>
        /// <param name="counterClassID">The counter class ID.</param>
        /// <returns></returns>
        public CounterClasses getCounterClass(int counterClassID)
        {
            try
            {
                // get the first position that match the counter class ID.
                CounterClasses ccAfterQuery = _context.CounterClasses.Where(cc => cc.ID == counterClassID).First();
                return ccAfterQuery;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Zählerklasse mit ID = " + Convert.ToString(counterClassID) + " fehlgeschlagen. - ", ex);
                return null;
            }
        } // End of the function getCounterClass

        /// <summary>
        /// Fills the counter class bahavior table.
        /// </summary>
        /// <param name="counterClassBehaviorTable">The counter class behavior table.</param>
        /// <returns></returns>
        public DataTable fillCounterClassBahaviorTable(DataTable counterClassBehaviorTable)
        {
            try
            {
                DataTable counterClassBehaviors = fillCounterClassBehaviors(counterClassBehaviorTable);
                counterClassBehaviorTable.Merge(counterClassBehaviors);

                return counterClassBehaviorTable;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Zählverhaltenliste fehlgeschlagen. - ", ex);
                return null;
            }
        } // End of the function fillCounterClassBahaviorTable
        private DataTable fillCounterClassBehaviors(DataTable counterClassBehaviors)
        {
            try
            {
                // Only IDs 0 to 4 are loaded here, while getAllCounterClassBehaviors uses ID <= 3;
                // the two lists do not match.
                string sqlString = "SELECT ID, Name FROM CounterClasses WHERE ID IN (0, 1, 2, 3, 4)";

                using (BAPIConnection apiConn = new BAPIConnection())
                {
                    SqlDataReader resultReader = apiConn.executeSQLReader(sqlString);
                    while (resultReader.Read())
                    {
                        DataRow newRow = counterClassBehaviors.NewRow(); // new DataRow from DataTable
                        // Ergebniszeile mit Ausgabe-Tabelle belegen.
                        newRow[(int)CounterClasses.CounterClassesEnum.CNT] = counterClassBehaviors.Rows.Count + 1;
                        newRow[(int)CounterClasses.CounterClassesEnum.ID] = System.DBNull.Value.Equals(resultReader["ID"]) ? "0" : Convert.ToString(resultReader["ID"]);
                        newRow[(int)CounterClasses.CounterClassesEnum.Name] = System.DBNull.Value.Equals(resultReader["Name"]) ? "" : Convert.ToString(resultReader["Name"]);

                        counterClassBehaviors.Rows.Add(newRow);
                    } // End of while loop
                } // End of the using

                return counterClassBehaviors;
            }
            catch (System.Exception e)
            {
                throw e;
            }
        } // End of the function fillCounterClassBehaviors

        /// <summary>
        /// Gets all counter class behaviors.
        /// </summary>
        /// <returns></returns>
        public List<CounterClasses> getAllCounterClassBehaviors()
        {
            try
            {
                // select all counter class behaviors in database table CounterClasses
                List<CounterClasses> counterClassBehaviors = new List<CounterClasses>(_context.CounterClasses.Where(cc => cc.ID <= 3));
                return counterClassBehaviors;

            }
            catch (Exception ex)
            {
                Logging.Error("Laden aller Zählverhalten fehlgeschlagen. - ", ex);
                return new List<CounterClasses>();
            }
        } // End of the function getAllCounterClassBehaviors

        /// <summary>
        /// Gets the counter class behavior.
        /// </summary>
        /// <param name="counterClassID">The counter class ID.</param>
        /// <returns></returns>
        public int? getCounterClassBehavior(int counterClassID)
        {
            try
            {
                // get the first position that match the counter class ID
                int? counterClassBehaviorAfterQuery = _context.CounterClasses.Where(cc => cc.ID == counterClassID).Select(cc => cc.CountBehaviorID).First();
                return counterClassBehaviorAfterQuery;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden des Zählverhaltens für Zählerklasse mit ID = " + Convert.ToString(counterClassID) + " fehlgeschlagen. - ", ex);
                return null;
            }
        } // End of the function getCounterClassBehavior

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The context is passed in by the caller and is not disposed here; the caller owns it.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
