using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using RENRILIO.Model.Shared;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Wraps a context it does not own; the caller creates and disposes it, so Dispose here does
    /// nothing.
    /// </summary>
    public class TableData : IDisposable
    {
        private BDEEntities _context = null;

        public TableData(BDEEntities context)
        {
            _context = context;
        }

        /// <summary>
        /// Gets all data of all tables in the "Tabellen" table in the database.
        /// </summary>
        /// <returns>A list of all tables.</returns>
        public List<RENRILIO.Model.Shared.Tabellen> getAllTables()
        {
            List<RENRILIO.Model.Shared.Tabellen> result;

            try
            {
                // Include loads each table's Spalte collection in the same query. On any failure
                // the caller gets an empty list, not an exception.
                result = _context.Tabellen.Include(col => col.Spalte).ToList();
            }
            catch 
            {
                result = new List<Tabellen>();
            }

            return result;
        }

        void IDisposable.Dispose()
        {
        }
    }
}
