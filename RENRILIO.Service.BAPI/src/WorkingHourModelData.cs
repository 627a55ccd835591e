/*
 * Loads working-hour models from Kal_Modelle, always sorted by AZ_ModelName. The ADO.NET methods
 * fill caller tables through private helpers, each opening its own BAPIConnection and appending
 * rows; the wrappers merge the result back, log failures and return null. The two fill paths run
 * the same query and differ only in the access key: the structure variant uses ID_Model, the user
 * variant a running number. The LINQ methods return entities from the injected context.
 * getWorkingHourModelTable instead returns a new table holding every column and gives back an
 * empty table on failure.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;

using ServiceLog;
using System.Data.Entity.Core.Objects;

using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;


namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Description of WorkingHourModelData.
    /// </summary>
    public class WorkingHourModelData : IDisposable
    {
    	/// <summary>
    	/// Supplied by the caller and not disposed here, because Dispose is empty.
    	/// </summary>
    	private BDEEntities _context = null;
    	
        public WorkingHourModelData(BDEEntities context)
        {
        	_context = context;
        }
    	
        public DataSet fillWorkingHourModelStructure(DataSet workingHourModelStructure)
        {
            try
            {
                // The DataSet must contain a table named WorkingHourModel. If it is missing or
                // loading fails, null is returned after logging.
                workingHourModelStructure.Tables["WorkingHourModel"].Merge(fillWorkingHourModels(workingHourModelStructure.Tables["WorkingHourModel"]));

                return workingHourModelStructure;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Arbeitszeitmodellliste fehlgeschlagen. - ", ex);
                return null;
            }
        }
        private DataTable fillWorkingHourModels(DataTable workingHourModels)
        {
            try
            {
                string query = "SELECT ID_Model, AZ_ModelName " +
                                "FROM Kal_Modelle " +
                                "ORDER BY AZ_ModelName ASC";

                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    System.Data.SqlClient.SqlDataReader sqlDataReader = bapiConnection.executeSQLReader(query);

                    while (sqlDataReader.Read())
                    {
                    	DataRow row = workingHourModels.NewRow();
                        // Here the access key equals ID_Model, so rows are keyed by model, with a
                        // NULL ID giving "0" in both columns.
                        row[(int)WorkingHourModelList.AccessKey] = (System.DBNull.Value.Equals(sqlDataReader["ID_Model"])) ? "0" : Convert.ToString(sqlDataReader["ID_Model"]);
                        row[(int)WorkingHourModelList.ID] = (System.DBNull.Value.Equals(sqlDataReader["ID_Model"])) ? "0" : Convert.ToString(sqlDataReader["ID_Model"]);
                        row[(int)WorkingHourModelList.Name] = (System.DBNull.Value.Equals(sqlDataReader["AZ_ModelName"])) ? "" : Convert.ToString(sqlDataReader["AZ_ModelName"]);
                        workingHourModels.Rows.Add(row);
                    }
                }

                return workingHourModels;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #region LINQ

        public List<Kal_Modelle> getWorkingHourModels()
        {
            try
            {
                // Sorted by model name like the SQL queries. A failure yields an empty list, not
                // null.
                return _context.Kal_Modelle.OrderBy(km => km.AZ_ModelName).ToList();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden aller Arbeitszeitmodelle fehlgeschlagen. - ", ex);
                return new List<Kal_Modelle>();
            }
        }
        #endregion
        
        #region ADO.NET
        public DataTable fillWorkingHourModelTableForUser(DataTable workingHourModelTable)
        {
            try
            {
                workingHourModelTable.Merge(fillWorkingHourModelsForUser(workingHourModelTable));

                return workingHourModelTable;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Arbeitszeitmodellliste fehlgeschlagen. - ", ex);
                return null;
            }
        }
        private DataTable fillWorkingHourModelsForUser(DataTable workingHourModels)
        {
            try
            {
                string query = "SELECT ID_Model, AZ_ModelName " +
                                "FROM Kal_Modelle " +
                                "ORDER BY AZ_ModelName ASC";

                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    System.Data.SqlClient.SqlDataReader sqlDataReader = bapiConnection.executeSQLReader(query);

                    while (sqlDataReader.Read())
                    {
                    	DataRow row = workingHourModels.NewRow();
                        // Running number from the current row count instead of ID_Model. An empty
                        // table gets keys 1, 2, 3 in name order.
                        row[(int)WorkingHourModelList.AccessKey] = workingHourModels.Rows.Count + 1;
                        row[(int)WorkingHourModelList.ID] = (System.DBNull.Value.Equals(sqlDataReader["ID_Model"])) ? "0" : Convert.ToString(sqlDataReader["ID_Model"]);
                        row[(int)WorkingHourModelList.Name] = (System.DBNull.Value.Equals(sqlDataReader["AZ_ModelName"])) ? "" : Convert.ToString(sqlDataReader["AZ_ModelName"]);
                        workingHourModels.Rows.Add(row);
                    }
                }

                return workingHourModels;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        public Kal_Modelle getWorkingHourModel(int workingHourModelID)
        {
            try
            {
                // First throws when no model has this ID, so an unknown ID is logged and returns
                // null.
                return _context.Kal_Modelle.Where(whm => whm.ID_Model == workingHourModelID).First();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden des Arbeitszeitmodells mit ID_Model = " + workingHourModelID + " fehlgeschlagen. - ", ex);
                return null;
            }

        }
        
        
        public DataTable getWorkingHourModelTable()
        {
        	try
        	{
        		// Selects every column of Kal_Modelle. The result is a new table from
        		// executeDataTable, not rows added to a caller's table.
        		string query = "SELECT * FROM Kal_Modelle " +
        						"ORDER BY AZ_ModelName ASC";
        		
        		using (BAPIConnection bapiConnection = new BAPIConnection())
        		{
        			return bapiConnection.executeDataTable(query);
        		}
        	}
        	catch (Exception ex)
        	{
        		Logging.Error("Laden der Arbeitszeitmodellliste fehlgeschlagen. - ", ex);
        		// Returns an empty DataTable rather than null, unlike the fill methods above, so
        		// callers need no null check.
        		return new DataTable();
        	}
        }
        
        #region IDisposable

        public void Dispose()
        {
        }

        #endregion
    }
}
