/*
 * Reads the machine care types from the database in two forms. getAllMachineCareTypes returns
 * Wartungstyp entities from the injected context, ordered by name. fillMachineCareTypeTable
 * appends rows to a table the caller supplies, using a raw SQL reader over a short-lived
 * BAPIConnection. Failures are logged and turned into a null table or an empty list rather than
 * thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceLog;


using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using RENRILIO.Service.BAPI.Utilities;

using RENRILIO.Model.Shared;

namespace RENRILIO.Service.BAPI
{
	public class MachineCareTypeData: IDisposable
	{
		#region Members

		/// <summary>
		/// Supplied by the caller; Dispose does not touch it, so the caller keeps ownership of the
		/// context.
		/// </summary>
		private MData_VollIte_Entities _context = null;

		#endregion

		#region Constructors

		public MachineCareTypeData(MData_VollIte_Entities context)
		{
			_context = context;
		}

		#endregion
		
		#region Public Methods

		public DataTable fillMachineCareTypeTable(DataTable machineCareTypeTable)
		{
			DataTable machineCareTypes;

			try
			{
				// complete the original table with the machine care types
				machineCareTypes = fillMachineCareTypes(machineCareTypeTable);
				// fillMachineCareTypes adds its rows to the passed table and returns that same
				// instance, so the rows are already in place before Merge runs.
				machineCareTypeTable.Merge(machineCareTypes);
			}
			catch (Exception ex)
			{
                Logging.Error("Laden der Wartungstypliste fehlgeschlagen. - ", ex);
				// A null return is the only failure signal, so callers must check for it before
				// using the table.
				machineCareTypeTable = null;
			}

			return machineCareTypeTable;
		}

		public List<Wartungstyp> getAllMachineCareTypes()
		{
			// create a new list of machine care types
			List<Wartungstyp> machineCareTypes;
			try
			{
				// On failure the list comes back empty, so an empty result can mean either no rows
				// or an error that was logged.
				machineCareTypes = _context.Wartungstyp.OrderBy(p => p.Name).ToList();
			}
			catch (Exception ex)
			{
				Logging.Error("Laden aller Wartungstypen fehlgeschlagen. - ", ex);
				machineCareTypes = new List<Wartungstyp>();
			} 

			// return the result
			return machineCareTypes;
		}

		#endregion

		#region Private Methods
	
		#region Fill Wartungstyp-Table
		// fills the machine care type table with all machine care types
		private DataTable fillMachineCareTypes(DataTable machineCareTypes)
		{
			try
			{

				string dataCommand = @"SELECT ID, Name FROM [RM.WARTUNG].Wartungstyp ORDER BY Name ASC";

				using (BAPIConnection connection = new BAPIConnection())
				{
					SqlDataReader reader = connection.executeSQLReader(dataCommand);
					
					while (reader.Read())
					{
						DataRow machineCareType = machineCareTypes.NewRow();
						// Rows.Count is read before Add, so a table that already holds 3 rows
						// gives the new row the number 4.
						machineCareType[0] = machineCareTypes.Rows.Count + 1;
						// Columns are addressed by position, so the target table needs at least
						// three columns in the order number, ID and name.
						machineCareType[1] = (DBNull.Value.Equals(reader["ID"])) ? "0" : Convert.ToString(reader["ID"]);
						machineCareType[2] = (DBNull.Value.Equals(reader[ "Name"])) ? "" : Convert.ToString(reader["Name"]);

						machineCareTypes.Rows.Add(machineCareType);
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return machineCareTypes;
		}

		#endregion

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion
	}
}
