using RENRILIO.Model.Shared;
using ServiceLog;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI
{
	#region class MaterialData
	/// <summary>
	/// Wraps a BDEEntities context for single lookups; the table-filling methods ignore it and open
	/// their own BAPIConnection per call.
	/// </summary>
	public class MaterialData : System.IDisposable
	{
		private BDEEntities _context = null;

		public MaterialData(BDEEntities context)
		{
			_context = context;
		}


	#region fill

        /// <summary> 
        /// Diese Methode holt alle Materialien und fügt diese in die übergebene MaterialStruktur ein. 
        /// </summary> 
        /// <param name="materialStructure">fertig besiedelte MaterialStruktur</param>
        /// <returns>Die befüllte MaterialStruktur, bei einem Fehler null.</returns>
        public DataSet fillMaterialStructure(DataSet materialStructure)
        {
            try
            {
                //Zuerst werden die Materialien geholt.
                DataTable materials = fillMaterials(materialStructure.Tables["Material"]);
                // Merging the table into itself is effectively a no-op, since fillMaterials
                // already added the rows to this same table.
                materialStructure.Tables["Material"].Merge(materials);
                return materialStructure;
            }
            catch (Exception ex)
            {
                // Any failure, including a missing "Material" table in the set, is logged here and
                // turned into a null return, so callers must check for null.
                Logging.Error("Laden der Materialliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary> 
        /// Diese Methode holt alle Materialien aus der Datenbank 
        /// </summary> 
        /// <param name="materials">Tabelle, die die Materialien aufnehmen soll.</param>
        /// <returns>Die befüllte Tabelle.</returns>
        private DataTable fillMaterials(DataTable materials)
        {
            try
            {
                //SQL-Befehl erstellen
                string executeSQL = "SELECT Counter, Name, Nummer FROM Material ";
                // The connection is disposed at the end of the using block, so the reader must be
                // fully consumed inside it.
                using (var bapiConnection = new BAPIConnection())
                {                    
                    SqlDataReader reader1 = bapiConnection.executeSQLReader(executeSQL); //Daten holen.                
                    //Material-Struktur befüllen.
                    while (reader1.Read())
                    {
                        DataRow matRow = materials.NewRow();
                        // Columns 0 and 1 both receive Counter, so the target table needs at least
                        // four columns in this order: Counter, Counter, Name, Nummer.
                        matRow[0] = DBNull.Value.Equals(reader1["Counter"]) ? "0" : Convert.ToString(reader1["Counter"]);

                        // A NULL Counter becomes "0", so several such rows would share the same
                        // key value.
                        matRow[1] = DBNull.Value.Equals(reader1["Counter"]) ? "0" : Convert.ToString(reader1["Counter"]);
                        matRow[2] = DBNull.Value.Equals(reader1["Name"]) ? "" : Convert.ToString(reader1["Name"]);
                        matRow[3] = DBNull.Value.Equals(reader1["Nummer"]) ? "" : Convert.ToString(reader1["Nummer"]);

                        materials.Rows.Add(matRow);
                    }
                }
                return materials;
            }
            catch (Exception ex)
            {
                // Rethrowing with "throw ex" resets the stack trace; the public wrapper logs and
                // returns null.
                throw ex;
            }
        }

        /// <summary> 
        /// Diese Methode holt alle Materialien und fügt diese in die übergebene MaterialTabelle ein. 
        /// </summary> 
        /// <param name="materialTable">MaterialTabelle, die befüllt werden soll.</param>
        /// <returns>Die befüllte MaterialTabelle, bei einem Fehler null.</returns>
        public DataTable fillMaterialTableForArticle(DataTable materialTable)
        {
            try
            {
                //Zuerst werden die Materialien geholt.
                DataTable materials = fillMaterialsForArticle(materialTable);
                // The rows were already added to materialTable by the helper, so this merge adds
                // nothing new.
                materialTable.Merge(materials);
                return materialTable;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Materialliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary> 
        /// Diese Methode holt alle Materialien aus der Datenbank 
        /// </summary> 
        /// <param name="materials">Tabelle, die die Materialien aufnehmen soll.</param>
        /// <returns>Die befüllte Tabelle.</returns>
        private DataTable fillMaterialsForArticle(DataTable materials)
        {
            try
            {
                //SQL-Befehl erstellen
                string executeSQL = "SELECT Counter, Name, Nummer, Quality, Specgravity FROM Material ORDER BY Name ASC";
                using (var bapiConnection = new BAPIConnection())
                {
                    SqlDataReader reader1 = bapiConnection.executeSQLReader(executeSQL); //Daten holen.                
                    //Material-Struktur befüllen.
                    while (reader1.Read())
                    {
                        DataRow matRow = materials.NewRow();
                        // Column 0 is a running position starting at 1, e.g. rows already present
                        // 3 gives 4; it depends on the table's row count, not on the database.
                        matRow[0] = materials.Rows.Count + 1;
                        matRow[1] = DBNull.Value.Equals(reader1["Counter"]) ? "0" : Convert.ToString(reader1["Counter"]);
                        // Column 2 holds the combined display text instead of the plain name,
                        // which the combo box shows.
                        matRow[2] = this.createMaterialDisplayText(reader1);
                        matRow[3] = DBNull.Value.Equals(reader1["Nummer"]) ? "" : Convert.ToString(reader1["Nummer"]);
                        matRow[4] = DBNull.Value.Equals(reader1["Quality"]) ? "" : Convert.ToString(reader1["Quality"]);
                        // Specgravity is stored as text, so the number format follows the current
                        // culture of Convert.ToString.
                        matRow[5] = DBNull.Value.Equals(reader1["Specgravity"]) ? "" : Convert.ToString(reader1["Specgravity"]);
                        materials.Rows.Add(matRow);
                    }
                }
                return materials;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private string createMaterialDisplayText(SqlDataReader reader)
        {
            string materialNumber = (DBNull.Value.Equals(reader["Nummer"]) ? string.Empty : Convert.ToString(reader["Nummer"]));
            string materialName = (DBNull.Value.Equals(reader["Name"]) ? string.Empty : Convert.ToString(reader["Name"]));
            // Example: Name "Steel", Nummer "4711" gives "Steel - (4711)"; NULL values give " -
            // ()".
            return materialName + " - (" + materialNumber + ")";
        }



	#endregion 

	#region get

        /// <summary>
        /// Diese Methode holt ein bestimmtes Material aus der Datenbank.
        /// </summary>
        /// <param name="materialID"></param>
        /// <returns>Das geholte Material.</returns>
        public Material getMaterial(int materialID)
        {
            Material material;
            // First throws when no row matches, so an unknown ID is logged as an error and returns
            // null.
            try { material = _context.Material.Where(m => m.Counter == materialID).First(); }
            catch (Exception ex) { Logging.Error("Laden des Materials mit Counter = " + Convert.ToString(materialID) + " fehlgeschlagen. - ", ex); material = null; }

            return material;
        }

	#endregion

	#region IDisposable Member

		/// <summary>
		/// Owns nothing; the context belongs to the caller and is not disposed here.
		/// </summary>
		public void Dispose()
		{

		}

		#endregion
	}
	#endregion
}
