/*
 * Message kinds as flag values: each named value is a distinct bit, and NotSet is zero.
 */
using System;

namespace PelriVan.Client
{
    [Flags]
    public enum MessageType
    {
        NotSet = 0,
        Error = 2,
        Warning = 4,
        Message = 8,
        Success = 16,
        Unknown = 32,
        NotApplicable = 64,
        NoResponse = 128
    }
}
