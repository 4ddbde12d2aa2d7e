namespace Pellarex.Acquisti
{
	using System.Collections.Generic;
	using Pellarex.Common;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Engines;
    using Pellarex.EstroAF.Factories;

    /// <summary>
    /// Questa engine si occupa della gestione dell'inserimento multiplo prodotti dei Documenti di Acquisto.
    /// </summary>
    public class InserimentoMultiploProdottiAcquistiEngine : InserimentoMultiploProdottiEngine
    {
        #region COSTRUTTORI
        /// <summary>
        /// Inizializzazione di una nuova istanza della classe, specificando il nome dell'oggetto da gestire.
        /// </summary>
        /// <param name="itemName">Nome dell'oggetto da gestire</param>
        protected InserimentoMultiploProdottiAcquistiEngine(string itemName)
            : base(itemName)
        { }
        #endregion

        #region METODI PROTETTI

        /// <summary>
        /// Aggiunge la collezione di righe da inserire nella tabella di destinazione
        /// </summary>
        /// <param name="result">Risultato da restituire</param>
		protected override void AddRigheResult(ResultEntity result)
        {
            // The list is typed to purchase result rows, so AddRigaResult builds purchase rows.
            List<RigaDocumentoAcquistoResult> righeToInsert = new List<RigaDocumentoAcquistoResult>();

            foreach (RigaParametriResult riga in mListaParametriResult)
            {
                AddRigaResult<RigaDocumentoAcquistoResult>(righeToInsert, riga);
            }

            // Consumers read the rows under the "RigheResult" key. With no parameters an empty
            // list is still stored.
            result.Data.Add("RigheResult", righeToInsert);
        }
        #endregion
    }
}
