namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// Kind of task written to the Gantt chart exported to MS Project (EsportaGantt); ASAP, the
    /// "as soon as possible" task, is 0 as in MS Project.
    /// </summary>
    public enum TipoTaskMsPrj
    {
        ASAP = 0
    }
}
