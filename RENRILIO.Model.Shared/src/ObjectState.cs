/*
 * Tracking states as a flags enum with one bit each, plus two plain enums of named states.
 */
using System;

namespace RENRILIO.Model.Shared
{
    [Flags]
    public enum ObjectState
    {
        Unchanged = 1,
        Added = 2,
        Modified = 4,
        Deleted = 8
    }

    public enum ResourceAcquisition
    {
        NONE,
        ALWAYS,
        ACTIVATABLE
    }

    public enum OrderStepState
    {
        UNMACHINED,
        FINISHED,
        STARTED
    }
}
