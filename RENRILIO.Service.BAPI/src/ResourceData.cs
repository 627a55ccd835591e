/*
 * Loads resources and their categories, either as entities from the injected context or as flat
 * tree tables for display. The entity lookups log any exception and return null, -1, false or an
 * empty list. The fill methods read raw SQL through a short-lived BAPIConnection and write rows by
 * column position. Each row gets a string key in column 2 and a parent key in column 4, where
 * "RC#" marks a category structure entry and "R#" a resource structure entry. The private fill
 * helpers rethrow, and the public wrappers log the error and return null or an emptied table.
 * fillSubResourceTableForResource loads every resource structure row and then recursively collects
 * the branch below one resource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceLog;


using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using System.Data.Entity;

using RENRILIO.Service.BAPI.Utilities;

using RENRILIO.Model.Shared;

namespace RENRILIO.Service.BAPI
{
	/// <summary>
	/// Dispose is empty, so the context passed to the constructor stays open and remains owned by
	/// the caller.
	/// </summary>
	public class ResourceData: IDisposable
	{
		#region Members

		private MData_VollIte_Entities _context = null;
		
		#endregion

		#region Constructors

		public ResourceData(MData_VollIte_Entities context)
		{
			_context = context;
		}
		
		#endregion

		#region Public Methods

		/// <summary>
		/// Gets a specific resource.
		/// </summary>
		/// <param name="resourceID"></param>
		/// <returns></returns>
		public Ressource getResource(int resourceID)
		{
			Ressource resource;

			try
			{
				// query the server to get the resource
				resource = _context.Ressource.Where(r => r.ID == resourceID).Include(rt => rt.Typ).First();
			}
			catch (Exception ex)
			{
				Logging.Error(string.Format("Laden der Ressource mit ID = {0} fehlgeschlagen. - ", Convert.ToString(resourceID)), ex);
				resource = null;
			}

			return resource;
		}

		public int getResourceIdForName(string resourceName)
		{
			try
			{
				// query the server to get the resourceID
				return _context.Ressource.Where(r => r.Name == resourceName).First().ID;
			}
			catch (Exception ex)
			{
				Logging.Error(string.Format("Bestimmung der Ressourcen ID mit Ressource = {0} fehlgeschlagen. - ", resourceName), ex);
				return -1;
			}
		}

		public List<Ressource> getAllResources()
		{
			try
			{
				// create a new list of resources
				return _context.Ressource.Select(r => r).ToList();
			}
			catch (Exception ex)
			{
				Logging.Error("Laden aller Ressourcen fehlgeschlagen. - ", ex);
				return new List<Ressource>();
			}
		}

		// gets all resources as table
		public DataTable getAllResourcesAsDataTable()
		{
			using (BAPIConnection bapiConnection = new BAPIConnection())
			{
				// There is no try/catch here, so database errors reach the caller, unlike the
				// other public methods. SELECT * makes the columns follow the database table.
				DataTable resources = bapiConnection.executeDataTable("SELECT * FROM [RM].Ressource");
				resources.TableName = "Ressource";
				return resources;
			}
		}

		/// <summary>
		/// Eine Ressource gilt als gesperrt, solange an ihr ein Instandhaltungsauftrag in Bearbeitung ist.
		/// </summary>
		/// <param name="resourceID"></param>
		/// <returns></returns>
		public bool isResourceLocked(int resourceID)
		{
			try
			{
				// Only tasks in the IN_USE state count. If the query fails, the resource is
				// reported as not locked.
				return _context.Instandhaltungsauftrag.Any(ia => ia.ID_Ressource == resourceID && ia.ID_InstandhaltungsauftragsStatus == BAPIService.MaintenanceTaskState.IN_USE);
			}
			catch (Exception ex)
			{
				Logging.Error(string.Format("Prüfen der Sperre der Ressource mit ID = {0} fehlgeschlagen. - ", Convert.ToString(resourceID)), ex);
				return false;
			}
		}

		#endregion

		#region Fill taTable-DataTable

		// fills the resource table with all resources
		public DataTable fillResourceTable(DataTable resourceTable)
		{
			try
			{
				// Categories must be added first. Resource rows point to "RC#" category structure
				// keys, and their running numbers continue from the category rows; with 5 category
				// rows, the first resource row gets number 6.
				resourceTable = fillResourceCategories(resourceTable);
				resourceTable = fillResources(resourceTable);

				return resourceTable;
			}
			catch (Exception ex)
			{
				Logging.Error("Laden der Ressourcenliste fehlgeschlagen. - ", ex);
				return null;
			}
		}
		
		private DataTable fillResourceCategories(DataTable resources)
		{
			try
			{

				string dataCommand = @"SELECT k.ID, ka.ID AS StructureID, ka.ID_Base AS StructureBaseID, k.Name FROM [RM].Kategorienaufbau AS ka JOIN [RM].Kategorie AS k ON ka.ID_Kategorie = k.ID";

				using (BAPIConnection connection = new BAPIConnection())
				{
					SqlDataReader reader = connection.executeSQLReader(dataCommand);
					
					while (reader.Read())
					{
						DataRow resource = resources.NewRow();
						resource[0] = resources.Rows.Count + 1;
						// The "RC#" prefix keeps category keys apart from "R#" resource keys that
						// use the same number. A category with ID 4 becomes "RC#4".
						resource[2] = (DBNull.Value.Equals(reader["ID"])) ? "0" : "RC#" + Convert.ToString(reader["ID"]);
						resource[3] = (DBNull.Value.Equals(reader["StructureID"])) ? "0" : "RC#" + Convert.ToString(reader["StructureID"]);
						// A category structure entry without a base gets parent "0", which marks
						// it as a root of the tree.
						resource[4] = (DBNull.Value.Equals(reader["StructureBaseID"])) ? "0" : "RC#" + Convert.ToString(reader["StructureBaseID"]);
						resource[5] = (DBNull.Value.Equals(reader[ "Name"])) ? "0" : Convert.ToString(reader["Name"]);

						// Column 7 holds the unprefixed category ID, while column 10 repeats it
						// with the prefix.
						resource[7] = (DBNull.Value.Equals(reader["ID"])) ? "0" : Convert.ToString(reader["ID"]);
						resource[8] = (DBNull.Value.Equals(reader["StructureID"])) ? "0" : "RC#" + Convert.ToString(reader["StructureID"]);
						resource[10] = (DBNull.Value.Equals(reader["ID"])) ? "0" : "RC#" + Convert.ToString(reader["ID"]);

						// only for the select table
						if (resources.Columns.Count > 11)
						{
							resource[11] = resource[0];
							resource[12] = 0;
						}

						resources.Rows.Add(resource);
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return resources;
		}

		private DataTable fillResources(DataTable resources)
		{
			try
			{

				// The join takes only the first structure entry of each category, so a category
				// placed more than once lists its resources once.
				string dataCommand = @"SELECT ra.ID_Ressource AS ID, ra.ID AS StructureID, ra.ID_Kategorie, ra.ID_Base AS StructureBaseID, r.Name, r.ID_Typ, rt.ID_Typenaufbau, rt.Praefix, rk.ID AS CategoryStructureID FROM [RM].Ressourcenaufbau AS ra JOIN [RM].Ressource AS r ON ra.ID_Ressource = r.ID JOIN [RM].Typ AS rt ON r.ID_Typ = rt.ID JOIN (SELECT ID_Kategorie, MIN(ID) AS ID FROM [RM].Kategorienaufbau GROUP BY ID_Kategorie) AS rk ON ra.ID_Kategorie = rk.ID_Kategorie";

				using (BAPIConnection connection = new BAPIConnection())
				{
					SqlDataReader reader = connection.executeSQLReader(dataCommand);
					
					while (reader.Read())
					{
						DataRow resource = resources.NewRow();
						resource[0] = resources.Rows.Count + 1;
						resource[2] = (DBNull.Value.Equals(reader["ID"])) ? "0" : "R#" + Convert.ToString(reader["ID"]);
						resource[3] = (DBNull.Value.Equals(reader["StructureID"])) ? "0" : "R#" + Convert.ToString(reader["StructureID"]);
						// A resource structure entry without a base hangs under the first
						// structure entry of its category. For example, an entry with no base in a
						// category whose lowest Kategorienaufbau ID is 3 gets parent "RC#3", and
						// an entry with base 12 gets "R#12".
						resource[4] = (DBNull.Value.Equals(reader["StructureBaseID"])) ? "RC#" + Convert.ToString(reader["CategoryStructureID"]) : "R#" + Convert.ToString(reader["StructureBaseID"]);
						resource[5] = createResourceName(reader);
						// Unlike column 10, column 6 stores the type ID without a prefix.
						resource[6] = (DBNull.Value.Equals(reader["ID_Typ"])) ? "0" : Convert.ToString(reader["ID_Typ"]);
						resource[7] = (DBNull.Value.Equals(reader["ID_Kategorie"])) ? "0" : Convert.ToString(reader["ID_Kategorie"]);
						resource[8] = (DBNull.Value.Equals(reader["CategoryStructureID"])) ? "0" : Convert.ToString(reader["CategoryStructureID"]);
						resource[9] = (DBNull.Value.Equals(reader["ID_Typenaufbau"])) ? "0" : Convert.ToString(reader["ID_Typenaufbau"]);
						resource[10] = (DBNull.Value.Equals(reader["ID_Typ"])) ? "0" : "R#" + Convert.ToString(reader["ID_Typ"]);

						// only for the select table
						if (resources.Columns.Count > 11)
						{
							resource[12] = 1;
						}
						
						resources.Rows.Add(resource);
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return resources;
		}
		
		private string createResourceName(SqlDataReader reader)
		{
			string prefix = (DBNull.Value.Equals(reader["Praefix"])) ? String.Empty : Convert.ToString(reader["Praefix"]);
			string name = (DBNull.Value.Equals(reader["Name"])) ? String.Empty : Convert.ToString(reader["Name"]);

			// A prefix "PU" with name "Pump" gives "PU:  Pump", with two spaces. An empty or NULL
			// prefix yields the bare name.
			return ((prefix == String.Empty) ? String.Empty : prefix + ":  ") + name;
		}

		/// <summary>
		/// Gets the associated resource of the passed in resource stucture id.
		/// </summary>
		/// <param name="structureID"></param>
		/// <returns></returns>
		public Ressource getResourceForStructureID(int structureID)
		{
			Ressourcenaufbau resourceStructure;
			Ressource resource;

			try
			{
				// query the server to get the resourcestructure
				resourceStructure = _context.Ressourcenaufbau.Where(ra => ra.ID == structureID).Include(r => r.Ressource).First();
				resource = resourceStructure.Ressource;
			}
			catch (Exception ex)
			{
				Logging.Error(string.Format("Laden der Ressource mit AufbauID = {0} fehlgeschlagen. - ", Convert.ToString(structureID)), ex);
				resource = null;
			}

			return resource;
		}

		#endregion

		#region Fill taSearch-DataTable
		
		// fills the resource table for search with all resources
		public DataTable fillResourceTableForSearch(DataTable resourceTable)
		{
			try
			{
				// complete the original table  with search fields
				DataTable resources = fillResourcesForSearch(resourceTable);
				// fillResourcesForSearch writes into resourceTable itself and returns it, so the
				// rows already exist before Merge.
				resourceTable.Merge(resources);

				return resourceTable;
			}
			catch (Exception ex)
			{
				Logging.Error("Laden der Ressourcenliste für Suche fehlgeschlagen. - ", ex);
				return null;
			}
		}

		// fill all resources for search
		private DataTable fillResourcesForSearch(DataTable resources)
		{
			try
			{

				string dataCommand = @"SELECT ID, Name FROM [RM].Ressource ORDER BY Name ASC";

				using (BAPIConnection connection = new BAPIConnection())
				{
					SqlDataReader reader = connection.executeSQLReader(dataCommand);
					
					while (reader.Read())
					{
						DataRow resource = resources.NewRow();
						resource[0] = resources.Rows.Count + 1;
						// Search rows keep the row number in column 0, the "R#" key in column 1
						// and the name in column 2.
						resource[1] = (DBNull.Value.Equals(reader["ID"])) ? "0" : "R#" + Convert.ToString(reader["ID"]);
						resource[2] = (DBNull.Value.Equals(reader[ "Name"])) ? "" : Convert.ToString(reader["Name"]);

						resources.Rows.Add(resource);
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return resources;
		}

		#endregion

		#region Fill taMainTable-DataTable

		// fills the resource table with all resources
		public DataTable fillMainResourceTable(DataTable mainResourceTable)
		{
			try
			{
				// As in fillResourceTable, the categories must come first so that resource rows
				// can refer to their "RC#" parents.
				mainResourceTable = fillMainResourceCategories(mainResourceTable);
				mainResourceTable = fillMainResources(mainResourceTable);

				return mainResourceTable;
			}
			catch (Exception ex)
			{
				Logging.Error("Laden der Hauptressourcenliste fehlgeschlagen. - ", ex);
				return null;
			}
		}
		
		private DataTable fillMainResourceCategories(DataTable mainResources)
		{
			try
			{

				string dataCommand = @"SELECT k.ID, ka.ID AS StructureID, ka.ID_Base AS StructureBaseID, k.Name FROM [RM].Kategorienaufbau AS ka JOIN [RM].Kategorie AS k ON ka.ID_Kategorie = k.ID";

				using (BAPIConnection connection = new BAPIConnection())
				{
					SqlDataReader reader = connection.executeSQLReader(dataCommand);
					
					while (reader.Read())
					{
						DataRow mainResource = mainResources.NewRow();
						mainResource[0] = mainResources.Rows.Count + 1;
						mainResource[2] = (DBNull.Value.Equals(reader["ID"])) ? "0" : "RC#" + Convert.ToString(reader["ID"]);
						mainResource[3] = (DBNull.Value.Equals(reader["StructureID"])) ? "0" : "RC#" + Convert.ToString(reader["StructureID"]);
						mainResource[4] = (DBNull.Value.Equals(reader["StructureBaseID"])) ? "0" : "RC#" + Convert.ToString(reader["StructureBaseID"]);
						mainResource[5] = (DBNull.Value.Equals(reader["Name"])) ? "0" : Convert.ToString(reader["Name"]);

						mainResource[6] = (DBNull.Value.Equals(reader["ID"])) ? "0" : "RC#" + Convert.ToString(reader["ID"]);
						// Column 7 copies the running number, and column 8 set to 0 marks a
						// category row. Resource rows leave column 7 empty and set column 8 to 1.
						mainResource[7] = mainResource[0];
						mainResource[8] = 0;
										
						mainResources.Rows.Add(mainResource);
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return mainResources;
		}

		private DataTable fillMainResources(DataTable resources)
		{
			try
			{

				// Only root entries are read, so every resource row here has a category structure
				// entry as parent, the first one of its category.
				string dataCommand = @"SELECT ra.ID_Ressource AS ID, ra.ID AS StructureID, ra.ID_Kategorie, ra.ID_Base AS StructureBaseID, r.Name, r.ID_Typ, rt.ID_Typenaufbau, rt.Praefix, rk.ID AS CategoryStructureID FROM [RM].Ressourcenaufbau AS ra JOIN [RM].Ressource AS r ON ra.ID_Ressource = r.ID JOIN [RM].Typ AS rt ON r.ID_Typ = rt.ID JOIN (SELECT ID_Kategorie, MIN(ID) AS ID FROM [RM].Kategorienaufbau GROUP BY ID_Kategorie) AS rk ON ra.ID_Kategorie = rk.ID_Kategorie WHERE ra.ID_Base IS NULL";

				using (BAPIConnection connection = new BAPIConnection())
				{
					SqlDataReader reader = connection.executeSQLReader(dataCommand);
					
					while (reader.Read())
					{
						DataRow resource = resources.NewRow();
						resource[0] = resources.Rows.Count + 1;
						resource[2] = (DBNull.Value.Equals(reader["ID"])) ? "0" : "R#" + Convert.ToString(reader["ID"]);
						resource[3] = (DBNull.Value.Equals(reader["StructureID"])) ? "0" : "R#" + Convert.ToString(reader["StructureID"]);
						resource[4] = (DBNull.Value.Equals(reader["StructureBaseID"])) ? "RC#" + Convert.ToString(reader["CategoryStructureID"]) : "R#" + Convert.ToString(reader["StructureBaseID"]);
						resource[5] = createResourceName(reader);
						// In this table column 6 carries the type ID with the "R#" prefix.
						resource[6] = (DBNull.Value.Equals(reader["ID_Typ"])) ? "0" : "R#" + Convert.ToString(reader["ID_Typ"]);

						resource[8] = 1;
						// Column 9 keeps the plain name without the type prefix that column 5
						// shows.
						resource[9] = (DBNull.Value.Equals(reader["Name"])) ? String.Empty : Convert.ToString(reader["Name"]);
						resources.Rows.Add(resource);
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return resources;
		}

		// fills the resource table with the sub resources for the requested resource
		public DataTable fillSubResourceTableForResource(DataTable resourceTable, int resourceID)
		{
			try
			{
				// The copy is taken before fillResourcesForResource fills resourceTable, so the
				// branch starts with only the table's structure and any rows it held beforehand.
				DataTable resourceBranch = resourceTable.Copy();
				DataTable sourceResources = fillResourcesForResource(resourceTable);

				// get the requested resources from the original table
				DataTable startResources = sourceResources.AsEnumerable()
															.Where(dr => dr.Field<string>("ID") == Convert.ToString(resourceID))
															.CopyToDataTable();
				foreach (DataRow row in startResources.Rows)
				{
					resourceBranch.ImportRow(row);
					// A resource may sit at several places in the structure; each placement
					// becomes a start, and its "R#" structure key is the parent key searched for
					// next.
					string structureBaseID = Convert.ToString(row["StructureID"]);
					fillResourceBranch(resourceBranch, sourceResources, structureBaseID);
				}

				return resourceBranch;
			}
			catch (Exception ex)
			{
				Logging.Error(string.Format("Ressource mit ID = {0}: Laden der Ressourcenliste fehlgeschlagen. - ", Convert.ToString(resourceID)), ex);
				// By this point resourceTable holds every loaded structure row, so clearing it
				// returns an empty table rather than null.
				resourceTable.Clear();
				return resourceTable;
			}
		}
		
		public DataTable fillResourcesForResource(DataTable resources)
		{
			try
			{

				// No filter is applied, so every resource structure entry is loaded; category rows
				// are not included in this table.
				string dataCommand = @"SELECT ra.ID_Ressource AS ID, ra.ID AS StructureID, ra.ID_Base AS StructureBaseID, r.Name, r.ID_Typ, rt.Praefix, r.ErfassungsRelevant FROM [RM].Ressourcenaufbau AS ra JOIN [RM].Ressource AS r ON ra.ID_Ressource = r.ID JOIN [RM].Typ AS rt ON r.ID_Typ = rt.ID";

				using (BAPIConnection connection = new BAPIConnection())
				{
					SqlDataReader reader = connection.executeSQLReader(dataCommand);
					
					while (reader.Read())
					{
						DataRow resource = resources.NewRow();
						resource[0] = resources.Rows.Count + 1;
						resource[2] = (DBNull.Value.Equals(reader["ID"])) ? "0" : Convert.ToString(reader["ID"]);
						resource[3] = (DBNull.Value.Equals(reader["StructureID"])) ? "0" : "R#" + Convert.ToString(reader["StructureID"]);
						// An entry without a base gets parent "0", so it is found only when a
						// caller searches for "0".
						resource[4] = (DBNull.Value.Equals(reader["StructureBaseID"])) ? "0" : "R#" + Convert.ToString(reader["StructureBaseID"]);
						resource[5] = createResourceName(reader);
						resource[6] = (DBNull.Value.Equals(reader["ID_Typ"])) ? "0" : "R#" + Convert.ToString(reader["ID_Typ"]);
						// The flag is stored as text, with "0" when the column is NULL.
						resource[7] = (DBNull.Value.Equals(reader["ErfassungsRelevant"])) ? "0" : Convert.ToString(reader["ErfassungsRelevant"]);
						
						resources.Rows.Add(resource);
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return resources;
		}

		public void fillResourceBranch(DataTable resourceBranch, DataTable sourceResources, string structureBaseID)
		{
			try
			{

				// Field<string> requires the StructureBaseID column to hold strings; the values
				// written above are always strings.
				List<DataRow> resources = sourceResources.AsEnumerable()
															.Where(dr => dr.Field<string>("StructureBaseID") == structureBaseID)
															.ToList();

				// The traversal is depth-first: each child row is imported and its own children
				// follow before the next sibling. For example, start R#5 with children R#8 and R#9
				// gives the order R#5, R#8, the children of R#8, then R#9. There is no visited
				// set, so the recursion ends only at entries that have no children.
				resources.ForEach(row =>
				{
					resourceBranch.ImportRow(row);
					string structureID = Convert.ToString(row["StructureID"]);
					fillResourceBranch(resourceBranch, sourceResources, structureID);
				});
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		#endregion

		#region Fill taMainSearch-DataTable
		
		// fills the main resource table with all main resources
		public DataTable fillMainResourceTableForSearch(DataTable mainResourceTable)
		{
			try
			{
				// complete the original table with main resources for search
				DataTable mainResources = fillMainResourcesForSearch(mainResourceTable);
				// As with the other search tables, the rows are written into mainResourceTable
				// itself before this Merge.
				mainResourceTable.Merge(mainResources);

				return mainResourceTable;

			}
			catch (Exception ex)
			{
				Logging.Error("Laden der Haupt-Ressourcenliste für Suche fehlgeschlagen. - ", ex);
				return null;
			}
		}

		// fills all root resources for search
		private DataTable fillMainResourcesForSearch(DataTable mainResources)
		{
			try
			{

				// The join yields one row per root structure entry, so a resource with several
				// root entries appears once for each.
				string dataCommand = @"SELECT r.ID, r.Name " +
									  "FROM [RM].Ressource AS r JOIN [RM].Ressourcenaufbau AS ra ON r.ID = ra.ID_Ressource " +
									  "WHERE ra.ID_Base IS NULL " +
									  "ORDER BY Name ASC";

				using (BAPIConnection connection = new BAPIConnection())
				{
					SqlDataReader reader = connection.executeSQLReader(dataCommand);
					
					while (reader.Read())
					{
						DataRow mainResource = mainResources.NewRow();
						mainResource[0] = mainResources.Rows.Count + 1;
						mainResource[1] = (DBNull.Value.Equals(reader["ID"])) ? "0" : "R#" + Convert.ToString(reader["ID"]);
						mainResource[2] = (DBNull.Value.Equals(reader[ "Name"])) ? "" : Convert.ToString(reader["Name"]);

						mainResources.Rows.Add(mainResource);
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			
			return mainResources;
		}
		#endregion

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion
	}
}
