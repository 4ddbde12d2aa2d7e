/*
 * Drives the edit card for a DichiarazioniIntentoEntity. OnInit sets up the counterpart and
 * VAT-rate lookups, and the other methods then switch controls between read-only and editable as
 * data loads, fields change and actions run. OnDataChanged keeps derived fields in step: it clears
 * dependent values, recomputes the residual amount (clamped at zero) and the validity start date,
 * and regenerates the XML description. ImpostaAbilitazioneControlli sets most locks from
 * Definitiva, TipoDichiarazione and TipoOperazione. Because several paths set the same locks, the
 * call that runs last wins. The custom actions open the generation view, unlock a definitive
 * declaration after the user confirms, or recompute the plafond through a modal.
 */
using System;
using System.Windows.Forms;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class DichiarazioniIntentoManager : UIManagerBase
    {
        #region Member Variables

        /// <summary>
        /// Created in OnInit. ApriGenerazioneDichiarazioni uses it, so that action needs OnInit to
        /// have run first.
        /// </summary>
        protected CardCommand mServerCommand;

        #endregion

        #region Constructors and Destructors

        public DichiarazioniIntentoManager() { }

        #endregion

        #region Properties

        public DichiarazioniIntentoEntity Entity
        {
            // Uses "as", so this is null if the bound entity has another type; the methods below
            // dereference it without a check.
            get { return mEntity as DichiarazioniIntentoEntity; }
        }

        public ControlDescriptor Anagrafica
        {
            get;
            protected set;
        }

        public CodeControlDescriptor Controparte
        {
            get;
            protected set;
        }

        public ControlDescriptor NumeroDichiarazione
        {
            get;
            protected set;
        }

        public ControlDescriptor NumeroOrdine
        {
            get;
            protected set;
        }

        public ControlDescriptor Importo
        {
            get;
            protected set;
        }

        public ControlDescriptor ImportoPlafond
        {
            get;
            protected set;
        }

        public ControlDescriptor DataAnnullamento
        {
            get;
            protected set;
        }

        public ControlDescriptor Protocollo
        {
            get;
            protected set;
        }

        public ControlDescriptor Dogana
        {
            get;
            protected set;
        }

        public ControlDescriptor Anno
        {
            get;
            protected set;
        }

        public ControlDescriptor DichiarazioneDefinitiva
        {
            get;
            protected set;
        }

        public ControlDescriptor TipoDichiarazione
        {
            get;
            protected set;
        }

        public ControlDescriptor Definitiva
        {
            get;
            protected set;
        }

        public CodeControlDescriptor AliquotaIva
        {
            get;
            protected set;
        }

        #endregion

        #region Methods

        public override void OnInit()
        {
            mServerCommand = this.CreateCommand<CardCommand>();

            // No view name is set for Controparte here; ImpostaViewNameControparte picks it from
            // TipoAnagrafica on load and whenever that field changes.
            Controparte.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            Controparte.BrowserFilter = Controparte_BrowserFilter;

            // The lookup reads this view and is narrowed further by AliquotaIva_BrowserFilter each
            // time it opens.
            AliquotaIva.ViewName = "AliquoteIvaNonImponibili";
            AliquotaIva.BrowserFilter = AliquotaIva_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            if (Entity.EntityState != CardEntityState.Added)
            {
                Anno.IsReadOnly = true;
            }
            else
            {
                Anno.IsReadOnly = false;
            }

            // Runs after the Anno lock above and sets Anno's lock again from Definitiva.
            // ImpostaViewNameControparte then runs last, so Controparte's lock reflects both
            // TipoAnagrafica and Definitiva.
            ImpostaAbilitazioneControlli();

            ImpostaViewNameControparte();
        }

		private void Controparte_BrowserFilter(BrowserFilterArg arg)
		{
			// The terms of the pattern are the names of the DataParameters added next: TipoNazione
			// like 0, or TipoNazione null.
			arg.Filters.ForceWherePattern = "(TipoNazioneExpr OR TipoNazioneExprNulla)";
			arg.Filters.Add(new DataParameter("TipoNazioneExpr", "TipoNazione", null, DataType.Int, Operator.Like, 0));
			arg.Filters.Add(new DataParameter("TipoNazioneExprNulla", "TipoNazione", null, DataType.Date, Operator.Like, null));

			// When validity dates are off, or TipoAnagrafica is neither Cliente nor Fornitore,
			// only the TipoNazione condition applies.
			if (Entity.AbilitaGestioneDateValidita)
			{
				switch (Entity.TipoAnagrafica)
				{
					case TipoAnagrafica.Cliente:
						if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
						{
							// Appends with AND, so the end-of-validity condition narrows the
							// TipoNazione condition instead of replacing it.
							arg.Filters.ForceWherePattern += " AND (FineValidita OR FineValiditaNulla)";
						}
						else
						{
							arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
						}

						// A client whose FineValidita is before the entity's DataRegistrazione is
						// excluded. One with no end date still passes through FineValiditaNulla.
						arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
						arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.Like, null));
						break;
					case TipoAnagrafica.Fornitore:
						if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
						{
							arg.Filters.ForceWherePattern += " AND (FineValidita OR FineValiditaNulla)";
						}
						else
						{
							arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
						}

						// Same rule as for clients, but read from the suppliers table.
						arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
						arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.Like, null));
						break;
				}
			}
		}

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            // Locks are touched only for these three actions. After Insert, Controparte stays
            // locked when TipoAnagrafica is Utente.
            if (action == "Insert")
            {
                TipoDichiarazione.IsReadOnly = false;
                Controparte.IsReadOnly = Entity.TipoAnagrafica == TipoAnagrafica.Utente;
                Anagrafica.IsReadOnly = false;
            }
            else if (action == "Modify")
            {
                // In Modify, the registry type, declaration type and counterpart of an existing
                // record cannot be edited; Duplicate reopens all three.
                Anagrafica.IsReadOnly = true;
                TipoDichiarazione.IsReadOnly = true;
                Controparte.IsReadOnly = true;
            }
            else if (action == "Duplicate")
            {
                TipoDichiarazione.IsReadOnly = false;
                Anagrafica.IsReadOnly = false;
                Controparte.IsReadOnly = false;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "TipoAnagrafica":
                    // Clears the chosen counterpart so an id picked from the previous view is not
                    // kept, then switches the lookup view.
                    this.Entity.IdAnagrafica = 0;
                    ImpostaViewNameControparte();
                    break;
                case "TipoDichiarazione":
                    // Both validity dates are reset to DBHelper.NullDateValue. The locks are then
                    // recomputed, because which amounts and order number are editable depends on
                    // the declaration type.
                    Entity.DataInizioValidita = DBHelper.NullDateValue;
                    Entity.DataFineValidita = DBHelper.NullDateValue;
                    ImpostaAbilitazioneControlli();
                    break;
                case "TipoOperazione":
                    // Dogana is editable only for Acquisto, so it is reset before the locks are
                    // recomputed.
                    Entity.Dogana = false;
                    ImpostaAbilitazioneControlli();
                    break;
                case "Annullata":
                    // DataAnnullamento is editable only while Annullata is set. Clearing Annullata
                    // also clears the date.
                    if (Entity.Annullata)
                    {
                        DataAnnullamento.IsReadOnly = false;
                    }
                    else
                    {
                        DataAnnullamento.IsReadOnly = true;
                        Entity.DataAnnullamento = DBHelper.NullDateValue;
                    }
                    break;
                case "Importo":
                    // Residual = Importo − ImportoPlafond, never below zero. For example, 10000 −
                    // 4000 gives 6000, while 10000 − 12500 gives −2500, stored as 0. The
                    // ImportoPlafond case and OnActionRicalcolaPlafond use the same formula.
                    Entity.ImportoResiduo = Entity.Importo - Entity.ImportoPlafond;
                    if (Entity.ImportoResiduo < 0)
                        Entity.ImportoResiduo = 0;
                    break;
                case "ImportoPlafond":
                    Entity.ImportoResiduo = Entity.Importo - Entity.ImportoPlafond;
                    if (Entity.ImportoResiduo < 0)
                        Entity.ImportoResiduo = 0;
                    break;
                case "DataDichiarazione":
                    // DataInizioValidita becomes the later of DataDichiarazione and 1 January of
                    // Anno: a declaration dated later in Anno keeps its own date, and one from an
                    // earlier year gets 1 January of Anno. new DateTime throws if Anno is outside
                    // 1–9999, for example 0.
                    if (Entity.DataDichiarazione.Date > new DateTime(Entity.Anno, 1, 1))
                    {
                        Entity.DataInizioValidita = Entity.DataDichiarazione;
                    }
                    else
                    {
                        Entity.DataInizioValidita = new DateTime(Entity.Anno, 1, 1);
                    }
                    Entity.GeneraDescrizioneXML();
                    break;
                case "Anno":
                    // Same rule as DataDichiarazione, but changing Anno does not regenerate the
                    // XML description.
                    if (Entity.DataDichiarazione.Date > new DateTime(Entity.Anno, 1, 1))
                    {
                        Entity.DataInizioValidita = Entity.DataDichiarazione;
                    }
                    else
                    {
                        Entity.DataInizioValidita = new DateTime(Entity.Anno, 1, 1);
                    }
                    break;
                case "Definitiva":
                    // ImpostaAbilitazioneControlli(true) runs after this and resets Controparte
                    // again. The true argument leaves the Definitiva checkbox editable even when
                    // it has just been set.
                    if (Entity.Definitiva || Entity.TipoAnagrafica == TipoAnagrafica.Utente)
                    {
                        Controparte.IsReadOnly = true;
                    }
                    else
                    {
                        Controparte.IsReadOnly = false;
                    }

                    ImpostaAbilitazioneControlli(true);

                    break;
                case "DataRegistrazione":
                // Each of these properties, like DataDichiarazione above, regenerates the XML
                // description when it changes.
                case "Protocollo":
                case "ArticoloIva":
                case "NumeroDichiarazione":
                case "ProtocolloAgenziaEntrate":
                    Entity.GeneraDescrizioneXML();
                    break;
                default:
                    break;
            }
        }

        protected override void OnAction(string action)
        {
            // The base action runs first. Names not listed here get no extra handling.
            base.OnAction(action);

            switch (action)
            {
                case "GenerazioneDichiarazioni":
                    ApriGenerazioneDichiarazioni();
                    break;
                case "SbloccaDefinitivo":
                    OnActionSbloccaDefinitivo();
                    break;
                case "RicalcolaPlafond":
                    OnActionRicalcolaPlafond();
                    break;
                default:
                    break;
            }
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "GenerazioneDichiarazioni":
                    // Generation is offered only for supplier declarations.
                    return Entity.TipoAnagrafica == TipoAnagrafica.Fornitore;
                case "SbloccaDefinitivo":
                    // Unlocking needs a card in Modified state whose Definitiva flag is set.
                    if (Entity.EntityState == CardEntityState.Modified)
                        return Entity.Definitiva;
                    else
                        return false;
                case "RicalcolaPlafond":
                    // Recalculation needs a card in None state and a LetteraIntento declaration.
                    if (Entity.EntityState == CardEntityState.None)
                        return Entity.TipoDichiarazione == TipoDichiarazioneIntento.LetteraIntento;
                    else
                        return false;
            }

            return base.OnAllowAction(action);
        }

        private void AliquotaIva_BrowserFilter(BrowserFilterArg arg)
		{
            if (Entity.AbilitaGestioneDateValidita)
			{
                // ApplicaBolliAttiva is in the pattern, and the code below adds it in every case.
                // When validity dates are off, no pattern is forced and only the ApplicaBolli
                // filter applies.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND ApplicaBolliAttiva";

                // The Contains checks skip parameters that the filter collection already holds
                // under these names. The date is compared with
                // UserContext.Current.DataApplicazione, not with a date on the entity.
                if (!arg.Filters.Contains("DataFineValidita"))
				{
                    arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                    arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Like, null));
                }
			}

            if (!arg.Filters.Contains("ApplicaBolliAttiva"))
            {
				arg.Filters.Add(new DataParameter("ApplicaBolliAttiva", "ApplicaBolli", null, DataType.Boolean, Operator.Like, true));
			}
		}

		private void ImpostaViewNameControparte()
		{
			// Utente and Cliente both browse AnagraficaClienti, but Utente keeps the field locked.
			// Any other value leaves the view and the lock unchanged.
			switch (Entity.TipoAnagrafica)
			{
				case Enum.TipoAnagrafica.Utente:
					Controparte.IsReadOnly = true;
					Controparte.ViewName = "AnagraficaClienti";
					break;
				case Enum.TipoAnagrafica.Fornitore:
					Controparte.ViewName = "AnagraficaFornitori";
					Controparte.IsReadOnly = false;
					break;
				case Enum.TipoAnagrafica.Cliente:
					Controparte.ViewName = "AnagraficaClienti";
					Controparte.IsReadOnly = false;
					break;
				default:
					break;
			}

			// Checked last, so Definitiva overrides the lock chosen by the switch.
			if (Entity.Definitiva)
			{
				Controparte.IsReadOnly = true;
			}
		}

		private void ImpostaAbilitazioneControlli(bool daDefinitiva=false)
		{
			// Set first so the non-definitive branch keeps the Utente rule. The definitive branch
			// overrides it.
			Controparte.IsReadOnly = Entity.TipoAnagrafica == TipoAnagrafica.Utente;

			if (Entity.Definitiva)
			{
				// Protocollo is locked in both branches. DataAnnullamento and TipoDichiarazione
				// are not set here.
				Protocollo.IsReadOnly = true;
				NumeroDichiarazione.IsReadOnly = true;
				NumeroOrdine.IsReadOnly = true;
				Importo.IsReadOnly = true;
				ImportoPlafond.IsReadOnly = true;
				Dogana.IsReadOnly = true;
				Anagrafica.IsReadOnly = true;
				Controparte.IsReadOnly = true;
				Anno.IsReadOnly = true;
				DichiarazioneDefinitiva.IsReadOnly = true;
				Definitiva.IsReadOnly = true;
                AliquotaIva.IsReadOnly = true;
			}
			else
			{
				Anno.IsReadOnly = false;
				DichiarazioneDefinitiva.IsReadOnly = false;
				Protocollo.IsReadOnly = true;
				NumeroDichiarazione.IsReadOnly = false;
				Definitiva.IsReadOnly = false;
                AliquotaIva.IsReadOnly = false;

                // Importo locks NumeroOrdine, Importo and ImportoPlafond. LetteraIntento opens the
                // two amounts. ProceduraSemplificata opens NumeroOrdine and Importo but not
                // ImportoPlafond. Any other value leaves these three locks as they were.
                switch (Entity.TipoDichiarazione)
				{
					case TipoDichiarazioneIntento.Importo:
						NumeroOrdine.IsReadOnly = true;
						Importo.IsReadOnly = true;
						ImportoPlafond.IsReadOnly = true;
						break;
					case TipoDichiarazioneIntento.LetteraIntento:
						NumeroOrdine.IsReadOnly = true;
						Importo.IsReadOnly = false;
						ImportoPlafond.IsReadOnly = false;
						break;
					case TipoDichiarazioneIntento.ProceduraSemplificata:
						NumeroOrdine.IsReadOnly = false;
						Importo.IsReadOnly = false;
						ImportoPlafond.IsReadOnly = true;
						break;
					default:
						break;
				}

				if (Entity.TipoOperazione == TipoOperazioneDichiarazioneIntento.Acquisto)
				{
					Dogana.IsReadOnly = false;
				}
				else
				{
					Dogana.IsReadOnly = true;
				}
			}

			// Used only from the Definitiva change, so the flag that just locked everything stays
			// editable.
			if (daDefinitiva)
			{
				Definitiva.IsReadOnly = false;
			}
		}

		private void ApriGenerazioneDichiarazioni()
		{
			// Fetches the entity by name through mServerCommand. It then copies the counterpart,
			// VAT and validity range into it before the action view opens.
			GeneraDichiarazioniIntentoEntity ent = mServerCommand.GetEntity<GeneraDichiarazioniIntentoEntity>("GeneraDichiarazioniIntento");
			ent.IdAnagrafica = this.Entity.IdAnagrafica;
			ent.Iva = this.Entity.Iva;
			ent.DataDichiarazioneDa = this.Entity.DataInizioValidita;
			ent.DataDichiarazioneA = this.Entity.DataFineValidita;

			ClientCommand.ShowActionView("GeneraDichiarazioniIntento", ent, null, null);
		}

		private void OnActionSbloccaDefinitivo()
		{
			// Nothing changes unless the user answers Yes. Then Definitiva is cleared and the
			// locks are recomputed with daDefinitiva false.
			if (ClientCommand.ShowUserMessage(new TextItem("Verrà riabilitata la modifica della dichiarazione. Si desidera continuare?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
			{
				Entity.Definitiva = false;

				ImpostaAbilitazioneControlli();
			}
		}

		private void OnActionRicalcolaPlafond()
		{
			RicalcolaPlafondDichiarazioneParamEntity param = new RicalcolaPlafondDichiarazioneParamEntity();

			// Only the id and number are sent to the modal. A null result leaves the entity
			// unchanged.
			param.IdDichiarazione = Entity.IdDichiarazione;
			param.NumeroDichiarazione = Entity.NumeroDichiarazione;

			ResultEntity result = ClientCommand.ShowModal<ResultEntity>("RicalcolaPlafondDichiarazione", null, null, param);

			if (result != null)
			{
				// The recalculated total is read under the key "totRicalcolato". The residual is
				// then recomputed with the same zero clamp used in OnDataChanged.
				this.Entity.ImportoPlafond = result.Data.Get<decimal>("totRicalcolato");
				this.Entity.ImportoResiduo = Entity.Importo - Entity.ImportoPlafond;
				if (this.Entity.ImportoResiduo < 0)
					this.Entity.ImportoResiduo = 0;

				ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata"), result.MessageList);
			}
		}
        #endregion
    }
}
