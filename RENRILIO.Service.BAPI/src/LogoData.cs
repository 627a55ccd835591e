using System;
using System.Linq;
using RENRILIO.Model.Shared;
using ServiceLog;


namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Contains the business logic managing the Logo domain.
    /// </summary>
    public class LogoData : IDisposable
    {
        /// <summary>
        /// The caller creates and disposes the context; this class only reads through it.
        /// </summary>
        private BDEEntities _context = null;

        /// <summary>
        /// Creates a new Data Object for the administration of logos.
        /// </summary>
        /// <param name="context">The context to the database.</param>
        public LogoData(BDEEntities context)
        {
            _context = context;
        }

        /// <summary>
        /// Returns the logo object.
        /// </summary>
        /// <returns>Returns the logo object.</returns>
        public Logo getLogo()
        {
            try
            {
                // This returns the first Logo row in whatever order the store delivers it, or null
                // when the table is empty.
                return _context.Logo.Select(l => l).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Logos fehlgeschlagen. - ", ex);
                // On error the method returns an empty Logo rather than null, so callers cannot
                // tell a failure from a blank logo.
                return new Logo();
            }
        }

        /// <summary>
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
        }
    }
}
