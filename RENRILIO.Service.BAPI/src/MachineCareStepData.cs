#region
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using RENRILIO.Model.Shared;
using ServiceLog;
using RENRILIO.Service.BAPI.Utilities;
#endregion

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Class provides database operations for the MachineCareStep table and all related entities (MachineCareStepDocument, MachineCareStepIllustration).
    /// </summary>
    public class MachineCareStepData : IDisposable
    {
        /// <summary>
        /// Local storage for entity framework database context.
        /// </summary>
        private MData_VollIte_Entities _context = null;

        /// <summary>
        /// Constructor takes EntityFramework context-object as parameter.
        /// </summary>
        /// <param name="context"></param>
        public MachineCareStepData( MData_VollIte_Entities context )
        {
            _context = context;
        }

        #region public methods

        /// <summary>
        /// Gets all machineCareSteps for a machineCareStepStructure DataSet by classic ADO.NET operations with a dataset, required for the data directory.
        /// Creates new row for each machineCareStep in the given machineCareStepStructure-Dataset and fills all necessary information.
        /// </summary>
        /// <param name="machineCareStepStructure"></param>
        /// <param name="machineCareID"></param>
        public DataSet fillMachineCareStepStructureForMachineCare( DataSet machineCareStepStructure, int machineCareID )
        {
            try
            {
                /* fill machineCareSteps */
                DataTable machineCareSteps = fillMachineCareStepsForMachineCare( machineCareStepStructure.Tables["MachineCareStep"], machineCareID );
                // The filled table is the same object as the table in the dataset, so this merge
                // combines the table with itself; the rows are already in the dataset when
                // fillMachineCareStepsForMachineCare returns.
                machineCareStepStructure.Tables["MachineCareStep"].Merge( machineCareSteps );

                return machineCareStepStructure;
            }
            catch (Exception ex)
            {
                // Every failure, including a missing "MachineCareStep" table, is logged here and
                // turns into a null result, so callers must check for null.
                Logging.Error( "Wartung mit ID = " + Convert.ToString( machineCareID ) + ": Laden der Wartungsschrittliste fehlgeschlagen. - ", ex );
                return null;
            }
        }

        /// <summary>
        /// Reads all machineCareSteps for a machineCareStep-DataTable by classic ADO.NET operations with a dataset.
        /// Creates new row for each machineCareStep in the given machineCareStep-DataTable and fills all necessary information.
        /// </summary>
        /// <param name="machineCareSteps"></param>
        /// <param name="machineCareID"></param>
        private DataTable fillMachineCareStepsForMachineCare( DataTable machineCareSteps, int machineCareID )
        {
            try
            {
                /* Querying db for all machineCareSteps from machineCare with given machineCareID*/
                string selectText = "SELECT ID, Name, Position " +
                                        "FROM [RM.Wartung].Wartungsschritt " +
                                        "WHERE ID_Wartung = " + Convert.ToString( machineCareID );

                using (BAPIConnection connection = new BAPIConnection())
                {
                    // The reader is not disposed on its own; only the connection's using block
                    // ends it.
                    SqlDataReader reader = connection.executeSQLReader( selectText );

                    while (reader.Read())
                    {
                        DataRow row = machineCareSteps.NewRow();
                        // Rows are filled by position, so the table's column order must match the
                        // order these assignments use. A NULL ID becomes the string "0".
                        row[0] = (System.DBNull.Value.Equals( reader["ID"] ) ? "0" : Convert.ToString( reader["ID"] ));
                        // The second column also gets the step ID, so the step has the same value
                        // in both of the first two columns.
                        row[1] = (System.DBNull.Value.Equals( reader["ID"] ) ? "0" : Convert.ToString( reader["ID"] ));
                        row[2] = (System.DBNull.Value.Equals( reader["Name"] ) ? String.Empty : Convert.ToString( reader["Name"] ));
                        // A NULL Position keeps whatever the new row already holds, which is the
                        // column's default value, so the column default decides what a step
                        // without a position shows.
                        row[3] = System.DBNull.Value.Equals( reader["Position"] ) ? row[3] : Convert.ToString( reader["Position"] );

                        machineCareSteps.Rows.Add( row );
                    }
                }

                return machineCareSteps;
            }
            catch (Exception ex)
            {
                // Rethrowing lets the public caller log the error with the machineCare ID.
                throw ex;
            }
        }

        /// <summary>
        /// Gets all machineCareSteps for a specific resource via entity framework.
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="includeInactive"></param>
        public List<Wartungsschritt> getMachineCareStepsForResource( int resourceId, bool includeInactive )
        {
            var returnList = new List<Wartungsschritt>();

            try
            {
                List<Wartung> cares = new List<Wartung>();

                if (includeInactive)
                {
                    // Every assignment of the resource counts here, whatever its Aktiv flag.
                    cares = _context.Zuordnung_Wartung_Ressource.Where( task => task.ID_Ressource == resourceId ).
                                                                   Select( task => task.Wartung ).ToList<Wartung>();
                }
                else
                {
                    cares = _context.Zuordnung_Wartung_Ressource.Where( task => task.ID_Ressource == resourceId && task.Aktiv == true ).
                                                                   Select( task => task.Wartung ).ToList<Wartung>();
                }

                /* Going through all care-entities of the particular resource */
                foreach (Wartung care in cares)
                {
                    // An assignment may have no linked Wartung, and it is skipped so care.ID is
                    // never read on null.
                    if (care != null)
                    {
                        // Each care causes its own query, so a resource with n cares costs n+1
                        // round trips. The steps are not sorted by Position.
                        returnList.AddRange( _context.Wartungsschritt.Where( step => step.ID_Wartung == care.ID ).ToList<Wartungsschritt>() );
                    }
                }

                /* removing unintended spaces in Name-Field through trim() */
                foreach (Wartungsschritt machineCareStep in returnList)
                {
                    // A null Name throws here, and the catch then returns whatever steps have been
                    // collected up to that point.
                    machineCareStep.Name = machineCareStep.Name.Trim();
                }
            }
            catch (Exception ex)
            {
                // The error is only logged, so callers get an empty or partial list and cannot
                // tell it from a resource with no steps.
                Logging.Error( "Ressource mit ID = " + resourceId + ": Laden der Wartungsschritte fehlgeschlagen. - ", ex );
            }

            return returnList;
        }

        /// <summary>
        /// Gets all machineCareSteps from a particular machineCare.
        /// </summary>
        /// <param name="machineCareID"></param>
        public List<Wartungsschritt> getAllMachineCareStepsForMachineCare( int machineCareID )
        {
            try
            {
                // Sorting by Position gives the steps in their intended order; an unknown ID
                // yields an empty list.
                return _context.Wartungsschritt.Where( p => p.ID_Wartung == machineCareID ).OrderBy( p => p.Position ).ToList<Wartungsschritt>();
            }
            catch (Exception ex)
            {
                Logging.Error( "Wartung mit ID = " + Convert.ToString( machineCareID ) + ": Laden aller Wartungsschritte fehlgeschlagen. - ", ex );
                return new List<Wartungsschritt>();
            }
        }

        /// <summary>
        /// Gets a machineCareStep with the given ID. 
        /// </summary>
        /// <param name="machineCareStepID"></param>
        /// <returns></returns>
        public Wartungsschritt getMachineCareStep( int machineCareStepID )
        {
            try
            {
                // First throws when no step matches, so a missing ID is logged as an error and
                // comes back as null.
                return _context.Wartungsschritt.Where( p => p.ID == machineCareStepID ).First<Wartungsschritt>();
            }
            catch (Exception ex)
            {
                Logging.Error( "Laden des Wartungsschrittes mit ID = " + Convert.ToString( machineCareStepID ) + " fehlgeschlagen. - ", ex );
                return null;
            }
        }

        /// <summary>
        /// Gets all MachineCareStepDocuments for a machineCareStepDocumentStructure DataSet by classic ADO.NET operations with a dataset, required for the data directory.
        /// Creates new row for eachmachineCareStepDocument in the given machineCareStepDocumentStructure-Dataset and fills all necessary information.
        /// </summary>
        /// <param name="machineCareStepDocumentStructure"></param>
        /// <param name="machineCareStepID"></param>
        public DataSet fillMachineCareStepDocumentStructureForMachineCareStep( DataSet machineCareStepDocumentStructure, int machineCareStepID )
        {
            try
            {
                /* fill machineCareStepDocuments */
                DataTable machineCareDocuments = fillMachineCareStepDocumentsForMachineCareStep( machineCareStepDocumentStructure.Tables["MachineCareStepDocument"],
                                                                                                 machineCareStepID );
                // This merge also combines the table with itself, because the helper fills the
                // dataset's own table.
                machineCareStepDocumentStructure.Tables["MachineCareStepDocument"].Merge( machineCareDocuments );

                return machineCareStepDocumentStructure;
            }
            catch (Exception ex)
            {
                Logging.Error( "Wartungsschritt mit ID = " + Convert.ToString( machineCareStepID ) + ": Laden der Dokumentliste fehlgeschlagen. - ", ex );
                return null;
            }
        }

        /// <summary>
        /// Reads all machineCareDocuments for a machineCareStepDocument-DataTable by classic ADO.NET operations with a dataset.
        /// Creates new row for each machineCareStepDocument in the given machineCareStepDocument-DataTable and fills all necessary information.
        /// </summary>
        /// <param name="machineCareDocuments"></param>
        /// <param name="machineCareStepID"></param>
        private DataTable fillMachineCareStepDocumentsForMachineCareStep( DataTable machineCareDocuments, int machineCareStepID )
        {
            try
            {
                /* Querying db for all machineCareDocuments from machineCareStep with given machineCareStepID*/
                string selectText = "SELECT ID_Wartungsschritt AS ParentID, ID, Pfad " +
                                        "FROM [RM.WARTUNG].Wartungsdokument " +
                                        "WHERE ID_Wartungsschritt = " + Convert.ToString( machineCareStepID );

                using (BAPIConnection connection = new BAPIConnection())
                {
                    SqlDataReader reader = connection.executeSQLReader( selectText );

                    while (reader.Read())
                    {
                        DataRow row = machineCareDocuments.NewRow();
                        row[0] = (System.DBNull.Value.Equals( reader["ParentID"] ) ? "0" : Convert.ToString( reader["ParentID"] ));
                        row[1] = (System.DBNull.Value.Equals( reader["ID"] ) ? "0" : Convert.ToString( reader["ID"] ));
                        // The display name is only the part after the last backslash; a path such
                        // as "a\b\c.pdf" gives "c.pdf", and a NULL path gives an empty string.
                        row[2] = decodeDocumentName( reader["Pfad"] );
                        row[3] = (System.DBNull.Value.Equals( reader["Pfad"] ) ? String.Empty : Convert.ToString( reader["Pfad"] ));
                        // The fifth column is always set to 0 for document rows.
                        row[4] = 0;

                        machineCareDocuments.Rows.Add( row );
                    }
                }

                return machineCareDocuments;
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
                // Paths are split only on backslashes, so a path that uses forward slashes comes
                // back whole.
                string[] pathArray = Convert.ToString( documentPath ).Split( '\\' );
                return pathArray[pathArray.Length - 1];
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Gets all machineCareStepDocuments from a particular machineCareStep.
        /// </summary>
        /// <param name="machineCareStepID"></param>
        public List<Wartungsdokument> getAllMachineCareDocumentsForMachineCareStep( int machineCareStepID )
        {
            try
            {
                return _context.Wartungsdokument.Where( wd => wd.ID_Wartungsschritt == machineCareStepID ).ToList<Wartungsdokument>();
            }
            catch (Exception ex)
            {
                Logging.Error( "Wartungsschritt mit ID = " + Convert.ToString( machineCareStepID ) + ": Laden aller Dokumente fehlgeschlagen. - ", ex );
                return new List<Wartungsdokument>();
            }
        }

        /// <summary>
        /// Gets the machineCareIllustration for a particular machineCareStep
        /// </summary>
        /// <param name="machineCareStepID"></param>
        public Wartungsabbildung getMachineCareIllustrationForMachineCareStep( int machineCareStepID )
        {
            try
            {
                // When a step has no illustration, the method returns a new empty
                // Wartungsabbildung instead of null, so callers must check its fields and not test
                // for null.
                return _context.Wartungsabbildung.Where( wa => wa.ID_Wartungsschritt == machineCareStepID ).First<Wartungsabbildung>();
            }
            catch (Exception ex)
            {
                Logging.Error( "Wartungsschritt mit ID = " + Convert.ToString( machineCareStepID ) + ": Laden der Abbildung fehlgeschlagen. - ", ex );
                return new Wartungsabbildung();
            }
        }

        /// <summary>
        /// Gets a machineCareStepDocument for the given filePath.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public Wartungsdokument getMachineCareDocumentForFilePath( string filePath )
        {
            try
            {
                // If several documents share the path, First returns whichever one the database
                // delivers first.
                return _context.Wartungsdokument.Where( wd => wd.Pfad == filePath ).First<Wartungsdokument>();
            }
            catch (Exception ex)
            {
                Logging.Error( "Laden des Dokuments mit Pfad = " + filePath + " fehlgeschlagen. - ", ex );
                return null;
            }
        }

        /// <summary>
        /// Prüft, ob an einem anderen Wartungsschritt ein Dokument mit dem gleichen Pfad verknüpft ist.
        /// </summary>
        /// <param name="machineCareStepID"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool getDocumentUsedInOtherMachineCareSteps( int machineCareStepID, string path )
        {
            try
            {
                return _context.Wartungsdokument.Where( wd => wd.ID_Wartungsschritt != machineCareStepID && wd.Pfad == path ).Count() > 0;
            }
            catch (Exception ex)
            {
                Logging.Error( "Fehler beim Abrufen ob das Dokument bei einem anderen Wartungsschritt verwendet wird ", ex );
                return true;
            }
        }

        /// <summary>
        /// Prüft, ob an einem anderen Wartungsschritt eine Abbildung mit dem gleichen Pfad verknüpft ist.
        /// </summary>
        /// <param name="machineCareStepID"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool getIllustrationUsedInOtherMachineCareSteps( int machineCareStepID, string path )
        {
            try
            {
                return _context.Wartungsabbildung.Where( wa => wa.ID_Wartungsschritt != machineCareStepID && wa.Pfad == path ).Count() > 0;
            }
            catch (Exception ex)
            {
                Logging.Error( "Fehler beim Abrufen ob die Abbildung bei einem anderen Wartungsschritt verwendet wird ", ex );
                return true;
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
