namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// Validation rules per change state; each method checks an entity about to be saved in that
    /// state.
    /// </summary>
    public interface IEntityValidation
    {
        /// <summary>
        /// Validiert eine Entität im Zustand Added.
        /// </summary>
        ValidationResult validateForAdd(object entity);

        /// <summary>
        /// Validiert eine Entität im Zustand Modified
        /// </summary>
        ValidationResult validateForModify(object entity);

        /// <summary>
        /// Validiert eine Entität im Zustand Deleted
        /// </summary>
        ValidationResult validateForDelete(object entity);
    }
}
