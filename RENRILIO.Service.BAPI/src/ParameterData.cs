/*
 * Reads and maintains configuration parameters identified by the pair Sektor and Eintrag. Single
 * values are read through the BDEEntities context with a fallback default, and a bool view maps
 * the stored text "1" to true. For a tree display, fillParameterTable first appends one row per
 * visible sector, then one row per visible parameter, and links each parameter to its sector by
 * key strings. updateParameterSortIndices moves one parameter within its sector, renumbers the
 * whole sector and hands the changed entities to the BAPIService from the constructor for saving.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using ServiceLog;

namespace RENRILIO.Service.BAPI
{
    public class ParameterData: IDisposable
    {
        /**
         * Daten-Context
         */
        private BDEEntities _context = null;

        /**
         * Zugriff auf ein BAPIService-Objekt
         */
        private BAPIService _bapiService = null;

        /**
         * Konstruktor
         */
        public ParameterData(BDEEntities context, BAPIService bapiService)
        {
            _context     = context;
            // The service is only used to save the renumbered parameters in
            // updateParameterSortIndices.
            _bapiService = bapiService;
        }

        /**
         * Ermittelt den Parameter mit dem Sektor = $sector und dem Eintrag = $entry aus den 
         * Parametern und liefert den Wert des Parameters
         */
        public String getParameterValue(String sector, String entry, String defaultValue)
        {
            try
            {
                String value = null;

                // FirstOrDefault yields null when no row matches, so a missing parameter falls
                // through to the default below.
                value = (from p in _context.Parameter
                         where p.Sektor  == sector  &&
                               p.Eintrag == entry
                         select p.Wert).
                         FirstOrDefault<String>();

                // An empty stored value is treated like a missing one: both return defaultValue.
                return (String.IsNullOrEmpty(value) ? defaultValue : value);
            }
            catch (Exception e)
            {
                // Fehler loggen
                Logging.Error("Laden des Parameters für Sektor = " + sector +
                              " und Eintrag = "                    + entry  +
                              " fehlgeschlagen. Standardwert = "   + defaultValue +
                              " wird benutzt. - ",
                              e);

                return defaultValue;
            }

        } //getParameterValue

        /**
         * Stellt den Paramterwert als bool-Wert zur Verfügung und liefert false, wenn der Wert nicht
         * 1 ist bzw. der Parameterwert nicht gefunden wird
         */
        public bool getParameterValueAsBool(String sector, String entry, bool defaultValue)
        {
            try
            {
                // The default is passed as text, and bool.ToString gives "True" or "False", never
                // "1". So a missing or empty parameter yields false whatever defaultValue is, and
                // only a stored "1" yields true.
                String value = getParameterValue(sector, entry, defaultValue.ToString());

                return (value.Equals("1"));
            }
            catch (Exception e)
            {
                // Fehler loggen
                Logging.Error("Laden des Parameters für Sektor = " + sector +
                              " und Eintrag = "                    + entry  +
                              " fehlgeschlagen. Standardwert = "   + defaultValue +
                              " wird benutzt. - ", 
                              e);

                return defaultValue;
            }

        } //getParameterValueAsBool

        /**
         * Erzeugt eine Parameterliste aus der Datenbank und liefert diese 
         * als DataTable zurück 
         */
        public DataTable fillParameterTable(DataTable parameterTable)
        {
            try
            {
                // Parametergruppen zur Liste hinzufügen
                parameterTable = addParameterGroups(parameterTable);
                // Parameter zur Liste hinzufügen
                parameterTable = addParameters(parameterTable);

                // Both helpers add to the same table, groups first, so group rows come before
                // parameter rows and the running number in column 0 continues across both. Rows
                // added before an error stay in the table even though null is returned.
                return parameterTable;
            }
            catch (Exception e)
            {
                // Fehler loggen
                Logging.Error("Laden der Parameterliste fehlgeschlagen. - ", e);
                return null;
            }

        } //fillParameterTable

        /**
         * Methode zur Erzeugung der Parameterliste für das Tree.
         */
        private DataTable addParameterGroups(DataTable parameterTable)
        {
            try
            {
                // Rows with Unsichtbar NULL are kept explicitly, since NULL <> 1 is not true in
                // SQL and such rows would otherwise be dropped.
                String sqlStatement = "SELECT DISTINCT Sektor " +
                                      "FROM Parameter " +
                                      "WHERE Unsichtbar <> 1 OR Unsichtbar IS NULL " +
                                      "ORDER BY Sektor";

                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    SqlDataReader dataReader = bapiConnection.executeSQLReader(sqlStatement);
                    while (dataReader.Read())
                    {
                        DataRow dataRow = parameterTable.NewRow();
                        // Column 0 numbers rows from the current row count, so it continues after
                        // rows already present.
                        dataRow[0] = parameterTable.Rows.Count + 1;
                        // A group row gets the key "PG#" plus the sector in columns 2 and 3, an
                        // empty column 4 since it has no parent, and the plain sector name in
                        // column 5. For sector "Alpha" the key is "PG#Alpha".
                        dataRow[2] = (DBNull.Value.Equals(dataReader["Sektor"]) ? "0" : "PG#" + Convert.ToString(dataReader["Sektor"]));
                        dataRow[3] = (DBNull.Value.Equals(dataReader["Sektor"]) ? String.Empty : "PG#" + Convert.ToString(dataReader["Sektor"]));
                        dataRow[4] = String.Empty;
                        dataRow[5] = (DBNull.Value.Equals(dataReader["Sektor"]) ? String.Empty : Convert.ToString(dataReader["Sektor"]));
                        parameterTable.Rows.Add(dataRow);
                    }
                }

                return parameterTable;
            }
            catch (Exception e)
            {
                throw e;
            }

        } //addParameterGroups

        /**
         * Methode zur Hinzufügung der Parameter zur Parameterliste
         */
        private DataTable addParameters(DataTable parameterTable)
        {
            try
            {
                // Ordering by Sektor and then Sort_Sektor keeps each sector's parameters together
                // in their saved order.
                String sqlStatement = "SELECT Sektor, Eintrag, Sort_Sektor " +
                                      "FROM Parameter " +
                                      "WHERE Unsichtbar <> 1 OR Unsichtbar IS NULL " +
                                      "ORDER BY Sektor, Sort_Sektor";

                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    SqlDataReader dataReader = bapiConnection.executeSQLReader(sqlStatement);
                    while (dataReader.Read())
                    {
                        DataRow dataRow = parameterTable.NewRow();
                        dataRow[0] = parameterTable.Rows.Count + 1;
                        // A parameter row's key is "P#", the sector, "#" and the entry. Its column
                        // 4 holds the group key of its sector, which ties it to the group row
                        // added earlier: sector "Alpha" and entry "Beta" give key "P#Alpha#Beta"
                        // under parent "PG#Alpha".
                        dataRow[2] = (DBNull.Value.Equals(dataReader["Eintrag"]) ? "0" : "P#" + Convert.ToString(dataReader["Sektor"]) + "#" + Convert.ToString(dataReader["Eintrag"]));
                        dataRow[3] = (DBNull.Value.Equals(dataReader["Eintrag"]) ? String.Empty : "P#" + Convert.ToString(dataReader["Sektor"]) + "#" + Convert.ToString(dataReader["Eintrag"]));
                        dataRow[4] = (DBNull.Value.Equals(dataReader["Sektor"]) ? String.Empty : "PG#" + Convert.ToString(dataReader["Sektor"]));
                        dataRow[5] = (DBNull.Value.Equals(dataReader["Eintrag"])? String.Empty : Convert.ToString(dataReader["Eintrag"]));
                        // The cast to object lets both branches share a type. A NULL Sort_Sektor
                        // leaves the column at its NewRow value; otherwise the value is stored as
                        // an int.
                        dataRow[6] = (DBNull.Value.Equals(dataReader["Sort_Sektor"]) ? dataRow[6] : (object)Convert.ToInt32(dataReader["Sort_Sektor"]));
                        parameterTable.Rows.Add(dataRow);
                    }
                }
                
                return parameterTable;
            }
            catch (Exception e)
            {
                throw e;
            }

        } //addParameters

        /**
         * Liefert das Parameter-Objekt mit Sektor = sector und Eintrag = entry
         */
        public Parameter getParameter(String sector, String entry)
        {
            try
            {
                // First throws if no parameter matches; that case is logged like any other error
                // and returns null.
                Parameter currentParameter = _context.Parameter.
                                             Where(p => p.Sektor == sector && p.Eintrag == entry).First();
                return currentParameter;
            }
            catch (Exception e)
            {
                Logging.Error("Laden des Parameters Sektor = " + sector +
                              ", Eintrag = " + entry + " fehlgeschlagen. - ", 
                              e);

                return null;
            }

        } //getParameter

        /**
         * Setzt die SortIndices der in sector und entry übergebenen Parameter
         * und aller zugehörigen Parameter
         */
        public void updateParameterSortIndices(String sector, String entry)
        {
            try
            {
                // The parameter's current Sort_Sektor is taken as the position it should move to.
                // When no parameter matches, the sector is only renumbered in its present order.
                Parameter parameter = _context.Parameter.
                                      Where(p => p.Sektor == sector && p.Eintrag == entry).
                                      FirstOrDefault();

                // All parameters of the sector, hidden ones included, take part in the
                // renumbering.
                List<Parameter> parameters = _context.Parameter.
                                             Where(p => p.Sektor == sector).
                                             OrderBy(p => p.Sort_Sektor).
                                             ToList();

                // Liste anlegen
                List<UpdateObject> updateParameters = new List<UpdateObject>();
                
                // Wenn Parameter existiert
                if (parameter != null)
                {
                    // Parameter entfernen
                    int originalIndex = parameters.IndexOf(parameter);
                    // originalIndex is the zero-based rank in the sorted list, so originalIndex +
                    // 1 is the old position the comparison below uses.
                    parameters.Remove(parameter);

                    // Moving earlier, the parameter goes directly after the entry whose Sort_Sektor
                    // is one less than its own; moving later, after the entry holding its own value.
                    // Example: A=1, B=2, C=3 and C now holds 2. The predecessor is
                    // A, the list becomes A, C, B and is saved as 1, 2, 3. If two entries share
                    // the predecessor value, the first in sort order wins.
                    Parameter predecessorParameter = parameters.Where(p => p.Sort_Sektor == (parameter.Sort_Sektor - 1)).FirstOrDefault();                                                                
                    // A target beyond the old position means a move later. Example: A=1, B=2, C=3
                    // and A now holds 3. originalIndex is 0 and 3 > 1, so the predecessor is C.
                    // With A removed the list is B, C; A goes after C, and B, C, A are saved as 1,
                    // 2, 3.
                    if (parameter.Sort_Sektor > originalIndex + 1)
                    {
                        predecessorParameter = parameters.Where(p => p.Sort_Sektor == parameter.Sort_Sektor).FirstOrDefault();
                    }
                    if (predecessorParameter == null)
                    {                        
                        // No entry holds the predecessor value, for example a target of 1 looking
                        // for 0, so the parameter goes to the front.
                        parameters.Insert(0, parameter);
                    }
                    else
                    {
                        int predecessorIndex  = (predecessorParameter == null) ? 0 : parameters.IndexOf(predecessorParameter);
                        // Inserting one past the predecessor places the parameter directly after
                        // it.
                        int newIndex  = predecessorIndex + 1;

                        if (newIndex > parameters.Count)
                        {
                            newIndex = parameters.Count;
                        }

                        parameters.Insert(newIndex, parameter);
                    }
                }
                
                // Alle Indices neu setzen
                for (int i = 0; i < parameters.Count; i++)
                {
                    // Every parameter in the sector gets a dense rank from 1, so gaps and
                    // duplicates in the old values disappear.
                    parameters[i].Sort_Sektor = i + 1;
                    // Marking each entity as modified and wrapping it in an UpdateObject lets the
                    // service save the whole sector in one call.
                    parameters[i].MarkAsModified();

                    updateParameters.Add(new UpdateObject(parameters[i]));
                }
               
                // Update Parameterliste 
                _bapiService.UpdateEntityBDEList(updateParameters);                
            }
            catch (Exception e)
            {                
                // Errors, including a failed save, are only logged. The caller gets no sign that
                // the order was not stored, and entities already renumbered in memory keep their
                // new values.
                Logging.Error("Parameter Sektor ="  + sector + 
                              ", Eintrag = "        + entry + 
                              ": Aktualisieren der Sortindices fehlgeschlagen. - ", 
                              e);
            }           
        } //updateParameterSortIndices

        /**
         * Liefert die Liste der Parameter
         */
        public List<Parameter> getParameters()
        {
            try
            {                
                // Loads every parameter, hidden ones included. On failure the error is logged and
                // an empty list is returned.
                List<Parameter> parameters = _context.Parameter.
                                             Select(p => p).ToList();

                return parameters;
            }
            catch (Exception e)
            {
                Logging.Error("Laden der Parameterliste fehlgeschlagen. - ",
                              e);

                return new List<Parameter>();
            }
        } //getParameters

        /*****************
         * IDispusable
         *****************/
        public void Dispose()
        {
            
        } 

    } //ParameterData

} //namespace
