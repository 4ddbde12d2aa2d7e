/*
 * Outcome of a scheduled report run: none yet, ok or error.
 */
namespace Pellarex.EstroAF
{
    public enum ReportScheduleExecutionState
    {
        Nessuno,
        Ok,
        Error
    }
}
