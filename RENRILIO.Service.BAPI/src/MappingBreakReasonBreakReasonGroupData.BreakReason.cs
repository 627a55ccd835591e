using System;
using System.Linq;
using RENRILIO.Model.Shared;
using ServiceLog;

namespace RENRILIO.Service.BAPI {
    public partial class MappingBreakReasonBreakReasonGroupData {

        /// <summary>
        /// Gets the error entry of a break reason of the break reason group that belongs to the
        /// machine of the workstation.
        /// </summary>
        /// <param name="vttermNum">VT Term Num</param>
        /// <param name="breakReasonID">ID of break reason</param>
        /// <returns>
        /// The error entry of the break reason, or null when none is found.
        /// </returns>
        public ErrorTab getBreakReason(int vttermNum, short? breakReasonID) {
            ErrorTab errorTab = null;

            try {
                errorTab = (from ws in _context.WORKSTATION
                            join m in _context.MASCHINE on ws.MACHINENUM equals (short?)m.MACHINENUM
                            join br in _context.BREAKREASONS on m.BRGROUP equals (int?)br.BRGROUP
                            join et in _context.ErrorTab on br.ErrorNum equals (int?)et.Errornum
                            where ws.VTTERMNUM == vttermNum && br.BRNr == breakReasonID
                            select et).First();
            }
            catch (Exception ex) {
                Logging.Error("Arbeitsplatz mit VTTermNum = " + Convert.ToString(vttermNum) + ": Laden des Unterbrechungsgrunds mit BRNr = "
                              + Convert.ToString(breakReasonID) + " fehlgeschlagen. - ", ex);
            }
            return errorTab;
        }
    }
}
