using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Klasse erhält Anweisungen, um Operationen auf BAPI-MaschienenDaten (MData_Vollte_Entities) auszuführen.
    /// </summary>
    public class ReservationSentencesProductionData : IDisposable
    {
        private MData_VollIte_Entities _context = null;
        private BAPIService _bapiService = null;
        
        #region CTOR
        /// <summary>
        /// Both dependencies are supplied by the caller, and Dispose leaves them open, so the
        /// caller keeps ownership of the context.
        /// </summary>
        public ReservationSentencesProductionData(MData_VollIte_Entities context, BAPIService bapiService)
        {
            _context = context;
            _bapiService = bapiService;
        }
        #endregion

        #region getReservationSentencesProduction
        /// <summary>
        /// Diese Methode liefert einen Buchungssatz Produktion für eine gegebene ID
        /// </summary>
        /// <param name="ID">Buchungssatz Produktion ID</param>
        /// <returns>Buchunssatz Produktion</returns>
        public Buchungssatz_Produktion getReservationSentencesProduction(int ID)
        {
            try
            {
                // First throws when no record has this ID; the catch logs it and returns null, so
                // callers must handle null.
                return _context.Buchungssatz_Produktion.Where(r => r.ID == ID).Include(zuord => zuord.Zuordnung_Buchungssatz_Plandata).First();
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden des Buchungssatzes Produktion mit ID = " + Convert.ToString(ID) + " fehlgeschlagen. - ", ex);
                return null;
            }
        }
        #endregion

        #region getLastReservationSentencesProductionForResource
        /// <summary>
        /// Diese Methode liefert den letzten Buchungssatz für eine gegebene Ressource.
        /// </summary>
        /// <param name="resourceID">Ressource-ID</param>
        /// <returns>Buchunssatz Produktion mit höchster ID für eine gegebene Ressource-ID</returns>
        public Buchungssatz_Produktion getLastReservationSentencesProductionForResource(int resourceID)
        {
            try
            {
                // Highest ID is taken as the latest record, so insertion order, not Start time,
                // decides which record counts as last. An unknown resource makes First throw; the
                // catch turns that into a logged null.
                return _context.Buchungssatz_Produktion.Where(bsp => bsp.Ressource.Any(r => r.ID == resourceID)).OrderByDescending(s => s.ID).Include(bs => bs.Ressource).First();
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Ressource mit ID = " + Convert.ToString(resourceID) + " Laden des letzten Buchungssatzes Produktion fehlgeschlagen. - ", ex);
                return null;
            }
        }
        #endregion

        #region getResourceAccountingRecordForDateTime
        /// <summary>
        /// Diese Methode liefert den Buchungssatz Produktion einer Ressource, die im übergebenen Zeitpunkt "aktiv" ist.
        /// "aktiv" = start <= gegebene DateTime
        /// </summary>
        /// <param name="idResource">Ressource-ID</param>
        /// <param name="start">gegebener Zeitpunkt für eine Ressource</param>
        /// <returns>Buchungssatz Produktion für eine Ressource in einem gegebenen Zeitpunkt</returns>
        public Buchungssatz_Produktion getResourceAccountingRecordForDateTime(int idResource, DateTime start)
        {
            try
            {
                // Picks the record with the latest Start at or before the given moment; Ende is
                // not checked, so a record that already ended still counts. FirstOrDefault returns
                // null without logging when none exists.
                return _context.Buchungssatz_Produktion.Where(bsp => bsp.Ressource.Any(r => r.ID == idResource) && bsp.Start <= start).OrderByDescending(bsp => bsp.Start).Include(res => res.Ressource).Include(mbsp => mbsp.Zuordnung_Buchungssatz_Plandata).FirstOrDefault();
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden des letzten Buchungssatzes Produktion für " + start.ToShortDateString() + " " + start.ToShortTimeString() + " fehlgeschlagen. - ", ex);
                return null;
            }
        }
        #endregion

        #region getReservationSentencesProductionForMaintenanceTask
        /// <summary>
        /// Diese Methode liefert den Buchungssatz einer Instandhaltungsmaßnahme.
        /// Wird kein Buchungssatz zugeordnet (ID_Buchungssatz_Produktion = null), wird null zurückgeliefert.
        /// </summary>
        /// <param name="maintenanceTaskID">Instandhaltungsmaßnahme</param>
        /// <returns>Betroffener Buchungssatz einer Instandhaltungsmaßnahme</returns>
        public Buchungssatz_Produktion getReservationSentencesProductionForMaintenanceTask(int maintenanceTaskID)
        {
            try
            {
                int? reservationSentencesID = _context.Instandhaltungsauftrag.Where(ia => ia.ID == maintenanceTaskID).Select(ia => ia.ID_Buchungssatz_Produktion).First();
                // A maintenance order with no assigned booking record yields null here; a missing
                // maintenance order makes First throw, which is caught and also yields null.
                if (reservationSentencesID != null) { return _context.Buchungssatz_Produktion.Where(bsp => bsp.ID == reservationSentencesID).First(); }
                else { return null; }
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Instandhaltungsauftrag mit ID = " + Convert.ToString(maintenanceTaskID) + " Laden des Buchungssatzes Produktion fehlgeschlagen. - ", ex);
                return null;
            }
        }
        #endregion

        #region FindReserverationSentencesProductionForBreakReason
        /// <summary>
        /// Diese Methode liefert Buchungssätze im Zusammenhang mit einer Störung - Abgleich mit Plandaten.
        /// </summary>
        /// <param name="vttermNum">VT-Kennung im Zusammenhang mit einer Störung</param>
        /// <param name="dateFrom">Meldedatum Störung</param>
        /// <param name="dateTo">Meldedatum Ende der Störung</param>
        /// <param name="callIndex">Aufruf ist im Plandatum enthalten ?</param>
        /// <returns>Betroffene Buchungssätze.</returns>
        public List<Buchungssatz_Produktion> FindReserverationSentencesProductionForBreakReason(int vttermNum, DateTime dateFrom, DateTime dateTo, int callIndex)
        {
            try
            {
                // A booking record is returned once per matching plan-data assignment, so several
                // assignments with the same CallIndex give duplicates. Only records whose span
                // covers the whole fault window, from dateFrom to dateTo, are kept.
                return _context.Buchungssatz_Produktion.Join(_context.Zuordnung_Buchungssatz_Plandata, bp => bp.ID, bpd => bpd.ID_Buchungssatz_Produktion, (bp, bpd) => new { bp, bpd }).Where(h => h.bp.VTTERMNUM == vttermNum && h.bp.Start <= dateFrom && h.bp.Ende >= dateTo && h.bpd.CallIndex == callIndex).Select(h => h.bp).Include(r => r.Ressource).ToList();
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden des Buchungssatzes Produktion für VTTermNum = " + Convert.ToString(vttermNum) + ", CallIndex = " + Convert.ToString(callIndex) + ", Start <= " + Convert.ToString(dateFrom) + ", Ende >= " + Convert.ToString(dateTo) + " fehlgeschlagen. - ", ex);
                // Callers get null on failure but an empty list when nothing matches.
                return null;
            }
        }
        #endregion

        #region getLastChangesDate
        /// <summary>
        /// Diese Methode liefert die letzte Statusänderung einer Ressource - Bezug auf Buchingssatz Produktion -> Plausibilisierung, ob Informationen über Tablet angezeigt werden.
        /// </summary>
        /// <param name="resourceID">Ressource-ID</param>
        /// <returns>Zeitpunkt der letzten Statusänderung</returns>
        public DateTime? getLastChangesDate(int resourceID)
        {
            try
            {
                // Uses the same highest-ID rule as the last-record lookup and returns its Ende,
                // which is null while that record is still open.
                return _context.Buchungssatz_Produktion.Where(bsp => bsp.Ressource.Any(r => r.ID == resourceID)).OrderByDescending(bsp => bsp.ID).Select(bsp => bsp.Ende).First();
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Ressource mit ID = " + Convert.ToString(resourceID) + ": Laden des letzten Änderungsdatums fehlgeschlagen. - ", ex);
                // Callers get null both when no record exists and when the query fails, so the two
                // cases cannot be told apart.
                return null;
            }
        }
        #endregion

        #region createMappingReservationSentencesProduction
        /// <summary>
        /// Diese Methode ordnet einen Buchungssatz Produktion den angegebenen Ressourcen zu.
        /// </summary>
        /// <param name="reservationSentencesID">Buchungssatz Produktion ID</param>
        /// <param name="resourceIDs">Ressource-IDs</param>
        /// <returns>true, wenn alle Zuordnungen angelegt wurden</returns>
        public bool createMappingReservationSentencesProductionResource(int reservationSentencesID, List<int> resourceIDs)
        {
            try
            {
                insertMappings("INSERT INTO [RM].Zuordnung_Buchungssatz_Ressource (ID_Buchungssatz_Prod, ID_Ressource) VALUES (@reservationSentencesID, @mappedID)", reservationSentencesID, resourceIDs);
                return true;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Buchungssatz Produktion mit ID = " + Convert.ToString(reservationSentencesID) + ": Zuordnen der Ressourcen fehlgeschlagen. - ", ex);
                return false;
            }
        }

        /// <summary>
        /// Diese Methode ordnet einen Buchungssatz Produktion den Arbeitsgängen mit den angegebenen CallIndizes zu.
        /// </summary>
        /// <param name="reservationSentencesID">Buchungssatz Produktion ID</param>
        /// <param name="callIndexes">CallIndizes der Arbeitsgänge</param>
        /// <returns>true, wenn alle Zuordnungen angelegt wurden</returns>
        public bool createMappingReservationSentencesProductionPlanData(int reservationSentencesID, List<int> callIndexes)
        {
            try
            {
                insertMappings("INSERT INTO [RM].Zuordnung_Buchungssatz_Plandata (ID_Buchungssatz_Produktion, CallIndex) VALUES (@reservationSentencesID, @mappedID)", reservationSentencesID, callIndexes);
                return true;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Buchungssatz Produktion mit ID = " + Convert.ToString(reservationSentencesID) + ": Zuordnen der Plandaten fehlgeschlagen. - ", ex);
                return false;
            }
        }

        /// <summary>
        /// Legt für den Buchungssatz Produktion je ID eine Zuordnungszeile an (@reservationSentencesID, @mappedID).
        /// </summary>
        private void insertMappings(string commandText, int reservationSentencesID, List<int> mappedIDs)
        {
            using (BAPIConnection connection = new BAPIConnection())
            {
                connection.Connection.Open();
                foreach (int mappedID in mappedIDs)
                {
                    SqlCommand command = connection.Connection.CreateCommand();
                    command.CommandText = commandText;
                    command.Parameters.Add(new SqlParameter("@reservationSentencesID", SqlDbType.Int));
                    command.Parameters[0].Value = reservationSentencesID;
                    command.Parameters.Add(new SqlParameter("@mappedID", SqlDbType.Int));
                    command.Parameters[1].Value = mappedID;
                    command.ExecuteNonQuery();
                }
            }
        }
        #endregion

        #region ReservationSentencesProductionPieces
        /// <summary>
        /// Diese Methode liefert die Menge eines Buchungssatzes Produktion mit dem gleichen Schlüssel wie die übergebene Menge.
        /// </summary>
        /// <param name="pieces">Menge mit Buchungssatz, ZyklusFaktor, Zählerklasse und Zählertyp</param>
        /// <returns>Gespeicherte Menge oder null</returns>
        public Buchungssatz_Produktion_Menge getReservationSentencesProductionPieces(Buchungssatz_Produktion_Menge pieces)
        {
            try
            {
                return _context.Buchungssatz_Produktion_Menge.Where(bspm => bspm.ID_Buchungssatz_Produktion == pieces.ID_Buchungssatz_Produktion && bspm.ZyklusFaktor == pieces.ZyklusFaktor && bspm.ID_CounterClass == pieces.ID_CounterClass && bspm.ID_CounterType == pieces.ID_CounterType).FirstOrDefault();
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Buchungssatz Produktion mit ID = " + Convert.ToString(pieces.ID_Buchungssatz_Produktion) + ": Laden der Menge fehlgeschlagen. - ", ex);
                return null;
            }
        }

        /// <summary>
        /// Diese Methode schreibt die Menge eines Buchungssatzes Produktion: eine vorhandene Menge wird überschrieben, sonst wird sie angelegt.
        /// </summary>
        /// <param name="pieces">Zu schreibende Menge</param>
        /// <returns>Geschriebene Menge</returns>
        public Buchungssatz_Produktion_Menge writeReservationSentencesProductionPieces(Buchungssatz_Produktion_Menge pieces)
        {
            try
            {
                Buchungssatz_Produktion_Menge storedPieces = getReservationSentencesProductionPieces(pieces);
                if (storedPieces == null)
                {
                    _context.Buchungssatz_Produktion_Menge.AddObject(pieces);
                    storedPieces = pieces;
                }
                else
                {
                    storedPieces.Menge = pieces.Menge;
                }
                _context.SaveChanges();
                return storedPieces;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Buchungssatz Produktion mit ID = " + Convert.ToString(pieces.ID_Buchungssatz_Produktion) + ": Schreiben der Menge fehlgeschlagen. - ", ex);
                // An unsaved new entry leaves the context, or every later save of this session
                // fails with it.
                if (_context.ObjectStateManager.TryGetObjectStateEntry(pieces, out _))
                    _context.Detach(pieces);
                return null;
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Nothing is released here because the context is owned by the caller.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
