/*
 * Runs the screen for a grid of expense rows, one per exercise, that become depreciable assets.
 * Picking an exercise fills the row with defaults from Entity.CategorieCespitiEDI and a purchase
 * date at the end of that exercise. Useful-life start, end and duration are kept in step, so
 * changing one recalculates another with inclusive day counts. When AmmortamentoEffettuato is true
 * only the useful-life fields and NrGGEsercizio stay editable and Save is disabled. OnInit must
 * run first, since it creates the server command and hooks the grid handlers.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;

namespace Pellarex.Cespiti
{
	/// <summary>
	/// Classe di gestione della UI per la PregressoSpeseMask
	/// </summary>
	public class PregressoSpeseManager : UIManagerBase
	{
		/// <summary>
		/// Created in OnInit and used for the exercise lookup, report entity creation and the Save
		/// and Refresh actions.
		/// </summary>
		protected ActionViewCommand mServerCommand;

		/// <summary>
		/// Typed view of mEntity; the cast throws InvalidCastException if another entity type is
		/// bound.
		/// </summary>
		public PregressoSpeseEntity Entity => (PregressoSpeseEntity)mEntity;

		/// <summary>
		/// Grid of expense rows; which columns it hides depends on the category's useful-life
		/// setting.
		/// </summary>
		public GridControlDescriptor Righe { get; protected set; }

        /// <summary>
        /// Inizializzazione del manager
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ActionViewCommand>();
            Righe.BeforeDataEdit = Righe_BeforeDataEdit;
            Righe.BeforeDelete = Righe_BeforeDelete;
        }

        #region private

        /// <summary>
        /// Richiesta di verifica per le operazioni di modifica sulle righe degli immobili.
        /// Permette di eseguire tutti i controlli necessari per una modifica più accurata.
        /// </summary>
        /// <param name="arg">Parametro contenente il cespite in create/edit, la proprietà modificata e messaggio di cancellazione.</param>
        private void Righe_BeforeDataEdit(BeforeDataEditArg arg)
        {
            var riga = arg.CurrentItem as RigaPregressoSpese;

            // After definitive depreciation only these four properties may change; every other
            // edit is refused before the per-property checks.
            if (Entity.AmmortamentoEffettuato
                && arg.Property != RigaPregressoSpese.ePropertyDataInizioVitaUtile
                && arg.Property != RigaPregressoSpese.ePropertyDataFineVitaUtile
                && arg.Property != RigaPregressoSpese.ePropertyDurataVitaUtile
                && arg.Property != RigaPregressoSpese.ePropertyNrGGEsercizio)
            {
                arg.CancelMessage = new TextItem("Impossibile modificare il valore. Sono già state rilevate le quote d'ammortamento in maniera definitiva almeno per un esercizio.");
                return;
            }
            switch (arg.Property)
            {
                case RigaPregressoSpese.ePropertyEsercizio:
                    // Exercise is locked once an asset exists, because a new exercise runs
                    // CaricaDatiNuovo, which empties CespiteInAmmortamento and rewrites
                    // description and purchase date.
                    if (!String.IsNullOrWhiteSpace(riga.CespiteInAmmortamento))
                    {
                        arg.CancelMessage = new TextItem("Impossibile modificare il valore. Cespite già creato");
                        return;
                    }
                    break;

                case RigaPregressoSpese.ePropertyQuotaAmmortamentoCivilistica:
                case RigaPregressoSpese.ePropertyPercentualeCivilistica:
                    // Civil quota and percentage are derived fields without separate management;
                    // OnDataSlaveChanged copies them from the fiscal values.
                    if (!riga.AmmCivilisticoDiversoDaFiscale)
                    {
                        arg.CancelMessage = new TextItem("Impossibile modificare il valore per un cespite che non ha gestioni separate");
                        return;
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Cancellazione di una riga. Se il cespite è già stato combattezzato propongo la richiesta di cancellazione dello stesso.
        /// </summary>
        /// <param name="arg">Parametro derivato da BeforeDelete contente il "CurrentItem" (la riga del cespite)</param>
        private void Righe_BeforeDelete(BeforeDeleteArg arg)
        {
            var riga = arg.CurrentItem as RigaPregressoSpese;
            // A row with movements is refused before the confirmation, so the user is not asked.
            if (riga.Movimentato)
            {
                arg.CancelMessage = new TextItem("Impossibile effettuare la cancellazione. Esistono Movimenti sul Cespite");
                return;
            }
            var message = ClientCommand.ShowUserMessage(new TextItem("L'operazione comporta l'eliminazione definitiva del cespite. \nSi desidera continuare?"), UserMessageButton.YesNo);
            // Only a No answer cancels; a Yes lets the delete go ahead.
            if (message == UserMessageResult.No)
            {
                arg.CancelMessage = new TextItem("Operazione Annullata");
            }
        }

        /// <summary>
        /// Effettua il setting delle colonne visibili/non visibili della grid a seconda del fatto se è gestito o meno a vita utile
        /// </summary>
        /// <param name="vitaUtile">Bool che se true gestisce a vita utile, false no</param>
        private void NascondiColonneVitaUtile(Boolean vitaUtile)
        {
            // Starting from an empty list makes the result depend only on vitaUtile: true hides
            // just the civil percentage, false hides the four useful-life columns.
            Righe.HiddenColumns.Clear();
            if (vitaUtile)
            {
                // se gestito a vita utile, non voglio visualizzare la colonna della percentuale civilistica
                Righe.HiddenColumns.Remove(RigaPregressoSpese.ePropertyDataInizioVitaUtile);
                Righe.HiddenColumns.Remove(RigaPregressoSpese.ePropertyDataFineVitaUtile);
                Righe.HiddenColumns.Remove(RigaPregressoSpese.ePropertyNrGGEsercizio);
                Righe.HiddenColumns.Remove(RigaPregressoSpese.ePropertyDurataVitaUtile);
                Righe.HiddenColumns.Add(RigaPregressoSpese.ePropertyPercentualeCivilistica);
            }
            else
            {
                Righe.HiddenColumns.Add(RigaPregressoSpese.ePropertyDataInizioVitaUtile);
                Righe.HiddenColumns.Add(RigaPregressoSpese.ePropertyDataFineVitaUtile);
                Righe.HiddenColumns.Add(RigaPregressoSpese.ePropertyNrGGEsercizio);
                Righe.HiddenColumns.Add(RigaPregressoSpese.ePropertyDurataVitaUtile);
                Righe.HiddenColumns.Remove(RigaPregressoSpese.ePropertyPercentualeCivilistica);
            }
        }

        private void ProponiMessaggio()
        {
            var myMessageList = new MessageList();
            // The warning matches the edit rule in Righe_BeforeDataEdit.
            myMessageList.Add(new MessageItem("Sono già state rilevate le quote d'ammortamento in maniera definitiva almeno per un esercizio. E' possibile modificare solo i dati di vita utile", MessageType.Warning));
            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), myMessageList);
        }

        private void Stampa()
        {
            // The report gets the exercise range from the header and opens in preview.
            var entity = mServerCommand.GetEntity<PregressoSpeseReportEntity>(ItemName.ReportPregressoSpese);
            entity.EsercizioDa = Entity.EsercizioDa;
            entity.EsercizioA = Entity.EsercizioA;
            ClientCommand.ShowReport(ItemName.ReportPregressoSpese, entity, PrintAction.Preview);
        }

        private void CaricaDatiNuovo(RigaPregressoSpese riga)
        {
            // Defaults for a row whose exercise has just been set; the description embeds the
            // exercise number.
            riga.CespiteInAmmortamento = String.Empty;
            riga.Descrizione = "Spese non deducibili nell'esercizio " + riga.Esercizio.ToString();
            riga.Categoria = "SPND";
            riga.PercentualeFiscale = Entity.CategorieCespitiEDI.PercentualeFiscale;
            // The civil percentage starts equal to the fiscal one, as for any row without separate
            // management.
            riga.PercentualeCivilistica = Entity.CategorieCespitiEDI.PercentualeFiscale;

            // imposto la data d'acquisizione all'ultimo giorno dell'esercizio di riferimento (se esiste sulla tabella Esercizio).
            var esercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, (Int16)riga.Esercizio);
            if (esercizio.IsValid)
            {
                riga.DataAcquisto = esercizio.DataFine;
            }
            else
            {
                // Fallback when the exercise table has no valid record: a date built from month 12
                // of the row's exercise.
                riga.DataAcquisto = DateUtility.UltimoGiornoMese(12, riga.Esercizio);
            }
            // Gestito a vita utile 
            if (Entity.CategorieCespitiEDI.GestitoAVitaUtile)
            {
                riga.AmmCivilisticoDiversoDaFiscale = true;
                riga.PercentualeCivilistica = 0;
                ImpostaDatiVitaUtile(riga);
            }
        }

        /// <summary>
        /// Gestisce la parte dei dati di vita utile.
        /// </summary>
        /// <param name="riga">Riga da aggiornare</param>
        private void ImpostaDatiVitaUtile(RigaPregressoSpese riga)
        {
            // Fills only missing values, so data already entered is kept: a zero duration takes
            // the category's, and a null start takes the purchase date.
            if (riga.DurataVitaUtile == 0)
            {
                riga.DurataVitaUtile = Entity.CategorieCespitiEDI.DurataVitaUtile;
            }
            if (DBHelper.IsNullDate(riga.DataInizioVitaUtile))
            {
                riga.DataInizioVitaUtile = riga.DataAcquisto;
            }
            if (DBHelper.IsNullDate(riga.DataFineVitaUtile) && !DBHelper.IsNullDate(riga.DataInizioVitaUtile) && riga.DurataVitaUtile != 0)
            {
                // Example: purchase date 2022-12-31 set by CaricaDatiNuovo and duration 365 give
                // AddDays(364) = 2023-12-30.
                riga.DataFineVitaUtile = riga.DataInizioVitaUtile.AddDays(riga.DurataVitaUtile - 1);
            }
        }

        private void PulisciRighe()
        {
            // Used by Cancel and after a successful Save; setting the list to null empties the
            // grid.
            Entity.RigheSpese = null;
        }

        #endregion

        #region Override

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            if (Entity.AmmortamentoEffettuato)
            {
                ProponiMessaggio();
            }
            // Nasconde/Visualizza le colonne della vita utile.
            NascondiColonneVitaUtile(Entity.CategorieCespitiEDI.GestitoAVitaUtile);
        }

        /// <summary>
        /// Ritorna True se l'azione può essere eseguita
        /// </summary>
        /// <param name="action">Operazione da eseguire</param>
        /// <returns></returns>
        protected override bool OnAllowAction(string action)
        {
            if (action == "Save")
            {
                // Save is disabled as soon as definitive depreciation exists, even though
                // useful-life cells stay editable.
                return !Entity.AmmortamentoEffettuato;
            }
            return base.OnAllowAction(action);
        }


        protected override void OnAction(string action)
        {
            // Only these four actions are handled; there is no default branch, so other actions
            // are ignored here.
            switch (action)
            {
                case "Refresh":
                    mServerCommand.ExecuteAction("Refresh", Entity);
                    break;

                case "Stampa":
                    Stampa();
                    break;

                case "Cancel":
                    // Cancel only clears the rows; nothing is sent to the server.
                    PulisciRighe();
                    break;

                case "Save":
                    var result = mServerCommand.ExecuteAction("Save", Entity);
                    // Success means a non-null result with no messages; otherwise the rows stay as
                    // they are.
                    if (result != null && !result.HasMessages)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Salvataggio avvenuto con successo"));
                        PulisciRighe();
                    }
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // The row is taken before the base handler runs; each case below reads and writes it.
            var riga = e.CurrentItem as RigaPregressoSpese;
            base.OnDataSlaveChanged(e);
            switch (e.Property)
            {
                case RigaPregressoSpese.ePropertyEsercizio:
                    // Every exercise change rebuilds the row defaults, overwriting description,
                    // category, percentages and purchase date.
                    CaricaDatiNuovo(riga);
                    break;

                case RigaPregressoSpese.ePropertyQuotaAmmortamentoOrdinaria:
                    if (!riga.AmmCivilisticoDiversoDaFiscale)
                    {
                        riga.QuotaAmmortamentoCivilistica = riga.QuotaAmmortamentoOrdinaria;
                    }
                    break;

                case RigaPregressoSpese.ePropertyPercentualeFiscale:
                    if (!riga.AmmCivilisticoDiversoDaFiscale)
                    {
                        // Keeps the civil percentage equal to the fiscal one while management is
                        // not separate.
                        riga.PercentualeCivilistica = riga.PercentualeFiscale;
                    }
                    break;

                case RigaPregressoSpese.ePropertyDataInizioVitaUtile:
                    // A null start changes nothing; otherwise the end follows the duration, and a
                    // zero duration makes end equal start.
                    if (!DBHelper.IsNullDate(riga.DataInizioVitaUtile))
                    {
                        if (riga.DurataVitaUtile != 0)
                        {
                            riga.DataFineVitaUtile = riga.DataInizioVitaUtile.AddDays(riga.DurataVitaUtile - 1);
                        }
                        else
                        {
                            riga.DataFineVitaUtile = riga.DataInizioVitaUtile;
                        }
                    }
                    break;

                case RigaPregressoSpese.ePropertyDataFineVitaUtile:
                    if (!DBHelper.IsNullDate(riga.DataFineVitaUtile) && !DBHelper.IsNullDate(riga.DataInizioVitaUtile))
                    {
                        // Inclusive count: 2023-01-01 to 2023-12-31 is 364 days apart, plus one
                        // gives 365, the inverse of the AddDays(duration - 1) used elsewhere.
                        riga.DurataVitaUtile = (Int16)(((TimeSpan)(riga.DataFineVitaUtile - riga.DataInizioVitaUtile)).Days + 1);
                    }
                    break;

                case RigaPregressoSpese.ePropertyDurataVitaUtile:
                    // A new duration moves the end date from the current start; 0 collapses the
                    // range to the start day.
                    if (riga.DurataVitaUtile != 0)
                    {
                        riga.DataFineVitaUtile = riga.DataInizioVitaUtile.AddDays(riga.DurataVitaUtile - 1);
                    }
                    else
                    {
                        riga.DataFineVitaUtile = riga.DataInizioVitaUtile;
                    }
                    break;

                case RigaPregressoSpese.ePropertyAmmCivilisticoDiversoDaFiscale:
                    if (riga.AmmCivilisticoDiversoDaFiscale)
                    {
                        // Switching separate management on fills the missing useful-life data for
                        // useful-life categories, or otherwise takes the category's civil
                        // percentage.
                        if (Entity.CategorieCespitiEDI.GestitoAVitaUtile)
                        {
                            ImpostaDatiVitaUtile(riga);
                        }
                        else
                        {
                            riga.PercentualeCivilistica = Entity.CategorieCespitiEDI.PercentualeCivilistica;
                        }
                    }
                    else
                    {
                        // Switching it off makes the civil values mirror the fiscal ones and
                        // resets the useful-life fields to the null date and a duration of 0.
                        riga.PercentualeCivilistica = riga.PercentualeFiscale;
                        riga.QuotaAmmortamentoCivilistica = riga.QuotaAmmortamentoOrdinaria;
                        riga.DataInizioVitaUtile = DBHelper.NullDateValue;
                        riga.DataFineVitaUtile = DBHelper.NullDateValue;
                        riga.DurataVitaUtile = 0;
                    }
                    break;
            }
        }

        #endregion

    }
}
