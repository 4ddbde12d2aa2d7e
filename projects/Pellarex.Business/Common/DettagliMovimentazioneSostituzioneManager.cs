/*
 * Drives a grid of stock-movement detail rows that can be linked, through a modal, to the master
 * rows they replace. Handlers wired by OnInit in the companion partial do the work. BeforeDataEdit
 * stores the Matricola being edited in mOldValue, and OnDataSlaveChanged restores it if the new
 * code is duplicated, recomputes the base quantity and clears stock figures. ImpostaEditingColonne
 * locks the lookup columns, CurrentPositionChanged reopens them per row, and
 * ImpostaVisibilitaColonne rebuilds the hidden-column list from the detail parameters. On Ok,
 * GetDettagliResult flags replaced master rows and returns both row sets.
 */
namespace Pellarex.Common
{
    using System;
    using System.Collections.Generic;
    using Pellarex.EstroAF;
    using Pellarex.Enum;
    using System.Linq;
    
    
    public partial class DettagliMovimentazioneSostituzioneManager
    {
        
        /// <summary>
        /// Matricola the current row held when its Matricola edit began. Only
        /// RigheDettagliPresso_BeforeDataEdit sets it, and OnDataSlaveChanged reads it back to undo
        /// a duplicate. It is null until the first such edit and is not reset after use, so it
        /// holds the last captured value.
        /// </summary>
        private string mOldValue;
        
        /// <summary>
        /// Runs after the base has loaded the data. It then sets the substitution modal column to
        /// open the item named DettagliMovimentazioneSelezioneSostituzione without modal
        /// validation.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            this.RigheDettagliPresso_Sostituzione.ModalValidation = false;
            this.RigheDettagliPresso_Sostituzione.ItemName = "DettagliMovimentazioneSelezioneSostituzione";
        }
        
        /// <summary>
        /// Handles value changes in the substitution grid only; a change on any other data slave
        /// goes to the base and nothing else. Quantity edits return right after recomputing the
        /// base quantity, so they keep the stock figures. Matricola edits are checked for
        /// duplicates first.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            RigaDettaglioMovimentazioneBase lCurrentItem = (e.CurrentItem as RigaDettaglioMovimentazioneBase);
            if ((e.DataSlave == "DettagliMovimentazioneSostituzione"))
            {
                if ((e.Property == "QtaDettaglio"))
                {
                    // Base quantity is the entered quantity times the conversion factor, rounded
                    // by ProdottiBase.ArrotondaQuantita. For example, 3 units with factor 12 give
                    // ArrotondaQuantita(36).
                    lCurrentItem.QtaDettaglioBase = ProdottiBase.ArrotondaQuantita((lCurrentItem.QtaDettaglio * lCurrentItem.FattoreConversione));
                    return;
                }
                else
                {
                    // A duplicate shows an error message and puts back the code stored by
                    // BeforeDataEdit, so the row keeps its previous Matricola.
                    if (((e.Property == "Matricola") 
                                && this.MatricolaDuplicata(lCurrentItem.Matricola)))
                    {
                        MessageList lBadgeMsg = new MessageList();
                        lBadgeMsg.Add(new MessageItem("Matricola duplicata", -1, MessageType.Error));
                        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), lBadgeMsg);
                        lCurrentItem.Matricola = this.mOldValue;
                    }
                }
                // Every change other than QtaDettaglio and DettaglioSostituzione zeroes both stock
                // quantities, including a Matricola edit that was just reverted.
                if ((e.Property != "DettaglioSostituzione"))
                {
                    lCurrentItem.QtaGiacenzaBase = 0;
                    lCurrentItem.QtaGiacenza = 0;
                }
            }
        }
        
        /// <summary>
        /// Only three actions are acted on. Ok stores the built result unless the parameters are
        /// read-only, and for morphing it also sends the entity to the server action that updates
        /// the temporary details. The base handler is not called for Ok. The two CM actions go to
        /// the base, and any other action is ignored.
        /// </summary>
        protected override void OnAction(string action)
        {
            if ((action == "Ok"))
            {
                if (!this.Entity.ParametriDettagli.IsReadOnly)
                {
                    // GetDettagliResult also marks replaced master rows as a side effect. In this
                    // class it is called only here, on a writable Ok.
                    this.Entity.Result = this.GetDettagliResult();
                    if (this.Entity.ParametriDettagli.FromMorphing)
                    {
                        this.mServerCommand.ExecuteAction("AggiornaTemporaneaDettagliMovimentazione", this.Entity);
                    }
                }
            }
            else
            {
                if (((action == "CMDisponibilitaDettaglio") 
                            || (action == "CMScaricaDettaglio")))
                {
                    base.OnAction(action);
                }
            }
        }
        
        /// <summary>
        /// Runs before a grid cell is edited. A Matricola edit saves the current code for
        /// OnDataSlaveChanged, and a Lotto edit goes through unchanged. A DettaglioSostituzione
        /// edit is cancelled with a message, so that value can only be set through the substitution
        /// modal. Other properties are not touched.
        /// </summary>
        protected virtual void RigheDettagliPresso_BeforeDataEdit(BeforeDataEditArg arg)
        {
            RigaDettaglioMovimentazioneBase lCurrentItem = (arg.CurrentItem as RigaDettaglioMovimentazioneBase);
            string lArgProperty = arg.Property;
            if (((lArgProperty == "Lotto") 
                        || (lArgProperty == "Matricola")))
            {
                if ((arg.Property == "Matricola"))
                {
                    this.mOldValue = lCurrentItem.Matricola;
                    return;
                }
            }
            else
            {
                if ((lArgProperty == "DettaglioSostituzione"))
                {
                    arg.CancelMessage = new TextItem("Questo valore non è editabile manualmente, aprire la modale.", -1);
                    return;
                }
            }
        }
        
        /// <summary>
        /// Shared by all five variant columns: each lookup opens with the same key value 2.
        /// </summary>
        private void RigheDettagliPresso_Variante_BrowserStart(BrowserStartArg arg)
        {
            arg.Key = ((short)(2));
        }
        
        /// <summary>
        /// Limits the lot lookup to the article given in the detail parameters.
        /// </summary>
        protected void RigheDettagliPresso_Lotto_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Articolo", "CodArt", null, DataType.String, Operator.Equal, this.Entity.ParametriDettagli.Articolo));
        }
        
        /// <summary>
        /// Same article restriction, applied to the serial lookup.
        /// </summary>
        protected void RigheDettagliPresso_Matricola_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Articolo", "CodArt", null, DataType.String, Operator.Equal, this.Entity.ParametriDettagli.Articolo));
        }
        
        /// <summary>
        /// Restricts the first variant lookup to its category. With date validity enabled,
        /// ForceWherePattern joins the named parameters as (end date on or after the registration
        /// date OR no end date) AND category, so expired variants are left out. Otherwise the
        /// category is the only filter. The other four variant filters differ only in the category
        /// code they read.
        /// </summary>
        private void RigheDettagliPresso_Variante1_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND CodiceCategoriaVariante";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date, Operator.GreatEqual, this.Entity.ParametriDettagli.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGVariantiRighe", DataType.Date, Operator.Equal, null));
            }
            arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, this.Entity.CodiciCategorieVarianti.CodiceCategoriaVariante1));
        }
        
        /// <summary>
        /// Same as the first variant filter, using CodiceCategoriaVariante2.
        /// </summary>
        private void RigheDettagliPresso_Variante2_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND CodiceCategoriaVariante";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date, Operator.GreatEqual, this.Entity.ParametriDettagli.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGVariantiRighe", DataType.Date, Operator.Equal, null));
            }
            arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, this.Entity.CodiciCategorieVarianti.CodiceCategoriaVariante2));
        }
        
        /// <summary>
        /// Same as the first variant filter, using CodiceCategoriaVariante3.
        /// </summary>
        private void RigheDettagliPresso_Variante3_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND CodiceCategoriaVariante";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date, Operator.GreatEqual, this.Entity.ParametriDettagli.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGVariantiRighe", DataType.Date, Operator.Equal, null));
            }
            arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, this.Entity.CodiciCategorieVarianti.CodiceCategoriaVariante3));
        }
        
        /// <summary>
        /// Same as the first variant filter, using CodiceCategoriaVariante4.
        /// </summary>
        private void RigheDettagliPresso_Variante4_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND CodiceCategoriaVariante";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date, Operator.GreatEqual, this.Entity.ParametriDettagli.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGVariantiRighe", DataType.Date, Operator.Equal, null));
            }
            arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, this.Entity.CodiciCategorieVarianti.CodiceCategoriaVariante4));
        }
        
        /// <summary>
        /// Same as the first variant filter, using CodiceCategoriaVariante5.
        /// </summary>
        private void RigheDettagliPresso_Variante5_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND CodiceCategoriaVariante";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date, Operator.GreatEqual, this.Entity.ParametriDettagli.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGVariantiRighe", DataType.Date, Operator.Equal, null));
            }
            arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, this.Entity.CodiciCategorieVarianti.CodiceCategoriaVariante5));
        }
        
        /// <summary>
        /// Shows coordinates of type X plus those of type Tutte, joined by OR in ForceWherePattern.
        /// The Y, Z and W filters below follow the same pattern with their own type.
        /// </summary>
        protected void RigheDettagliPresso_CoordinataX_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
            arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.CoordinataX));
            arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.Tutte));
        }
        
        protected void RigheDettagliPresso_CoordinataY_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
            arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.CoordinataY));
            arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.Tutte));
        }
        
        protected void RigheDettagliPresso_CoordinataZ_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
            arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.CoordinataZ));
            arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.Tutte));
        }
        
        protected void RigheDettagliPresso_CoordinataW_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
            arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.CoordinataW));
            arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.Tutte));
        }
        
        /// <summary>
        /// Before the substitution modal opens on a detail row, asks the server for its entity,
        /// built from the current detail parameters, and hands it to the modal as input. For any
        /// other current item the input entity is left unset here.
        /// </summary>
        private void RigheDettagliPresso_Sostituzione_BeforeOpen(BeforeOpenArg arg)
        {
            if ((arg.CurrentItem is RigaDettaglioMovimentazioneBase))
            {
                ParametriDettagli lParams = this.Entity.ParametriDettagli;
                DettagliMovimentazioneSelezioneSostituzioneModalEntity lEntity = this.mServerCommand.GetEntity<DettagliMovimentazioneSelezioneSostituzioneModalEntity>("DettagliMovimentazioneSelezioneSostituzione", lParams);
                arg.InputEntity = lEntity;
            }
        }
        
        /// <summary>
        /// Sets, per row, which lookup columns can be edited. The two conditions exclude each other
        /// because they need opposite signs or opposite morphing states, so at most one block runs.
        /// For deposit-to-deposit movements outside morphing from internal production, neither
        /// runs. The columns then keep their previous state, which starts as the locked state set
        /// by ImpostaEditingColonne.
        /// </summary>
        protected void RigheDettagliPresso_CurrentPositionChanged(CurrentPositionArg arg)
        {
            RigaDettaglioMovimentazioneBase lTempList = (arg.CurrentItem as RigaDettaglioMovimentazioneBase);
            if ((((this.Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito == false) 
                        && (this.Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo)) 
                        || ((this.Entity.ParametriDettagli.FromMorphing 
                        && (this.Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.DocumentoInternoProduzione)) == true)))
            {
                // Example: with a negative sign, a precompiled or imported row locks all eleven
                // lookup columns, while any other row unlocks them all.
                if (((lTempList.Precompilato) 
                            || lTempList.Importato))
                {
                    this.RigheDettagliPresso_Lotto.IsReadOnly = true;
                    this.RigheDettagliPresso_Matricola.IsReadOnly = true;
                    this.RigheDettagliPresso_Variante1.IsReadOnly = true;
                    this.RigheDettagliPresso_Variante2.IsReadOnly = true;
                    this.RigheDettagliPresso_Variante3.IsReadOnly = true;
                    this.RigheDettagliPresso_Variante4.IsReadOnly = true;
                    this.RigheDettagliPresso_Variante5.IsReadOnly = true;
                    this.RigheDettagliPresso_CoordinataX.IsReadOnly = true;
                    this.RigheDettagliPresso_CoordinataY.IsReadOnly = true;
                    this.RigheDettagliPresso_CoordinataZ.IsReadOnly = true;
                    this.RigheDettagliPresso_CoordinataW.IsReadOnly = true;
                }
                else
                {
                    this.RigheDettagliPresso_Lotto.IsReadOnly = false;
                    this.RigheDettagliPresso_Matricola.IsReadOnly = false;
                    this.RigheDettagliPresso_Variante1.IsReadOnly = false;
                    this.RigheDettagliPresso_Variante2.IsReadOnly = false;
                    this.RigheDettagliPresso_Variante3.IsReadOnly = false;
                    this.RigheDettagliPresso_Variante4.IsReadOnly = false;
                    this.RigheDettagliPresso_Variante5.IsReadOnly = false;
                    this.RigheDettagliPresso_CoordinataX.IsReadOnly = false;
                    this.RigheDettagliPresso_CoordinataY.IsReadOnly = false;
                    this.RigheDettagliPresso_CoordinataZ.IsReadOnly = false;
                    this.RigheDettagliPresso_CoordinataW.IsReadOnly = false;
                }
            }
            if (((this.Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito == false) 
                        && (this.Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo)))
            {
                // Positive sign outside morphing from internal production: only Lotto and
                // Matricola are affected.
                if (((this.Entity.ParametriDettagli.FromMorphing 
                            && (this.Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.DocumentoInternoProduzione)) != true))
                {
                    if (((lTempList.Precompilato) 
                                || lTempList.Importato))
                    {
                        // Precompiled or imported rows are locked only when lots or serials are
                        // loaded automatically. Every other row, including precompiled ones
                        // without automatic loading, gets both columns unlocked.
                        if (((this.Entity.ParametriDettagli.LottiCaricoAutomatico == true) 
                                    || (this.Entity.ParametriDettagli.MatricoleCaricoAutomatico == true)))
                        {
                            this.RigheDettagliPresso_Lotto.IsReadOnly = true;
                            this.RigheDettagliPresso_Matricola.IsReadOnly = true;
                            return;
                        }
                    }
                    this.RigheDettagliPresso_Lotto.IsReadOnly = false;
                    this.RigheDettagliPresso_Matricola.IsReadOnly = false;
                }
            }
        }
        
        /// <summary>
        /// Builds the result returned on Ok. Each substitution row with a non-zero
        /// DettaglioSostituzione points to a master row by NrDettaglioMovimentazione. The first
        /// such master with zero quantity is marked RigaSostituita, and masters with a quantity are
        /// never marked. Example: a substitution row with DettaglioSostituzione 4 flags master
        /// number 4 only if its QtaDettaglio is 0.
        /// </summary>
        protected RigaDocumentoMorphingResult GetDettagliResult()
        {
            RigaDocumentoMorphingResult lDettagliMovimentoRowResult = new RigaDocumentoMorphingResult();
            // Rows with DettaglioSostituzione 0 replace nothing and are skipped. The finally block
            // disposes the enumerator even if a lookup throws.
            IEnumerator<RigaDettaglioMovimentazioneBase> enumerator = this.Entity.DettagliMovimentazioneSostituzione.Where(a => (a.DettaglioSostituzione != 0)).GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    RigaDettaglioMovimentazioneBase riga = enumerator.Current;
                    // Entity is cast to DettagliMovimentazioneModalEntity here to reach the master
                    // rows.
                    RigaDettaglioMovimentazioneBase currentMaster = ((DettagliMovimentazioneModalEntity)(this.Entity)).DettagliMovimentazione.Master.Where(a => ((a.NrDettaglioMovimentazione == riga.DettaglioSostituzione) 
                                    && (a.QtaDettaglio == 0))).FirstOrDefault();
                    if ((currentMaster != null))
                    {
                        currentMaster.RigaSostituita = true;
                    }
                }
            }
            finally
            {
                enumerator.Dispose();
            }
            // Flags are set before base.GetDettagliResult is called. The result then carries the
            // base rows plus a new list holding every substitution row, including those that
            // replace nothing.
            lDettagliMovimentoRowResult.DettagliMovimentazione.AddRange(base.GetDettagliResult());
            lDettagliMovimentoRowResult.DettagliMovimentazioneSostituzione.AddRange(this.Entity.DettagliMovimentazioneSostituzione.ToList());
            return lDettagliMovimentoRowResult;
        }
        
        /// <summary>
        /// Locks every lookup column and blocks row deletion after the base settings;
        /// CurrentPositionChanged may unlock columns again per row. For serial-managed articles,
        /// the detail quantity is limited to 0 through 1.
        /// </summary>
        protected override void ImpostaEditingColonne()
        {
            base.ImpostaEditingColonne();
            this.RigheDettagliPresso_Lotto.IsReadOnly = true;
            this.RigheDettagliPresso_Matricola.IsReadOnly = true;
            this.RigheDettagliPresso_Variante1.IsReadOnly = true;
            this.RigheDettagliPresso_Variante2.IsReadOnly = true;
            this.RigheDettagliPresso_Variante3.IsReadOnly = true;
            this.RigheDettagliPresso_Variante4.IsReadOnly = true;
            this.RigheDettagliPresso_Variante5.IsReadOnly = true;
            this.RigheDettagliPresso_CoordinataX.IsReadOnly = true;
            this.RigheDettagliPresso_CoordinataY.IsReadOnly = true;
            this.RigheDettagliPresso_CoordinataZ.IsReadOnly = true;
            this.RigheDettagliPresso_CoordinataW.IsReadOnly = true;
            this.RigheDettagliPresso.AllowDelete = false;
            if (this.Entity.ParametriDettagli.GestitoMatricole)
            {
                this.RigheDettagliPresso_QuantitaDettaglio.MaxValue = 1;
                this.RigheDettagliPresso_QuantitaDettaglio.MinValue = 0;
            }
        }
        
        /// <summary>
        /// Rebuilds the hidden columns from scratch. The list is cleared right after the base call,
        /// so anything the base hid is shown again unless it is re-added below. A column may be
        /// added more than once, for example QtaGiacenzaBase when the parameters are read-only and
        /// both units match.
        /// </summary>
        protected override void ImpostaVisibilitaColonne()
        {
            base.ImpostaVisibilitaColonne();
            this.RigheDettagliPresso.HiddenColumns.Clear();
            if (this.Entity.ParametriDettagli.IsReadOnly)
            {
                this.RigheDettagliPresso.HiddenColumns.Add("QtaGiacenza");
                this.RigheDettagliPresso.HiddenColumns.Add("QtaGiacenzaBase");
            }
            if ((this.Entity.ParametriDettagli.UnitaMisura == this.Entity.ParametriDettagli.UnitaMisuraBase))
            {
                this.RigheDettagliPresso.HiddenColumns.Add("QtaDettaglioBase");
                this.RigheDettagliPresso.HiddenColumns.Add("QtaGiacenzaBase");
            }
            // DettaglioSostituzione is hidden for DDT documents and for the three linked-document
            // and morphing combinations below.
            if ((this.Entity.ParametriDettagli.TipoDocumento == TipologiaDocumento.DDT))
            {
                this.RigheDettagliPresso.HiddenColumns.Add("DettaglioSostituzione");
            }
            if (((this.Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.Nessuno) 
                        && (this.Entity.ParametriDettagli.FromMorphing == false)))
            {
                this.RigheDettagliPresso.HiddenColumns.Add("DettaglioSostituzione");
            }
            if (((this.Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.Nessuno) 
                        && (this.Entity.ParametriDettagli.FromMorphingGenerazioneOrdini == true)))
            {
                this.RigheDettagliPresso.HiddenColumns.Add("DettaglioSostituzione");
            }
            if (((this.Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.Ordine) 
                        && (this.Entity.ParametriDettagli.FromMorphingTerzistaProduzione == true)))
            {
                this.RigheDettagliPresso.HiddenColumns.Add("DettaglioSostituzione");
            }
            // FattoreConversione is always hidden. The inherited
            // ImpostaVisibilitaColonneDisponibile then adds its own rules.
            this.RigheDettagliPresso.HiddenColumns.Add("FattoreConversione");
            this.ImpostaVisibilitaColonneDisponibile();
            if ((this.Entity.ParametriDettagli.GestitoLotti == false))
            {
                this.RigheDettagliPresso.HiddenColumns.Add("Lotto");
            }
            if ((this.Entity.ParametriDettagli.GestitoMatricole == false))
            {
                this.RigheDettagliPresso.HiddenColumns.Add("Matricola");
            }
            // Hides the variant columns past the configured count. NumeroVarianti 2 starts the
            // loop at 3 and hides Variante3 to Variante5, 0 hides all five, and 5 or more hides
            // none.
            string nomeColonna = "";
            int i = (this.Entity.ParametriDettagli.NumeroVarianti + 1);
            for (
            ; (i <= 5); 
            i++)
            {
                nomeColonna = ("Variante" 
                            + (i.ToString() + ""));
                this.RigheDettagliPresso.HiddenColumns.Add(nomeColonna);
            }
            // Number of location coordinates shown, 0 when locations are not managed.
            // Deposit-to-deposit movements take the first deposit's count for a negative sign and
            // the second deposit's otherwise. Other movements use the first deposit.
            short lNumeroCoordinate = 0;
            if (this.Entity.ParametriDettagli.GestisceUbicazioni)
            {
                if (this.Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
                {
                    if ((this.Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo))
                    {
                        lNumeroCoordinate = this.Entity.ParametriDettagli.Deposito1_NumeroCoordinate;
                    }
                    else
                    {
                        lNumeroCoordinate = this.Entity.ParametriDettagli.Deposito2_NumeroCoordinate;
                    }
                }
                else
                {
                    lNumeroCoordinate = this.Entity.ParametriDettagli.Deposito1_NumeroCoordinate;
                }
            }
            // Hides coordinates from W downward: 3 hides W, 2 hides W and Z, 1 also hides Y, and 0
            // hides all four. Any other value, such as 4, hides none.
            if ((lNumeroCoordinate == 3))
            {
                this.RigheDettagliPresso.HiddenColumns.Add("CoordinataW");
            }
            else
            {
                if ((lNumeroCoordinate == 2))
                {
                    this.RigheDettagliPresso.HiddenColumns.Add("CoordinataW");
                    this.RigheDettagliPresso.HiddenColumns.Add("CoordinataZ");
                }
                else
                {
                    if ((lNumeroCoordinate == 1))
                    {
                        this.RigheDettagliPresso.HiddenColumns.Add("CoordinataW");
                        this.RigheDettagliPresso.HiddenColumns.Add("CoordinataZ");
                        this.RigheDettagliPresso.HiddenColumns.Add("CoordinataY");
                    }
                    else
                    {
                        if ((lNumeroCoordinate == 0))
                        {
                            this.RigheDettagliPresso.HiddenColumns.Add("CoordinataW");
                            this.RigheDettagliPresso.HiddenColumns.Add("CoordinataZ");
                            this.RigheDettagliPresso.HiddenColumns.Add("CoordinataY");
                            this.RigheDettagliPresso.HiddenColumns.Add("CoordinataX");
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// True when at least two rows in DettagliMovimentazione.Slave carry the given code. String
        /// equality is used, so two rows with a null Matricola also count as a duplicate.
        /// </summary>
        private bool MatricolaDuplicata(string codMatricola)
        {
            return (this.Entity.DettagliMovimentazione.Slave.Where(a => (a.Matricola == codMatricola)).Count() > 1);
        }
    }
}
