using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using RENRILIO.Model.Shared;
using ServiceLog;
using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Class provides database operations for the Document table.
    /// </summary>
    public class DocumentData : IDisposable
    {
        /// <summary>
        /// Local storage for EntityFramework database context.
        /// </summary>
       private MData_VollIte_Entities _context = null;

        /// <summary>
        /// Constructor takes EntityFramework context-object as parameter.
        /// </summary>
        /// <param name="context"></param>
        public DocumentData( MData_VollIte_Entities context )
        {
            _context = context;
        }

        #region methods

        /// <summary>
        /// Gets all Documents for a given ResourceID by EntityFramework.
        /// </summary>
        /// <param name="resourceID"></param>
        /// <returns></returns>
        public List<Stamm_Dokument> getAllDocumentsByResourceID( int resourceID )
        {
            try
            {
                // A failed query is logged and returns an empty list, so callers cannot tell a
                // failure from a resource with no documents.
                return _context.Stamm_Dokument.Where( sd => sd.ID_Ressource == resourceID ).ToList<Stamm_Dokument>();
            }
            catch (Exception ex)
            {
                Logging.Error( "Ressource mit ID = " + Convert.ToString( resourceID ) + ": Laden aller Dokumente fehlgeschlagen. - ", ex );
                return new List<Stamm_Dokument>();
            }
        }

        /// <summary>
        /// Checks if the document (identified by resourceID and path) is used by some other ressource to prevent deletion while it is still in use.
        /// </summary>
        /// <param name="resourceID"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool getDocumentUsedByOtherRessource( int resourceID, string path )
        {
            try
            {
                // This is an exact string comparison, so the same file written with a different
                // path spelling counts as a different document.
                var docs = _context.Stamm_Dokument.Where( sd => sd.ID_Ressource != resourceID && sd.DateiPfad == path ).ToList<Stamm_Dokument>();

                if (docs.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                Logging.Error( "Fehler beim Bestimmen ob ein Dokument noch bei einer anderen Ressource verwendet wird ", ex );
                // On error the method returns true, meaning "still in use", so a failed check
                // never allows a deletion.
                return true;
            }
        }

        /// <summary>
        /// Gets all documents for the given resourceID and fills them in the given documentStructure by classic ADO.NET operations with a dataset.
        /// </summary>
        /// <param name="documentStructure"></param>
        /// <param name="resourceID"></param>
        /// <returns></returns>
        public DataSet fillDocumentStructureForResource( DataSet documentStructure, int resourceID )
        {
            try
            {
                /* fill documents */
                DataTable documents = fillDocuments( documentStructure.Tables["Document"], resourceID );
                // The filled table is the dataset's own "Document" table, so the merge adds no new
                // rows.
                documentStructure.Tables["Document"].Merge( documents );

                return documentStructure;
            }
            catch (Exception ex)
            {
                Logging.Error( "Ressource mit ID = " + Convert.ToString( resourceID ) + ": Laden der Dokumentliste fehlgeschlagen. - ", ex );
                // A missing "Document" table or a query failure is logged and gives null.
                return null;
            }
        }

        /// <summary>
        /// Reads all Documents for a Document-DataTable by classic ADO.NET operations with a dataset.
        /// Creates new row for each Document in the given Document-DataTable and fills all necessary information.
        /// </summary>
        /// <param name="documents"></param>
        /// <param name="resourceID"></param>
        private DataTable fillDocuments( DataTable documents, int resourceID )
        {
            try
            {
                /* Querying db for all Documents of the given resource */
                string selectText = "SELECT ID_Ressource AS ParentID, ID, DateiPfad " +
                                        "FROM [RM].Stamm_Dokument " +
                                        "WHERE ID_Ressource = " + Convert.ToString( resourceID );

                using (BAPIConnection connection = new BAPIConnection())
                {
                    SqlDataReader reader = connection.executeSQLReader( selectText );

                    while (reader.Read())
                    {
                        DataRow row = documents.NewRow();
                        // Values are assigned by column index, so the Document table's column
                        // order must be ParentID, ID, name, path and then the fifth column.
                        row[0] = (System.DBNull.Value.Equals( reader["ParentID"] ) ? "0" : Convert.ToString( reader["ParentID"] ));
                        row[1] = (System.DBNull.Value.Equals( reader["ID"] ) ? "0" : Convert.ToString( reader["ID"] ));
                        // For a NULL DateiPfad, the name and the path both come out as empty
                        // strings.
                        row[2] = decodeDocumentName( reader["DateiPfad"] );
                        row[3] = (System.DBNull.Value.Equals( reader["DateiPfad"] ) ? String.Empty : Convert.ToString( reader["DateiPfad"] ));
                        // The fifth column is always 0 for resource documents, the same as for
                        // maintenance step documents.
                        row[4] = 0;

                        documents.Rows.Add( row );
                    }
                }

                return documents;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Decodes a documentpath into its filename + extension and returns it.
        /// </summary>
        /// <param name="documentPath"></param>
        /// <returns></returns>
        private string decodeDocumentName( object documentPath )
        {
            try
            {
                string[] pathArray = Convert.ToString( documentPath ).Split( '\\' );
                // Split always returns at least one element, so the last index is always valid; a
                // path ending in a backslash gives an empty name.
                return pathArray[pathArray.Length - 1];
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Gets a Document for a given resourceID and filePath by EntityFramework.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="resourceID"></param>
        /// <returns></returns>
        public Stamm_Dokument getDocumentForPathAndResource( string path, int resourceID )
        {
            try
            {
                // A missing path/resource pair makes First throw, which is logged and returns
                // null.
                return _context.Stamm_Dokument.Where( sd => sd.DateiPfad == path && sd.ID_Ressource == resourceID ).First<Stamm_Dokument>();
            }
            catch (Exception ex)
            {
                Logging.Error( "Ressource mit ID = " + Convert.ToString( resourceID ) + ": Laden des Dokuments mit DateiPfad = " + path + " fehlgeschlagen. - ", ex );
                return null;
            }
        }

        /// <summary>
        /// Required implementation for IDisposable.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
