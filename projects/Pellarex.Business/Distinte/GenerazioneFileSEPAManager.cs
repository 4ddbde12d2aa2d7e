/*
 * Drives the SEPA file generation screen by showing, hiding and locking grid columns, combo values
 * and controls according to the entity's TipoDistintaContabilizzare and BonificoEstero values. On
 * load it sets up the file-type combo, the simulation columns and the read-only state of
 * TipoIncasso and BonificoEstero. A change of TipoDistintaContabilizzare redoes the columns and
 * resets dependent fields, and moving to the Selezione or Simulazione phase adjusts that phase's
 * grid. All methods read the entity through Entity and change the framework descriptors, so each
 * result depends on the entity's state at call time.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Distinte
{
	public class GenerazioneFileSEPAManager : GenerazioneFileBonificiManager
	{
        public GenerazioneFileSEPAManager() { }

        /// <summary>
        /// Uses an as cast on the shared base entity, so this is null for any other entity type,
        /// and every member access below would then throw.
        /// </summary>
        public GenerazioneFileSEPAEntity Entity
        {
            get
            {
                return this.mEntity as GenerazioneFileSEPAEntity;
            }
        }

        /// <summary>
        /// Nothing here assigns these descriptors, and the methods below use them without null
        /// checks, so they must already be set when OnInit and OnDataLoaded run.
        /// </summary>
        public Pellarex.EstroAF.ComboControlDescriptor TipoIncasso { get; protected set; }
        public Pellarex.EstroAF.ControlDescriptor BonificoEstero { get; protected set; }
        public Pellarex.EstroAF.GridControlDescriptor GrdRigheSimulazioneDettagli { get; protected set; }
        public Pellarex.EstroAF.GridControlDescriptor GrdRigheSimulazioneDistinte { get; protected set; }
        public Pellarex.EstroAF.ComboControlDescriptor GrdRigheSimulazioneDettagli_MetodoPagamento { get; protected set; }
        public Pellarex.EstroAF.ComboControlDescriptor GrdRigheSimulazioneDettagli_TipologiaCommissioni { get; protected set; }

        public override void OnInit()
		{
            // The base init runs first, so these four settings are applied after anything it
            // configured on the two simulation grids.
            base.OnInit();

            GrdRigheSimulazioneDettagli.AllowAddNew = false;
            GrdRigheSimulazioneDettagli.AllowDelete = false;

            GrdRigheSimulazioneDistinte.AllowAddNew = false;
            GrdRigheSimulazioneDistinte.AllowDelete = false;
        }

        protected override void OnDataLoaded()
        {
            // Each step reads only entity values, so the file-type combo, the simulation columns
            // and the control lock state do not depend on one another's results.
            base.OnDataLoaded();
            ImpostaTipoFileDaGenerare();
            ImpostaColonneSimulazione();
            ImpostaControlDescriptor();
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            // Only NextPhase is handled, and CurrentState is read after the base handler has run;
            // phases other than Selezione and Simulazione change nothing.
            if (action == "NextPhase")
            {
                string currentPhase = Entity.CurrentState;
                switch (currentPhase)
                {
                    case "Selezione":
                        ImpostaColonneSelezione();
                        break;
                    case "Simulazione":
                        // Entering Simulazione refreshes the combos for the current BonificoEstero
                        // value and recomputes both simulation grids, since BonificoEstero may
                        // have changed after load.
                        ImpostaCombo();
                        NascondiColonneSimulazioneDistinte();
                        NascondiColonneSimulazioneDettagli();
                        break;
                }
            }
        }

        #region Dati Selezione
        /// <summary>
        /// When BonificoEstero is true, Totale and CodDivisa are shown, TotaleVB is hidden, and
        /// Valuta gets 4 decimals with no symbol. Any other value does the reverse and leaves
        /// Valuta's format as it was.
        /// </summary>
        private void ImpostaColonneSelezione()
        {
            if (Entity.BonificoEstero == true)
            {
                GrdRigheSelezione.HiddenColumns.Add("TotaleVB");
                GrdRigheSelezione.HiddenColumns.Remove("Totale");
                GrdRigheSelezione.HiddenColumns.Remove("CodDivisa");
                FormatInfoList["Valuta"] = new FormatInfo { DecimalNumber = 4, Symbol = "" };
            }
            else
            {
                GrdRigheSelezione.HiddenColumns.Add("Totale");
                GrdRigheSelezione.HiddenColumns.Add("CodDivisa");
                GrdRigheSelezione.HiddenColumns.Remove("TotaleVB");
            }
        }
        #endregion

        #region Dati Simulazione
        /// <summary>
        /// When BonificoEstero is true, value 2 of the payment-method combo and value 1 of the
        /// commission-type combo are hidden, and the TipologiaCommissioni column is shown.
        /// Otherwise those values return and the column is hidden.
        /// </summary>
        private void ImpostaCombo()
        {
            if (Entity.BonificoEstero == true)
            {
                GrdRigheSimulazioneDettagli_MetodoPagamento.HiddenValues.Add(2);
                GrdRigheSimulazioneDettagli_TipologiaCommissioni.HiddenValues.Add(1);
                GrdRigheSimulazioneDettagli.HiddenColumns.Remove("TipologiaCommissioni");
            }
            else
            {
                GrdRigheSimulazioneDettagli_MetodoPagamento.HiddenValues.Remove(2);
                GrdRigheSimulazioneDettagli_TipologiaCommissioni.HiddenValues.Remove(1);
                GrdRigheSimulazioneDettagli.HiddenColumns.Add("TipologiaCommissioni");
            }
        }
        #endregion

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            // Only a change of TipoDistintaContabilizzare gets extra handling; every other
            // property goes only to the base.
            if (e.Property == "TipoDistintaContabilizzare")
            {
                OnDataChanged_TipoDistintaContabilizzare();
            }
        }

        private void OnDataChanged_TipoDistintaContabilizzare()
        {
            // Columns are recomputed before BonificoEstero is reset. The order does not matter,
            // because BonificoEstero is read only in the BON branch, and that branch keeps its
            // value.
            ImpostaColonneSimulazione();
            // Any change of distinta type clears TipoIncasso to NonSpecificato, and TipoIncasso
            // stays editable only for RIBA.
            Entity.TipoIncasso = Enum.TipoIncassoRID.NonSpecificato;
            TipoIncasso.IsReadOnly = Entity.TipoDistintaContabilizzare != TipoFileGenerazioneAmmistrazione.RIBA ? true : false;

            // BonificoEstero is editable only for BON. For any other type it is locked and forced
            // to false, so the flag cannot survive a switch away from BON.
            if (Entity.TipoDistintaContabilizzare != TipoFileGenerazioneAmmistrazione.BON)
            {
                BonificoEstero.IsReadOnly = true;
                Entity.BonificoEstero = false;
            }
            else
                BonificoEstero.IsReadOnly = false;

        }

        private void ImpostaControlDescriptor()
        {            
            // This is the load-time counterpart of the change handler, but here BonificoEstero is
            // locked only for RIBA. For a type that is neither RIBA nor BON it stays editable, and
            // its value is not reset here.
            TipoIncasso.IsReadOnly = Entity.TipoDistintaContabilizzare != TipoFileGenerazioneAmmistrazione.RIBA ? true : false;
            BonificoEstero.IsReadOnly = Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.RIBA ? true : false;
        }

        private void ImpostaTipoFileDaGenerare()
        {
            // The read-only values are cleared before value 3 may be locked, but HiddenValues is
            // not cleared before values 0 and 1 are hidden in every case.
            TipoFileDaGenerare.ReadonlyValues.Clear();

            if (!LicenseHelper.IsEnabled(Enum.ModuliGestionali.RelazioniBancarie))
            {
                TipoFileDaGenerare.ReadonlyValues.Add(3);
            }

            TipoFileDaGenerare.HiddenValues.Add(0);
            TipoFileDaGenerare.HiddenValues.Add(1);
        }      

        private void ImpostaColonneSimulazione()
        {
            // Runs on load and after every change of distinta type, recomputing both grids from
            // the current TipoDistintaContabilizzare.
            NascondiColonneSimulazioneDettagli();
            NascondiColonneSimulazioneDistinte();
        }

        private void NascondiColonneSimulazioneDistinte()
        {
            // Only BON and RIBA are handled. For any other type the hidden columns stay as the
            // previous call left them.
            switch (Entity.TipoDistintaContabilizzare)
            {
                case TipoFileGenerazioneAmmistrazione.BON:
                    // For BON, TipoIncasso is hidden and the totals follow BonificoEstero: true
                    // shows Totale and hides TotaleVB, and any other value does the opposite.
                    GrdRigheSimulazioneDistinte.HiddenColumns.Add("TipoIncasso");
                    if (Entity.BonificoEstero == true)
                    {
                        GrdRigheSimulazioneDistinte.HiddenColumns.Add("TotaleVB");
                        GrdRigheSimulazioneDistinte.HiddenColumns.Remove("Totale");
                    }
                    else
                    {
                        GrdRigheSimulazioneDistinte.HiddenColumns.Add("Totale");
                        GrdRigheSimulazioneDistinte.HiddenColumns.Remove("TotaleVB");
                    }
                    break;

                case TipoFileGenerazioneAmmistrazione.RIBA:
                    // For RIBA only TipoIncasso is shown again; Totale and TotaleVB keep whatever
                    // the last BON pass set.
                    GrdRigheSimulazioneDistinte.HiddenColumns.Remove("TipoIncasso");
                    break;
            }
        }
        
        private void NascondiColonneSimulazioneDettagli()
        {
            // The two branches mirror each other over the same fifteen columns. BON hides the
            // eleven columns from TipoIncasso to NrRata and shows MetodoPagamento,
            // IndicazionePriorita, Finalita and CausaleBancaria, while RIBA does the reverse.
            // TipologiaCommissioni is left to ImpostaCombo.
            switch (Entity.TipoDistintaContabilizzare)
            {
                case TipoFileGenerazioneAmmistrazione.BON:
                    GrdRigheSimulazioneDettagli.HiddenColumns.Add("TipoIncasso");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Add("DataScadenza");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Add("RagioneSociale");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Add("Partita");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Add("NumeroDocumento");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Add("DataDocumento");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Add("ImportoDareVB");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Add("ImportoAvereVB");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Add("Annotazioni");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Add("TipoSequenza");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Add("NrRata");

                    GrdRigheSimulazioneDettagli.HiddenColumns.Remove("MetodoPagamento");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Remove("IndicazionePriorita");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Remove("Finalita");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Remove("CausaleBancaria");

                    break;

                case TipoFileGenerazioneAmmistrazione.RIBA:
                    GrdRigheSimulazioneDettagli.HiddenColumns.Add("MetodoPagamento");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Add("IndicazionePriorita");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Add("Finalita");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Add("CausaleBancaria");

                    GrdRigheSimulazioneDettagli.HiddenColumns.Remove("TipoIncasso");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Remove("DataScadenza");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Remove("RagioneSociale");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Remove("Partita");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Remove("NumeroDocumento");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Remove("DataDocumento");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Remove("ImportoDareVB");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Remove("ImportoAvereVB");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Remove("Annotazioni");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Remove("TipoSequenza");
                    GrdRigheSimulazioneDettagli.HiddenColumns.Remove("NrRata");
                    break;
            }
        }
	}
}
