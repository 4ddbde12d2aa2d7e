/*
 * Sets up the filter screen shared by the supplier-order prints, and the subclasses build on it.
 * OnInit binds the order-class, order-status, supplier and article lookups to supplier-side views,
 * and filters the SottoCommessa browser by the chosen Commessa. SottoCommessa is locked while
 * Commessa is blank, and each Commessa change copies the project's default SottoCommessa or clears
 * it.
 */
using Pellarex.Analitica;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using System;

namespace Pellarex.Acquisti
{
    public class StampeOrdiniFornitoriManager : StampeOrdiniOperativiManager
    {

        #region Metodi AF

        #region Metodi Private & Generali

        public StampeOrdiniFornitoriManager() : base()
        {
        }

        public CodeControlDescriptor Codici { get; protected set; }

        public StampeOrdiniFornitoriEntity Entity { get { return mEntity as StampeOrdiniFornitoriEntity; } }

        #endregion

        public override void OnInit()
        {
            base.OnInit();

            CodClasse.ViewName = "CodClasseOrdiniPassivi";
            StatoOrdine.ViewName = "StatoOrdinePAS";
            IdAnagrafica.ViewName = "AnagraficaFornitori";
            Codici.ViewName = "AnagraficaArticoliServiziLav";

            // The filter is read when the browser opens, so it tracks the current Commessa.
            SottoCommessa.BrowserFilter = CodSottoCommessa_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            // This override does not call base.OnDataLoaded; subclasses that call their own base
            // reach this method and get only the SottoCommessa lock.
            SottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "Commessa":
                    OnDataChanged_Commessa();
                    break;
            }
        }

        #endregion

        #region Metodi Privati

        /// <summary>
        /// Example: Commessa "C1" with SottoCommessaDefault "S1" unlocks the field and sets
        /// Sottocommessa to "S1". A blank Commessa locks it and empties it.
        /// </summary>
        private void OnDataChanged_Commessa()
        {
            SottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                var commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);
                // The project is read through mServerCommand.AlbeTor, so the command must already
                // exist when Commessa first changes.
                if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
                {
                    Entity.Sottocommessa = commessa.SottoCommessaDefault;
                }
                else
                {
                    Entity.Sottocommessa = string.Empty;
                }
            }
            else
            {
                Entity.Sottocommessa = string.Empty;
            }
        }

        #endregion

        #region Eventi

        private void CodSottoCommessa_BrowserFilter(BrowserFilterArg arg)
        {
            // A blank Commessa adds no filter, so every sub-project is listed.
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        #endregion

    }
}
