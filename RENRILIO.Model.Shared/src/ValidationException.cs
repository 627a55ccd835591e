/*
 * Exception that carries a settable ValidationResult in its Validation property.
 */
using System;

namespace RENRILIO.Model.Shared
{
    public class ValidationException : Exception
    {
        public ValidationResult Validation { get; set; }
    }
}
