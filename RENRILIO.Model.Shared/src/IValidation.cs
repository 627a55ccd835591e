/*
 * Contract for objects that check themselves and return a ValidationResult.
 */
namespace RENRILIO.Model.Shared
{
    public interface IValidation
    {
        ValidationResult Validate();
    }
}
