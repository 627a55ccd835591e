/*
 * Collects the errors of one validation run, starting valid with no messages.
 */
using System.Collections.Generic;

namespace RENRILIO.Model.Shared
{
    public class ValidationResult
    {
        public bool IsValidated = true;

        public List<ValidationError> ValidationMessages = new List<ValidationError>();

        /// <summary>
        /// An empty list leaves the result unchanged. A non-empty list marks the result invalid and
        /// appends its errors in order.
        /// </summary>
        public void mergeMessages(List<ValidationError> validationMessages)
        {
            if (validationMessages.Count > 0) 
            {
                IsValidated = false;
                ValidationMessages.AddRange(validationMessages);
            }
        }
    }
}
