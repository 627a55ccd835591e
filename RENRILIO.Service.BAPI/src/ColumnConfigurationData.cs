using System;
using System.Collections.Generic;
using System.Linq;
using RENRILIO.Model.Shared;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Verwaltet den Zugriff auf die Spaltenkonfigurationen der Benutzer.
    /// </summary>
    public class ColumnConfigurationData : IDisposable
    {
        /// <summary>
        /// The context belongs to the caller and is not disposed here.
        /// </summary>
        private BDEEntities _context = null;

        public ColumnConfigurationData(BDEEntities context)
        {
            _context = context;
        }

        /// <summary>
        /// Ruft die Spaltenkonfiguration eines Benutzers für eine Tabelle ab.
        /// </summary>
        /// <param name="userId">Die ID des Benutzers.</param>
        /// <param name="tableName">Der Name der Tabelle.</param>
        /// <returns>Eine Liste der Spaltenkonfigurationen.</returns>
        public List<Spaltenkonfiguration> getColumnConfigurationForUser(short userId, string tableName)
        {
            try
            {
                // First throws for an unknown table name, and the catch then returns an empty
                // list.
                int tableId = _context.Tabellen.Where(tab => tab.Tabellenname == tableName).Select(tab => tab.ID).First();
                var columnIds = _context.Spalte.Where(col => col.ID_Tabelle == tableId).Select(col => col.ID).ToList();
                // The column ids are passed as a local list, so Contains becomes an IN list in the
                // generated query.
                return _context.Spaltenkonfiguration.Where(conf => conf.ID_User == userId && columnIds.Contains(conf.ID_Spalte)).ToList();
            }
            catch
            {
                return new List<Spaltenkonfiguration>();
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Gibt den Speicher des Objektes frei.
        /// </summary>
        void IDisposable.Dispose()
        {
        }
        #endregion
    }
}
