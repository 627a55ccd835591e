using RENRILIO.Model.Shared;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Only borrows the context passed in; Dispose does nothing and leaves the context to its
    /// owner.
    /// </summary>
    public class TimeData : IDisposable
    {
        private BDEEntities _context = null;
        
        public TimeData(BDEEntities context)
        {
            _context = context;
        }

        public double getPossibleWorkTimeForSpecifiedShiftNumber(DateTime dateBegin, DateTime dateEnd, int shiftNumber, int workingHourModelID, int vtterm)
        {
            double possibleWorkTime = 0;            
            try
            {               
                List<AZModell_Change> modelChanges = getAZModelChanges(vtterm);
                // The loop body runs at least once, so a dateEnd before dateBegin still counts the
                // day of dateBegin.
                do
                {
                    // The model is looked up for each day so that a model change inside the range
                    // applies from its own date onwards.
                    int azModell = getOldAzModellIfNecessary(modelChanges, workingHourModelID, dateBegin);
             
                    List<Kal_Standarttage> shifts = getShiftInfoForSpecifiedShift(dateBegin, azModell, shiftNumber);
                    if (shifts.Count > 0)
                    {
                        foreach(Kal_Standarttage shift in shifts)
                        {
                            possibleWorkTime += shift.Dauer;
                        }
                    }

                    dateBegin = dateBegin.AddDays(1);
                } while (dateBegin.CompareTo(dateEnd) <= 0);
                
                // Dauer is summed in seconds; 28800 seconds for one 8-hour shift gives 8.00 hours.
                possibleWorkTime /= 3600;
                possibleWorkTime =  Math.Round(possibleWorkTime, 2);

                return possibleWorkTime;
            }
            catch (Exception exc)
            {
                ServiceLog.Logging.Error("Fehler beim Berechnen der möglichen Arbeitszeit ", exc);
            }

            return possibleWorkTime;
        }

        private List<AZModell_Change> getAZModelChanges(int vtterm)
        {
            List<AZModell_Change> azModelChanges;
            try
            {
                // Sorted by date so that the backwards search in getOldAzModellIfNecessary finds
                // the newest valid change first.
                azModelChanges = _context.AZModell_Change.Where(h => h.VTTermnum == vtterm).OrderBy(h => h.Datum).ToList();
                return azModelChanges;
            }
            catch (Exception exc)
            {
                ServiceLog.Logging.Error("Fehler beim Abrufen der vergangenen Arbeitszeitmodelle für VTTERM = " + vtterm, exc);
            }

            return new List<AZModell_Change>();
        }

        public double getPossibleWorktimeForMultipleShiftNumbers(DateTime dateBegin, DateTime dateEnd, int workingHourModelID, List<int> shiftNumbers, int vtterm)
        {
            double possibleWorktime = 0;
            try
            {                
                foreach (int shiftNumber in shiftNumbers)
                {
                    // Each shift is already rounded to two decimals, so the total can differ
                    // slightly from rounding the raw sum once.
                    possibleWorktime += getPossibleWorkTimeForSpecifiedShiftNumber(dateBegin, dateEnd, shiftNumber, workingHourModelID, vtterm);
                }

                return possibleWorktime;
            }
            catch (Exception exc)
            {
                ServiceLog.Logging.Error("Fehler beim Berechnen der möglichen Arbeitszeit für mehrere Schichten", exc);
            }

            return possibleWorktime;
        }

        public double getPossibleWorkTimeForAllShifts(DateTime dateBegin, DateTime dateEnd, int workingHourModelID, int vtterm)
        {
            double possibleWorkTime = 0;
            try
            {
                List<AZModell_Change> modelChanges = getAZModelChanges(vtterm);
                do{
                    int azModell = getOldAzModellIfNecessary(modelChanges, workingHourModelID, dateBegin);

                    List<Kal_Standarttage> shifts = getShiftInfo(dateBegin, azModell);
                    if (shifts.Count > 0)
                    {
                        foreach(Kal_Standarttage shift in shifts)
                        {
                            possibleWorkTime += shift.Dauer;
                        }
                    }

                    dateBegin = dateBegin.AddDays(1);
                }while(dateBegin.CompareTo(dateEnd) <= 0);

                possibleWorkTime /= 3600;
                possibleWorkTime =  Math.Round(possibleWorkTime, 2);

                return possibleWorkTime;
            }
            catch (Exception exc)
            {
                ServiceLog.Logging.Error("Fehler beim Berechnen der möglichen Arbeitszeit über alle Schichten ", exc);
            }

            return possibleWorkTime;
        }

        private int getOldAzModellIfNecessary(List<AZModell_Change> modelChanges, int standardAZModel, DateTime dateBegin)
        {
            try
            {
                // The list is sorted by Datum ascending, so walking from the end returns the
                // latest change on or before the day; if none applies, the given model is used.
                for (int i = modelChanges.Count - 1; i >= 0; i--)
                {
                    if (modelChanges[i].Datum.CompareTo(dateBegin) <= 0)
                    {
                        return modelChanges[i].AZModell_Num;
                    }
                }
            }
            catch (Exception exc)
            {
                ServiceLog.Logging.Error("Fehler beim Abrufen des vergangenen Arbeitszeitmodells ", exc);
            }

            return standardAZModel;
        }

        private List<Kal_Standarttage> getShiftInfoForSpecifiedShift(DateTime date, int workingHourModelID, int shiftNumber)
        {
            List<Kal_Standarttage> shifts;
            try
            {
                if (!isHolidayExistingAndExecuted(date, workingHourModelID))
                {
                    // DayOfWeek counts Sunday as 0; the Tag column uses 1 for Monday to 7 for
                    // Sunday.
                    int dayOfWeek = (int)date.DayOfWeek;
                    if (dayOfWeek == 0)
                    {
                        dayOfWeek = 7;
                    }

                    shifts = _context.Kal_Standarttage
                        .Where(h => h.ID_Model == workingHourModelID && h.Tag == dayOfWeek && h.Schicht == shiftNumber &&
                                        (h.Schichttyp == 0 || h.Schichttyp == null)).OrderBy(h => h.Pos).ToList();
                    return shifts;
                }
            }
            catch (Exception exc)
            {
                ServiceLog.Logging.Error("Fehler beim Abrufen der Schichtinfo zum Datum " + date.ToString() + " im Arbeitszeitmodell " + workingHourModelID.ToString(), exc);
            }

            return new List<Kal_Standarttage>();
        }

        private List<Kal_Standarttage> getShiftInfo(DateTime date, int workingHourModelID)
        {
            List<Kal_Standarttage> shifts;
            try
            {
                if (!isHolidayExistingAndExecuted(date, workingHourModelID))
                {
                    int dayOfWeek = (int)date.DayOfWeek;
                    if (dayOfWeek == 0)
                    {
                        dayOfWeek = 7;
                    }

                    shifts = _context.Kal_Standarttage
                        .Where(h => h.ID_Model == workingHourModelID && h.Tag == dayOfWeek && 
                                (h.Schichttyp == 0 || h.Schichttyp == null)).OrderBy(h => h.Pos).ToList();
                    return shifts;
                }
            }
            catch (Exception exc)
            {
                ServiceLog.Logging.Error("Fehler beim Abrufen der Schichtinfo ", exc);
            }

            return new List<Kal_Standarttage>();
        }

        /// <summary>
        /// Returns true when the day is left out of the calculation, either because its public
        /// holiday is entered in the model or because an exception day exists for it, and false
        /// when shifts should be counted or a query fails.
        /// </summary>
        private bool isHolidayExistingAndExecuted(DateTime date, int workingHourModelID)
        {
            List<Kal_Feiertages_Eintraege> holidays;
            int holiday = isHoliday(date);

            try
            {
                if (holiday != -1)
                {
                    holidays = _context.Kal_Feiertages_Eintraege.Where(h => h.ID_Model == workingHourModelID && h.ID_Feiertage == holiday).ToList();
                    if (holidays.Count > 0)
                    {
                        return true;
                    }
                    else
                    {
                        // The holiday is not entered in this model, so the day falls back to the
                        // exception day rule.
                        return checkExceptionDays(date, workingHourModelID);
                    }
                }
                else
                {
                    return checkExceptionDays(date, workingHourModelID);
                }
            }
            catch (Exception exc)
            {
                ServiceLog.Logging.Error("Fehler beim Abfragen in Arbeitszeitmodell " + workingHourModelID.ToString() + 
                    " ob es sich beim " + date.ToString() + " um einen Feiertag handelt", exc);
            }

            // Reached only when a query fails; the day then counts as a regular working day.
            return false;
        }

        private bool checkExceptionDays(DateTime date, int workingHourModelID)
        {
            List<Kal_Ausnahmetage> exceptionDays;
            try
            {
                // The date is matched as text in the form dd.MM.yyyy with the invariant culture,
                // so exception days must be stored in exactly this form; any other spelling never
                // matches. The text is formed before the query, which can't translate ToString.
                string datum = date.ToString("dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture);
                exceptionDays = _context.Kal_Ausnahmetage.Where(h => h.ID_Model == workingHourModelID && h.Datum == datum).OrderBy(h => h.Pos).ToList();
                // Any exception day entry for this date means the day is left out, so true is
                // returned and its standard shifts are not read.
                if (exceptionDays.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exc)
            {
                ServiceLog.Logging.Error("Fehler beim Abprüfen der Ausnahmetage mit Datum " + date + " und Arbeitszeitmodell " + workingHourModelID, exc);
            }

            // On an error the day is treated as not excluded, so its shifts are counted.
            return false;
        }

        private int isHoliday(DateTime date)
        {
            //Feste Datumsangaben
            if (date.Month == 1 && date.Day == 1)
            {
                return 1; // Neujahr
            }
            else if (date.Month == 1 && date.Day == 6)
            {
                return 2; // Dreikönigstag
            }
            else if (date.Month == 5 && date.Day == 1)
            {
                return 7; // Tag der Arbeit
            }
            else if (date.Month == 8 && date.Day == 15)
            {
                return 12; // Maria Himmelfahrt
            }
            else if (date.Month == 10 && date.Day == 3)
            {
                return 13; // Tag der Deutschen Einheit
            }
            else if (date.Month == 10 && date.Day == 31)
            {
                return 19; // Reformationstag
            }
            else if (date.Month == 11 && date.Day == 1)
            {
                return 14; // Allerheiligen
            }
            else if (date.Month == 12 && date.Day == 24)
            {
                return 20; // Heiligabend
            }
            else if (date.Month == 12 && date.Day == 25)
            {
                return 16; // Weihnachten 1. Tag
            }
            else if (date.Month == 12 && date.Day == 26)
            {
                return 17; // Weihnachten 2. Tag
            }
            else if (date.Month == 12 && date.Day == 31)
            {
                return 21; // Silvester
            }

            //Relative Datumsangaben
            //Weiberfastnacht
            else if (date.Subtract(getEasterSunday(date.Year)).Days == -52)
            {
                return 22;
            }
            //Rosenmontag
            else if (date.Subtract(getEasterSunday(date.Year)).Days == -48)
            {
                return 23;
            }
            //Faschingsdienstag
            else if (date.Subtract(getEasterSunday(date.Year)).Days == -47)
            {
                return 3;
            }
            //Karfreitag
            else if (date.Subtract(getEasterSunday(date.Year)).Days == -2)
            {
                return 4;
            }
            //Ostersonntag
            else if (date.Subtract(getEasterSunday(date.Year)).Days == 0)
            {
                return 5;
            }
            //Ostermontag
            else if (date.Subtract(getEasterSunday(date.Year)).Days == 1)
            {
                return 6;
            }
            //Christi Himmelfahrt
            else if (date.Subtract(getEasterSunday(date.Year)).Days == 39)
            {
                return 8;
            }
            //Pfingstsonntag
            else if (date.Subtract(getEasterSunday(date.Year)).Days == 49)
            {
                return 9;
            }
            //Pfingstmontag
            else if (date.Subtract(getEasterSunday(date.Year)).Days == 50)
            {
                return 10;
            }
            //Fronleichnam
            else if (date.Subtract(getEasterSunday(date.Year)).Days == 60)
            {
                return 11;
            }
            //Busstag
            else if (date == getBussUndBettag(date.Year))
            {
                return 15;
            }

            // -1 means no public holiday; the other values are IDs that are matched against
            // ID_Feiertage.
            return -1;
        }

        DateTime getBussUndBettag(Int32 year)
        {
            // The Wednesday on or before the 22nd of November; in 2023 the 22nd is itself a
            // Wednesday and is returned as is.
            return GetLastWeekday(new DateTime(year, 11, 22), DayOfWeek.Wednesday);
        }

        DateTime GetLastWeekday(DateTime startDate, DayOfWeek targetDayOfWeek)
        {
            DayOfWeek startDayOfWeek = startDate.DayOfWeek;

            if (startDayOfWeek == targetDayOfWeek)
                return startDate;

            int difference = 0;

            if (startDayOfWeek < targetDayOfWeek)
                difference = ((int)targetDayOfWeek - (int)startDayOfWeek) - 7;
            else if (startDayOfWeek > targetDayOfWeek)
                difference = ((int)targetDayOfWeek - (int)startDayOfWeek);

            return startDate.AddDays(difference);
        }

        private DateTime getEasterSunday(Int32 year)
        {
            Int32 a = year / 100;
            Int32 b = year - 19 * (year / 19); // in Java: year%19
            Int32 c = (a - 17) / 25;
            Int32 d = a - a / 4 - (a - c) / 3 + 19 * b + 15;
            d = d - 30 * (d / 30); //im Java: d%30
            // Corrects the date offset for the special cases of the Gauss Easter rule where d is
            // 29, or is 28 with b above 10.
            d = d - d / 28 * (1 - d / 28 * (29 / (d + 1)) * ((21 - b) / 11));
            Int32 e = year + year / 4 + d + 2 - a + a / 4;
            e = e - 7 * (e / 7); //im Java: e%7
            Int32 f = d - e;
            Int32 g = 3 + (f + 40) / 44;
            // g is the month (3 or 4) and h the day; for 2024 this gives g = 3 and h = 31, the
            // 31st of March.
            Int32 h = f + 28 - 31 * (g / 4);

            return new DateTime(year, g, h);
        }

        public void Dispose()
        {
        }
    }
}
