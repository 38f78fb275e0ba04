/*
 * Exposes the current time as returned by Unit.GetNow from the data layer.
 */
using System;
using TelviLor.TMMi.Dal;

namespace TelviLor.TMMi.Bll
{
    public static class SystemDateTime
    {
        public static DateTime GeDateTime
        {
            get
            {
                return Unit.GetNow();
            }
        }
    }
}
