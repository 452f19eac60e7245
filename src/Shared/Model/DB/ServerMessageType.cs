/*
 * Source of a server message: System is 1 and User is 2, and no member has the value zero.
 */
using System;
using Math.Shared.Model;
using SQLite;

namespace Math.Shared.Model.DB
{
    public enum ServerMessageType
    {
        System=1,
        User=2
    }
}
