namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// Beinhaltet Informationen von was zu was ein Primärschlüssel geändert wurde.
    /// </summary>
    public class PrimaryKeyChangeInfo
    {
        #region Properties
        /// <summary>
        /// Der Name des Propertys
        /// </summary>
        public string PropertyName { get; set; }
        /// <summary>
        /// Der originale Wert
        /// </summary>
        public object OriginalValue { get; set; }
        /// <summary>
        /// Der neue Wert
        /// </summary>
        public object NewValue { get; set; }
        #endregion
    }
}
