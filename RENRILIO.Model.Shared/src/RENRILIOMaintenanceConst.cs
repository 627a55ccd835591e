namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// Konstanten der Instandhaltung.
    /// </summary>
    public static class RENRILIOMaintenanceConst
    {
        /// <summary>
        /// ID-Werte der Status eines Instandhaltungsauftrags (InstandhaltungsauftragsStatus.ID).
        /// </summary>
        public enum enumInstandhaltungsauftragsStatus
        {
            geschlossen = 4
        }
    }
}
