/*
 * Provides access to resource types in the Typ table. It returns them as ordered entity lists, as
 * single entities with or without their Typenaufbau, as a DataSet table filled through raw SQL, or
 * as a map of icon bytes keyed by ID. The entity methods use the injected context. The DataSet
 * path opens its own BAPIConnection. Every public method catches its own errors, logs them, and
 * returns an empty or null fallback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.Entity;
using System.Data.SqlClient;
using System.IO;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Klasse für den Datenbankzugriff im Zusammenhang mit der Tabelle Typ.
    /// </summary>
    public class ResourceTypeData : IDisposable
    {
        private MData_VollIte_Entities _context = null; // Datenbankverbindung

        public ResourceTypeData(MData_VollIte_Entities context)
        {
            _context = context;
        }

        #region Data Access Layer

        /// <summary>
        /// Liefert alle vorhandenen Ressourcentypen.
        /// </summary>
        /// <returns>Liste aller Ressourcentypen.</returns>
        public List<RENRILIO.Model.Shared.Typ> getAllResourceTypes()
        {
            try
            {
                // Ordered by Position; an empty list on failure lets getResourceTypeImages fall
                // through to an empty map.
                return this._context.Typ.OrderBy(t => t.Position).ToList<Typ>();
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden aller Ressourcentypen fehlgeschlagen. - ", ex);
                return new List<Typ>();
            }
        }

        /// <summary>
        /// Metoden zum Liefern der Ressourcentypliste
        /// </summary>
        public DataSet fillResourceTypeStructure(DataSet resourceTypeStructure)
        {
            try
            {
                // A missing "ResourceType" table throws inside the try, so the caller receives
                // null.
                DataTable resourceTypesTable = resourceTypeStructure.Tables["ResourceType"];
                resourceTypesTable = fillResourceTypes(resourceTypesTable);
                resourceTypeStructure.Tables["ResourceType"].Merge(resourceTypesTable);

                return resourceTypeStructure;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden der Ressourcentypliste fehlgeschlagen. - ", ex);
                return null;
            }
        }

        private DataTable fillResourceTypes(DataTable resourceTypes)
        {
            try
            {
                // Reads from the RM schema, unlike the entity methods, which go through the
                // context.
                string selectStatement = "SELECT ID, Name FROM [RM].Typ";

                using (BAPIConnection ops = new BAPIConnection())
                {
                    SqlDataReader sqlReader = ops.executeSQLReader(selectStatement);

                    while (sqlReader.Read())
                    {
                        DataRow resourceTypeRow = resourceTypes.NewRow();

                        // ID is written to both column 0 and column 1, and Name goes to column 2,
                        // so the table needs at least three columns in this order.
                        resourceTypeRow[0] = System.DBNull.Value.Equals(sqlReader["ID"]) ? "0" : System.Convert.ToString(sqlReader["ID"]);
                        resourceTypeRow[1] = System.DBNull.Value.Equals(sqlReader["ID"]) ? "0" : System.Convert.ToString(sqlReader["ID"]);
                        resourceTypeRow[2] = System.DBNull.Value.Equals(sqlReader["Name"]) ? "" : System.Convert.ToString(sqlReader["Name"]);

                        resourceTypes.Rows.Add(resourceTypeRow);
                    }

                    return resourceTypes;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Liefert die Daten des angegebenen Ressourcentyps
        /// </summary>
        /// <param name="resourceTypeID">ID des Ressourcentyps, der zurückgeliefert werden soll</param>
        public RENRILIO.Model.Shared.Typ getResourceType(Int32 resourceTypeID)
        {
            try
            {
                // On a missing ID it returns an empty Typ, not null, unlike
                // getResourceTypeComplete.
                return _context.Typ.Where(p => p.ID == resourceTypeID).First();
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden des Ressourcetyps mit ID = " + Convert.ToString(resourceTypeID) + " fehlgeschlagen. - ", ex);
                return new Typ(); ;
            }
        }

        /// <summary>
        /// Liefert die Daten des angegebenen Ressourcentyps incl. Typenaufbau
        /// </summary>
        /// <param name="resourceTypeID">ID des Ressourcentyps, der zurückgeliefert werden soll</param>
        public RENRILIO.Model.Shared.Typ getResourceTypeComplete(Int32 resourceTypeID)
        {
            try
            {
                // Include also loads the Typenaufbau collection. A missing ID yields null here.
                return this._context.Typ.Where(t => t.ID == resourceTypeID).Include(ta => ta.Typenaufbau).First();
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden des Ressourcetyps mit ID = " + Convert.ToString(resourceTypeID) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Metoden zum Lesen der Ressourcentypicons
        /// </summary>
        public Dictionary<String, byte[]> getResourceTypeImages()
        {
            try
            {
                Dictionary<String, byte[]> images = new Dictionary<String, byte[]>();
                List<Typ> resourceTypes = this.getAllResourceTypes();

                // Types without an icon are skipped, so the map can hold fewer entries than there
                // are types. Each key is the ID as a string, for example "7", and each value holds
                // the stored icon bytes.
                foreach (Typ t in resourceTypes)
                {
                    if (t.Icon != null)
                    {
                        MemoryStream ms = new MemoryStream(t.Icon);
                        images.Add(Convert.ToString(t.ID), t.Icon);
                    }
                }

                return images;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden der Ressourcentypicons fehlgeschlagen. - ", ex);
                return new Dictionary<String, byte[]>();
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
