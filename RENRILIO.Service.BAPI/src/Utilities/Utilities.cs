/*
 * Provides stateless static helpers for the data classes: small arithmetic conversions and
 * null-tolerant readers that turn DBNull or unconvertible values into a default. It also copies a
 * DataView's rows into a new table and sorts a DataTable into a new one. The ifIsNull overloads
 * without a default delegate to the ones that take one. The nullable variants are extension
 * methods.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using ServiceLog;

namespace RENRILIO.Service.BAPI.Utilities
{
    public static class Utilities
    {
        public static double convertSecondsToHours(int seconds)
        {
            // Converting to double first avoids integer division. 5400 seconds gives 1.5, whereas
            // 5400 / 3600 in int would give 1.
            return Convert.ToDouble(seconds) / 3600;
        }

        public static double diffDouble(double minuend, double subtrahend)
        {
            // Clamps the result at zero: 5 minus 3 gives 2, and 3 minus 5 gives 0. NaN also gives
            // 0 because the comparison is false.
            if ((minuend - subtrahend) > 0)
            {
                return (minuend - subtrahend);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Clones the structure of the DataView, including all DataView properties.
        /// </summary>
        /// <param name="dataView"> DataView to create new table from </param>
        /// <returns> A clone of table argument, including any DataView properties </returns>
        public static DataTable createTable(DataView dataView)
        {
            if (dataView == null)
            {
                throw new ArgumentNullException("DataView", "Invalid DataView object specified");
            }
 
            // Clone the DataView's underlying DataTable.
            DataTable dataViewTable = dataView.Table.Clone();
 
            // Get the clone columns names
            int columnIndex = 0;
            string[] columnNames = new string[dataViewTable.Columns.Count];
            foreach (DataColumn dataViewColumn in dataViewTable.Columns)
            {
                columnNames[columnIndex++] = dataViewColumn.ColumnName;
            }
 
            // Append data from original table to cloned data view, columns are copied by name not by index
            foreach (DataRowView rowView in dataView)
            {
                // Each row the view exposes, meaning only rows passing its filter and in its sort
                // order, becomes a new row of the clone.
                System.Data.DataRow dataViewRow = dataViewTable.NewRow();
                try
                {
                    // Clone Data from one table to another table, DataRows are copied by name instead of by index  
                    foreach (string columnName in columnNames)
                    {
                        dataViewRow[columnName] = rowView[columnName];
                    }
                }
                catch (Exception ex)
                {
                    // A failed copy is only traced. The row is still added, holding the columns
                    // set before the failure and column defaults for the rest.
                    System.Diagnostics.Trace.WriteLine(ex.Message);
                }
                dataViewTable.Rows.Add(dataViewRow);
            }
 
            return dataViewTable;
        }

        public static string ifIsNullString(object stringValue)
        {
            return ifIsNullString(stringValue, System.String.Empty);
        }

        public static string ifIsNullString(object stringValue, string defaultValue)
        {
            try
            {
                // Only DBNull gets the default here. A plain null goes to Convert.ToString, which
                // returns an empty string, so ifIsNullString(null, "x") gives "" rather than "x".
                if (DBNull.Value.Equals(stringValue))
                {
                    return defaultValue;
                }
                else
                {
                    return Convert.ToString(stringValue);
                }
            }
            catch
            {
                return defaultValue;
            }
        }

        public static double ifIsNullDouble(object doubleValue)
        {
            return ifIsNullDouble(doubleValue, 0);
        }

        public static double ifIsNullDouble(object doubleValue, double defaultValue)
        {
            try
            {
                if (DBNull.Value.Equals(doubleValue))
                {
                    return defaultValue;
                }
                else
                {
                    return Convert.ToDouble(doubleValue);
                }
            }
            catch
            {
                return defaultValue;
            }
        }

        public static int ifIsNullInteger(object integerValue)
        {
            return ifIsNullInteger(integerValue, 0);
        }

        public static int ifIsNullInteger(object integerValue, int defaultValue)
        {
            try
            {
                if (DBNull.Value.Equals(integerValue))
                {
                    return defaultValue;
                }
                else
                {
                    // Doubles round to even, so 12.5 gives 12 and 12.7 gives 13. A value too large
                    // for int, such as 3000000000, overflows and yields defaultValue. A plain null
                    // gives 0.
                    return Convert.ToInt32(integerValue);
                }
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Nullable-Variante als Erweiterungsmethode: null ergibt 0.
        /// </summary>
        public static int ifIsNullInteger(this int? integerValue)
        {
            return integerValue.HasValue ? integerValue.Value : 0;
        }

        public static DateTime ifIsNullDateTime(object dateTimeValue)
        {
            // A new DateTime equals DateTime.MinValue, which becomes the fallback.
            DateTime defaultValue = new System.DateTime(); 

            return ifIsNullDateTime(dateTimeValue, defaultValue);
        }

        public static DateTime ifIsNullDateTime(object dateTimeValue, DateTime defaultValue)
        {
            try
            {
                if (DBNull.Value.Equals(dateTimeValue))
                {
                    return defaultValue;
                }
                else
                {
                    // Strings are parsed with the current culture. A plain null gives
                    // DateTime.MinValue rather than defaultValue.
                    return Convert.ToDateTime(dateTimeValue);
                }
            }
            catch
            {
                return defaultValue;
            }
        }

        public static bool ifIsNullBoolean(object boolValue, bool defaultValue)
        {
            try
            {
                 if (DBNull.Value.Equals(boolValue))
                {
                    return defaultValue;
                }
                else
                {
                    // Strings must read "True" or "False" in any letter case, so "1" throws and
                    // yields defaultValue. A number such as 1 converts to true.
                    return Convert.ToBoolean(boolValue);
                }
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Nullable-Variante als Erweiterungsmethode: null ergibt den Defaultwert.
        /// </summary>
        public static bool ifIsNullBoolean(this bool? boolValue, bool defaultValue)
        {
            return boolValue.HasValue ? boolValue.Value : defaultValue;
        }

        /// <summary>
        /// Sortiert eine DataTable auf Grund eines Sortierstrings
        /// </summary>
        /// <param name="table">Soll sortierte Tabelle sein</param>
        /// <param name="sortString">String zum Sortieren</param>
        /// <returns>Sortierte Tabelle</returns>
        public static DataTable sort(this System.Data.DataTable table, string sortString)
        {
            DataView sortView = table.DefaultView;
            // Setting Sort changes the DefaultView of the table passed in, so that sort stays on
            // the caller's table. ToTable then returns a new table holding the rows in sorted
            // order, using a sort string such as "Name ASC, ID DESC".
            sortView.Sort = sortString;
            table = sortView.ToTable();

            return table;
        }
    }
}
