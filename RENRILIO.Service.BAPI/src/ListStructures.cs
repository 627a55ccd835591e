using System;

namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// Spaltenpositionen der Arbeitsplatz-/Arbeitsgangtabelle, in der Reihenfolge der Tabellenspalten.
    /// </summary>
    public class BDEWSTEP
    {
        public enum BDEWSTEPEnum
        {
            Pos,
            VTTERMNUM,
            STATIONNAME,
            MACHINENUM,
            Name,
            ORDERSTEP,
            STEPNAME
        }
    }

    /// <summary>
    /// Spaltenpositionen der Einheitentabelle.
    /// </summary>
    public enum UnitList
    {
        AccessKey,
        ID,
        Name
    }

    /// <summary>
    /// Spaltenpositionen der Arbeitszeitmodelltabelle.
    /// </summary>
    public enum WorkingHourModelList
    {
        AccessKey,
        ID,
        Name
    }

    /// <summary>
    /// Spaltenpositionen der QS-Tabelle.
    /// </summary>
    public enum QualityAssuranceList
    {
        AccessKey,
        ID,
        ArticleCode
    }

    /// <summary>
    /// Spaltenpositionen der Ressourcenkategorietabelle.
    /// </summary>
    public enum ResourceCategoryList
    {
        AccessKey,
        ID,
        StructureID,
        StructureBaseID,
        Name
    }

    /// <summary>
    /// Spaltenpositionen der Ressourcentabelle.
    /// </summary>
    public enum ResourceList
    {
        AccessKey,
        ID,
        Name
    }
}
