/*
 * Reports the outcomes of creating a user as bit flags, so one result can combine several outcomes
 * with bitwise OR.
 */
using System;

namespace TalvoDex.License
{
    [Flags]
    public enum NewUserResult
    {
        None = 0,
        UserCreated = 1,
        DuplicateEmail = 2,
        DuplicateMachine = 8,
        Failed = 16,
        InvalidPromo = 32,
        NewPaidUser = 64
    }

}
