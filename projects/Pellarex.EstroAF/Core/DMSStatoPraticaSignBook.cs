namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Lifecycle states of a signing dossier. Nessuno is zero and the default. The numeric values
    /// follow declaration order and do not enforce the transitions described below.
    /// </summary>
    public enum DMSStatoPraticaSignBook
    {
        Nessuno,
        /// <summary>
        /// Il fascicolo nasce in bozza e il titolare può 
        /// aggiungere / togliere documenti oppure modificare 
        /// gli studi firmatari / osservatori.
        /// </summary>
        Bozza,

        /// <summary>
        /// Un fascicolo in bozza viene confermato quando contiene 
        /// almeno un documento (documentantecedente + allegati). 
        /// Dopo la conferma del fascicolo, possono essere avviate le firme.
        /// </summary>
        Confermata,

        /// <summary>
        /// Si associano all'utenza che firma il botton FascicoloTaskCompletaCommand
        /// </summary>
        Completata,

        /// <summary>
       /// Un fascicolo confermato che sta attendendo l'avvio delle firme o che non ha 
       /// documenti, viene sospeso quando viene richiesta una variazione. Un fascicolo 
       /// sospeso può essere nuovamente reso Disponibile tramite l'operazione di “rimetti in corso”.
       /// </summary>
        Sospesa,

        /// <summary>
        /// Stato applicato quando il procedimento ha iniziato le firme
        /// </summary>
        InEsecuzione,
        /// <summary>
        /// Un fascicolo firmato e conservato, viene archiviato 
        /// quando scompare dalla scrivania di tutti i firmatari e gli osservatori.
        /// </summary>
        Archiviata,

        /// <summary>
        /// New states belong after this one so existing numeric values stay the same.
        /// </summary>
        InErrore
    }
}
