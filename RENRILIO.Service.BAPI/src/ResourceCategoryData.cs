/*
 * Reads resource categories from the [RM] schema and checks maintenance orders. LINQ methods
 * return entities or an icon dictionary from the injected context and fall back to an empty list,
 * empty dictionary or null after logging a failure. The ADO.NET methods open their own
 * BAPIConnection per call and append rows to a caller-supplied DataTable, numbering them from the
 * current row count. The search variant goes through a private helper whose result is merged back
 * into the same table. isNewIAAlreadyCreated answers a yes/no question with a single query and
 * treats any error as a yes.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Collections.Generic;
using System.IO;

using ServiceLog;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI
{
	/// <summary>
	/// Der Datenzugriff auf die Ressourcenkategorien.
	/// </summary>
	public class ResourceCategoryData : IDisposable
	{
		/// <summary>
		/// Supplied by the caller and not disposed here, since Dispose is empty.
		/// </summary>
		private MData_VollIte_Entities _context = null;
		
		public ResourceCategoryData(MData_VollIte_Entities context)
		{
			_context = context;
		}
		
		#region LINQ
		
		/// <summary>
		/// Ermittlung aller Ressourcenkategorien die in der Datenbank angelegt sind.
		/// </summary>
		/// <returns>Die Liste der Ressourcenkategorien.</returns>
		public List<Kategorie> getAllResourceCategories()
		{
			try
			{
				// On failure this logs and returns an empty list, so callers such as
				// getResourceCategoryImages see no categories rather than an exception.
				return _context.Kategorie.Select(k => k).ToList();
			}
			catch (Exception ex)
			{
				Logging.Error("Laden aller Ressourcenkategorien fehlgeschlagen. - ", ex);
				return new List<Kategorie>();
			}
		}


		/// <summary>
		/// Ermittelt die Ressourcenkategorieicons.
		/// </summary>
		/// <returns>Das Dictionary mit den Icons.</returns>
		public Dictionary<string, byte[]> getResourceCategoryImages()
		{
			try
			{
				Dictionary<string, byte[]> dirIcons = new Dictionary<string, byte[]>();
				List<Kategorie> lstKategorie = getAllResourceCategories();

				foreach (Kategorie k in lstKategorie)
				{
					// Categories without an icon are skipped. Keys are the category ID as text, so
					// a category with ID 5 is stored under "5".
					if (k.Icon != null)
					{
						MemoryStream ms = new MemoryStream(k.Icon);
						// A duplicate key would make Add throw, and the catch below turns that
						// into an empty dictionary.
						dirIcons.Add(Convert.ToString(k.ID), k.Icon);
					}
				}

				return dirIcons;
			}
			catch (Exception ex)
			{
				Logging.Error("Laden der Ressourcenkategorieicons fehlgeschlagen. - ", ex);
				return new Dictionary<string, byte[]>();
			}
		}


		/// <summary>
		/// Ermittlung einer Ressourcenkategorie anhand des Identifikators.
		/// </summary>
		/// <param name="resourceCategoryID">Der Identifikator der Ressourcenkategorie.</param>
		/// <returns>Die Ressourcenkategorie.</returns>
		public Kategorie getResourceCategory(int resourceCategoryID)
		{
			try
			{
				// Include loads the Kategorienaufbau navigation data together with the category.
				// First throws when no category has this ID, which is logged and yields null.
				return _context.Kategorie.Where(k => k.ID == resourceCategoryID).Include(ka => ka.Kategorienaufbau).First();                
			}
			catch (Exception ex)
			{
				Logging.Error("Laden des Ressourcenkategorie mit ID = " + Convert.ToString(resourceCategoryID) + " fehlgeschlagen. - ", ex);
				return null;
			}
			
		}
		
		#endregion
		
		#region ADO.NET
		public DataTable fillResourceCategoryTable(DataTable resourceCategoryTable)
		{
			try
			{
				// The inner join yields one row per structure entry. A category used in several
				// Kategorienaufbau rows therefore appears several times with different
				// StructureIDs, and a category with no structure entry does not appear at all.
				string query = "SELECT ka.ID AS StructureID, ka.ID_Base AS StructureBaseID, k.ID, k.Name " +
								"FROM [RM].Kategorienaufbau AS ka " +
								"JOIN [RM].Kategorie AS k ON ka.ID_Kategorie = k.ID";
				
				using (BAPIConnection bapiConnection = new BAPIConnection())
				{
					System.Data.SqlClient.SqlDataReader sqlDataReader = bapiConnection.executeSQLReader(query);
					
					while (sqlDataReader.Read())
					{
						DataRow row = resourceCategoryTable.NewRow();
						// Running number from the current row count: the first row added to an
						// empty table gets 1. NULL values in the following columns become "0", the
						// name included.
						row[(int)ResourceCategoryList.AccessKey] = resourceCategoryTable.Rows.Count + 1;
						row[(int)ResourceCategoryList.ID] = (System.DBNull.Value.Equals(sqlDataReader["ID"])) ? "0" : Convert.ToString(sqlDataReader["ID"]);
						row[(int)ResourceCategoryList.StructureID] = (System.DBNull.Value.Equals(sqlDataReader["StructureID"])) ? "0" : Convert.ToString(sqlDataReader["StructureID"]);
						row[(int)ResourceCategoryList.StructureBaseID] = (System.DBNull.Value.Equals(sqlDataReader["StructureBaseID"])) ? "0" : Convert.ToString(sqlDataReader["StructureBaseID"]);
						row[(int)ResourceCategoryList.Name] = (System.DBNull.Value.Equals(sqlDataReader["Name"])) ? "0" : Convert.ToString(sqlDataReader["Name"]);
						resourceCategoryTable.Rows.Add(row);
					}
				}
				
				return resourceCategoryTable;
			}
			catch (Exception ex)
			{
				Logging.Error("Laden der Ressourcenkategorienliste fehlgeschlagen. - ", ex);
				return null;
			}
		}
		/// <summary>
		/// Unlike fillResourceCategoryTable, this goes through a helper and merges the helper's
		/// result back into the given table, logging and returning null on failure.
		/// </summary>
		public DataTable fillResourceCategoryTableForSearch(DataTable resourceCategoryTable)
		{
			try
			{
				resourceCategoryTable.Merge(fillResourceCategoriesForSearch(resourceCategoryTable));
				
				return resourceCategoryTable;
			}
			catch (Exception ex)
			{
				Logging.Error("Laden der Ressourcenkategorienliste für Suche fehlgeschlagen. - ", ex);
				return null;
			}
		}
		
		private DataTable fillResourceCategoriesForSearch(DataTable resourceCategories)
		{
			try
			{
				string query = "SELECT ID, Name " +
								"FROM [RM].Kategorie " +
								"ORDER BY Name ASC";
				
				using (BAPIConnection bapiConnection = new BAPIConnection())
				{
					System.Data.SqlClient.SqlDataReader sqlDataReader = bapiConnection.executeSQLReader(query);
					
					while (sqlDataReader.Read())
					{
						DataRow row = resourceCategories.NewRow();
						// Column positions come from the ResourceList enum, so the target table's
						// AccessKey, ID and Name columns must sit at those indexes. A NULL name
						// becomes an empty string here.
						row[(int)ResourceList.AccessKey] = resourceCategories.Rows.Count + 1;
						row[(int)ResourceList.ID] = (System.DBNull.Value.Equals(sqlDataReader["ID"])) ? "0" : Convert.ToString(sqlDataReader["ID"]);
						row[(int)ResourceList.Name] = (System.DBNull.Value.Equals(sqlDataReader["Name"])) ? "" : Convert.ToString(sqlDataReader["Name"]);
						resourceCategories.Rows.Add(row);
					}
				}
				
				return resourceCategories;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		
		public bool isNewIAAlreadyCreated(int resID, int IDBs, string name)
		{
			try
			{
				// Matches orders of the resource whose status ID is 7 or 8, whose ID is greater
				// than IDBs and whose name equals the given one. Single quotes in the name are
				// doubled so it stays inside the SQL string literal, and a null name is compared
				// as an empty string.
				string query = "SELECT ID FROM [RM.WARTUNG].Instandhaltungsauftrag WHERE ID_Ressource = " + resID + " AND (ID_InstandhaltungsauftragsStatus = 7 OR ID_InstandhaltungsauftragsStatus = 8) AND ID > " + IDBs + " AND Name = '" + (name ?? "").Replace("'", "''") + "'";
				
				using (BAPIConnection bapiConnection = new BAPIConnection())
				{
					System.Data.SqlClient.SqlDataReader sqlDataReader = bapiConnection.executeSQLReader(query);
					
					// Only the first returned row is examined: a non-NULL ID other than 0 gives
					// true. A query with no rows falls through to false.
					while (sqlDataReader.Read())
					{
						string id = (System.DBNull.Value.Equals(sqlDataReader["ID"])) ? "0" : Convert.ToString(sqlDataReader["ID"]);
						if (id != "0")
						{
							return true;
						}
						else
						{
							return false;
						}
					}
					return false;
				}
			}
			catch (Exception ex)
			{
				Logging.Error("Fehler beim Abrufen ob schon eine neu angelegte Wartung erstellt wurde ", ex);
				// Any failure reports true, so a caller cannot tell an error apart from an
				// existing order.
				return true;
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
