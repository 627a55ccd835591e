using System;
using System.Collections.Generic;
using System.Data.Entity.Core;
using System.Linq;
using RENRILIO.Model.Shared;

namespace RENRILIO.Service.BAPI
{
    public class MdeDataData : IDisposable
    {

        private List<MDEDATA> _lstmdedata = null;
        private BDEEntities _context = null;
        private BAPIService _bapiService = null;

        public MdeDataData(BDEEntities context, BAPIService bapiService)
        {
            _context = context;
            _bapiService = bapiService;
        }

        #region Public Methods

        public List<MDEDATA> getMdeDataUncheckedDateIntervall(DateTime dateFrom, DateTime dateTo)
        {

            List<MDEDATA> mdedata = null;

            try
            {
                // Only rows whose whole span lies inside the range are returned: DateBegin at or
                // after dateFrom and DateEnd at or before dateTo. This query does not use or fill
                // the cache.
                mdedata = _context.MDEDATA
                    .Where(mde => !mde.BS_RM_erstellt.HasValue && mde.DateBegin >= dateFrom && mde.DateEnd <= dateTo)
                    .OrderBy(mde => mde.DateBegin)
                    .ThenBy(mde => mde.TIMEBEGIN)
                    .ThenByDescending(mde => mde.FLSAUFTRAGMONONLY)
                    .ToList();
            }
            catch(Exception ex)
            {
                ServiceLog.Logging.Error("Ermitteln der MDE-Datensätze mit BS_RM_erstellt = false und DateBegin >= " + Convert.ToString(dateFrom) + " und DateEnd <= " + Convert.ToString(dateTo) + " fehlgeschlagen. - ", ex);
                mdedata = null;
            }

            return mdedata;
        }

        /// <summary>
        /// Returns a intervall of list starting from a given timeslice-counter (mdeCounter) and a range of items
        /// </summary>
        /// <param name="mdeCounter">the timeslice-counter to start with</param>
        /// <param name="range">range of data that shall be returned ( <=0 -> all items, >0 -> amount of items )</param>
        /// <returns>a intervall list of data or null</returns>
        public List<MDEDATA> getMdeDataUncheckedIntervall(int mdeCounter, int range)
        {
            List<MDEDATA> lstMde = this.getMdeDataUnchecked();
            List<MDEDATA> lstResult = null;            

            if (lstMde != null && lstMde.Count > 0)
            {
                if (range > 0)
                {
                    lstResult = lstMde.Where(mdeitem => mdeitem.MDECounter >= mdeCounter).Take(range).ToList();
                }
                else
                {
                    lstResult = lstMde.Where(mdeitem => mdeitem.MDECounter >= mdeCounter).ToList();
                }
            }

            return lstResult;
        }

        /// <summary>
        /// Returns a list of all unchecked timeslice records (BS_RM_erstellt not set)
        /// </summary>
        /// <returns>a list of timeslice records</returns>
        public List<MDEDATA> getMdeDataUnchecked()
        {
            // The first successful query is cached for the lifetime of this instance, so later
            // calls never see new rows or rows marked in the meantime until clearMDEDataList drops it.
            if (_lstmdedata != null)
            {
                return _lstmdedata;
            }
            else
            {
                try
                {
                    // The ordering by DateBegin, then TIMEBEGIN, then FLSAUFTRAGMONONLY descending
                    // sets the walk order used by the first, last and next helpers.
                    _lstmdedata = _context.MDEDATA
                        .Where(mde => !mde.BS_RM_erstellt.HasValue)
                        .OrderBy(mde => mde.DateBegin)
                        .ThenBy(mde => mde.TIMEBEGIN)
                        .ThenByDescending(mde => mde.FLSAUFTRAGMONONLY)
                        .ToList();

                    return _lstmdedata;
                }
                catch (Exception ex)
                {
                    ServiceLog.Logging.Error("Ermitteln der MDE-Datensätze mit BS_RM_erstellt = false fehlgeschlagen. - ", ex);                    
                    return null;
                }
            }
        }

        public List<MDEDATA> getMdeDataUncheckedIndexIntervall(int index, int range)
        {
            List<MDEDATA> lstMde = getMdeDataUnchecked();
            List<MDEDATA> lstResult = null;

            if (lstMde != null && lstMde.Count > 0)
            {

                // A range of zero is clamped like any other non-negative value and yields an empty
                // list; only a negative range returns everything from index on.
                if (range >= 0)
                {
                    int rng = range;
                    // Clamps the count so GetRange stays inside the list, e.g. Count 10, index 7,
                    // range 5 gives rng 3; an index above Count still makes GetRange throw.
                    if ((index + range) > lstMde.Count())
                        rng = lstMde.Count() - index;

                    lstResult = lstMde.GetRange(index, rng);
                }
                else
                {
                    lstResult = lstMde.GetRange(index, lstMde.Count() - index);
                }

            }

            return lstResult;

        }

        public List<MDEDATA> getUncheckedDataForOrderOnMachine(string orderNumber, int callNumber, int vttermNum, int orderStepID)
        {
            List<MDEDATA> lstMdeDataForOrder = null;

            try
            {

                // Reads the database directly rather than the cache, so it reflects records marked
                // after the cache was filled.
                lstMdeDataForOrder = _context.MDEDATA
                    .Where(mde => mde.ORDERNUM == orderNumber
                        && mde.callnum == callNumber
                        && mde.VTTERMNUM == vttermNum
                        && mde.CALLINDEX == orderStepID
                        && !mde.BS_RM_erstellt.HasValue)
                    .OrderBy(mde => mde.DateBegin)
                    .ThenBy(mde => mde.TIMEBEGIN)
                    .ThenByDescending(mde => mde.FLSAUFTRAGMONONLY)
                    .ToList();

            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Ermitteln der MDE-Datensätze mit BS_RM_erstellt = false für OrderNum = " + orderNumber + ", CallNum = " + Convert.ToString(callNumber) + ", VTTermNum = " + Convert.ToString(vttermNum) + ", OrderStep = " + Convert.ToString(orderStepID) + " fehlgeschlagen. - ", ex);
                lstMdeDataForOrder = null;

            }

            return lstMdeDataForOrder;
        }

        /// <summary>
        /// Returns the timeslice-record by a mdeCounter
        /// </summary>
        /// <param name="mdeCounter">the timeslice-counter for the record</param>
        /// <returns>the timeslice-record</returns>
        public MDEDATA getMdeDataForMdeCounter(int mdeCounter)
        {
            MDEDATA mde = null;

            try
            {
                // First throws when no row matches; that case is logged as an error and gives
                // null.
                mde = _context.MDEDATA.Where(item => item.MDECounter == mdeCounter).First();
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Laden des MDE-Datensatzes mit MdeCounter = " + Convert.ToString(mdeCounter) + " fehlgeschlagen. - ", ex);
                mde = null;
            }

            return mde;
        }

        /// <summary>
        /// Sets a timeslice-record to checked (BS_RM_erstellt = true, DB-save optional)
        /// </summary>
        /// <param name="mdeCounter">the timeslice-counter</param>
        /// <param name="saveImmediately">boolean, if the DB shall be saved immediately</param>
        /// <returns>a boolean indicating if the record was stored persistent (as checked)</returns>
        public bool checkMdeData(int mdeCounter, bool saveImmediately)
        {
            bool result = false;

            MDEDATA mde = getMdeDataForMdeCounter(mdeCounter);
            if (mde != null)
            {
                // A record already marked counts as success and is not sent for update again.
                if (mde.BS_RM_erstellt == true)
                {
                    return true;
                }

                // Marks the entity as modified so the change of BS_RM_erstellt is picked up by the
                // update call.
                mde.ChangeTracker.ChangeTrackingEnabled = true;
                mde.ChangeTracker.State = ObjectState.Modified;

                // Item als geprüft markieren
                mde.BS_RM_erstellt = true;

                try
                {
                    // Any exception from the update is swallowed and reported only as false, with
                    // nothing logged.
                    UpdateResponse resp = _bapiService.UpdateEntityBDE(new UpdateObject(mde), saveImmediately);
                    result = resp.Successful;

                }
                catch (Exception e)
                {
                    String s = e.Message;
                    result = false;
                }
            }

            return result;

        }

        public MDEDATA lastUncheckedOpenItem(MDEDATA currentItem)
        {
            MDEDATA last = null;

            try
            {
                // The unchecked row with the highest MDECounter for the same order, machine, call
                // number and call index.
                last = _context.MDEDATA.Where(mde => mde.ORDERNUM == currentItem.ORDERNUM && mde.VTTERMNUM == currentItem.VTTERMNUM && mde.callnum == currentItem.callnum && mde.CALLINDEX == currentItem.CALLINDEX && !mde.BS_RM_erstellt.HasValue).OrderByDescending(mde => mde.MDECounter).First();
            }
            catch (Exception ex)
            {
                // A null currentItem makes the query throw, which is why the log message has a
                // variant without the item's keys.
                if (currentItem != null)
                {
                    ServiceLog.Logging.Error("Ermitteln des letzten MDE-Datensatzes mit BS_RM_erstellt = false und Ordernum = " + Convert.ToString(currentItem.ORDERNUM) + ", CallNum = " + Convert.ToString(currentItem.callnum) + ", VTTermNum = " + Convert.ToString(currentItem.VTTERMNUM) + ", CallIndex = " + Convert.ToString(currentItem.CALLINDEX) + " fehlgeschlagen. - ", ex);
                }
                else
                {
                    ServiceLog.Logging.Error("Ermitteln des letzten MDE-Datensatzes mit BS_RM_erstellt = false fehlgeschlagen. - ", ex);
                }
                String s = ex.Message;
                last = null;
            }

            return last;

        }

        public MDEDATA uncheckedItemFirst()
        {           
            List<MDEDATA> lst = getMdeDataUnchecked();
            // An empty list or a failed query gives null.
            return (lst != null) ? lst.FirstOrDefault() : null;           
        }

        public MDEDATA uncheckedItemLast()
        {
            List<MDEDATA> lst = getMdeDataUnchecked();
            return (lst != null) ? lst.LastOrDefault() : null;  
        }

        public MDEDATA uncheckedItemNext(MDEDATA item)
        {
            MDEDATA next = null;

            List<MDEDATA> lst = getMdeDataUnchecked();

            // The list is loaded before the null check, so the first call always fills the cache.
            if (item == null)
            {
                return uncheckedItemFirst();
            }

            if (lst != null)
            {
                // The client's item is a copy, so it is found by its key; an unknown item or the
                // last item gives null.
                int idx = lst.FindIndex(mde => mde.MDECounter == item.MDECounter);
                if (idx > -1)
                {

                    if (idx < (lst.Count() - 1))
                        next = lst.ElementAt(idx + 1);
                }
            }

            return next;

        }

        public int uncheckedItemsCount()
        {
            List<MDEDATA> lst = getMdeDataUnchecked();
            return (lst != null) ? lst.Count() : 0;
        }

        /// <summary>
        /// Empties and drops the cached list, so the next call queries the unchecked records again.
        /// </summary>
        public void clearMDEDataList()
        {
            if (_lstmdedata != null)
                _lstmdedata.Clear();
            _lstmdedata = null;
        }

        #endregion


        #region Update Methods
        /// <summary>
        /// Updates a changed entity with values of the server-data.
        /// </summary>
        /// <param name="entityValue">object containing the changed value to save</param>
        /// <returns>a indicator if update was successfull, and the updated data, if not successfull or merged with client</returns>
        public UpdateResponse updateMDEData(UpdateObject entityValue)
        {
            EntityKey key = null;
            try
            {
                // The key is built from the incoming object so the tracked entity with that key
                // can be looked up and overwritten.
                key = _context.CreateEntityKey(_context.MDEDATA.EntitySet.Name, entityValue.Data);
                Object originalItem;
                _context.TryGetObjectByKey(key, out originalItem);

                // ApplyCurrentValues copies the incoming values onto the tracked entity with the
                // same key before saving.
                _context.MDEDATA.ApplyCurrentValues((MDEDATA)entityValue.Data);
                _context.SaveChanges();

                // Reads the entity again after saving so the response carries the stored state.
                _context.TryGetObjectByKey(key, out originalItem);
                return new UpdateResponse() { Successful = true, UpdatedData = new UpdateObject(originalItem) };
            }
            catch (Exception e)
            {
                // Builds the key again because the one from the try block may not have been set
                // when the exception happened; the first key value is logged as MDECounter.
                key = _context.CreateEntityKey(_context.MDEDATA.EntitySet.Name, entityValue.Data);
                ServiceLog.Logging.Error("Ändern des MDE-Datensatzes mit MDECounter = " + Convert.ToString(key.EntityKeyValues[0].Value) + " fehlgeschlagen. - ", e);

                return _bapiService.CreateUpdateResponseByException(e);
            }
        }

        #endregion


        public void Dispose()
        { }

    }


}
