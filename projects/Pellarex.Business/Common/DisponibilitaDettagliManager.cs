/*
 * Drives a modal window that lists availability detail rows for an item (lots, serial numbers,
 * variants, location coordinates) next to a list of warehouse movements. OnInit binds lookup views
 * and the movement-grid handler, then asks the client to build variant labels and attributes.
 * OnDataLoaded formats and hides master columns from the detail parameters, and only in editable,
 * non-multi-unload mode lets a row pick close the window with that row as the result. Refresh
 * validates the dates first and then reruns the query through the server command. Clean restores
 * the dates from the parameters, and picking a movement row opens its document card.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
	public class DisponibilitaDettagliManager : UIManagerBase
	{
		#region Descrittori UIComponentModel
		/// <summary>
		/// Master grid of detail rows; its HiddenColumns list is rebuilt from scratch on every load
		/// by ImpostaVisibilitaColonne.
		/// </summary>
		public ListViewControlDescriptor RigheDettagliMaster { get; protected set; }              
		public CodeControlDescriptor RigheDettagliMaster_Lotto { get; protected set; }            
		public CodeControlDescriptor RigheDettagliMaster_Matricola { get; protected set; }        
		public AutoCompleteControlDescriptor RigheDettagliMaster_LottoAuto { get; protected set; }
		public AutoCompleteControlDescriptor RigheDettagliMaster_MatricolaAuto { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_MatricolaEsterna { get; protected set; }      		
		public CodeControlDescriptor RigheDettagliMaster_Variante1 { get; protected set; }        
		public CodeControlDescriptor RigheDettagliMaster_Variante2 { get; protected set; }        
		public CodeControlDescriptor RigheDettagliMaster_Variante3 { get; protected set; }        
		public CodeControlDescriptor RigheDettagliMaster_Variante4 { get; protected set; }        
		public CodeControlDescriptor RigheDettagliMaster_Variante5 { get; protected set; }        
		public CodeControlDescriptor RigheDettagliMaster_CoordinataX { get; protected set; }      
		public CodeControlDescriptor RigheDettagliMaster_CoordinataY { get; protected set; }      
		public CodeControlDescriptor RigheDettagliMaster_CoordinataZ { get; protected set; }      
		public CodeControlDescriptor RigheDettagliMaster_CoordinataW { get; protected set; }      
		public ModalControlDescriptor RigheDettagliMaster_Sostituzione {get; protected set; } 
        public NumericControlDescriptor RigheDettagliMaster_QuantitaDettaglio { get; protected set; }

		/// <summary>
		/// Movement grid; selecting a row opens the source document but keeps this window open.
		/// </summary>
		public ListViewControlDescriptor DettaglioMovimentazioni { get; protected set; }
		/// <summary>
		/// Start date of the movement detail; it is editable only while Entity.VisualizzaDettMovMag
		/// is true (see OnDataChanged).
		/// </summary>
		public DateControlDescriptor DataInizioMov { get; protected set; }
        public ControlDescriptor VisualizzaDettMovMag { get; protected set; }
        #endregion

        #region Proprietà 
        /// <summary>
        /// Typed view over mEntity; the cast throws if the loaded entity is of another type.
        /// </summary>
        public new DisponibilitaDettagliModalEntity Entity { get { return (DisponibilitaDettagliModalEntity)mEntity; } }
        #endregion

        /// <summary>
        /// Created in OnInit and used by OnAction for Refresh, so OnInit must run before any
        /// Refresh.
        /// </summary>
        protected ModalCommand mServerCommand;

        public DisponibilitaDettagliManager () {}

        public override void OnInit()
        {
            base.OnInit();

            // Created after base.OnInit; Refresh in OnAction depends on it.
            mServerCommand = CreateCommand<ModalCommand>();

            //Imposta le view dei control di tipo lettura codice
            RigheDettagliMaster_Lotto.ViewName = "AnagraficaLotti";
            RigheDettagliMaster_Matricola.ViewName = "AnagraficaMatricole";
            RigheDettagliMaster_MatricolaEsterna.ViewName = "AnagraficaMatricoleEsterne";            
            // All five variant code controls share the same lookup view.
            RigheDettagliMaster_Variante1.ViewName = "AnagraficaVarianti";
            RigheDettagliMaster_Variante2.ViewName = "AnagraficaVarianti";
            RigheDettagliMaster_Variante3.ViewName = "AnagraficaVarianti";
            RigheDettagliMaster_Variante4.ViewName = "AnagraficaVarianti";
            RigheDettagliMaster_Variante5.ViewName = "AnagraficaVarianti";
            // The four coordinate controls share one lookup view; which of them show is decided
            // per load by the location parameters.
            RigheDettagliMaster_CoordinataX.ViewName = "Coordinate";
            RigheDettagliMaster_CoordinataY.ViewName = "Coordinate";
            RigheDettagliMaster_CoordinataZ.ViewName = "Coordinate";
            RigheDettagliMaster_CoordinataW.ViewName = "Coordinate";

            // Always attached here, unlike the master-grid handler, which OnDataLoaded attaches
            // only in editable mode.
            DettaglioMovimentazioni.UserSelect = this.DettaglioMovimentazioni_UserSelect;

            // Client-side commands invoked by name; they run once per init, not per data load.
            ClientCommand.CustomCommand("SetLabelVarianti");
            ClientCommand.CustomCommand("CreateAttributi");
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Formatting and column visibility are recomputed on each load; the master selection
            // handler below is attached only when not read-only and not multi-unload, so otherwise
            // picking a row sets no Result.
            ImpostaFormatoColonne();
            ImpostaVisibilitaColonne();

            //in caso di scarico multiplo il comportamento è diverso dai documenti in cui si deve solo scaricare
            if (!Entity.ParametriDettagli.SolaLettura && !Entity.ParametriDettagli.ScaricoMultiplo)
                RigheDettagliMaster.UserSelect = this.RigheDettagliMaster_UserSelect;

            // Locked on every load regardless of VisualizzaDettMovMag; only a later change of that
            // flag to true unlocks it.
            DataInizioMov.IsReadOnly = true;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Only changes to the movement-detail flag are handled; other properties just go to
            // the base.
            if (e.Property == "VisualizzaDettMovMag")
            {
                if (Entity.VisualizzaDettMovMag)
                {
                    DataInizioMov.IsReadOnly = false;
                }
                else
                {
                    DataInizioMov.IsReadOnly = true;
                }

                // Runs whether the flag was turned on or off, resetting the start to day 1 of the
                // registration month, e.g. registration on day 17 gives day 1 of that same month
                // and year.
                Entity.DataInizioMovimentazione = new DateTime(Entity.DataRegistrazione.Year, Entity.DataRegistrazione.Month, 1);
            }
        }


        /// <summary>
        /// Only "Ok" is overridden: it is allowed exactly when the parameters are not read-only,
        /// replacing whatever the base returned.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            bool res = base.OnAllowAction(action);

            //il salvataggio è consentito se non è in modalità sola lettura
            if (action == "Ok")
                res = !((ParametriDettagliDisponibiltaDettagliModal)Entity.ParametriDettagli).SolaLettura;

            return res;
        }

        /// <summary>
        /// Only Refresh is validated; the checks are chained with else-if, so at most one error is
        /// returned, the first that fails in this order. DBHelper.NullDateValue marks an unset
        /// date.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList result = new MessageList();

            if (action == "Refresh")
            {
                // Third check applies only when movement detail is shown: a start on day 15 with
                // registration on day 10 of the same month is rejected, while equal dates pass.
                if (Entity.DataRegistrazione == DBHelper.NullDateValue)
                    result.Add(new MessageItem("Inserire la Data Registrazione", MessageType.Error));     
                else if (Entity.DataPresuntaConsegna != DBHelper.NullDateValue && Entity.DataPresuntaConsegna < Entity.DataRegistrazione)
                    result.Add(new MessageItem("La data di presunta consegna non può essere minore della data di registrazione", MessageType.Error));
                else if (Entity.VisualizzaDettMovMag && Entity.DataInizioMovimentazione != DBHelper.NullDateValue && Entity.DataRegistrazione < Entity.DataInizioMovimentazione)
                    result.Add(new MessageItem("La data relativa al dettaglio dei movimenti di magazzino non può essere superiore alla data di registrazione", MessageType.Error));    
            }

            // Empty for every action other than Refresh and for a Refresh that passes all three
            // checks.
            return result;
        }

        /// <summary>
        /// Refresh hands the action name and the whole entity to the server command; Clean only
        /// resets dates locally and reloads nothing.
        /// </summary>
        protected override void OnAction( string action )
        {
            base.OnAction(action);

            if ( action == "Refresh" )
                mServerCommand.ExecuteAction(action, Entity);

            if ( action == "Clean" )
            {
                Entity.DataRegistrazione = ((ParametriDettagli)Entity.ParametriDettagli).DataRegistrazione;
                Entity.DataPresuntaConsegna = ((ParametriDettagli)Entity.ParametriDettagli).DataPresuntaConsegna;
                // Depends on DataRegistrazione being restored first on the line above, so the
                // start becomes day 1 of the restored registration month.
                Entity.DataInizioMovimentazione = DateHelper.FirstDayOfMonth(Entity.DataRegistrazione);
            }
        }

        /// <summary>
        /// Only for families other than Articolo is QuantitaMagazzino given the current user's
        /// quantity format; otherwise the existing format entry is left as is.
        /// </summary>
        private void ImpostaFormatoColonne()
        {
            if (((ParametriDettagli)Entity.ParametriDettagli).TipoFamiglia != TipoFamigliaDocumento.Articolo)
                FormatInfoList["QuantitaMagazzino"] = CurrentUserContext.Quantita(UserContext.Current);
        }


        /// <summary>
        /// Clears the list first so repeated loads do not carry old entries; later steps add hidden
        /// columns, then selectively remove some to show them again.
        /// </summary>
        protected virtual void ImpostaVisibilitaColonne()
        {
            RigheDettagliMaster.HiddenColumns.Clear();
            
            // Read-only mode hides all stock, expected-available and saleable quantities and the
            // replacement column.
            if (((ParametriDettagli)Entity.ParametriDettagli).IsReadOnly)
            {
                RigheDettagliMaster.HiddenColumns.Add("QtaGiacenza");
                RigheDettagliMaster.HiddenColumns.Add("QtaGiacenzaBase");
                RigheDettagliMaster.HiddenColumns.Add("QtaPresuntoDisponibile");
                RigheDettagliMaster.HiddenColumns.Add("QtaPresuntoDisponibileBase");
                RigheDettagliMaster.HiddenColumns.Add("QtaVendibile");
                RigheDettagliMaster.HiddenColumns.Add("QtaVendibileBase");
                RigheDettagliMaster.HiddenColumns.Add("DettaglioSostituzione");
            }

            // When the unit of measure equals the base unit, the "Base" quantity columns would
            // repeat the main ones, so they are hidden.
            if (((ParametriDettagli)Entity.ParametriDettagli).UnitaMisura == ((ParametriDettagli)Entity.ParametriDettagli).UnitaMisuraBase)
            {
                RigheDettagliMaster.HiddenColumns.Add("QtaDettaglioBase");
                RigheDettagliMaster.HiddenColumns.Add("QtaGiacenzaBase");
                RigheDettagliMaster.HiddenColumns.Add("QtaPresuntoDisponibileBase");
                RigheDettagliMaster.HiddenColumns.Add("QtaVendibileBase");
            }

            string nomeVar;

            // Hides variant columns above the item's variant count, e.g. NumeroVarianti 2 hides
            // Variante3, Variante4 and Variante5; a count of 5 or more hides none.
            for (short i = (short) (((ParametriDettagli)Entity.ParametriDettagli).NumeroVarianti + 1); i <= 5; i++)
            {
                nomeVar = "Variante" + i.ToString();

                RigheDettagliMaster.HiddenColumns.Add(nomeVar);
            }

            // Stays 0, hiding all coordinates, when locations are not managed; for a
            // deposit-to-deposit causale, a negative availability sign takes deposit 1's count,
            // otherwise deposit 2's.
            short numeroCoordinateVisibili = 0;

            if (((ParametriDettagli)Entity.ParametriDettagli).GestisceUbicazioni)
            {
                if (((ParametriDettagli)Entity.ParametriDettagli).Causale1_MovimentoDaDepositoADeposito)
                {
                    if (((ParametriDettagli)Entity.ParametriDettagli).Causale1_FlagQtaDisponibile == Segno.Negativo)
                        numeroCoordinateVisibili = ((ParametriDettagli)Entity.ParametriDettagli).Deposito1_NumeroCoordinate;
                    else
                        numeroCoordinateVisibili = ((ParametriDettagli)Entity.ParametriDettagli).Deposito2_NumeroCoordinate;
                }
                else
                    numeroCoordinateVisibili = ((ParametriDettagli)Entity.ParametriDettagli).Deposito1_NumeroCoordinate;
            }

            // Hides coordinates from W downward, e.g. 2 hides W and Z leaving X and Y; 4 or any
            // unlisted value hides none.
            switch( numeroCoordinateVisibili)
            {
                case 3:                    
                    RigheDettagliMaster.HiddenColumns.Add("CoordinataW");
                    break;

                case 2:                    
                    RigheDettagliMaster.HiddenColumns.Add("CoordinataW");
                    RigheDettagliMaster.HiddenColumns.Add("CoordinataZ");
                    break;

                case 1:                    
                    RigheDettagliMaster.HiddenColumns.Add("CoordinataW");
                    RigheDettagliMaster.HiddenColumns.Add("CoordinataZ");
                    RigheDettagliMaster.HiddenColumns.Add("CoordinataY");
                    break;

                case 0:
                    RigheDettagliMaster.HiddenColumns.Add("CoordinataW");
                    RigheDettagliMaster.HiddenColumns.Add("CoordinataZ");
                    RigheDettagliMaster.HiddenColumns.Add("CoordinataY");
                    RigheDettagliMaster.HiddenColumns.Add("CoordinataX");
                    break;
            }

            // Lot, serial, external serial and year columns start hidden and are shown again below
            // only when the parameters require them.
            RigheDettagliMaster.HiddenColumns.Add("Lotto");
            RigheDettagliMaster.HiddenColumns.Add("LottoAuto");
            RigheDettagliMaster.HiddenColumns.Add("Matricola");
            RigheDettagliMaster.HiddenColumns.Add("MatricolaAuto");
            RigheDettagliMaster.HiddenColumns.Add("MatricolaEsterna");

            RigheDettagliMaster.HiddenColumns.Add("Anno");

            //Colonna lotto visibile == Causale movimenta magazzino / Causale flag di disponibilità
            if (((ParametriDettagli)Entity.ParametriDettagli).GestitoLotti)
            {
                // Outside transfers, a positive availability sign shows the autocomplete lot
                // column and any other sign the plain code column; transfers always show the plain
                // lot column.
                if (!((ParametriDettagli)Entity.ParametriDettagli).Causale1_MovimentoDaDepositoADeposito)
                {
                    if (((ParametriDettagli)Entity.ParametriDettagli).Causale1_FlagQtaDisponibile == Segno.Positivo)
                        RigheDettagliMaster.HiddenColumns.Remove("LottoAuto");
                    else
                        RigheDettagliMaster.HiddenColumns.Remove("Lotto");
                }
                else
                    RigheDettagliMaster.HiddenColumns.Remove("Lotto");
            }

			//Colonna matricola visibile == Causale movimenta magazzino / Causale flag di disponibilità
			if (((ParametriDettagli)Entity.ParametriDettagli).GestitoMatricole)
            {
                // Same rule as for lots, applied to serial numbers.
                if (!((ParametriDettagli)Entity.ParametriDettagli).Causale1_MovimentoDaDepositoADeposito)
                {
                    if (((ParametriDettagli)Entity.ParametriDettagli).Causale1_FlagQtaDisponibile == Segno.Positivo)
                        RigheDettagliMaster.HiddenColumns.Remove("MatricolaAuto");
                    else
                        RigheDettagliMaster.HiddenColumns.Remove("Matricola");
                }
                else
                    RigheDettagliMaster.HiddenColumns.Remove("Matricola");
            }

            // External serial column is shown only when the parameters enable it, independently of
            // serial management.
            if (((ParametriDettagli)Entity.ParametriDettagli).MatricolaEsterna)
                RigheDettagliMaster.HiddenColumns.Remove("MatricolaEsterna");

            //Si deve vedere l'anno al posto del documento all'inizio del codice
            if (Entity.NumerazionePerAnno)
                RigheDettagliMaster.HiddenColumns.Remove("Anno");
        }


        
        /// <summary>
        /// Maps the movement row type to a document kind and opens its card by id; row types not
        /// listed open nothing. Confirmed or evaded purchases and evaded sales all open the invoice
        /// card, and both packing-list types plus confirmed sales open the packing-list card.
        /// </summary>
        private void VisualizzaDocumento(TipoRigaDettaglioCruscotto tipoRiga,  int idDocumento)
        {
            switch (tipoRiga)
            {
                case TipoRigaDettaglioCruscotto.Ddt:
                    ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.DDTEmesso), idDocumento);
                    break;
                    
                case TipoRigaDettaglioCruscotto.DocDoganaVenAgg:
                    ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.DocumentoDoganaleVenditaAggiorna), idDocumento);
                    break;
                    
                case TipoRigaDettaglioCruscotto.DocDoganaleAcqAgg:
                    ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.DocumentoDoganaleAggiorna), idDocumento);
                    break;
                    
                case TipoRigaDettaglioCruscotto.AcquistoConfermato:
                case TipoRigaDettaglioCruscotto.AcquistoEvaso:
                case TipoRigaDettaglioCruscotto.VenditaEvasa:
                    ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.Fattura), idDocumento);
                    break;
                    
                case TipoRigaDettaglioCruscotto.PackingListVenConf:
                case TipoRigaDettaglioCruscotto.VenditaConfermata:
                case TipoRigaDettaglioCruscotto.PackingListAcqConf:
                    ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.PackingList), idDocumento);
                    break;
            }
        }


        /// <summary>
        /// Attached only in editable, non-multi-unload mode; returns the current master row as the
        /// modal result and closes the window. With no current row, or one of another type, nothing
        /// is set and the window stays open.
        /// </summary>
        private void RigheDettagliMaster_UserSelect(UserSelectArg arg)
        {
            RigaDettaglioMovimentazioneBase riga = this.RigheDettagliMaster.CurrentItem as RigaDettaglioMovimentazioneBase;

            if (riga != null)
            {
                ((AbstractModalEntity)Entity).Result = riga;
                arg.CloseWindow = true;
            }
        }


		/// <summary>
		/// Keeps the window open so several documents can be opened in turn; the current item is
		/// cast directly, so a row of another type would throw, and TRD is converted to the
		/// row-type enum before dispatch.
		/// </summary>
		private void DettaglioMovimentazioni_UserSelect(UserSelectArg arg)
		{
            arg.CloseWindow = false; 

			if (arg.CurrentItem != null)
			{
				RigaMovimentiDettagli item = (RigaMovimentiDettagli)arg.CurrentItem;

				VisualizzaDocumento(((TipoRigaDettaglioCruscotto)item.TRD), item.IdDoc);
			}
		}
	}
}
