/*
 * Validates a Commision: a null or empty ORDERNUM sets IsValidated to false and adds error CO001;
 * otherwise the result is returned as constructed.
 */
namespace RENRILIO.Model.Shared
{
	public partial class Commision : IValidation
	{
        public ValidationResult Validate()
        {
            ValidationResult rtRes = new ValidationResult();

            if (string.IsNullOrEmpty(this.ORDERNUM))
            {
                rtRes.IsValidated = false;
                rtRes.ValidationMessages.Add(new ValidationError("CO001", "Nummer ist ungültig!"));
            }

            return rtRes;
        }
	}
}
