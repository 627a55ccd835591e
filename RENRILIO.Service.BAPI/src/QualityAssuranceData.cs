/*
 * Loads article numbers (SachNr) from the QSHeader table, either as DataTable rows read with raw
 * SQL or as a single entity from the injected BDE context. Each public fill method hands the
 * caller's table to a private helper. The helper opens its own BAPIConnection, appends one row per
 * SachNr to that same table and returns it, and the wrapper then merges the result back. Any
 * failure is logged and turned into null. The order-step variant sorts by SachNr and numbers its
 * rows, while the structure variant keys each row by the SachNr itself.
 */
using System;
using System.Data;
using System.Linq;

using ServiceLog;
using System.Data.Entity.Core.Objects;

using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI
{
	/// <summary>
	/// Datenzugriff auf Sachnummern des Qualitätswesens.
	/// </summary>
	public class QualityAssuranceData : IDisposable
	{
		/// <summary>
		/// The context comes from the caller, and Dispose below does nothing, so the context's
		/// lifetime stays with whoever created it.
		/// </summary>
		private BDEEntities _context = null;
		
		public QualityAssuranceData(BDEEntities context)
		{
			_context = context;
		}
		
		#region ADO.NET
		/// <summary>
		/// The DataSet must contain a table named QualityAssurance. If that table is missing or the
		/// helper throws, the error is logged and null is returned instead of the DataSet.
		/// </summary>
		public DataSet fillQualityAssuranceStructure(DataSet qualityAssuranceStructure)
		{
			try
			{
				qualityAssuranceStructure.Tables["QualityAssurance"].Merge(fillQualityAssurances(qualityAssuranceStructure.Tables["QualityAssurance"]));
				
				return qualityAssuranceStructure;
			}
			catch (Exception ex)
			{
				Logging.Error("Laden der Sachnummernliste fehlgeschlagen. - ", ex);
				return null;
			}
		}
		/// <summary>
		/// Exceptions are rethrown here and caught by the public wrapper, which does the logging.
		/// </summary>
		private DataTable fillQualityAssurances(DataTable qualityAssurances)
		{
			try
			{
				string query = "SELECT SachNr " +
								"FROM QSHeader";
				
				using (BAPIConnection bapiConnection = new BAPIConnection())
				
				{
					System.Data.SqlClient.SqlDataReader sqlDataReader = bapiConnection.executeSQLReader(query);
					
					while (sqlDataReader.Read())
					{
						DataRow row = qualityAssurances.NewRow();
						// Each row carries SachNr three times, as access key, ID and article code.
						// A NULL SachNr gives an empty string in all three columns.
						row[(int)QualityAssuranceList.AccessKey] = (System.DBNull.Value.Equals(sqlDataReader["SachNr"])) ? "" : Convert.ToString(sqlDataReader["SachNr"]);
						row[(int)QualityAssuranceList.ID] = (System.DBNull.Value.Equals(sqlDataReader["SachNr"])) ? "" : Convert.ToString(sqlDataReader["SachNr"]);
						row[(int)QualityAssuranceList.ArticleCode] = (System.DBNull.Value.Equals(sqlDataReader["SachNr"])) ? "" : Convert.ToString(sqlDataReader["SachNr"]);
						qualityAssurances.Rows.Add(row);
					}
				}
				
				return qualityAssurances;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		#endregion
		
		#region LINQ
		public QSHeader getQualityAssurance(string articleCode)
		{
			try
			{
				// First throws when no header has this SachNr, so an unknown article code ends up
				// in the log and yields null rather than an exception.
				return _context.QSHeader.Where(qsh => qsh.SachNr == articleCode).First();
			}
			catch (Exception ex)
			{
				Logging.Error("Laden der Sachnummer mit ID = " + articleCode + " fehlgeschlagen. - ", ex);
				return null;
			}
		}
		#endregion
		
		
		
		
		#region ADO.NET
		public DataTable fillQualityAssuranceTableForOrderStep(DataTable qualityAssuranceTable)
		{
			try
			{
				qualityAssuranceTable.Merge(fillQualityAssurancesForOrderStep(qualityAssuranceTable));
				
				return qualityAssuranceTable;
			}
			catch (Exception ex)
			{
				Logging.Error("Laden der Suchnummerliste fehlgeschlagen. - ", ex);
				return null;
			}
		}
		
		private DataTable fillQualityAssurancesForOrderStep(DataTable qualityAssurances)
		{
			try
			{
				string query = "SELECT SachNr " +
								"FROM QSHeader " +
								"ORDER BY SachNr";
				
				using (BAPIConnection bapiConnection = new BAPIConnection())
				{
					
					System.Data.SqlClient.SqlDataReader sqlDataReader = bapiConnection.executeSQLReader(query);
					
					while (sqlDataReader.Read())
					{
						DataRow row = qualityAssurances.NewRow();
						// Access keys are running numbers taken from the current row count. With
						// an empty table the first row read gets 1 and the next gets 2; if the
						// table already holds 3 rows, numbering continues at 4.
						row[(int)QualityAssuranceList.AccessKey] = qualityAssurances.Rows.Count + 1;
						// A NULL SachNr gives the ID "0" here but an empty article code on the
						// next line.
						row[(int)QualityAssuranceList.ID] = (System.DBNull.Value.Equals(sqlDataReader["SachNr"])) ? "0" : Convert.ToString(sqlDataReader["SachNr"]);
						row[(int)QualityAssuranceList.ArticleCode] = (System.DBNull.Value.Equals(sqlDataReader["SachNr"])) ? "" : Convert.ToString(sqlDataReader["SachNr"]);
						qualityAssurances.Rows.Add(row);
					}
				}
				
				return qualityAssurances;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		#endregion

		#region IDisposable

		public void Dispose()
		{
		}

		#endregion
	}
}
