/*
 * Validates a Status_Historie by checking only ID_Status; a value of 0 marks the result as not
 * validated and adds error RSH001.
 */
namespace RENRILIO.Model.Shared
{
    ///<summary>
    /// No Metadata Documentation available.
    ///</summary>
    public partial class Status_Historie : IValidation
    {
        public ValidationResult Validate()
        {
            ValidationResult validationResult = new ValidationResult();

			// Überprüfung von ID_Status
			if (ID_Status == 0)
			{
				// Only 0 fails here, so any other value, including a negative one, passes.
				validationResult.IsValidated = false;
				validationResult.ValidationMessages.Add(new ValidationError("RSH001", "Status ist ungültig!"));
			}


            return validationResult;
        }
    }
}
