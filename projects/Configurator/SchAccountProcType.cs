using System.Runtime.Serialization;

namespace Configurator
{
    /// <summary>
    /// Values are explicit. None is 0, so an unset field reads as no type defined for the account.
    /// </summary>
    public enum SchAccountProcType
    {
        /// <summary>
        /// nessun tipo definito per il seguente account
        /// </summary>
        [EnumMember]
        None = 0,
        /// <summary>
        /// valore che indica quale account dovrà eseguire l'invio delle risposte alla
        /// soluzione di produzione
        /// </summary>
        [EnumMember]
        ProductionConnector = 1,
        /// <summary>
        /// indica quale account dovrà eseguire il download remoto delle richieste di 
        /// modifica struttura
        /// </summary>
        [EnumMember]
        TilbyConnector = 2
    }
}
