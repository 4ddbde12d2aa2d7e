/*
 * Manages unlinked commessa movements, whose rows are entered freely. Choosing the causale locks
 * it, makes the rows editable, copies the causale's allocation type onto the entity, and refreshes
 * the hidden movement types and row columns. Changes to the header's competence date or movement
 * type are copied onto every row. After each row field change handled by the base manager
 * (article, machine, worker, role, work centre, processing, category), the default analytic
 * account is looked up again. The commessa browser is filtered by allocation type, validity dates
 * and open status.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using Pellarex.Tabelle;
using System;
using System.Linq;
using Pellarex.Enum;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Analitica
{
    public class MovimentiCommesseScollegatiManager : MovimentiCommesseManager
    {
        #region Properties
        public MovimentoCommessaScollegatoEntity Entity => mEntity as MovimentoCommessaScollegatoEntity;

        #endregion

        #region Constructors

        public MovimentiCommesseScollegatiManager()
        {
            
        }

        #endregion

        #region Overrides
        public override void OnInit()
        {
            base.OnInit();

            // The first two movement types are hidden from the selector; the same call runs again
            // after each allocation type change.
            NascondiTipologie();
        }
        #endregion

        #region Event Handlers        
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case nameof(Entity.CodCausale):
                    // Rows become editable here, once a causale has been chosen and its allocation
                    // type is available to the account lookups.
                    CodCausale.IsReadOnly = true; //in creazione non può essere cambiata
                    RigheMovimentoAnalitico.IsReadOnly = false;

                    OnDataChanged_CodCausale();
                    break;

                case nameof(Entity.DataCompetenza):
                    // ToList snapshots the rows before assigning, and every row gets the header's
                    // competence date, replacing any date it held.
                    Entity.RigheMovimentoAnalitico.ToList()
                                                    .ForEach(a => a.DataCompetenza = Entity.DataCompetenza);
                    break;

                // Matched by a literal name; the entity's TipologiaMovimento value is copied into
                // each row's TipoMovimento.
                case "TipoMovimento":
                    Entity.RigheMovimentoAnalitico.ToList()
                                                    .ForEach(a => a.TipoMovimento = Entity.TipologiaMovimento);
                    break;
            }
        }

        protected override void OnDataChanged_TipoRipartizione()
        {
            base.OnDataChanged_TipoRipartizione();

            NascondiTipologie();
        }
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // Runs after every row-level change, whatever the property.
            GestisciEditabilitaCampi();
        }

        #region RIGHE
        /// <summary>
        /// Computes a row's default analytic account and writes its code and description into the
        /// row. It reads fields set by the base handlers, so callers run the base logic first.
        /// </summary>
        protected void GetDefaultContoAnalitico(RigaMovimentoAnalitico currentRow, TipoArticolo? tipoArticolo = null)
        {
            //recupera l'origine del costo per la riga selezionata
            string lavorazione = string.Empty;
            // Internal processing is used for the production-related types, external processing
            // for external work, and an empty string for every other type.
            switch (Entity.TipologiaMovimento)
            {
                case TipoMovimentoAnalitico.Produzione:
                case TipoMovimentoAnalitico.MessaInProduzione:
                case TipoMovimentoAnalitico.ScaricoLavorazione:
                case TipoMovimentoAnalitico.RimodulazioneLavorazione:
                    lavorazione = currentRow.LavorazioneInterna;
                    break;
                case TipoMovimentoAnalitico.LavorazioneEsterna:
                    lavorazione = currentRow.LavorazioneEsterna;
                    break;
            }

            DefaultContoAnalitico defaultContoAnalitico = null;
            switch (Entity.TipologiaMovimento)
            {                
                // These types look up the account by commessa and goods category. With allocation
                // Costo the Commesse register is used, and any other allocation uses the
                // cost-centre register. A null article type is passed as the enum's default value.
                case TipoMovimentoAnalitico.Uscita:
                case TipoMovimentoAnalitico.ConclusioneCommessa:
                case TipoMovimentoAnalitico.RimanenzaFinaleMateriePrime:
                case TipoMovimentoAnalitico.RimanenzaInizialeMateriePrime:
                    defaultContoAnalitico =
                        AlbeTorCommon.GetDefaultContoAnaliticoCOM(mServerCommand.AlbeTor,
                            String.Empty,
                            TipoAnagraficaOperativa.Commessa,
                            Entity.TipoRipartizione == TipoRipartoAnalitico.Costo ? TipoRegistro.Commesse : TipoRegistro.CentriDiCosto,
                            string.Empty, 0,
                            currentRow.CategoriaMerceologica,
                            tipoArticolo.GetValueOrDefault(),
                            currentRow.Articolo);
                    break;
                default:
                    // Every other type looks up the account by work centre, processing, movement
                    // type, processing registry, machine, worker, role and allocation type.
                    defaultContoAnalitico = AlbeTorCommon.GetDefaultContoAnaliticoCOM(mServerCommand.AlbeTor, currentRow.CentroLavoro,
                        lavorazione,
                        Entity.TipologiaMovimento,
                         currentRow.AnagraficaLavorazioni,
                        currentRow.Macchina, currentRow.Operaio, currentRow.Ruolo, Entity.TipoRipartizione);
                    break;
            }

            // Only a valid result overwrites the row, so a failed lookup leaves the row's current
            // account in place.
            if (defaultContoAnalitico.IsValid)
            {
                currentRow.CodContoAnalitico = defaultContoAnalitico.Conto;
                currentRow.DescrizioneContoAnalitico = defaultContoAnalitico.Descrizione;
            }
        }
        /// <summary>
        /// This handler and the ones below let the base class update the row first, then recompute
        /// the default account from the updated row.
        /// </summary>
        protected override void OnDataSlaveChanged_Ruolo(RigaMovimentoAnalitico currentRow, RuoloPersonaleResult ruoloPersonale)
        {
            base.OnDataSlaveChanged_Ruolo(currentRow, ruoloPersonale);
            GetDefaultContoAnalitico(currentRow);
        }

        protected override void OnDataSlaveChanged_Operaio(RigaMovimentoAnalitico currentRow, Personale personale)
        {
            base.OnDataSlaveChanged_Operaio(currentRow, personale);
            GetDefaultContoAnalitico(currentRow);
        }

        protected override void OnDataSlaveChanged_Articolo(RigaMovimentoAnalitico currentRow, ProdottiArticoli prodottiArticoliEDI)
        {
            base.OnDataSlaveChanged_Articolo(currentRow, prodottiArticoliEDI);
            // The product type is passed on only here; the commessa-based lookup uses it.
            GetDefaultContoAnalitico(currentRow, prodottiArticoliEDI.TipoProdotto);
        }

        protected override void OnDataSlaveChanged_CentroLavoro(RigaMovimentoAnalitico currentRow)
        {
            base.OnDataSlaveChanged_CentroLavoro(currentRow);
            GetDefaultContoAnalitico(currentRow);
        }
        protected override void AssegnaDefaultLavorazioni(RigaMovimentoAnalitico currentRow, LavorazioniAnalitiche lavorazioni)
        {
            base.AssegnaDefaultLavorazioni(currentRow, lavorazioni);
            GetDefaultContoAnalitico(currentRow);
        }

        protected override void OnDataSlaveChanged_AnagraficaLavorazioni(RigaMovimentoAnalitico currentRow)
        {
            base.OnDataSlaveChanged_AnagraficaLavorazioni(currentRow);
            GetDefaultContoAnalitico(currentRow);
        }

        protected override void OnDataSlaveChanged_Macchina(RigaMovimentoAnalitico currentRow, Macchinario macchinario)
        {
            base.OnDataSlaveChanged_Macchina(currentRow, macchinario);
            GetDefaultContoAnalitico(currentRow);
        }

        protected override void OnDataSlaveChanged_CategoriaMerceologica(RigaMovimentoAnalitico currentRow, CategoriaMerceologica categoriaMerceologica)
        {
            // An invalid category is ignored entirely: neither the base handling nor the account
            // lookup runs.
            if (categoriaMerceologica.IsValid)
            {
                base.OnDataSlaveChanged_CategoriaMerceologica(currentRow, categoriaMerceologica);
                GetDefaultContoAnalitico(currentRow);
            }
        }

        #endregion
        #endregion

        #region Methods
        protected override void GestisciVisibilitaColonneRighe()
        {
            base.GestisciVisibilitaColonneRighe();

            // When closing a commessa, the article, quantity, unit, category and unit cost columns
            // are hidden in addition to the base rules.
            if (Entity.TipologiaMovimento == TipoMovimentoAnalitico.ConclusioneCommessa)
            {
                var hiddenColumns = RigheMovimentoAnalitico.HiddenColumns;
                hiddenColumns.Add(nameof(RigaMovimentoAnalitico.Articolo));
                hiddenColumns.Add(nameof(RigaMovimentoAnalitico.DescrizioneMatServLav));
                hiddenColumns.Add(nameof(RigaMovimentoAnalitico.Quantita));
                hiddenColumns.Add(nameof(RigaMovimentoAnalitico.CodUnitaMisura));
                hiddenColumns.Add(nameof(RigaMovimentoAnalitico.CategoriaMerceologica));
                hiddenColumns.Add(nameof(RigaMovimentoAnalitico.CostoUnitario));
            }
        }

        /// <summary>
        /// The filter is built as a pattern of named conditions, with one parameter per name.
        /// Repeated tests on the same column therefore need separate parameters with a "2" suffix.
        /// </summary>
        protected override void FiltraCommessaPerTipoRipartizione(BrowserFilterArg arg)
        {
            // Offers only commesse whose type matches the causale (Costi for Costo, Ricavi
            // otherwise) or is Entrambi. The trailing space separates this group from an "AND"
            // appended later.
            if (Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
            {
                arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti) ";
                arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi));
                arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
            }

            // Filtro su data documento
            if (Entity.EntityState != CardEntityState.Added)
            {
                // A commesse is valid on the reference date if its start is on or before that date
                // and its end is on or after it, with an empty bound treated as open. Example:
                // empty start, end on day 31, document on day 10 passes through the third branch.
                if (Entity.AbilitaGestioneDateValidita)
                {
                    if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    {
                        arg.Filters.ForceWherePattern += "AND ((DataFineValidita AND DataInizioValidita) OR (DataFineValiditaVuota AND DataInizioValidita2) OR (DataInizioValiditaVuota AND DataFineValidita2) OR (DataFineValiditaVuota2 AND DataInizioValiditaVuota2))";
                    }
                    else
                    {
                        arg.Filters.ForceWherePattern += "((DataFineValidita AND DataInizioValidita) OR (DataFineValiditaVuota AND DataInizioValidita2) OR (DataInizioValiditaVuota AND DataFineValidita2) OR (DataFineValiditaVuota2 AND DataInizioValiditaVuota2))";
                    }

                    // The reference date is the document date, or the registration date when the
                    // document date is null.
                    arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANACommesse", DataType.Date, Operator.GreatEqual, DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataRegistrazione : Entity.DataDocumento));
                    arg.Filters.Add(new DataParameter("DataFineValidita2", "FineValidita", "ANACommesse", DataType.Date, Operator.GreatEqual, DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataRegistrazione : Entity.DataDocumento));
                    arg.Filters.Add(new DataParameter("DataInizioValidita", "InizioValidita", "ANACommesse", DataType.Date, Operator.LessEqual, DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataRegistrazione : Entity.DataDocumento));
                    arg.Filters.Add(new DataParameter("DataInizioValidita2", "InizioValidita", "ANACommesse", DataType.Date, Operator.LessEqual, DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataRegistrazione : Entity.DataDocumento));

                    arg.Filters.Add(new DataParameter("DataFineValiditaVuota", "FineValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
                    arg.Filters.Add(new DataParameter("DataFineValiditaVuota2", "FineValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
                    arg.Filters.Add(new DataParameter("DataInizioValiditaVuota", "InizioValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
                    arg.Filters.Add(new DataParameter("DataInizioValiditaVuota2", "InizioValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
                }

                // Filtro su Commesse Chiuse
                if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                {
                    arg.Filters.ForceWherePattern += " AND Chiusa";
                }
                else
                {
                    arg.Filters.ForceWherePattern = "Chiusa";
                }

                // For a movement past the Added state, only commesse with Chiusa equal to 0 are
                // offered.
                arg.Filters.Add(new DataParameter("Chiusa", "Chiusa", "ANACommesse", DataType.Boolean, Operator.Equal, 0));
            }
        }

        #region Methods - Private

        /// <summary>
        /// Reruns the allocation-type handling (which hides movement types again) and then the
        /// column visibility, so both run after the causale's allocation type has been set.
        /// </summary>
        private void OnDataChanged_CodCausale()
        {
            CausaleMovimentoAnalitico causale = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, Entity.CodCausale);
            Entity.TipoRipartizione = causale.TipoRipartizione;

            this.OnDataChanged_TipoRipartizione();

            GestisciVisibilitaColonneRighe();
        }//OnDataChanged_CodCausale

        private void NascondiTipologie()
        {
            TipologiaMovimento.HiddenValues.Add(0);//Entrata
            TipologiaMovimento.HiddenValues.Add(1);//Uscita
        }
        #endregion
        #endregion
    }//class
}//namespace
