/*
 * Reads Stamm_Abbildung records from the context. It fetches the first illustration linked to a
 * resource, and it checks whether an illustration path is shared with any other resource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENRILIO.Model.Shared;
using System.Data;

namespace RENRILIO.Service.BAPI
{
    public class IllustrationData : IDisposable
    {
        MData_VollIte_Entities _context = null;

        public IllustrationData(MData_VollIte_Entities context)
        {
            _context = context;
        }

        public Stamm_Abbildung getIllustrationForResource(int resourceID)
        {
            try
            {
                // When the resource has no illustration, First throws, and the catch below logs an
                // error and returns null.
                Stamm_Abbildung illustration = _context.Stamm_Abbildung.Where(sa => sa.ID_Ressource == resourceID).First();

                return illustration;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Ressource mit ID = " + Convert.ToString(resourceID) + ": Laden der Abbildung fehlgeschlagen. - ", ex);
                return null;
            }
        }

        public bool getIllustrationUsedByOtherResource(int resourceID, string path)
        {
            try
            {
                // Matches rows whose Pfad equals the path but whose resource differs. The
                // resource's own illustration never counts.
                List<Stamm_Abbildung> otherIllustration = _context.Stamm_Abbildung.Where(sa => sa.ID_Ressource != resourceID && sa.Pfad == path).ToList<Stamm_Abbildung>();

                if (otherIllustration.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Fehler beim Abrufen ob die Abbildung bei einer anderen Ressource verwendet wurde ", ex);
                // An error gives true, so the path is treated as still in use by another resource.
                return true;
            }
        }

        public void Dispose()
        {
        }
    }
}
