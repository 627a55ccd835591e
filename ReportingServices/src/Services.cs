/*
 * Static entry points that forward worktime queries to the single BAPICommunicator; the first call
 * creates it, which reads the configuration, builds the channels and starts the reconnection
 * timer. Date strings are passed on unparsed and converted there.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ServiceLog;
using RENRILIO.Service.BAPI;
using ReportingServices;

namespace ReportingServices
{
    public static class Services
    {
        public static double getPossibleWorkTimeForSpecifiedShiftNumber(string dateBegin, string dateEnd, int shiftNumber, int workingHourModelID, int vtterm)
        {
            return BAPICommunicator.instance().getPossibleWorkTimeForSpecifiedShiftNumber(dateBegin, dateEnd, shiftNumber, workingHourModelID, vtterm);
        }

        public static double getPossibleWorktimeForMultipleShiftNumbers(string dateBegin, string dateEnd, int workingHourModelID, List<int> shiftNumbers, int vtterm)
        {
            return BAPICommunicator.instance().getPossibleWorktimeForMultipleShiftNumbers(dateBegin, dateEnd, workingHourModelID, shiftNumbers, vtterm);
        }

        public static double getPossibleWorkTimeForAllShifts(string dateBegin, string dateEnd, int workingHourModelID, int vtterm)
        {
            // Writes the call's parameters through the error-level logger before forwarding.
            Logging.Error("dateBegin " + dateBegin + " dateend " + dateEnd + " wHRModell " + workingHourModelID + " vtterm " + vtterm);
            return BAPICommunicator.instance().getPossibleWorkTimeForAllShifts(dateBegin, dateEnd, workingHourModelID, vtterm);
        }

        /// <summary>
        /// Returns the constant 10 without contacting the service.
        /// </summary>
        public static double getTest()
        {
            return 10;
        }
    }
}
