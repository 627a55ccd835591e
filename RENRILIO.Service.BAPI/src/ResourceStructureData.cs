/*
 * Reads the resource structure hierarchy (Ressourcenaufbau) from an Entity Framework context. Each
 * row ties a resource to a category and, through ID_Base, to a parent row, so rows without ID_Base
 * are roots. Lookup methods map resource IDs, names and terminal numbers to structure IDs. The
 * recursive walks climb ID_Base links up to main resources or follow them down to sub-resources,
 * all against the one shared context. Each query method catches its exceptions, logs them and
 * returns a fallback (-1, null or an empty collection) instead of throwing, while the tree-view
 * method runs raw SQL through a separate connection.
 */
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using ServiceLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Odbc;
using System.Linq;

namespace RENRILIO.Service.BAPI
{
    public class ResourceStructureData : IDisposable
    {
        /// <summary>
        /// Context supplied by the caller and used by every query here; Dispose leaves it
        /// untouched, so its lifetime stays with whoever created it.
        /// </summary>
        private MData_VollIte_Entities _context = null;

        public ResourceStructureData(MData_VollIte_Entities context)
        {
            _context = context;
        }

        public int getResourceStructureIdForResource(int resourceID)
        {
            try
            {
                // First throws when the resource has no structure row, and the catch turns that
                // into -1. With several rows there is no ordering, so which ID comes back is
                // whatever the query yields first.
                return _context.Ressourcenaufbau.Where(ra => ra.ID_Ressource == resourceID).First().ID;
            }
            catch (Exception e)
            {
                Logging.Error($"Bestimmung der Ressourcenaufbau ID für Ressource = {Convert.ToString(resourceID)} fehlgeschlagen. - ", e);
                return -1;
            }
        }

        /// <summary>
        /// A null baseID selects the root rows, those with no ID_Base, rather than matching
        /// nothing. Ressource and its Typ are eager-loaded so callers can read them without further
        /// queries. On failure an empty collection is returned, so callers cannot tell an error
        /// from a base with no children.
        /// </summary>
        public TrackableCollection<Ressourcenaufbau> getAllResourceStructuresForBaseID(int? baseID)
        {
            try
            {
                TrackableCollection<Ressourcenaufbau> structures = new TrackableCollection<Ressourcenaufbau>();

                if (baseID.HasValue)
                {
                    // The HasValue test is needed because ID_Base is nullable, and rows with a
                    // null base must not match a concrete baseID.
                    List<Ressourcenaufbau> result = _context.Ressourcenaufbau.Where(p => p.ID_Base.HasValue && p.ID_Base.Value == baseID.Value).Include(r => r.Ressource).Include(t => t.Ressource.Typ).ToList<Ressourcenaufbau>();
                    foreach (Ressourcenaufbau ra in result)
                    {
                        structures.Add(ra);
                    }
                }
                else
                {
                    List<Ressourcenaufbau> result = _context.Ressourcenaufbau.Where(p => !p.ID_Base.HasValue).Include(r => r.Ressource).Include(t => t.Ressource.Typ).ToList<Ressourcenaufbau>();
                    foreach (Ressourcenaufbau ra in result)
                    {
                        structures.Add(ra);
                    }
                }

                return structures;
            }
            catch (Exception e)
            {
                Logging.Error($"Laden der Ressourcenaufbauten für ID_Base = {((!baseID.HasValue) ? "" : Convert.ToString(baseID))} fehlgeschlagen. - ", e);
                return new TrackableCollection<Ressourcenaufbau>();
            }
        }

        public int? getResourceStructureForResourceName(string resourceName)
        {
            try
            {
                // Two queries: the first resource with that exact name, then its first structure
                // row. Either missing match makes First throw, which yields null.
                Ressource resource = _context.Ressource.Where(res => res.Name == resourceName).First();
                Ressourcenaufbau ressourcenaufbau = _context.Ressourcenaufbau.Where(ra => ra.ID_Ressource == resource.ID).First();
                return ressourcenaufbau.ID;
            } 
            catch (Exception e)
            {
                Logging.Error($"Laden des Ressourcenaufbaus für Ressoure mit Name = {resourceName} fehlgeschlagen. - ", e);
                return null;
            }
        }

        /// <summary>
        /// Same filtering as getAllResourceStructuresForBaseID, narrowed further to one category.
        /// </summary>
        public TrackableCollection<Ressourcenaufbau> getAllResourceStructuresForBaseAndCategoryID(int? baseID, int categoryID)
        {
            try
            {
                TrackableCollection<Ressourcenaufbau> structures = new TrackableCollection<Ressourcenaufbau>();
               
                if (baseID.HasValue)
                {
                    List<Ressourcenaufbau> ressourcenaufbau = _context.Ressourcenaufbau.Where(p => p.ID_Base.HasValue && p.ID_Base.Value == baseID.Value && p.ID_Kategorie == categoryID).Include(r => r.Ressource).Include(t => t.Ressource.Typ).ToList<Ressourcenaufbau>();
                    foreach (Ressourcenaufbau ra in ressourcenaufbau)
                    {
                        structures.Add(ra);
                    }
                } else
                {
                    List<Ressourcenaufbau> ressourcenaufbau = _context.Ressourcenaufbau.Where(p => !p.ID_Base.HasValue && p.ID_Kategorie == categoryID).Include(r => r.Ressource).Include(t => t.Ressource.Typ).ToList<Ressourcenaufbau>();
                    foreach (Ressourcenaufbau ra in ressourcenaufbau)
                    {
                        structures.Add(ra);
                    }
                }

                return structures;
            }
            catch (Exception e)
            {
                Logging.Error($"Laden der Ressourcenaufbauten für ID_Base = {((!baseID.HasValue) ? "" : Convert.ToString(baseID))} und ID_Kategorie = {Convert.ToString(categoryID)} fehlgeschlagen. - ", e);
                return new TrackableCollection<Ressourcenaufbau>();
            }
        }

        public List<Ressourcenaufbau> getAllResourceStructuresForResourceID(int resourceID)
        {
            try
            {
                // Unlike the base lookups this loads no navigation properties, and it returns null
                // rather than an empty list on failure.
                return _context.Ressourcenaufbau.Where(p => p.ID_Ressource == resourceID).ToList<Ressourcenaufbau>();
            }
            catch (Exception e)
            {
                Logging.Error($"Laden der Ressourcenaufbauten für Ressource mit ID = {Convert.ToString(resourceID)} fehlgeschlagen. - ", e);
                return null;
            }
        }

        public List<int> getAllMainResourceIdsForResourceId(int resourceId)
        {
            try
            {
                List<int> mainResourceIds = new List<int>();
                List<Ressourcenaufbau> structures = getAllResourceStructuresForResourceID(resourceId);
                // Climbs the hierarchy. A row flagged Hauptressource contributes its own resource
                // ID and is not followed further. An unflagged row with a parent recurses on the
                // resource owning the parent structure. Rows with neither are dropped. Example:
                // resource 7 has a row with ID_Base 3 and Hauptressource false, and structure 3
                // belongs to resource 2, whose row is flagged; the result is [2]. A null
                // Hauptressource makes Value throw, and the whole call then returns null. The same
                // main ID can appear more than once when several paths reach it.
                foreach (List<int> resourceIds in structures.Where(res => res.Hauptressource.Value || res.ID_Base.HasValue).Select(res => res.Hauptressource.Value ? new List<int>() { res.ID_Ressource } : getAllMainResourceIdsForResourceId(getResourceStructure(res.ID_Base.Value).ID_Ressource)))
                {
                    mainResourceIds.AddRange(resourceIds);
                }

                return mainResourceIds;
            }
            catch (Exception e)
            {
                Logging.Error($"Laden der Ressourcenaufbauten für Ressource mit ID = {Convert.ToString(resourceId)} fehlgeschlagen. - ", e);
                return null;
            }
        }

        /// <summary>
        /// Depth-first walk downward that excludes the start resource. For each structure of the
        /// resource, its direct children (rows whose ID_Base is that structure's ID) are added.
        /// Each child is then expanded through all structures of the child's resource, not just the
        /// child row itself.
        /// </summary>
        public List<Ressource> getAllSubResourcesForResource(int resourceId)
        {
            try
            {
                List<Ressource> result = new List<Ressource>();
                List<Ressourcenaufbau> structures = _context.Ressourcenaufbau.Where(str => str.ID_Ressource == resourceId).ToList<Ressourcenaufbau>();
                foreach (Ressourcenaufbau structure in structures)
                {
                    List<Ressourcenaufbau> childStructures = getAllResourceStructuresForBaseID(structure.ID).ToList<Ressourcenaufbau>();

                    // A ResourceData helper is created on the same context for each parent
                    // structure and disposed after its children are resolved.
                    using (ResourceData resourceData = new ResourceData(_context))
                    {
                        foreach (Ressourcenaufbau childStructure in childStructures)
                        {
                            result.Add(resourceData.getResource(childStructure.ID_Ressource));
                            result.AddRange(getAllSubResourcesForResource(childStructure.ID_Ressource));
                        }
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                Logging.Error($"Laden der Ressourcenaufbauten für Ressource mit ID = {Convert.ToString(resourceId)} fehlgeschlagen. - ", e);
                return null;
            }
        }

        /// <summary>
        /// Collects IDs across every structure row of the main resource. The main resource's own ID
        /// is included, because getAllSubResourceIdsForStructure appends it for each row.
        /// </summary>
        public List<int> getAllSubResourceIdsForMainResource(int mainResourceId)
        {
            try
            {
                List<int> subResources = new List<int>();
                List<Ressourcenaufbau> structures = _context.Ressourcenaufbau.Where(str => str.ID_Ressource == mainResourceId).ToList<Ressourcenaufbau>();
                foreach (Ressourcenaufbau structure in structures)
                {
                    subResources.AddRange(getAllSubResourceIdsForStructure(structure));
                }

                return subResources;
            }
            catch (Exception e)
            {
                Logging.Error($"Laden der Ressourcenaufbauten für Ressource mit ID = {Convert.ToString(mainResourceId)} fehlgeschlagen. - ", e);
                return null;
            }
        }

        /// <summary>
        /// Post-order walk: the IDs of all descendants come first, then the structure's own
        /// resource. Example: structure 10 (resource 1) has children 11 (resource 2) and 12
        /// (resource 3), each without children, giving [2, 3, 1].
        /// </summary>
        private List<int> getAllSubResourceIdsForStructure(Ressourcenaufbau structure)
        {
            try
            {
                List<int> subResources = new List<int>();
                // Comparing the nullable ID_Base to structure.ID means root rows never match, so
                // only real children are returned.
                List<Ressourcenaufbau> structures = _context.Ressourcenaufbau.Where(str => str.ID_Base == structure.ID).ToList<Ressourcenaufbau>();
                foreach (Ressourcenaufbau str in structures)
                {
                    subResources.AddRange(getAllSubResourceIdsForStructure(str));
                }
                subResources.Add(structure.ID_Ressource);
                return subResources;
            }
            catch (Exception e)
            {
                Logging.Error($"Laden der Ressourcenaufbauten für Ressource mit ID = {Convert.ToString(structure.ID_Ressource)} fehlgeschlagen. - ", e);
                return null;
            }
        }

        public Ressourcenaufbau getResourceStructure(int resourceStructureID)
        {
            try
            {
                // Eager-loads Ressource. A missing ID makes First throw, and the result is then
                // null, which getAllMainResourceIdsForResourceId relies on through the catch.
                return _context.Ressourcenaufbau.Where(ra => ra.ID == resourceStructureID).Include(r => r.Ressource).First();
            }
            catch (Exception e)
            {
                Logging.Error($"Laden des Ressourcenaufbaus mit ID = {Convert.ToString(resourceStructureID)} fehlgeschlagen. - ", e);
                return null;
            }
        }

        public int? getResourceStructureIdByVTTermNum(int vttermNum)
        {
            try
            {
                // Maps a terminal number to a resource through the machine compatibility table,
                // taking the first match.
                int? resourceID = _context.Stamm_MaschinenKompatibilitaet.Where(smk => smk.VtTerm == vttermNum).Select(smk => smk.ID_Ressource).FirstOrDefault();

                if (resourceID != null)
                {
                    // When a resource ID is found, the first structure row of that resource
                    // supplies the result. A resource without structure rows throws here and ends
                    // as null.
                    return _context.Ressourcenaufbau.Where(ressourcenaufbau => ressourcenaufbau.ID_Ressource == resourceID).First().ID;
                }

                return null;
            }
            catch (Exception e)
            {
                Logging.Error($"Arbeitsplatz mit VTTermNum = {vttermNum}: Laden des Ressourcenaufbaus fehlgeschlagen. - ", e);
                return null;
            }
        }

        public DataTable getResourceTreeViewTableForBaseAndCategoryID(int? baseID, int resourceCategoryID)
        {
            try
            {
                // childCount comes from a per-ID_Base count joined back with LEFT JOIN, so leaf
                // rows keep a NULL count instead of disappearing. A null baseID becomes IS NULL,
                // because "= NULL" would match no row in SQL. Example: baseID 5 and category 2
                // give "WHERE raOuter.ID_Base  = 5 AND raOuter.ID_Kategorie = 2".
                string sqlStatement =
              @"SELECT " +
                    "raOuter.ID,"
                  + "raOuter.ID_Ressource,"
                  + "raOuter.ID_Kategorie,"
                  + "raOuter.ID_Base,"
                  + "r.Name,"
                  + "r.ID_Typ,"
                  + "rt.ID_Typenaufbau,"
                  + "rt.Praefix,"
                  + "raInner.childCount "
                  + "FROM [RM].Ressourcenaufbau AS raOuter "
                  + "JOIN [RM].Ressource AS r ON raOuter.ID_Ressource = r.ID "
                  + "JOIN [RM].Typ AS rt ON r.ID_Typ = rt.ID "
                  + "LEFT JOIN ( "
                  + "  SELECT ID_Base, COUNT(*) AS childCount "
                  + "  FROM [RM].Ressourcenaufbau "
                  + "  GROUP BY ID_Base "
                  + ") AS raInner ON raInner.ID_Base = raOuter.ID "
                  + "WHERE raOuter.ID_Base " + (baseID.HasValue ? " = " + Convert.ToString(baseID) : " IS NULL") + " AND raOuter.ID_Kategorie = " + Convert.ToString(resourceCategoryID);

                // This query goes through its own BAPIConnection rather than _context, and the
                // using block closes that connection once the table has been filled.
                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    return bapiConnection.executeDataTable(sqlStatement);
                }
            }
            catch (Exception e)
            {
                Logging.Error($"Laden des Ressourcenaufbaus mit ID = {(baseID.HasValue ? Convert.ToString(baseID) : "null")} fehlgeschlagen. - ", e);
                return null;
            }
        }

        /// <summary>
        /// Intentionally empty: nothing here is owned, so disposing leaves the shared context
        /// usable by its creator.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
