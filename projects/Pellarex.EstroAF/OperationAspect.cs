namespace Pellarex.EstroAF
{
    /// <summary>
    /// Esito di un'operazione riportato da un comando di risultato (ClientCommand.Aspect): Ok,
    /// Warning ed Error seguono lo stato restituito dal server, Exception indica un errore
    /// sollevato dal client stesso.
    /// </summary>
    public enum OperationAspect
    {
        Ok,
        Warning,
        Error,
        Exception
    }
}
