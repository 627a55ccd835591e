/*
 * Finds a table by name in the Tabellen set of the context passed to the constructor, then returns
 * the Spalte rows whose ID_Tabelle matches that table's ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENRILIO.Model.Shared;
using System.Data;

namespace RENRILIO.Service.BAPI
{
    public class ColumnData : IDisposable
    {
        BDEEntities _context = null;

        public ColumnData(BDEEntities context)
        {
            _context = context;
        }

        public List<Spalte> getTableColumns(string tableName)
        {
            try
            {
                // First throws when no table has this name, and the catch below then returns an
                // empty list. An unknown table and a table with no columns give the same result.
                int tableId = _context.Tabellen.Where(tab => tab.Tabellenname == tableName).Select(tab => tab.ID).First();

                List<Spalte> columns = _context.Spalte.Where(col => col.ID_Tabelle == tableId).ToList();

                return columns;
            }
            catch
            {
                List<Spalte> columns = new List<Spalte>();

                return columns;
            }
        }

        #region IDisposable Members

        void IDisposable.Dispose()
        {

        }

        #endregion
    }
}
