/*
 * Adds the filters a user entered for the bank report (Abi, Cab, Citta, Indirizzo, Descrizione) as
 * header lines of the printout, after the lines the base header already holds.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class BancheAbiCabReportEngine : InvioMailBaseReportEngine
    {
        #region Constructor

        protected BancheAbiCabReportEngine(string itemName) : base(itemName)
        {
        }

        #endregion Constructor

        #region Private Properties

        /// <summary>
        /// This is null when the base entity is not a BancheAbiCabReportEntity, and every header
        /// check below would then throw.
        /// </summary>
        protected BancheAbiCabReportEntity Entity
        {
            get
            {
                return mEntity as BancheAbiCabReportEntity;
            }
        }

        #endregion Private Properties

        #region Protected Method

        /// <summary>
        /// Each field adds one line only when it has visible text, so blank and whitespace-only
        /// values are left out. The lines always come in the order Abi, Cab, Citta, Indirizzo,
        /// Descrizione. The value is concatenated into the text here, rather than passed as a
        /// format argument as the code-range headers do.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> listaFiltriUtente = base.GetHeaderSelection();

            if (!string.IsNullOrWhiteSpace(Entity.Abi))
            {
                listaFiltriUtente.Add(new TextItem("Abi: " + Entity.Abi, -1));
            }

            if (!string.IsNullOrWhiteSpace(Entity.Cab))
            {
                listaFiltriUtente.Add(new TextItem("Cab: " + Entity.Cab, -1));
            }

            if (!string.IsNullOrWhiteSpace(Entity.Citta))
            {
                listaFiltriUtente.Add(new TextItem("Città: " + Entity.Citta, -1));
            }

            if (!string.IsNullOrWhiteSpace(Entity.Indirizzo))
            {
                listaFiltriUtente.Add(new TextItem("Indirizzo: " + Entity.Indirizzo, -1));
            }

            if (!string.IsNullOrWhiteSpace(Entity.Descrizione))
            {
                listaFiltriUtente.Add(new TextItem("Descrizione simile a: " + Entity.Descrizione, -1));
            }

            return listaFiltriUtente;
        }

        #endregion Protected Method
    }
}
