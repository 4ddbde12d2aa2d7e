namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Esito di un'operazione dei controlli: lo stato di elaborazione e il risultato (messaggi o
    /// dati) che lo accompagna.
    /// </summary>
    public class ESResult
    {
        public StatusCode ProcessStatus { get; set; }

        public object Result { get; set; }
    }
}
