/*
 * Turns the stored result parameters into sales document result rows and publishes them in the
 * result data.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Operativi;
using Pellarex.EstroAF.Factories;
using System.Collections.Generic;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    public class InserimentoMultiploProdottiVenditeEngine : InserimentoMultiploProdottiEngine
    {
        #region protected methods

        protected InserimentoMultiploProdottiVenditeEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Aggiunge i valori di ritorno per il documento result.
        /// </summary>
        /// <param name="result">Documento result.</param>
        protected override void AddRigheResult(ResultEntity result)
        {
            var righeResult = new List<RigaDocumentoVenditaResult>();

            // Compilazione righe documento
            foreach (var parametri in mListaParametriResult)
            {
                // Each stored parameter set becomes one RigaDocumentoVenditaResult, in list order.
                AddRigaResult<RigaDocumentoVenditaResult>(righeResult, parametri);
            }

            // Consumers read the rows under the key "RigheResult".
            result.Data.Add("RigheResult", righeResult);
        }
        #endregion
    }
}
