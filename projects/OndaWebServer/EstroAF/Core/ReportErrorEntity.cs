/*
 * Error details for a report: message, stack trace and allowed actions, which start as an empty
 * list.
 */
using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public class ReportErrorEntity
    {
        public string Message { get; set; }
        public IList<string> AllowedActions { get; set; } = Array.Empty<string>();
        public string StackTrace { get; set; }
    }
}
