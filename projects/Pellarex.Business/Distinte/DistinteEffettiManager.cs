/*
 * Runs the card for an effects distinta (a batch of scheduled items sent to a company bank).
 * OnInit creates the server command and wires the grids and lookups; OnDataLoaded copies the
 * stored grouped and detailed counts into two private counters. Those counters are replaced after
 * an import and reduced when detail rows are deleted. NumeroEffetti is always rebuilt from the
 * counter that matches DistintaAccorpata. Actions are enabled by state in OnAllowAction, and most
 * of them hand a prepared entity to a modal dialog or wizard, copying results back only when it
 * returns without messages.
 */
using System;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Distinte
{
    public class DistinteEffettiManager : DistinteIncassiPagamentiEffettiManager
    {
        public GridControlDescriptor RigheDettaglio { get; protected set; }
        public CodeControlDescriptor RigheDettaglio_DescrizioneBancaCliFor { get; protected set; }
        public GridControlDescriptor RigheRaggruppate { get; protected set; }
        public ComboControlDescriptor TipoDistinta { get; protected set; }
        public CodeControlDescriptor BancaDitta { get; protected set; }
        public CodeControlDescriptor DataDistinta { get; protected set; }
        public CodeControlDescriptor ProprietaPrimeNoteCont { get; protected set; }

        /// <summary>
        /// Typed view of the inherited entity; the cast throws InvalidCastException if mEntity
        /// holds a different entity type.
        /// </summary>
        public DistinteEffettiEntity Entity { get { return (DistinteEffettiEntity)mEntity; } }

        /// <summary>
        /// Number of detailed due items. It is seeded on load, replaced after an import and reduced
        /// by one for each deleted detail row. NumeroEffetti uses it when the distinta is not
        /// grouped.
        /// </summary>
        private int mNumeroScadenzeDettagliate;
        /// <summary>
        /// Number of grouped items. It drops only when a grouped row's Saldo reaches zero, and
        /// NumeroEffetti uses it when the distinta is grouped.
        /// </summary>
        private int mNumeroScadenzeRaggruppate;

        public DistinteEffettiManager()
        {
        }

        public override void OnInit()
        {
            // The base initialisation runs first so that the inherited descriptors and settings
            // exist before they are configured below.
            base.OnInit();

            // Supplies the AlbeTor used by the bank lookups and the GetEntity calls that build
            // every modal and wizard entity.
            mServerCommand = CreateCommand<ActiveCardCommand>();

            // The customer bank lookup in a detail row is limited to banks of that row's own
            // IdAnagrafica; see RigheDettaglio_DescrizioneBancaCliFor_BrowserFilter.
            RigheDettaglio_DescrizioneBancaCliFor.BrowserFilter = RigheDettaglio_DescrizioneBancaCliFor_BrowserFilter;
            RigheDettaglio_DescrizioneBancaCliFor.ViewName = "BancheClientiLinked";

            // Grouped rows are derived data, so they can be neither added nor removed. Detail rows
            // can be deleted but not added; new ones come only from ImportaScadenze.
            RigheRaggruppate.AllowAddNew = false;
            RigheRaggruppate.AllowDelete = false;
            RigheDettaglio.AllowAddNew = false;

            BancaDitta.ViewName = "BancheDitta";
            BancaDitta.BrowserFilter = BancaDitta_BrowserFilter;

            // Relies on RigheRaggruppate.CurrentItem being the grouped parent of the detail row
            // being deleted. Example: parent Saldo 300 and a deleted row of 100 leave 200 on the
            // parent, and the total to post also drops by 100.
            RigheDettaglio.BeforeDelete += (BeforeDeleteArg arg) =>
            {
                RigaScadenzaEffettiDettagliata righaCorrente = arg.CurrentItem as RigaScadenzaEffettiDettagliata;
                RigaScadenzaEffettiRaggruppata righaCorrentePadre = RigheRaggruppate.CurrentItem as RigaScadenzaEffettiRaggruppata;

                righaCorrentePadre.Saldo -= righaCorrente.Saldo;

                Entity.TotaleOperazioneContabilizzare -= righaCorrente.Saldo;

                // A grouped row stops counting only once it is emptied. For example, a parent
                // holding two rows of 100 reaches zero on the second deletion.
                if (righaCorrentePadre.Saldo == decimal.Zero)
                {
                    Entity.NumeroEffetti--;
                    mNumeroScadenzeRaggruppate--;
                }

                mNumeroScadenzeDettagliate--;

                // Same rule as the DistintaAccorpata case in OnDataChanged, so the displayed count
                // matches the current grouping mode.
                if (Entity.DistintaAccorpata)
                {
                    Entity.NumeroEffetti = mNumeroScadenzeRaggruppate;
                }
                else
                {
                    Entity.NumeroEffetti = mNumeroScadenzeDettagliate;
                }
            };

            ProprietaPrimeNoteCont.ViewName = "ProprietaPrimeNoteCont";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The numbering lookup points at the effects series on every load.
            ClasseNumerazione.ViewName = "NumerazioneDistinteEffetti";

            // Importazione is hidden from the distinta type choices, so it cannot be picked by
            // hand.
            TipoDistinta.HiddenValues.Add(TipologieDistinte.Importazione);

            // The counters start from the persisted counts so that later deletions and grouping
            // toggles adjust the stored values.
            mNumeroScadenzeRaggruppate = Entity.NumeroScadenzeRaggruppate;
            mNumeroScadenzeDettagliate = Entity.NumeroScadenzeDettagliate;

            GestisciCampiInfragruppo();
        }

        /// <summary>
        /// Handles this card's own actions and passes any other action to the base manager.
        /// </summary>
        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "ImportaScadenze":
                    ImportaScadenze();
                    break;
                case "Portafoglio":
                    ClientCommand.ShowModal("PortafoglioBanche");
                    break;
                case "ApriPrimaNota":
                    // Opens the posting card for IdPrimaNota; OnAllowAction enables this only when
                    // IdPrimaNota is non-zero.
                    ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.PrimaNotaDefinitiva
                                           , TipoRegistro.prestazione), Entity.IdPrimaNota);
                    break;
                case "AnnullaPresentazione":
                    AnnullaPresentazione();
                    break;
                case "Contabilizza":
                    Contabilizza();
                    break;
                case "GeneraFile":
                    GeneraFile();
                    break;
                case "GeneraFileXML":
                    GeneraFileXML();
                    break;
                case "CMApriPrimaNotaCollegata":
                    ApriPrimaNotaCollegata();
                    break;
                default:
                    base.OnAction(action);
                    break;
            }
        }

        /// <summary>
        /// On Modify, if the file has already been generated, the user is asked to confirm.
        /// Answering No adds "Modifica non effettuata" to the returned list, which is created if
        /// the base returned null.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList result = base.OnBeforeAction(action);
            if (action == "Modify" && Entity.FileGenerato && ClientCommand.ShowUserMessage(
                    new MessageItem("Attenzione: Il file SEPA/RIBA relativo alla Distinta risulta già generato.\nSi desidera Continuare?"
                    , messageType: MessageType.Question), UserMessageButton.YesNo) == UserMessageResult.No)
            {
                if (result == null)
                {
                    result = new MessageList();
                }
                result.Add(new MessageItem("Modifica non effettuata"));
            }
            return result;
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "ImportaScadenze":
                    // Import is possible only while the card is being edited and the distinta is
                    // still Nuova.
                    return Entity.EntityState != CardEntityState.None && Entity.StatoDistinta == TipologieDistinte.Nuova;
                case "ApriPrimaNota":
                    return Entity.IdPrimaNota != 0;
                case "AnnullaPresentazione":
                    // Cancelling the presentation needs a card that is not being edited, a
                    // Contabilizzata distinta and no recalled, paid or unpaid amounts at all.
                    return Entity.EntityState == CardEntityState.None
                        && Entity.StatoDistinta == TipologieDistinte.Contabilizzata
                        && Entity.ImportoEffettiRichiamatiVB == decimal.Zero
                        && Entity.ImportoEffettiPagatiVB == decimal.Zero
                        && Entity.ImportoEffettiInsolutiVB == decimal.Zero;
                case "Contabilizza":
                    // Allowed in every state except PagataIncassata; there it is allowed only
                    // while recalled plus unpaid amounts stay below the total. Example: total 1000
                    // with 200 recalled and 300 unpaid gives 500 < 1000, so it is allowed; 1000 is
                    // not. In all cases there must be rows and the card must not be in edit.
                    if (Entity.StatoDistinta != TipologieDistinte.PagataIncassata
                        || (Entity.StatoDistinta == TipologieDistinte.PagataIncassata
                        && Entity.ImportoEffettiRichiamatiVB + Entity.ImportoEffettiInsolutiVB < Entity.TotaleOperazioneContabilizzare))
                    {
                        return !Entity.RigheScadenzeMS.Master.IsEmpty
                            && Entity.EntityState == CardEntityState.None;
                    }
                    return false;
                case "Modify":
                    return AllowAction_Modify();
                case "Delete":
                    // A distinta not coming from DocFinance can always be deleted; one that does
                    // can be deleted only while Nuova.
                    return !Entity.DaDocFinance || Entity.StatoDistinta == TipologieDistinte.Nuova;
                case "GeneraFileXML":
                case "GeneraFile":
                    // SEPA distinte can generate files in any state; the others can do so unless
                    // they are PagataIncassata.
                    return Entity.TipoPresentazione == TipoAccreditoEffetti.SEPA ||
                        Entity.StatoDistinta != TipologieDistinte.PagataIncassata;
                default:
                    return base.OnAllowAction(action);
            }
        }

        /// <summary>
        /// Besides deciding the answer, this sets the read-only state of bank, type and date,
        /// locking them for a Contabilizzata distinta. Modify is allowed only for Nuova.
        /// </summary>
        private bool AllowAction_Modify()
        {
            if (Entity.StatoDistinta == TipologieDistinte.Contabilizzata)
            {
                BancaDitta.IsReadOnly = true;
                TipoDistinta.IsReadOnly = true;
                DataDistinta.IsReadOnly = true;
            }
            else
            {
                BancaDitta.IsReadOnly = false;
                TipoDistinta.IsReadOnly = false;
                DataDistinta.IsReadOnly = false;
            }
            return Entity.StatoDistinta == TipologieDistinte.Nuova;
        }

        /// <summary>
        /// The properties handled here do not reach base.OnDataChanged; only the others fall
        /// through to it.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "BancaDitta":
                    {
                        // Choosing a company bank copies its effects type and grouping flag. If
                        // the bank record is not valid, both values are left unchanged.
                        BancaDitta banca = AlbeTorCommon.GetBancheDitta(mServerCommand.AlbeTor, Entity.BancaDitta);
                        if (banca.IsValid)
                        {
                            Entity.TipoPresentazione = banca.TipoEffetti;
                            Entity.DistintaAccorpata = banca.DistintaAccorpata;
                        }
                        break;
                    }
                case "DistintaAccorpata":
                    // Example: 5 detailed items that fall into 2 groups show NumeroEffetti 2 when
                    // grouped and 5 when not.
                    if (Entity.DistintaAccorpata)
                    {
                        Entity.NumeroEffetti = mNumeroScadenzeRaggruppate;
                    }
                    else
                    {
                        Entity.NumeroEffetti = mNumeroScadenzeDettagliate;
                    }
                    break;
                case "TipoIncasso":
                    OnDataChanged_TipoIncasso();
                    break;
                case "DataDistinta":
                    // Only a real date with automatic numbering switched on assigns the distinta
                    // number.
                    if (!DBHelper.IsNullDate(Entity.DataDistinta) && Entity.Impostazioni.NumerazioneAutomatica)
                    {
                        ImpostaNumerazioneAutomatica();
                    }
                    break;
                default:
                    base.OnDataChanged(e);
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // Only changes to IdBancaCliente in the detail slave are handled; other slave edits go
            // only through the base.
            if (e.DataSlave == "RigheScadenzeMSSlave")
            {
                RigaScadenzaEffettiDettagliata riga = (RigaScadenzaEffettiDettagliata)e.CurrentItem;

                if (e.Property == "IdBancaCliente")
                {
                    BancaCliente_OnDataSlaveChanged(riga);
                }
            }
        }

        /// <summary>
        /// Copies ABI and CAB from the customer's bank, looked up by the row's IdAnagrafica and
        /// IdBancaCliente. A zero bank id clears both codes, and a null row is ignored.
        /// </summary>
        private void BancaCliente_OnDataSlaveChanged(RigaScadenzaEffettiDettagliata riga)
        {
            if (riga != null)
            {
                if (riga.IdBancaCliente != 0)
                {
                    AnagraficaBanche banca = AlbeTorCommon.GetAnagraficaBanche(mServerCommand.AlbeTor, TipoAnagrafica.Cliente,
                         riga.IdAnagrafica, riga.IdBancaCliente);

                    riga.Abi = banca.Abi;
                    riga.Cab = banca.Cab;
                }
                else
                {
                    riga.Abi = string.Empty;
                    riga.Cab = string.Empty;
                }
            }
        }

        /// <summary>
        /// Reads IdAnagrafica from the current detail row, so the browser opens only with a row
        /// selected.
        /// </summary>
        private void RigheDettaglio_DescrizioneBancaCliFor_BrowserFilter(BrowserFilterArg arg)
        {
            RigaScadenzaEffettiDettagliata riga = RigheDettaglio.CurrentItem as RigaScadenzaEffettiDettagliata;

            arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.Equal, riga.IdAnagrafica));
        }

        /// <summary>
        /// Limits the browser to records whose DivisaSuRighe equals 0.
        /// </summary>
        private void ProprietaPrimeNoteCont_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("DivisaSuRighe", "DivisaSuRighe", null, DataType.Boolean, Operator.Equal, 0));
        }

        /// <summary>
        /// Each name in ForceWherePattern refers to the DataParameter of that name, so the names
        /// must stay in step. A bank qualifies when its currency is the base currency, empty or
        /// null, and its rapport type is Riba or Nessuno.
        /// </summary>
        private void BancaDitta_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRapportoRiba", "TipoRapporto", "STDBancheDitta", DataType.String, Operator.Equal
                    , TipoRapporto.Riba));
            arg.Filters.Add(new DataParameter("TipoRapportoNessuno", "TipoRapporto", "STDBancheDitta", DataType.String, Operator.Equal
                    , TipoRapporto.Nessuno));

            arg.Filters.Add(new DataParameter("DivisaBase", "CodDivisa", "STDBancheDitta", DataType.String, Operator.Equal
                    , CurrentUserContext.DivisaBase(UserContext.Current)));
            arg.Filters.Add(new DataParameter("DivisaVuota", "CodDivisa", "STDBancheDitta", DataType.String, Operator.Equal
                    , string.Empty));
            arg.Filters.Add(new DataParameter("CodDivisaNulla", "CodDivisa", "STDBancheDitta", DataType.Date, Operator.Equal
                    , null));

            arg.Filters.ForceWherePattern = "(DivisaBase OR  DivisaVuota OR CodDivisaNulla) AND (TipoRapportoRiba OR  TipoRapportoNessuno)";

            if (Entity.AbilitaGestioneDateValidita)
            {
                // With validity dates enabled, the pattern is replaced so that it also requires an
                // end of validity at or after the reference date, or no end date.
                arg.Filters.ForceWherePattern = "(DivisaBase OR  DivisaVuota OR CodDivisaNulla) AND (TipoRapportoRiba OR  TipoRapportoNessuno) AND (FineValidita OR FineValiditaNulla)";

                // The distinta date is the reference date; if it is not set, the application date
                // is used instead.
                if (Entity.DataDistinta != DBHelper.NullDateValue)
                {
                    arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDBancheDitta", DataType.Date, Operator.GreatEqual
                        , Entity.DataDistinta));
                }
                else
                {
                    arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDBancheDitta", DataType.Date, Operator.GreatEqual
                        , UserContext.Current.DataApplicazione));
                }
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDBancheDitta", DataType.Date, Operator.Equal
                        , null));
            }
        }

        /// <summary>
        /// Opens the posting of the selected detail row by IdDoc: the accounting card for the
        /// prestazione register, the document card otherwise.
        /// </summary>
        private void ApriPrimaNotaCollegata()
        {
            RigaScadenzaEffettiDettagliata riga = RigheDettaglio.CurrentItem as RigaScadenzaEffettiDettagliata;

            if (riga.TipoRegIva == TipoRegistro.prestazione)
            {
                ClientCommand.ShowCard("PrimeNoteContabili", riga.IdDoc);
            }
            else
            {
                ClientCommand.ShowCard("PrimeNoteDocumenti", riga.IdDoc);
            }
        }

        private void OnDataChanged_TipoIncasso()
        {
            // Changing the collection type while rows exist only shows a warning; the new value is
            // kept.
            if (Entity.TipoIncasso != TipoIncassoRID.NonSpecificato)
            {
                if (!Entity.RigheScadenzeMS.Master.IsEmpty)
                {
                    ClientCommand.ShowUserMessage(new TextItem("ATTENZIONE: Sono già presenti scadenze nella Distinta. Cambiando il Tipo di Incasso potrebbero esserci problemi nella generazione del file RID."));
                }
            }
        }

        private void GestisciCampiInfragruppo()
        {
            // The SoggettoInfragruppo column is hidden unless the accounting module is licensed
            // and intragroup postings are enabled.
            if (!LicenseHelper.IsEnabled(ModuliGestionali.Contabilita)
                || !Entity.Impostazioni.GestisciPrimeNoteInfragruppo)
            {
                RigheRaggruppate.HiddenColumns.Add("SoggettoInfragruppo");
            }
        }

        /// <summary>
        /// Prepares the posting wizard for this distinta alone. The operation follows the state:
        /// Nuova posts, Contabilizzata accepts when the bank handles acceptance and otherwise
        /// collects, Accettata collects, and PagataIncassata records unpaid items. Any other state
        /// leaves TipoOperazione as GetEntity returned it.
        /// </summary>
        private void Contabilizza()
        {
            ContabilizzazioneDistinteEffettiEntity entity = mServerCommand.GetEntity<ContabilizzazioneDistinteEffettiEntity>("ContabilizzazioneEffetti");

            // Equal from and to bounds on date and number limit the wizard to this single
            // distinta.
            entity.DallaDataDistinta = Entity.DataDistinta;
            entity.AllaDataDistinta = Entity.DataDistinta;
            entity.DalNumeroDistinta = Entity.NumeroDistinta;
            entity.AlNumeroDistinta = Entity.NumeroDistinta;
            entity.BancaDitta = Entity.BancaDitta;
            entity.TipoPresentazione = Entity.TipoPresentazione;

            switch (Entity.StatoDistinta)
            {
                // Preparazione
                case TipologieDistinte.Nuova:
                    entity.TipoOperazione = TipoOperazione.Contabilizza;
                    break;
                // Contabilizzata
                case TipologieDistinte.Contabilizzata:
                    BancaDitta banca = AlbeTorCommon.GetBancheDitta(mServerCommand.AlbeTor, Entity.BancaDitta);
                    if (banca.IsValid)
                    {
                        if (banca.GestisceAccettazione)
                        {
                            entity.TipoOperazione = TipoOperazione.Accettazione;
                        }
                        else
                        {
                            entity.TipoOperazione = TipoOperazione.Incasso;
                        }
                    }
                    else
                    {
                        // A company bank that cannot be read is treated like one without
                        // acceptance.
                        entity.TipoOperazione = TipoOperazione.Incasso;
                    }
                    break;
                // Accettata
                case TipologieDistinte.Accettata:
                    entity.TipoOperazione = TipoOperazione.Incasso;
                    break;
                // PagataIncassata
                case TipologieDistinte.PagataIncassata:
                    entity.TipoOperazione = TipoOperazione.Insoluto;
                    break;
            }
            ClientCommand.ShowWizard("ContabilizzazioneEffetti", entity);
        }

        private void AnnullaPresentazione()
        {
            // Passes the posting data of the distinta to the cancellation dialog.
            AnnullaPresentazioneEntity entity = mServerCommand.GetEntity<AnnullaPresentazioneEntity>("AnnullaPresentazione");

            entity.CommentoPrimaNota = Entity.CommentoPrimaNota;
            entity.DataCompetenzaPrimaNota = Entity.DataCompetenzaPrimaNota;
            entity.DataDocumentoPrimaNota = Entity.DataDocumentoPrimaNota;
            entity.DataRegistrazionePrimaNota = Entity.DataRegistrazionePrimaNota;
            entity.IdPrimaNota = Entity.IdPrimaNota;
            entity.IdDistinta = Entity.IdDistinta;
            entity.Riferimento = Entity.Riferimento;

            ResultEntity result = ClientCommand.ShowModal<ResultEntity>("AnnullaPresentazione", entity);
            // Only a non-null result without messages clears the local posting fields and returns
            // the state to Nuova, so the card reflects the cancellation without a reload.
            if (result != null && !result.HasMessages)
            {
                Entity.CommentoPrimaNota = string.Empty;
                Entity.Riferimento = string.Empty;
                Entity.DataCompetenzaPrimaNota = DBHelper.NullDateValue;
                Entity.DataDocumentoPrimaNota = DBHelper.NullDateValue;
                Entity.DataRegistrazionePrimaNota = DBHelper.NullDateValue;
                Entity.IdPrimaNota = 0;
                Entity.StatoDistinta = TipologieDistinte.Nuova;
            }
        }

        /// <summary>
        /// The import dialog receives the current rows and totals. On success it replaces the rows,
        /// the total, NumeroEffetti and both counters; on cancel or messages nothing changes.
        /// </summary>
        private void ImportaScadenze()
        {
            ImportaScadenzeEffettiEntity entityModale = mServerCommand.GetEntity<ImportaScadenzeEffettiEntity>("DistinteEffettiImportaScadenze");

            GetParametriModaleImportazioneScadenze(entityModale);

            ResultEntity result = ClientCommand.ShowModal<ResultEntity>("DistinteEffettiImportaScadenze", entityModale);
            if (result != null && !result.HasMessages)
            {
                Entity.RigheScadenzeMS = (AbstractPagedData1N)result.Data.Get<TempTable1N>("RigheScadenzeMS");
                Entity.TotaleOperazioneContabilizzare = result.Data.Get<decimal>("TotaleSelezioneDistinta");
                Entity.NumeroEffetti = result.Data.Get<int>("NumeroEffetti");
                mNumeroScadenzeDettagliate = result.Data.Get<int>("NrScadenzeSelezionate");
                mNumeroScadenzeRaggruppate = result.Data.Get<int>("NrScadenzeRaggruppate");
            }
        }

        private void GetParametriModaleImportazioneScadenze(ImportaScadenzeEffettiEntity entityModale)
        {
            // The due date range is the month of the distinta date, or the month of the
            // application date if the distinta has no date. Example: 15 March gives 1 March to 31
            // March.
            if (DBHelper.IsNullDate(Entity.DataDistinta))
            {
                entityModale.DallaDataScadenza = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
                entityModale.AllaDataScadenza = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
            }
            else
            {
                entityModale.DallaDataScadenza = DateUtility.PrimoGiornoMese(Entity.DataDistinta);
                entityModale.AllaDataScadenza = DateUtility.UltimoGiornoMese(Entity.DataDistinta);
            }

            entityModale.Accorpata = Entity.DistintaAccorpata;
            entityModale.TipologiaPagamento = 4;

            // Current total and detailed count are passed as both the distinta and selection
            // values, together with the existing rows, so the dialog starts from what the distinta
            // already holds.
            entityModale.TotaleSelezioneDistinta = Entity.TotaleOperazioneContabilizzare;
            entityModale.TotaleDistinta = Entity.TotaleOperazioneContabilizzare;
            entityModale.NrScadenzeDistinta = mNumeroScadenzeDettagliate;
            entityModale.NrScadenzeSelezioneDistinta = mNumeroScadenzeDettagliate;

            entityModale.RigheDistintaEsistenti = (TempTable1N)Entity.RigheScadenzeMS;

            entityModale.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            entityModale.IdDistinta = Entity.IdDistinta;

            entityModale.GestisciPrimeNoteInfragruppo = Entity.Impostazioni.GestisciPrimeNoteInfragruppo;

            entityModale.TipoIncasso = Entity.TipoIncasso;
        }

        /// <summary>
        /// Opens the RIBA file wizard for this distinta only; FileDaGenerare is true only if no
        /// file has been generated yet.
        /// </summary>
        private void GeneraFile()
        {
            GenerazioneFileBonificiEntity entityModale = mServerCommand.GetEntity<GenerazioneFileBonificiEntity>("GenerazioneFileRibaRid");

            entityModale.BancaDitta = Entity.BancaDitta;
            entityModale.DallaDataDistinta = Entity.DataDistinta;
            entityModale.AllaDataDistinta = Entity.DataDistinta;
            entityModale.DalNumeroDistinta = Entity.NumeroDistinta;
            entityModale.AlNumeroDistinta = Entity.NumeroDistinta;
            entityModale.TipoDistintaContabilizzare = TipoFileGenerazioneAmmistrazione.RIBA;
            entityModale.FileDaGenerare = !Entity.FileGenerato;

            ClientCommand.ShowWizard("GenerazioneFileRibaRid", entityModale);
        }

        /// <summary>
        /// Opens the SEPA XML wizard for this distinta only, passing the collection type; unlike
        /// GeneraFile it does not set FileDaGenerare.
        /// </summary>
        private void GeneraFileXML()
        {
            GenerazioneFileBonificiEntity entityModale = mServerCommand.GetEntity<GenerazioneFileBonificiEntity>("GenerazioneFileSEPA");

            entityModale.BancaDitta = Entity.BancaDitta;
            entityModale.DallaDataDistinta = Entity.DataDistinta;
            entityModale.AllaDataDistinta = Entity.DataDistinta;
            entityModale.DalNumeroDistinta = Entity.NumeroDistinta;
            entityModale.AlNumeroDistinta = Entity.NumeroDistinta;
            entityModale.TipoDistintaContabilizzare = TipoFileGenerazioneAmmistrazione.RIDXML;
            entityModale.TipoIncasso = Entity.TipoIncasso;

            ClientCommand.ShowWizard("GenerazioneFileSEPA", entityModale);
        }
    }
}
