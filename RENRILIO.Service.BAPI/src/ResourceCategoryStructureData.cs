/*
 * Reads the category structure, a tree of Kategorienaufbau entries that each point to a Kategorie
 * and to their parent through ID_Base, which is null for roots. Lookups by level, counts and
 * single-entry lookups go through the MData_VollIte_Entities context supplied by the caller. The
 * two DataTable methods send raw SQL over a BAPIConnection opened and disposed per call. Every
 * public method catches exceptions and logs them with the IDs involved. Instead of throwing, it
 * returns an empty collection, 0, -1 or null, so callers must check for these values.
 */
using System;
using System.Collections.Generic;
using RENRILIO.Model.Shared;
using System.Data;
using System.Data.Entity;
using RENRILIO.Service.BAPI.Utilities;
using System.Linq;

namespace RENRILIO.Service.BAPI
{
    public class ResourceCategoryStructureData : IDisposable
    {
        /// <summary>
        /// Shared context used by all LINQ-based methods; this class neither creates nor disposes
        /// it.
        /// </summary>
        private MData_VollIte_Entities _context = null;

        public ResourceCategoryStructureData(MData_VollIte_Entities context)
        {
            _context = context;
        }

        /// <summary>
        /// Funktion zum Laden einer Liste von Kategorienaufbauen anhand der ID des Base-Kategorienaufbaus
        /// </summary>
        /// <param name="resourceCategoryStructureBaseID">ID des Base-Kategorienaufbaus</param>
        /// <returns>TrackableCollection<Kategorienaufbau></returns>
        public TrackableCollection<Kategorienaufbau> getAllResourceCategoryStructuresByBaseID(int? resourceCategoryStructureBaseID)
        {
            try
            {
                // Copies the list of children into a TrackableCollection one element at a time,
                // keeping the Position order. The helper already catches its own errors and
                // returns an empty list, so a database failure usually shows up here as an empty
                // collection rather than reaching this catch.
                TrackableCollection<Kategorienaufbau> resourceCategoryStructures = new TrackableCollection<Kategorienaufbau>();
                List<Kategorienaufbau> resourceCategoryStructuresTmp = getResourceCategoryStructuresForBaseID(resourceCategoryStructureBaseID);

                foreach(Kategorienaufbau tmpStructure in resourceCategoryStructuresTmp)
                {
                    resourceCategoryStructures.Add(tmpStructure);
                }

                return resourceCategoryStructures;
            }
            catch(Exception ex)
            {
                ServiceLog.Logging.Error("Ressourcenkategorienaufbau mit ID_Base = " + (resourceCategoryStructureBaseID == null ? "" : Convert.ToString(resourceCategoryStructureBaseID)) + ":  Laden aller Ressourcenkategorieaufbauten fehlgeschlagen. - ", ex);
                return new TrackableCollection<Kategorienaufbau>();
            }
        }

        /// <summary>
        /// Funktion zum Laden einer Liste von Kategorienaufbauen anhand der
        /// Zuordnung zum Base-Eintrag (bzw. Root, falls BaseID = null)
        /// </summary>
        /// <param name="resourceCategoryStructureBaseID">BaseID des abzufragenden Resourcencaetegorienaufbaus</param>
        /// <returns>List<Kategorienaufbau></returns>
        private List<Kategorienaufbau> getResourceCategoryStructuresForBaseID(int? resourceCategoryStructureBaseID)
        {
            try
            {
                // Two separate queries are needed because a null base means the root level. For
                // null, only entries without ID_Base match; otherwise, entries whose ID_Base
                // equals the value. Include loads the related Kategorie together with each entry.
                return resourceCategoryStructureBaseID == null ?
                    _context.Kategorienaufbau.Where(ka => !ka.ID_Base.HasValue).OrderBy(ka => ka.Position).Include(k => k.Kategorie).ToList() :
                    _context.Kategorienaufbau.Where(ka => ka.ID_Base.HasValue && ka.ID_Base.Value == resourceCategoryStructureBaseID.Value).OrderBy(ka => ka.Position).Include(k => k.Kategorie).ToList();
            }
            catch(Exception ex)
            {
                ServiceLog.Logging.Error("Ressourcenkategorienaufbau mit ID_Base = " + (resourceCategoryStructureBaseID == null ? "" : Convert.ToString(resourceCategoryStructureBaseID)) + ":  Laden des Ressourcenkategorieaufbaus fehlgeschlagen. - ", ex);
                return new List<Kategorienaufbau>();
            }
        }

        /// <summary>
        /// Funktion zum Laden der Anzahl von Kategorienauafbauten zu einer BaseID
        /// </summary>
        /// <param name="baseID">BaseID (kann null sein)</param>
        /// <returns>Anzahl Kategorienaufbauten zu einer Base-Id</returns>
        public int getNumberOfResourceCategoryStructuresForBaseID(int? baseID)
        {
            try
            {
                // Applies the same null-means-root rule as getResourceCategoryStructuresForBaseID,
                // so the count matches the number of entries that method returns for the same
                // argument. The result is 0 both for a leaf and on error.
                return baseID == null ? _context.Kategorienaufbau.Where(ka => !ka.ID_Base.HasValue).Count() : _context.Kategorienaufbau.Where(ka => ka.ID_Base.HasValue && ka.ID_Base.Value == baseID.Value).Count(); 
            }
            catch(Exception ex)
            {
                ServiceLog.Logging.Error("Ressourcenkategorienaufbau mit ID_Base = " + (baseID == null ? "" : Convert.ToString(baseID)) + ":  Laden der Anzahl Ressourcenkategorieaufbauten fehlgeschlagen. - ", ex);
                return 0;
            }
        }

        /// <summary>
        /// Funktion zum Laden der Kategorienaufbau-ID anhand der Kategorien-ID
        /// </summary>
        /// <param name="resourceCategoryID">ID der Ressourcenkategorie</param>
        /// <returns>ID des Ressourcenkategorienaufbaus</returns>
        public int getResourceCategoryStructureIdForResource(int resourceCategoryID)
        {
            try
            {
                // First throws when no entry references the category, so that case and a database
                // error both end in -1. If several entries reference the category, the one
                // returned is whichever the database yields first, as no ordering is applied.
                return _context.Kategorienaufbau.Where(ka => ka.ID_Kategorie == resourceCategoryID).First().ID;
            }
            catch(Exception ex)
            {
                ServiceLog.Logging.Error("Bestimmung der Kategorienaufbau-ID für Ressourcenkategorie = " + Convert.ToString(resourceCategoryID) + " fehlgeschlagen. - ", ex);
                return -1;
            }
        }

        /// <summary>
        /// Funktion zum Laden eines Kategorienaufbaus
        /// </summary>
        /// <param name="resourceCategoryStructureID">ID des Kategorienaufbaus</param>
        /// <returns>Kategorienaufbau</returns>
        public Kategorienaufbau getResourceCategoryStructure(int resourceCategoryStructureID)
        {
            try
            {
                // A missing ID also throws from First, so null stands for both a missing entry and
                // a failed query.
                return _context.Kategorienaufbau.Where(ka => ka.ID == resourceCategoryStructureID).First();
            }
            catch(Exception ex)
            {
                ServiceLog.Logging.Error("Laden des Kategorienaufbaus mit ID = " + Convert.ToString(resourceCategoryStructureID) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Funktion zum Laden des Kategorienaufbaus in einer Tree-View-Tabelle
        /// </summary>
        /// <param name="baseID">BaseID des Kategorienaufbaus</param>
        /// <returns>DataTable mit dem Kategorienaufbau</returns>
        public DataTable getResourceCategoryTreeViewTableForBaseID(int? baseID)
        {
            try
            {
                // Lists the children of baseID with their category ID and name, plus two counts
                // for the tree view. childCount is the number of structure entries whose ID_Base
                // is this entry, and childCountResource is the number of Ressourcenaufbau rows for
                // its category. Both come from LEFT JOINs, so for a leaf they are DBNull, not 0.
                // The WHERE clause is built from baseID: null gives "ID_Base IS NULL" for the root
                // level, and 5 gives "ID_Base = 5". Unlike the LINQ methods, no Position ordering
                // is applied.
                string query = "SELECT k.ID, k.Name, kaOuter.ID AS structureID, kaOuter.ID_Base, kaInner.childCount, raInner.childCountResource " +
                               "FROM [RM].Kategorienaufbau AS kaOuter " +
                                    "JOIN [RM].Kategorie AS k ON kaOuter.ID_Kategorie = k.ID " +
                                    "LEFT JOIN ( " +
                                               "SELECT ID_Base, COUNT(*) AS childCount " +
                                               "FROM [RM].Kategorienaufbau " +
                                               "GROUP BY ID_Base " +
                                              ") AS kaInner ON kaInner.ID_Base = kaOuter.ID " +
                                    "LEFT JOIN ( " +
                                                "SELECT ID_Kategorie, COUNT(*) AS childCountResource " +
                                                "FROM [RM].Ressourcenaufbau " +
                                                "GROUP BY ID_Kategorie " +
                                              ") AS raInner ON raInner.ID_Kategorie = k.ID " +
                               "WHERE kaOuter.ID_Base " + (baseID == null ? " IS NULL" : (" = " + Convert.ToString(baseID)));

                // Runs on its own connection rather than the shared context; the using block
                // disposes it once the table has been returned.
                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    return bapiConnection.executeDataTable(query);
                }
            }
            catch(Exception ex)
            {
                ServiceLog.Logging.Error("Laden des Kategorienaufbaus mit ID = " + (baseID == null ? "null" : Convert.ToString(baseID)) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Funktion zum Laden des gesamten Baus einer Ressourcenkategorie-Baumstruktur
        /// </summary>
        /// <returns>DataTable mit allen Ressourcenkategorien und deren Aufbau</returns>
        public DataTable getResourceCategoryTree()
        {
            try
            {
                // Returns every structure entry at once as a flat table. The hierarchy is present
                // only through ParentID, which holds ID_Base and is null for root entries.
                string query = "SELECT ka.ID, ka.ID_Base AS ParentID, ka.ID_Kategorie, k.Name " +
                               "FROM [RM].Kategorienaufbau AS ka " +
                               "JOIN [RM].Kategorie AS k ON ka.ID_Kategorie = k.ID";

                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    return bapiConnection.executeDataTable(query);
                }
            }
            catch(Exception ex)
            {
                ServiceLog.Logging.Error("Laden des Kategorienbaums fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Releases nothing; the context passed to the constructor stays the caller's to dispose.
        /// </summary>
        public void Dispose()
        {
            
        }
    }
}
