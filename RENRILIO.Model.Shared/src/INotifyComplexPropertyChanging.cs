/*
 * Declares one EventHandler event, ComplexPropertyChanging, for implementing types to expose.
 */
using System;
namespace RENRILIO.Model.Shared
{
    public interface INotifyComplexPropertyChanging
    {
        event EventHandler ComplexPropertyChanging;
    }
}
