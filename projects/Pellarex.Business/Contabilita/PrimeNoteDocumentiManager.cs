namespace Pellarex.Contabilita
{
    using Pellarex.Common;
    using Pellarex.CRM;
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.Factories;
    using Pellarex.Intrastat;
    using Pellarex.Scadenziario;
    using Pellarex.Tabelle;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    /// <summary>
    /// Card manager for document prime notes. It overrides PrimeNoteManager hooks (property,
    /// causale, currency, document date, parcel data, accounting-row edits) and adds the VAT grid,
    /// the counterparty header, margin, autofattura, declaration-of-intent and status handling.
    /// Nearly every method reads or writes the bound entity through the typed Entity property, so
    /// it is only meaningful once data has been loaded.
    /// </summary>
    public class PrimeNoteDocumentiManager : PrimeNoteManager
    {
        #region Descriptor

        // Righe Iva
        public GridControlDescriptor RigheIva { get; protected set; }

        /// <summary>
        /// Code column of the VAT grid. Its browser is narrowed by RigheIva_CodiceIva_BrowserFilter
        /// according to the register type and, when enabled, the validity dates.
        /// </summary>
        public CodeControlDescriptor RigheIva_CodiceIva { get; protected set; }

        // Testa
        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        public ControlDescriptor DataPlafond { get; protected set; }

        /// <summary>
        /// Read-only when the causale register is Corrispettivi, when closures are linked or when
        /// GeneraAutofattura is on. The same expression is repeated in GestisciSospensione,
        /// ImpostaControlli, OnDataChanged and OnAfterAction, so a change to the rule has to be
        /// made in all of them.
        /// </summary>
        public ControlDescriptor InSospensione { get; protected set; }

        public ControlDescriptor DataIva { get; protected set; }

        public ControlDescriptor CampiObbligatori { get; protected set; }

        public ControlDescriptor NoCassaCorrispettivi { get; protected set; }

        public ControlDescriptor Intracomunitario { get; protected set; }

        public ControlDescriptor ReverseCharge { get; protected set; }

        /// <summary>
        /// Editable only while Intracomunitario is set; ImpostaControlli and
        /// OnDataChanged_Intracomunitario keep it in step with that flag.
        /// </summary>
        public ControlDescriptor NoDatiIntrastat { get; protected set; }

        public ControlDescriptor EscludiDaElenco { get; protected set; }

        public ControlDescriptor DatiFattura { get; protected set; }

        public ControlDescriptor MonteAcquisti { get; protected set; }

        public CodeControlDescriptor TipoDocumentoPA { get; protected set; }

        public CodeControlDescriptor DichiarazioneIntenti { get; protected set; }

        public ControlDescriptor SoggettoARitenutaAccontoAttiva { get; protected set; }
        
        public ControlDescriptor CalcoliManuali { get; protected set; }
        
        public ControlDescriptor RitenutaRicevutaFiscale { get; protected set; }
        
        public ControlDescriptor GeneraAutofattura { get; protected set; }

        /// <summary>
        /// Margin exclusion flag. SettaIvaMargineGlobale and OnDataLoaded unlock it only for sales
        /// or corrispettivi notes whose IVA sezionale keeps a global margin register.
        /// </summary>
        public ControlDescriptor EscludiMargine { get; protected set; }

        /// <summary>
        /// Exported-goods cost. It is editable only while EscludiRegIvaMargine is true, and it is
        /// reset to 0 whenever that flag is cleared or the margin register does not apply.
        /// </summary>
        public NumericControlDescriptor CostoEsportato { get; protected set; }

        public CodeControlDescriptor DichiarazioneIntenti2 { get; protected set; }

        /// <summary>
        /// Linked document type. OnInit sets it read-only, and it is unlocked only while
        /// Intracomunitario, ReverseCharge or GeneraAutofattura is set.
        /// </summary>
        public CodeControlDescriptor TipoDocCollegatoPA { get; protected set; }

        /// <summary>
        /// Linked document status. OnInit hides InvioProgrammato from its list, and CheckStati
        /// validates each manual change against the previous value.
        /// </summary>
        public ComboControlDescriptor StatoDocCollegatoPA { get; protected set; }

        /// <summary>
        /// Document status. It is editable only when TipoDocumentoPA is TD28 and GeneraAutofattura
        /// is off, and OnDataChanged_StatoDocumentoPA checks each manual transition.
        /// </summary>
        public ComboControlDescriptor StatoDocumentoPA { get; protected set; }

        #endregion

        /// <summary>
        /// Hides the base Entity with a typed view of the same mEntity field. The cast throws
        /// InvalidCastException if the card is bound to an entity of another type.
        /// </summary>
        public new PrimaNotaDocumentoEntity Entity
        {
            get { return (PrimaNotaDocumentoEntity)mEntity; }
        }

        /// <summary>
        /// Reads the document property record named by Entity.Proprieta, applies it to the entity
        /// and, when the AutorizzazioneScadenze module is enabled, recomputes the authorization
        /// state of the opening scadenze. Only after that does the base finish its own property
        /// setup.
        /// </summary>
        protected override void ImpostaInfoProprieta(string codProprieta)
        {
            ProprietaDocumentoContabile info = AlbeTorCommon.GetProprietaDocumentoContabile(cz.AlbeTor, Entity.Proprieta);
            Entity.SetProprieta(info, true);
            if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze))
            {
                DecidiAutorizzazioneScadenze(info);
            }
            base.ImpostaInfoProprieta(codProprieta);
        }

        /// <summary>
        /// Takes the single-installment threshold from the property's authorization class, or
        /// 999999999 when that class is not found. It then marks every opening scadenza
        /// DaAutorizzare or Autorizzata by comparing one of its amounts with the threshold. The
        /// threshold is stored on the entity, so later code reads the same value.
        /// </summary>
        private void DecidiAutorizzazioneScadenze(ProprietaDocumentoContabile proprieta)
        {
            ClasseAutorizzazione fidoSingoloClasse = AlbeTorTabelle.GetClasseAutorizzazione(cz.AlbeTor, proprieta.ClasseAutorizzazione);
            if (fidoSingoloClasse != null)
            {
                Entity.SogliaAutorizzazioneSingolaRata = fidoSingoloClasse.SogliaSingolaScadenza;
            }
            else
            {
                Entity.SogliaAutorizzazioneSingolaRata = 999999999;
            }

            // A scadenza with a non-zero Avere and zero Dare is compared on ImportoAvereVB; every
            // other one, including both amounts zero, is compared on ImportoDareVB. Example:
            // threshold 5000 and Avere 5000 with Dare 0 gives DaAutorizzare, because the test is
            // >=. Avere 4999.99 gives Autorizzata.
            foreach (var scadenza in Entity.ScadenzeApertura)
            {
                if (scadenza.ImportoAvereVB != 0 && scadenza.ImportoDareVB == 0)
                {
                    // E' una scadenza di cliente
                    if (scadenza.ImportoAvereVB >= Entity.SogliaAutorizzazioneSingolaRata)
                    {
                        scadenza.StatoAutorizzScad = Pellarex.Enum.StatoAutorizzazioneScadenze.DaAutorizzare;
                    }
                    else
                    {
                        scadenza.StatoAutorizzScad = Pellarex.Enum.StatoAutorizzazioneScadenze.Autorizzata;
                    }
                }
                else
                {
                    // E' una scadenza di fornitore
                    if (scadenza.ImportoDareVB >= Entity.SogliaAutorizzazioneSingolaRata)
                    {
                        scadenza.StatoAutorizzScad = Pellarex.Enum.StatoAutorizzazioneScadenze.DaAutorizzare;
                    }
                    else
                    {
                        scadenza.StatoAutorizzScad = Pellarex.Enum.StatoAutorizzazioneScadenze.Autorizzata;
                    }
                }
            }
        }

        /// <summary>
        /// Runs the base causale setup first, so TipoRegistro and SezionaleIva already reflect the
        /// new causale. It then reads the IVA sezionale for the registration year, updates the
        /// margin controls from its RegIvaMargineGlobale flag and refreshes all header control
        /// states.
        /// </summary>
        protected override void ImpostaInfoCausale(string codCausale)
        {
            base.ImpostaInfoCausale(codCausale);
            // The year is narrowed to short inside checked, so an out-of-range value would throw
            // OverflowException instead of wrapping. The same lookup pattern recurs wherever the
            // sezionale is read.
            SezionaliIVA info = AlbeTorCommon.GetSezionaleIva(cz.AlbeTor, Entity.TipoRegistro, checked((short)Entity.DataRegistrazione.Year), Entity.SezionaleIva);
            SettaIvaMargineGlobale(info.RegIvaMargineGlobale);

            ImpostaControlli();
        }

        /// <summary>
        /// Without a global margin register, the margin controls are locked and the exclusion flag,
        /// exported cost and PrimaNotaAlMargine are all cleared. With one, nothing changes unless
        /// the IvaMargine module is enabled and activities are not separate. In that case the note
        /// is flagged al margine, and only sales or corrispettivi registers get an editable
        /// exclusion; other registers lock and clear the fields.
        /// </summary>
        private void SettaIvaMargineGlobale(bool AbilitaRegistro)
        {
            if (!AbilitaRegistro)
            {
                EscludiMargine.IsReadOnly = true;
                CostoEsportato.IsReadOnly = true;
                Entity.EscludiRegIvaMargine = false;
                Entity.CostoAcquistoBeneEsportato = 0;
                Entity.PrimaNotaAlMargine = false;
            }
            else
            {
                // When the module is off or activities are separate, this branch leaves every
                // margin field as it was, including PrimaNotaAlMargine.
                if (LicenseHelper.IsEnabled(ModuliGestionali.IvaMargine) && !Entity.GestioneAttivitaSeparate)
                {
                    Entity.PrimaNotaAlMargine = true;
                    if (Entity.TipoRegistro == TipoRegistro.Vendite || Entity.TipoRegistro == TipoRegistro.Corrispettivi)
                    {
                        EscludiMargine.IsReadOnly = false;

                        // The exclusion default is read from the customer master of
                        // Entity.IdAnagrafica. The exported-cost field is then unlocked only when
                        // that default excludes the note from the margin register.
                        Entity.EscludiRegIvaMargine = AlbeTorCommon.GetAnagraficaCliente(cz.AlbeTor, Entity.IdAnagrafica).EscludiRegistroIvaAlMargine;
                        CostoEsportato.IsReadOnly = !Entity.EscludiRegIvaMargine;
                    }
                    else
                    {
                        EscludiMargine.IsReadOnly = true;
                        CostoEsportato.IsReadOnly = true;
                        Entity.EscludiRegIvaMargine = false;
                        Entity.CostoAcquistoBeneEsportato = 0;
                    }
                }
            }
        }

        /// <summary>
        /// The currency setup in the base decides DocumentoInDivisa, which drives the VB columns of
        /// the VAT grid, so the columns are recomputed right after it.
        /// </summary>
        protected override void ImpostaInfoValutaDocumento()
        {
            base.ImpostaInfoValutaDocumento();
            SetColonneIvaNascoste();
        }

        /// <summary>
        /// Adds Partita to whatever columns the base already hides in the accounting grid.
        /// </summary>
        protected override void SetColonneContabiliNascoste()
        {
            base.SetColonneContabiliNascoste();
            RigheContabili.HiddenColumns.Add("Partita");
        }

        /// <summary>
        /// Checks that the company parameters hold the VAT account needed by the causale's
        /// register: ContoIvaCredito for Acquisti, ContoIvaDebito for Vendite and
        /// ContoIvaCorrispettivi for Corrispettivi. A blank or whitespace-only account adds one
        /// error, and other registers pass with an empty list. It reads Entity.CausaleEDI, so the
        /// causale must already be loaded on the entity.
        /// </summary>
        protected override EstroAF.MessageList CheckCausale(string codCausale)
        {
            MessageList message = new MessageList();
            switch (Entity.CausaleEDI.TipoRegistro)
            {
                case TipoRegistro.Acquisti:
                    if (string.IsNullOrWhiteSpace(Entity.Impostazioni.ContoIvaCredito))
                    {
                        message.Add(new MessageItem("Non è stato definito il conto Iva a credito nei parametri azienda. Selezionare una causale differente o inserire il conto nei parametri azienda", messageType: MessageType.Error));
                    }
                    break;
                case TipoRegistro.Vendite:
                    if (string.IsNullOrWhiteSpace(Entity.Impostazioni.ContoIvaDebito))
                    {
                        message.Add(new MessageItem("Non è stato definito il conto Iva a debito nei parametri azienda. Selezionare una causale differente o inserire il conto nei parametri azienda", messageType: MessageType.Error));
                    }
                    break;
                case TipoRegistro.Corrispettivi:
                    if (string.IsNullOrWhiteSpace(Entity.Impostazioni.ContoIvaCorrispettivi))
                    {
                        message.Add(new MessageItem("Non è stato definito il conto Iva corrispettivi nei parametri azienda. Selezionare una causale differente o inserire il conto nei parametri azienda", messageType: MessageType.Error));
                    }
                    break;
                default:
                    break;
            }
            return message;
        }

        /// <summary>
        /// Starts from the entity's parcel parameters for the given anagrafica and row. When the
        /// note carries an electronic-invoice object, it also fills DatiParcellaDaXml with the XML
        /// totals, withholding, cassa data and VAT rates. Without that object the parameters are
        /// returned as the entity built them.
        /// </summary>
        protected override ParametriDatiParcelle GetParametriParcella(int idAnagrafica, int idRiga, PrimaNotaRigaContabileBase rigaCorrente)
        {
            ParametriDatiParcelle parametri = Entity.GetDatiParcelle(idAnagrafica, idRiga);
            if (Entity.PrimaNotaFatturazioneElettronicaEDI != null)
            {
                parametri.DatiParcellaDaXml = new DatiParcellaXML();
                // Counter-entry rows of the XML are summed per distinct (AliquotaIva, Natura)
                // pair. Example: rows 22%/none 100, 22%/none 50 and 0%/natura A 30 become two
                // rows: 150 at 22% and 30 at 0% with natura A. Each group keeps the rate and
                // natura of its first row.
                parametri.DatiParcellaDaXml.RigheContropartitaPerAliquota = 
                    Entity.PrimaNotaFatturazioneElettronicaEDI.XmlFatturazioneElettronica.RigheContropartita
                    .GroupBy(a => new { a.AliquotaIva, a.Natura }).Select(b => new XmlFatturazioneElettronicaRiga()
                    {
                        AliquotaIva = b.First().AliquotaIva,
                        Natura = b.First().Natura,
                        ImportoRiga = b.Sum(c => c.ImportoRiga)
                    }).ToList();
                parametri.DatiParcellaDaXml.ImportoTotaleDocumento = Entity.PrimaNotaFatturazioneElettronicaEDI.XmlFatturazioneElettronica.ImportoTotaleDocumento;
                parametri.DatiParcellaDaXml.ImportoRitenuta = Entity.PrimaNotaFatturazioneElettronicaEDI.XmlFatturazioneElettronica.ImportoRitenuta;
                parametri.DatiParcellaDaXml.AliquotaRitenuta = Entity.PrimaNotaFatturazioneElettronicaEDI.XmlFatturazioneElettronica.AliquotaRitenuta;
                parametri.DatiParcellaDaXml.TipoRitenuta = Entity.PrimaNotaFatturazioneElettronicaEDI.XmlFatturazioneElettronica.TipoRitenuta;
                parametri.DatiParcellaDaXml.TipoCassaPrevidenziale = Entity.PrimaNotaFatturazioneElettronicaEDI.XmlFatturazioneElettronica.TipoCassaPrevidenziale;
                parametri.DatiParcellaDaXml.AliquotaCassaAlbo = Entity.PrimaNotaFatturazioneElettronicaEDI.XmlFatturazioneElettronica.AliquotaCassaAlbo;
                parametri.DatiParcellaDaXml.ImportoContributoCassaAlbo = Entity.PrimaNotaFatturazioneElettronicaEDI.XmlFatturazioneElettronica.ImportoContributoCassaAlbo;
                parametri.DatiParcellaDaXml.AliquotaIvaCassa = Entity.PrimaNotaFatturazioneElettronicaEDI.XmlFatturazioneElettronica.AliquotaIVACassaAlbo;
                parametri.DatiParcellaDaXml.CassaSoggettaRitenuta = Entity.PrimaNotaFatturazioneElettronicaEDI.XmlFatturazioneElettronica.CassaSoggettaRitenuta;
                parametri.SetAliquoteIvaEDI(Entity.AliquoteIvaEDI);
            }
            return parametri;
        }

        /// <summary>
        /// Blocks edits to generated rows before the base handler runs. IVA rows can never have
        /// their account, description, amounts, name or type edited. CliFor rows are locked unless
        /// the causale is a free registration. For the account fields only, CliFor rows are also
        /// unlocked when ContabilitaPlus is enabled and the causale details anagrafica accounts.
        /// </summary>
        protected override void RigheContabili_BeforeDataEdit(BeforeDataEditArg arg)
        {
            PrimaNotaRigaContabileBase riga = (PrimaNotaRigaContabileBase)arg.CurrentItem;
            const string PROPCONTO   = "InfoConto";
            const string PROPCONTOQA = "CodiceConto";

            switch (arg.Property)
            {
                // Both account properties share one rule, so the check applies whichever of the
                // two the grid edits.
                case PROPCONTO:
                case PROPCONTOQA:
                    // Se la riga che si sta per modificare è di tipo iva, allora non concederlo
                    if (riga.TipoRiga == TipoRigaPrimaNota.Iva)
                    {
                        arg.CancelMessage = new TextItem("Impossibile modificare una riga di tipo Iva");
                    }

                    // A row has a single TipoRiga, so at most one of the two CancelMessage
                    // assignments in a case applies.
                    if (riga.TipoRiga == TipoRigaPrimaNota.CliFor && !Entity.CausaleEDI.RegistrazioneLibera &&
                        !(LicenseHelper.IsEnabled(ModuliGestionali.ContabilitaPlus) && Entity.CausaleEDI.DettaglioContiAnagrafici))
                    {
                        arg.CancelMessage = new TextItem("Impossibile modificare una riga di tipo Cli/For");
                    }
                    break;
                case "Descrizione":
                case "ImportoDare":
                case "ImportoAvere":
                case "ImportoDareVB":
                case "ImportoAvereVB":
                case "RagioneSociale":
                case "TipoRiga":
                    if (riga.TipoRiga == TipoRigaPrimaNota.Iva)
                    {
                        arg.CancelMessage = new TextItem("Impossibile modificare una riga di tipo Iva");
                    }

                    // For description, amounts, name and type there is no ContabilitaPlus
                    // exception: only a free-registration causale unlocks CliFor rows.
                    if (riga.TipoRiga == TipoRigaPrimaNota.CliFor && !Entity.CausaleEDI.RegistrazioneLibera)
                    {
                        arg.CancelMessage = new TextItem("Impossibile modificare una riga di tipo Cli/For");
                    }
                    break;
            }
            // The base handler is called in every case, including after a cancel message has been
            // set here.
            base.RigheContabili_BeforeDataEdit(arg);
        }

        /// <summary>
        /// After the base update, competence dates are recomputed only if the document date really
        /// changed. If a competence or plafond date already exists, the settings derive dates from
        /// the document date and dates are not automatic, the user is asked once. That answer is
        /// recorded for the next registration-date change. Empty dates and automatic mode are then
        /// handled without asking.
        /// </summary>
        protected override void AggiornaDataDocumento(DateTime oldDataDocumento)
        {
            base.AggiornaDataDocumento(oldDataDocumento);

            // Returns when the date is unchanged, so re-entering the same value neither asks nor
            // touches any date.
            if (oldDataDocumento == Entity.DataDocumento)
            {
                return;
            }

            // The question is only useful when at least one of the three dates is already filled;
            // otherwise the blocks below fill them without asking.
            if (!DBHelper.IsNullDate(Entity.DataCompetenzaContabile) || !DBHelper.IsNullDate(Entity.DataCompetenzaIva) || !DBHelper.IsNullDate(Entity.DataPlafond))
            {
                if (Entity.Impostazioni.DataCompetenzaDaDataDocumento || Entity.Impostazioni.CompetenzaIvaDaDataDocumento)
                {
                    if (!Entity.GestioneAutomaticaDate)
                    {
                        if (ClientCommand.ShowUserMessage(new TextItem("Si desidera modificare le date collegate?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                        {
                            if (Entity.Impostazioni.DataCompetenzaDaDataDocumento)
                            {
                                ImpostaDataCompContabile();
                            }

                            if (Entity.Impostazioni.CompetenzaIvaDaDataDocumento)
                            {
                                ImpostaDateIva();
                            }

                            // Records a yes, so the DataRegistrazione case of OnDataChanged
                            // reapplies the dates without asking again. That case resets this flag
                            // after use.
                            mAggiornaDataRegistrazione = true;
                        }
                        // Set after both yes and no, so the following registration-date change
                        // does not show the question a second time.
                        mNonChiedereAggiornamentoDataRegistrazione = true;
                        // Chiedere con Yes-No se fare il cambiamento in data competenza contabile e competenza iva in base all'impostazione
                    }
                }
            }

            // data competenza contabile
            if (DBHelper.IsNullDate(Entity.DataCompetenzaContabile) || (Entity.Impostazioni.DataCompetenzaDaDataDocumento && Entity.GestioneAutomaticaDate))
            {
                // Accounting competence is filled when it is empty or when it follows the document
                // date in automatic mode. After a yes above it may run a second time, with the
                // same result.
                ImpostaDataCompContabile();
            }

            // Data competenza iva
            if (DBHelper.IsNullDate(Entity.DataCompetenzaIva) || (DBHelper.IsNullDate(Entity.DataPlafond) && Entity.TipoRegistro == TipoRegistro.Acquisti) ||
                (Entity.Impostazioni.CompetenzaIvaDaDataDocumento && Entity.GestioneAutomaticaDate))
            {
                // IVA dates are recomputed when IVA competence is empty, when an Acquisti note has
                // no DataPlafond, or when they follow the document date in automatic mode.
                ImpostaDateIva();
            }
        }

        /// <summary>
        /// The base asks for the operating counterparty type, and the note's header TipoControparte
        /// is the answer.
        /// </summary>
        protected override Pellarex.Enum.TipoAnagraficaOperativa GetTipoAnagraficaOperativa()
        {
            return Entity.TipoControparte;
        }

        /// <summary>
        /// After the base removes the withholding rows, the current Ritenuta is stored as
        /// OldRitenuta and GestisciRigheGirocontoRAA is called with true. That is the same argument
        /// used elsewhere when the withholding becomes zero.
        /// </summary>
        protected override void EliminaRigheRitenutaAccontoAttiva()
        {
            base.EliminaRigheRitenutaAccontoAttiva();
            Entity.OldRitenuta = Entity.Ritenuta;
            Entity.GestisciRigheGirocontoRAA(true);
        }
        
        /// <summary>
        /// First locks all three withholding controls, then reopens them only for documents that
        /// are not ricevute fiscali, are to a customer, and belong to a company subject to active
        /// withholding. RitenutaRicevutaFiscale always opens in that case.
        /// SoggettoARitenutaAccontoAttiva opens when the note is subject, and CalcoliManuali opens
        /// when the note is also in manual mode.
        /// </summary>
        private void AbilitaControlliRitenutaAcconto()
        {
            RitenutaRicevutaFiscale.IsReadOnly = true;
            SoggettoARitenutaAccontoAttiva.IsReadOnly = true;
            CalcoliManuali.IsReadOnly = true;
            if (Entity.TipoDocumento != Pellarex.Enum.TipologiaDocumento.RicevutaFiscale && Entity.TipoControparte == Pellarex.Enum.TipoAnagraficaOperativa.Cliente && Entity.AziendaSoggettoRitenutaAccontoAttiva)
            {
                RitenutaRicevutaFiscale.IsReadOnly = false;
                if (Entity.SoggettoARitenutaAccontoAttiva)
                {
                    SoggettoARitenutaAccontoAttiva.IsReadOnly = false;
                    if (Entity.RitenutaAccontoManuale)
                    {
                        CalcoliManuali.IsReadOnly = false;
                    }
                }
                else
                {
                    SoggettoARitenutaAccontoAttiva.IsReadOnly = true;
                    CalcoliManuali.IsReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Handles a change of suspension. DataIva is read-only while suspended, the entity
        /// reassigns IVA competence, the InSospensione lock is refreshed, and the autofattura
        /// control is re-evaluated because suspension blocks it.
        /// </summary>
        private void GestisciSospensione()
        {
            DataIva.IsReadOnly = Entity.InSospensione;
            Entity.AssegnaDataCompetenzaIva();
            // The same lock rule as in ImpostaControlli: Corrispettivi, linked closures or
            // GeneraAutofattura.
            InSospensione.IsReadOnly = Entity.CausaleEDI.TipoRegistro == TipoRegistro.Corrispettivi || Entity.ChiusureCollegate || Entity.GeneraAutofattura;
            GestisciAutofattura();
        }

        /// <summary>
        /// Intracomunitario is locked when ReverseCharge or GeneraAutofattura is on, when the
        /// causale's counterparty type is a corrispettivi cash, or when IsEntePubblico is set.
        /// Otherwise it is editable.
        /// </summary>
        private void GestisciIntracomunitario()
        {
            if (Entity.ReverseCharge || Entity.GeneraAutofattura || Entity.CausaleEDI.TipoAnagrafica == Pellarex.Enum.TipoAnagraficaOperativa.CassaCorrispettivi || Entity.IsEntePubblico)
            {
                Intracomunitario.IsReadOnly = true;
            }
            else
            {
                Intracomunitario.IsReadOnly = false;
            }
        }

        /// <summary>
        /// ReverseCharge is editable only on Acquisti registers with neither Intracomunitario nor
        /// GeneraAutofattura set. Together with the other two helpers this makes the three flags
        /// lock each other out.
        /// </summary>
        private void GestisciReverseCharge()
        {
            if (Entity.Intracomunitario || Entity.GeneraAutofattura || Entity.TipoRegistro != TipoRegistro.Acquisti)
            {
                ReverseCharge.IsReadOnly = true;
            }
            else
            {
                ReverseCharge.IsReadOnly = false;
            }
        }

        /// <summary>
        /// GeneraAutofattura is editable only on Acquisti causali with no Intracomunitario, no
        /// ReverseCharge and no suspension. Example: with ReverseCharge on, the autofattura box
        /// stays locked even on Acquisti.
        /// </summary>
        private void GestisciAutofattura()
        {
            if (Entity.Intracomunitario || Entity.ReverseCharge || Entity.CausaleEDI.TipoRegistro != TipoRegistro.Acquisti || Entity.InSospensione)
            {
                GeneraAutofattura.IsReadOnly = true;
            }
            else
            {
                GeneraAutofattura.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Refreshes the three mutually exclusive flags and the linked-document fields in one pass.
        /// Each helper reads entity flags and writes its own control, so their order does not
        /// change the control states. Only the last one can also clear entity fields.
        /// </summary>
        private void GestisciControlliAutofattura()
        {
            GestisciIntracomunitario();
            GestisciReverseCharge();
            GestisciAutofattura();
            GestisciDatiIntegrAutofatt();
        }

        /// <summary>
        /// With none of the three flags set, the linked status goes back to DaGenerare and the
        /// linked type to empty before the control is locked. Turning the last flag off therefore
        /// discards any linked-document data already entered.
        /// </summary>
        private void GestisciDatiIntegrAutofatt()
        {
            if (Entity.Intracomunitario || Entity.ReverseCharge || Entity.GeneraAutofattura)
            {
                TipoDocCollegatoPA.IsReadOnly = false;
            }
            else
            {
                Entity.StatoDocPACollegato = Pellarex.Enum.StatoDocumentoPA.DaGenerare;
                Entity.TipoDocPACollegato = string.Empty;
                TipoDocCollegatoPA.IsReadOnly = true;
            }
        }

        #region Browser eventi

        /// <summary>
        /// The counterparty browser only receives the validity-date filter, which
        /// FiltraDataValiditaAnagrafica applies according to the counterparty type.
        /// </summary>
        private void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            FiltraDataValiditaAnagrafica(arg);
        }

        /// <summary>
        /// On Vendite VAT registers the document-type browser excludes code TD28. On other
        /// registers every code is offered.
        /// </summary>
        private void TipoDocumentoPA_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.TipoRegistroIva == TipoRegistro.Vendite)
            {
                arg.Filters.Add(new DataParameter("TD28", "Codice", "STDTipologieDocumentoPA", DataType.String, Operator.NotEqual, "TD28"));
            }
        }

        /// <summary>
        /// The linked-type browser always excludes TD28, whatever the register.
        /// </summary>
        private void TipoDocCollegatoPA_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TD28", "Codice", "STDTipologieDocumentoPA", DataType.String, Operator.NotEqual, "TD28"));
        }

        /// <summary>
        /// Restricts accounts to the counterparty type. When validity dates are enabled it also
        /// keeps only accounts whose FineValidita is on or after the registration date, or null.
        /// The pattern is appended to any existing ForceWherePattern, with a leading AND when that
        /// pattern was not empty, so conditions already present are kept.
        /// </summary>
        private void ContoClienteFornitore_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Int, Operator.Equal, Entity.TipoControparte));

            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                if (string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                {
                    arg.Filters.ForceWherePattern += "TipoCliFor AND (FineValiditaData OR FineValiditaNulla) ";
                }
                else
                {
                    arg.Filters.ForceWherePattern += "AND TipoCliFor AND (FineValiditaData OR FineValiditaNulla) ";
                }

                // In these filters the first DataParameter argument is the token named in
                // ForceWherePattern, so the two names here must match the pattern text above.
                arg.Filters.Add(new DataParameter("FineValiditaData",   "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Excludes causali on the general-ledger register, so only causali tied to a VAT register
        /// can be chosen.
        /// </summary>
        private void Causale_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.Int, Operator.NotEqual, (int)TipoRegistro.ContabilitaGenerale));
        }

        /// <summary>
        /// Only properties flagged PNDocumento are offered for this kind of note.
        /// </summary>
        private void Proprieta_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("PNDocumento", "PNDocumento", null, DataType.Boolean, Operator.Equal, true));
        }

        /// <summary>
        /// For AutofatturaDocPA documents the sezionali are filtered by the registration exercise
        /// code, and only when that exercise is loaded and valid. Otherwise the filter uses the
        /// registration year and, with a valid causale, its register type. For Corrispettivi it
        /// further separates ventilated from non-ventilated numberings to match the causale.
        /// </summary>
        private void Sezionale_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.TipoDocumento == TipologiaDocumento.AutofatturaDocPA)
            {
                if (Entity.EsercizioRegistrazioneEDI != null && Entity.EsercizioRegistrazioneEDI.IsValid)
                {
                    arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, Entity.EsercizioRegistrazioneEDI.CodiceEsercizio));
                }
            }
            else
            {
                arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataRegistrazione.Year));
                if (Entity.CausaleEDI != null && Entity.CausaleEDI.IsValid)
                {
                    arg.Filters.Add(new DataParameter("TiporegIva", "TiporegIva", null, DataType.Int, Operator.Equal, Entity.CausaleEDI.TipoRegistro));
                    // A ventilated causale only sees ventilated numberings; every other
                    // corrispettivi causale sees all the others.
                    if (Entity.CausaleEDI.TipoRegistro == TipoRegistro.Corrispettivi)
                    {
                        if (Entity.CausaleEDI.TipoVentilazione == TipoCorrispettivo.Ventilato)
                        {
                            arg.Filters.Add(new DataParameter("TipoVentilazione", "TipoVentilazione", "COGNumerazioniIva", DataType.Int, Operator.Equal, TipoCorrispettivo.Ventilato));
                        }
                        else
                        {
                            arg.Filters.Add(new DataParameter("TipoVentilazione", "TipoVentilazione", "COGNumerazioniIva", DataType.Int, Operator.NotEqual, TipoCorrispettivo.Ventilato));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Outside Acquisti, only rates with zero non-deductible percentage and zero cost
        /// percentage are offered; with validity dates enabled they must also be valid at the
        /// registration date or have no end. On Acquisti only the validity condition applies, so
        /// non-deductible and cost rates remain selectable.
        /// </summary>
        private void RigheIva_CodiceIva_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.TipoRegistro != TipoRegistro.Acquisti)
            {
                if (Entity.Impostazioni.AbilitaGestioneDateValidita)
                {
                    arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND PercIndetraibile AND PercIvaACosto";

                    arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                    arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
                }
                // These two conditions are added on every non-Acquisti register, whether or not
                // the validity pattern above was set.
                arg.Filters.Add(new DataParameter("PercIndetraibile", "PercIndetraibile", "STDIva", DataType.Decimal, Operator.Equal, 0.0M));
                arg.Filters.Add(new DataParameter("PercIvaACosto", "PercIvaACosto", "STDIva", DataType.Decimal, Operator.Equal, 0.0M));
            }
            else
            {
                if (Entity.Impostazioni.AbilitaGestioneDateValidita)
                {
                    arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                    arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                    arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
                }
            }
        }

        /// <summary>
        /// Offers declarations of intent for the counterparty type that are valid on the reference
        /// date and either not cancelled or cancelled after that date. The reference date is the
        /// document date, or the registration date when the document date is the null date. When an
        /// anagrafica is selected, the list is restricted to it as well.
        /// </summary>
        private void DichiarazioneIntenti_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.IdAnagrafica != 0)
            {
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDDichiarazioniIntento", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
            }

            arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", "STDDichiarazioniIntento", DataType.Int, Operator.Equal, Entity.TipoControparte));
            arg.Filters.Add(new DataParameter("DichiarazioneAnnullataNO", "Annullata", "STDDichiarazioniIntento", DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("DichiarazioneAnnullataSI", "Annullata", "STDDichiarazioniIntento", DataType.Boolean, Operator.Equal, true));

            // Se la data del documento è la data di default allora considero la data di registrazione, altrimenti la data documento
            if (Entity.DataDocumento == DBHelper.NullDateValue)
            {
                arg.Filters.Add(new DataParameter("DataAnnullamento", "DataAnnullamento", "STDDichiarazioniIntento", DataType.Date, Operator.Greater, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("DataInizioValidita", "DataInizioValidita", "STDDichiarazioniIntento", DataType.Date, Operator.LessEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("DataFineValidita", "DataFineValidita", "STDDichiarazioniIntento", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
            }
            else
            {
                arg.Filters.Add(new DataParameter("DataAnnullamento", "DataAnnullamento", "STDDichiarazioniIntento", DataType.Date, Operator.Greater, Entity.DataDocumento));
                arg.Filters.Add(new DataParameter("DataInizioValidita", "DataInizioValidita", "STDDichiarazioniIntento", DataType.Date, Operator.LessEqual, Entity.DataDocumento));
                arg.Filters.Add(new DataParameter("DataFineValidita", "DataFineValidita", "STDDichiarazioniIntento", DataType.Date, Operator.GreatEqual, Entity.DataDocumento));
            }

            // The pattern is rebuilt from scratch, replacing any earlier one. Example: document
            // date 15 March and a declaration valid 1 January to 31 December, cancelled on 1
            // April, passes because the cancellation falls after the reference date.
            arg.Filters.ForceWherePattern = "DataInizioValidita AND DataFineValidita AND ";

            // IdAnagrafica appears in the pattern only in the same case where its parameter was
            // added above, so the pattern never names a parameter that is absent.
            if (Entity.IdAnagrafica != 0)
            {
                arg.Filters.ForceWherePattern += "IdAnagrafica AND TipoAnagrafica AND (DichiarazioneAnnullataNO OR (DichiarazioneAnnullataSI AND DataAnnullamento))";
            }
            else
            {
                arg.Filters.ForceWherePattern += "TipoAnagrafica AND (DichiarazioneAnnullataNO OR (DichiarazioneAnnullataSI AND DataAnnullamento))";
            }
        }

        /// <summary>
        /// Looks up a second declaration for the same anagrafica and counterparty type, with the
        /// same validity and cancellation rules as the first. When a main declaration is set, it
        /// must also have the same VAT code and type and a different id from the main one.
        /// </summary>
        private void DichiarazioneIntenti2_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.IdAnagrafica != 0)
            {
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDDichiarazioniIntento", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
            }
            // The main declaration's VAT code and type are filled by OnDataChanged when the
            // declaration is chosen or when the anagrafica changes.
            if (Entity.IdDichiarazione != 0)
            {
                arg.Filters.Add(new DataParameter("CodIva", "CodIva", "STDDichiarazioniIntento", DataType.String, Operator.Equal, Entity.IvaDichiarazionePrincipale));
                arg.Filters.Add(new DataParameter("DichiarazionePrincipale", "IdDichiarazione", "STDDichiarazioniIntento", DataType.Int, Operator.NotEqual, Entity.IdDichiarazione));
                arg.Filters.Add(new DataParameter("TipoDichiarazione", "TipoDichiarazione", "STDDichiarazioniIntento", DataType.Int, Operator.Equal, Entity.TipoDichiarazionePrincipale));
            }
            arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", "STDDichiarazioniIntento", DataType.Int, Operator.Equal, Entity.TipoControparte));
            arg.Filters.Add(new DataParameter("DichiarazioneAnnullataNO", "Annullata", "STDDichiarazioniIntento", DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("DichiarazioneAnnullataSI", "Annullata", "STDDichiarazioniIntento", DataType.Boolean, Operator.Equal, true));

            // Se la data del documento è la data di default allora considero la data di registrazione, altrimenti la data documento
            if (Entity.DataDocumento == DBHelper.NullDateValue)
            {
                arg.Filters.Add(new DataParameter("DataAnnullamento", "DataAnnullamento", "STDDichiarazioniIntento", DataType.Date, Operator.Greater, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("DataInizioValidita", "DataInizioValidita", "STDDichiarazioniIntento", DataType.Date, Operator.LessEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("DataFineValidita", "DataFineValidita", "STDDichiarazioniIntento", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
            }
            else
            {
                arg.Filters.Add(new DataParameter("DataAnnullamento", "DataAnnullamento", "STDDichiarazioniIntento", DataType.Date, Operator.Greater, Entity.DataDocumento));
                arg.Filters.Add(new DataParameter("DataInizioValidita", "DataInizioValidita", "STDDichiarazioniIntento", DataType.Date, Operator.LessEqual, Entity.DataDocumento));
                arg.Filters.Add(new DataParameter("DataFineValidita", "DataFineValidita", "STDDichiarazioniIntento", DataType.Date, Operator.GreatEqual, Entity.DataDocumento));
            }

            // The control using this filter is read-only unless a main declaration of Importo type
            // is set. That is the case in which the CodIva, DichiarazionePrincipale and
            // TipoDichiarazione parameters named below have been added.
            arg.Filters.ForceWherePattern = "DataInizioValidita AND DataFineValidita AND ";

            if (Entity.IdAnagrafica != 0)
            {
                arg.Filters.ForceWherePattern += "IdAnagrafica AND CodIva AND DichiarazionePrincipale AND TipoDichiarazione AND TipoAnagrafica AND (DichiarazioneAnnullataNO OR (DichiarazioneAnnullataSI AND DataAnnullamento))";
            }
            else
            {
                arg.Filters.ForceWherePattern += "CodIva AND DichiarazionePrincipale AND TipoDichiarazione AND TipoAnagrafica AND (DichiarazioneAnnullataNO OR (DichiarazioneAnnullataSI AND DataAnnullamento))";
            }
        }

        #endregion

        #region Eventi

        #region Iva
        /// <summary>
        /// With the RateiRisconti module enabled, deleting a VAT row from a provisional note that
        /// has accrual/deferral definition rows asks for confirmation. No cancels the delete with a
        /// message; Yes deletes those linked rows before the VAT row goes.
        /// </summary>
        private void RigheIva_BeforeDelete(BeforeDeleteArg arg)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti))
            {
                if (Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Provvisoria && Entity.RigheDefinizioneRateiRisconti != null && Entity.RigheDefinizioneRateiRisconti.Count > 0)
                {
                    if (ClientCommand.ShowUserMessage(new TextItem("Attenzione: le righe di ratei e risconti collegate verranno eliminate\nSi desidera continuare?"), UserMessageButton.YesNo) == UserMessageResult.No)
                    {
                        arg.CancelMessage = new TextItem("Operazione annullata dall'utente");
                    }
                    else
                    {
                        Entity.DeleteRigheRateiRisconti();
                    }
                }
            }
        }

        /// <summary>
        /// Blocks edits by column according to the row's rate in AliquoteIvaEDI. TipoBlackList can
        /// only be edited for excluded/exempt rates, the tax amount only for Imponibile rates, and
        /// the non-deductible amount only for rates with a non-zero non-deductible percentage. A
        /// null rate list or an unknown code allows the edit. Being virtual, it can be overridden
        /// by a derived manager.
        /// </summary>
        protected virtual void RigheIva_BeforeDataEdit(BeforeDataEditArg arg)
        {
            PrimaNotaRigaIva riga = (PrimaNotaRigaIva)arg.CurrentItem;

            switch (arg.Property)
            {
                case "TipoBlackList":
                    if (Entity.AliquoteIvaEDI != null)
                    {
                        // The first rate with the row's code is taken; codes are expected to be
                        // unique in the list.
                        var aliquotaTMP = Entity.AliquoteIvaEDI.Where(a => a.Iva == riga.CodiceIva).FirstOrDefault();
                        if (aliquotaTMP != null)
                        {
                            if (aliquotaTMP.TipologiaIva != TipoIva.EsclusaOEsente)
                            {
                                arg.CancelMessage = new TextItem("Impossibile modificare il TipoBlackList per aliquote iva non escluse");
                            }
                        }
                    }
                    break;
                case "Imposta":
                case "ImpostaVB":
                    if (Entity.AliquoteIvaEDI != null)
                    {
                        AliquotaIva iva = Entity.AliquoteIvaEDI.Where(a => a.Iva == riga.CodiceIva).FirstOrDefault();
                        if (iva != null && iva.TipologiaIva != TipoIva.Imponibile)
                        {
                            arg.CancelMessage = new TextItem("Impossibile modificare l'importo dell'iva su un'aliquota con tipologia diversa da imponibile");
                        }
                    }
                    break;
                case "Indetraibile":
                case "IndetraibileVB":
                    if (Entity.AliquoteIvaEDI != null)
                    {
                        AliquotaIva iva = Entity.AliquoteIvaEDI.Where(a => a.Iva == riga.CodiceIva).FirstOrDefault();
                        if (iva != null)
                        {
                            if (iva.AliquotaIndetraibile == 0)
                            {
                                arg.CancelMessage = new TextItem("Impossibile modificare l'importo dell'iva indetraibile su un'aliquota che non la gestisce");
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// After a VAT row is removed, totals are recalculated and withholding/anagrafica snapshots
        /// are taken. The accounting section is then regenerated with counter-entries and the
        /// analytic movements are realigned. A causale with operation Nessuna leaves the accounting
        /// rows untouched.
        /// </summary>
        private void RigheIva_AfterDelete(AfterDeleteArg arg)
        {
            Entity.CalcolaTotali();
            Entity.OldRitenuta = Entity.Ritenuta;
            Entity.OldIdAnagrafica = Entity.IdAnagrafica;
            if (Entity.CausaleEDI.Operazione != OperazioneContabile.Nessuna)
            {
                // Genero controparti in sezione contabile (DO NOT CIRCULAR HANDLING)
                GestisciRigheSezioneContabile(true);
                // Analytic movements are realigned in the order cost centres, commesse,
                // cost-centre details, each only when ControlloDiGestione is enabled.
                AggiornaMovimentoCDCCollegato();
                AggiornaMovimentoCOMCollegato();
                AggiornaMovimentoCDCDettagliCollegato();
            }
        }

        /// <summary>
        /// Regenerates the accounting section inside RunWithoutNotification, so that the row
        /// changes made while rebuilding are not reported back as change notifications. The second
        /// argument passes whether the note is split payment.
        /// </summary>
        private void GestisciRigheSezioneContabile(bool generaContropartite)
        {
            RunWithoutNotification(delegate
            {
                if (Entity.IsPrimaNotaSplitPayment())
                {
                    Entity.GestisciRigheSezioneContabile(generaContropartite, true);
                }
                else
                {
                    Entity.GestisciRigheSezioneContabile(generaContropartite, false);
                }
            });
        }

        /// <summary>
        /// The non-deductible columns are shown only when a causale is set and its register is
        /// Acquisti. The VB columns are shown only for documents in a foreign currency. Example: a
        /// domestic Acquisti note first shows both non-deductible columns, but the currency branch
        /// adds IndetraibileVB back, so only Indetraibile stays visible.
        /// </summary>
        private void SetColonneIvaNascoste()
        {
            if (string.IsNullOrWhiteSpace(Entity.CausaleContabile))
            {
                RigheIva.HiddenColumns.Add("IndetraibileVB");
                RigheIva.HiddenColumns.Add("Indetraibile");
            }
            else if (Entity.CausaleEDI != null && Entity.CausaleEDI.TipoRegistro == TipoRegistro.Acquisti)
            {
                RigheIva.HiddenColumns.Remove("IndetraibileVB");
                RigheIva.HiddenColumns.Remove("Indetraibile");
            }
            else
            {
                RigheIva.HiddenColumns.Add("IndetraibileVB");
                RigheIva.HiddenColumns.Add("Indetraibile");
            }

            // Which VB columns are visible depends on DocumentoInDivisa, so this part must run
            // after the currency has been decided.
            if (Entity.DocumentoInDivisa)
            {
                RigheIva.HiddenColumns.Remove("ImponibileVB");
                RigheIva.HiddenColumns.Remove("ImpostaVB");
                RigheIva.HiddenColumns.Remove("TotaleVB");
            }
            else
            {
                RigheIva.HiddenColumns.Add("ImponibileVB");
                RigheIva.HiddenColumns.Add("ImpostaVB");
                RigheIva.HiddenColumns.Add("IndetraibileVB");
                RigheIva.HiddenColumns.Add("TotaleVB");
            }
        }
        #endregion

        #region Comuni
        /// <summary>
        /// Returns true when the counterparty must be refused. An Error message is shown against
        /// IdAnagrafica and always refuses. Any other message asks Yes/No and refuses unless the
        /// answer is Yes. A null message accepts.
        /// </summary>
        private bool AnagraficaBloccata(MessageItem messaggioBlocco)
        {
            if (messaggioBlocco != null)
            {
                if (messaggioBlocco.Type == MessageType.Error)
                {
                    MessageList messageList = new MessageList();
                    messageList.Add(new MessageItem(messaggioBlocco.ToString(), -1, "IdAnagrafica"));
                    ClientCommand.ShowUserMessage(new TextItem("Errore"), messageList);
                    return true;
                }
                else if (ClientCommand.ShowUserMessage(new TextItem(messaggioBlocco.ToString() + "\nSi desidera procedere?"), UserMessageButton.YesNo) != UserMessageResult.Yes)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Regenerates the automatic rows with counter-entries and refreshes each row's account
        /// data. It then hides CliFor and Iva from the row-type choices, so those row types cannot
        /// be picked by hand afterwards.
        /// </summary>
        private void AggiungeRigheAutomatiche()
        {
            GestisciRigheSezioneContabile(true);
            AggiornaInfoRigaContabile();
            this.RigheContabili_TipoRiga.HiddenValues.Add((int)TipoRigaPrimaNota.CliFor);
            this.RigheContabili_TipoRiga.HiddenValues.Add((int)TipoRigaPrimaNota.Iva);
        }

        /// <summary>
        /// Fetches account results for all document rows in a single call, then matches each row by
        /// account code, anagrafica type and anagrafica id. The match is applied with
        /// SetRigaContabileResult, or with SetRigaContabileResultFromImportoIva when
        /// IsFromImportoIva is set. Both one-shot flags are cleared at the end, so they only affect
        /// this pass.
        /// </summary>
        private void AggiornaInfoRigaContabile()
        {
            RigaContabileResult[] righeContabiliResult = AlbeTorContabilita.GetRigaContabileResultArray(cz.AlbeTor, Entity.GetRigheContabili<PrimaNotaRigaDocumento>().Cast<PrimaNotaRigaContabileBase>(),
                Entity.DataCompetenzaContabile, Entity.DataRegistrazione);
            // Rows without an account code skip the account and analytic update but still take
            // part in the currency step below.
            foreach (PrimaNotaRigaContabileBase riga in Entity.GetRigheContabili<PrimaNotaRigaDocumento>())
            {
                if (riga.CodiceConto != null)
                {
                    if (!Entity.IsFromImportoIva)
                    {
                        riga.SetRigaContabileResult(righeContabiliResult.ToList()
                            .Find(a => a.CodiceConto == riga.CodiceConto && a.InfoSoggetto.TipoAnagrafica == riga.TipoAnagrafica && a.InfoSoggetto.IdAnagrafica == riga.IdAnagrafica));
                    }
                    else
                    {
                        riga.SetRigaContabileResultFromImportoIva(righeContabiliResult.ToList()
                            .Find(a => a.CodiceConto == riga.CodiceConto && a.InfoSoggetto.TipoAnagrafica == riga.TipoAnagrafica && a.InfoSoggetto.IdAnagrafica == riga.IdAnagrafica));
                    }
                    // Analytic info is rewritten only when AggiornaDatiAnaliticiRCont was raised,
                    // which OnDataSlaveChanged does when the note had no accounting rows yet.
                    if (Entity.AggiornaDatiAnaliticiRCont)
                    {
                        AggiornaInfoAnaliticheRigaCont(riga, Entity.TipoControparte);
                    }
                }
                if (riga.TipoRiga == TipoRigaPrimaNota.CliFor)
                {
                    riga.CodiceDivisa = Entity.Divisa;
                }
            }
            // Runs after all rows have their account data, since the infragroup check reads the
            // updated rows.
            Entity.VerificaPresenzaRigheInfragruppo();
            Entity.IsFromImportoIva = false;
            Entity.AggiornaDatiAnaliticiRCont = false;
        }

        /// <summary>
        /// Applies a newly chosen counterparty and reconciles everything that depends on it.
        /// Currency, sezionale and payment condition are stored first, so only those the
        /// counterparty actually changed trigger their follow-up work. Then come suspension,
        /// automatic rows, the default VAT row, reverse charge, intracommunity, public-body and
        /// autofattura controls, and parcel data.
        /// </summary>
        private void SetControparte(ContropartePrimaNotaResult controparte)
        {
            string divisaPrecedente = Entity.Divisa;
            string sezionaleIvaPrecedente = Entity.SezionaleIva;
            string condizionePagamentoPrecedente = Entity.CondizionePagamento;

            Entity.SetControparte(controparte, true);

            // On sales with IvaMargine enabled and no separate activities, the margin flag follows
            // the sezionale's global-margin flag. In every other case it is cleared.
            if (LicenseHelper.IsEnabled(ModuliGestionali.IvaMargine) && !Entity.GestioneAttivitaSeparate && Entity.TipoRegistro == TipoRegistro.Vendite)
            {
                // Attiva se iva a vendita
                Entity.PrimaNotaAlMargine = AlbeTorCommon.GetSezionaleIva(cz.AlbeTor, Entity.TipoRegistro, checked((short)Entity.DataRegistrazione.Year), Entity.SezionaleIva).RegIvaMargineGlobale;
            }
            else
            {
                // Altrimenti no
                Entity.PrimaNotaAlMargine = false;
            }

            // A currency change is refused when scadenze are manual or when AllowChangeDivisa
            // declines it; in both cases the previous code is written back. Only an accepted
            // change reloads the currency info and the fixing visibility.
            if (Entity.Divisa != divisaPrecedente)
            {
                if (Entity.ScadenzeManuali)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione! Non è possibile cambiare la divisa in presenza di scadenze manuali. E' stato lasciato il vecchio valore"));
                    Entity.Divisa = divisaPrecedente;
                }
                else if (AllowChangeDivisa(divisaPrecedente))
                {
                    ImpostaInfoDivisa();
                    VisibilitaDivisaFixingTesta();
                }
                else
                {
                    Entity.Divisa = divisaPrecedente;
                }
            }

            // A different sezionale reloads its settings, margin controls and numbering, in that
            // order.
            if (Entity.SezionaleIva != sezionaleIvaPrecedente)
            {
                SezionaliIVA sezionaleIva = AlbeTorCommon.GetSezionaleIva(cz.AlbeTor, Entity.TipoRegistroIva,
                        checked((short)Entity.DataRegistrazione.Year), Entity.SezionaleIva);
                Entity.GestisciSezionaleIva(sezionaleIva);
                SettaIvaMargineGlobale(sezionaleIva.RegIvaMargineGlobale);
                RefreshNumerazioni();
            }

            // The previous condition is passed, so ImpostaInfoPagamento knows what was there
            // before the counterparty replaced it.
            if (Entity.CondizionePagamento != condizionePagamentoPrecedente)
            {
                ImpostaInfoPagamento(condizionePagamentoPrecedente);
            }

            GestisciSospensione();
            // Regenerates the automatic rows when a CliFor row already exists, or when the causale
            // is ventilated and the note has no rows yet. The && binds more tightly than ||, so
            // the empty-rows test belongs to the ventilation case only.
            if (Entity.GetRigheContabili<PrimaNotaRigaDocumento>().Where(a => a.TipoRiga == TipoRigaPrimaNota.CliFor).Count() != 0 ||
                (Entity.CausaleEDI.TipoVentilazione == TipoCorrispettivo.Ventilato) && Entity.GetRigheContabili<PrimaNotaRigaDocumento>().Count() == 0)
            {
                Entity.OldRitenuta = Entity.Ritenuta;
                AggiungeRigheAutomatiche();

            }

            // The default VAT row is added for every register except ventilated corrispettivi,
            // where ImpostaControlli keeps the VAT grid read-only.
            if (Entity.TipoRegistroIva != Pellarex.Enum.TipoRegistro.Corrispettivi ||
                (Entity.TipoRegistroIva == Pellarex.Enum.TipoRegistro.Corrispettivi && Entity.CausaleEDI.TipoVentilazione != TipoCorrispettivo.Ventilato))
            {
                Entity.AggiungiRigaIvaAutomatica(controparte.AliquotaIvaEDIDefault);
            }

            // With ReverseCharge off, the per-row reverse-charge flags are also cleared, so rows
            // never keep a flag the header no longer has.
            ImpostaVisibilitaColonnaReverseCharge();

            if (!Entity.ReverseCharge)
            {
                Entity.AzzeraFlagReverseChargeRighe();
            }

            OnDataChanged_Intracomunitario();

            GestisciControlliSeEntePubblico(controparte.EntePubblico);

            GestisciControlliAutofattura();

            // A counterparty without Percipiente drops the parcel data. Otherwise any existing
            // parcel data is re-pointed at the new anagrafica.
            if (!controparte.Percipiente)
            {
                Entity.SetDatiParcelle(null);
            }
            else if (Entity.GetDatiParcelle() != null)
            {
                Entity.GetDatiParcelle().IdAnagrafica = Entity.IdAnagrafica;
            }

            // Uses the same three-flag condition as GestisciDatiIntegrAutofatt.
            ImpostaTipoDocumentoCollegato(Entity.GeneraAutofattura || Entity.ReverseCharge || Entity.Intracomunitario);
        }

        /// <summary>
        /// When any of the three integration flags is on, unlocks the linked type and presets it
        /// from the linked causale's TipoDocumentoIntegrazione, if the entity returns a causale.
        /// When all flags are off it does nothing; GestisciDatiIntegrAutofatt clears the fields in
        /// that case.
        /// </summary>
        private void ImpostaTipoDocumentoCollegato(bool generaAutofatturaIntegrazione)
        {
            if (generaAutofatturaIntegrazione)
            {
                TipoDocCollegatoPA.IsReadOnly = false;
                string causaleContabileDocCollegato = Entity.GetCausaleContabileTipoDocumentoCollegato();
                if (!string.IsNullOrEmpty(causaleContabileDocCollegato))
                {
                    Entity.TipoDocPACollegato = AlbeTorCommon.GetCausaliContabili(cz.AlbeTor, causaleContabileDocCollegato).TipoDocumentoIntegrazione;
                }
            }
        }

        /// <summary>
        /// Shows a warning, without blocking, when GetDuplicatoDocumento finds a valid match for
        /// this note id, anagrafica, registration date, register, sezionale and number. The check
        /// only runs for Contabile invoices with WarningOff false, and it is skipped when there is
        /// no anagrafica or the number is blank.
        /// </summary>
        private void ControllaDocumentoGiaInserito()
        {
            if (Entity.IdAnagrafica == 0 || string.IsNullOrWhiteSpace(Entity.NumeroDocumento))
            {
                return;
            }

            // Every other condition is tested before the lookup, and && short-circuits, so the
            // data store is only queried when they all hold.
            if (!Entity.WarningOff && Entity.TipoPrimaNotaContDoc == Pellarex.Enum.TipoPrimaNotaContabileDoc.Contabile && Entity.TipoDocumento == Pellarex.Enum.TipologiaDocumento.Fattura &&
                AlbeTorCommon.GetDuplicatoDocumento(cz.AlbeTor, Entity.TipoDocumento, Entity.IdPrimaNota, Entity.IdAnagrafica, Entity.DataRegistrazione, Entity.TipoRegistro, Entity.SezionaleIva, Entity.NumeroDocumento).IsValid)
            {
                MessageList messageList = new MessageList();
                messageList.Add(new MessageItem("Il documento è già stato inserito"));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
            }
        }

        /// <summary>
        /// Accounting competence follows the document date or the registration date according to
        /// the company setting. The accounting exercise is then recomputed from the new date.
        /// </summary>
        private void ImpostaDataCompContabile()
        {
            if (Entity.Impostazioni.DataCompetenzaDaDataDocumento)
            {
                Entity.DataCompetenzaContabile = Entity.DataDocumento;
            }
            else
            {
                Entity.DataCompetenzaContabile = Entity.DataRegistrazione;
            }

            ImpostaEsercizioContabile();
        }

        /// <summary>
        /// IVA competence is left untouched while the note is suspended. DataPlafond is written
        /// only for Acquisti causali, even while suspended. Both take the document date or the
        /// registration date according to CompetenzaIvaDaDataDocumento.
        /// </summary>
        protected void ImpostaDateIva()
        {
            if (!Entity.InSospensione)
            {
                if (Entity.Impostazioni.CompetenzaIvaDaDataDocumento)
                {
                    Entity.DataCompetenzaIva = Entity.DataDocumento;
                }
                else
                {
                    Entity.DataCompetenzaIva = Entity.DataRegistrazione;
                }
            }

            // Reads CausaleEDI without a null check, so a causale must be loaded before this runs.
            if (Entity.CausaleEDI.TipoRegistro == Pellarex.Enum.TipoRegistro.Acquisti)
            {
                if (Entity.Impostazioni.CompetenzaIvaDaDataDocumento)
                {
                    Entity.DataPlafond = Entity.DataDocumento;
                }
                else
                {
                    Entity.DataPlafond = Entity.DataRegistrazione;
                }
            }
        }

        /// <summary>
        /// Chooses the counterparty browser view from TipoControparte. Any other type keeps the
        /// current view; OnInit starts it on Anagrafiche.
        /// </summary>
        protected void ImpostaViewNameCliforTesta()
        {
            switch (Entity.TipoControparte)
            {
                case Pellarex.Enum.TipoAnagraficaOperativa.Cliente:
                    IdAnagrafica.ViewName = "AnagraficaClienti";
                    break;
                case Pellarex.Enum.TipoAnagraficaOperativa.Fornitore:
                    IdAnagrafica.ViewName = "AnagraficaFornitori";
                    break;
                case Pellarex.Enum.TipoAnagraficaOperativa.CassaCorrispettivi:
                    IdAnagrafica.ViewName = "CasseCorrispettivi";
                    break;
                default:
                    break;
            }
        }
                
        /// <summary>
        /// Declarations of intent are not editable for corrispettivi cashes.
        /// </summary>
        private void ImpostaVisibilitaDichiarazioneIntento()
        {
            DichiarazioneIntenti.IsReadOnly = (Entity.TipoControparte == TipoAnagraficaOperativa.CassaCorrispettivi);
        }
        
        /// <summary>
        /// Central refresh of header read-only states from the causale and entity flags. It runs
        /// after causale setup, on load when a causale exists, and after Duplicate. It reads
        /// CausaleEDI without a null check, so a causale must be loaded.
        /// </summary>
        private void ImpostaControlli()
        {
            bool Corrispettivi = Entity.TipoControparte == TipoAnagraficaOperativa.CassaCorrispettivi;
            NoCassaCorrispettivi.IsReadOnly = Corrispettivi;
            NoDatiIntrastat.IsReadOnly = !Entity.Intracomunitario;
            GestisciControlliAutofattura();
            InSospensione.IsReadOnly = Entity.CausaleEDI.TipoRegistro == TipoRegistro.Corrispettivi || Entity.ChiusureCollegate || Entity.GeneraAutofattura;
            DataPlafond.IsReadOnly = !(Entity.CausaleEDI.TipoRegistro == TipoRegistro.Acquisti);
            DataCompetenza.IsReadOnly = !Entity.CausaleEDI.DataCompetenzaAbilitata;
            MonteAcquisti.IsReadOnly = !(Entity.CausaleEDI.TipoRegistro == TipoRegistro.Acquisti);
            EscludiDaElenco.IsReadOnly = (Entity.CausaleEDI.TipoRegistro == TipoRegistro.Corrispettivi && Entity.TipoControparte == TipoAnagraficaOperativa.CassaCorrispettivi);
            SetColonneIvaNascoste();
            // The accounting grid is locked for causali with operation Nessuna, and the VAT grid
            // for ventilated causali.
            RigheContabili.IsReadOnly = Entity.CausaleEDI.Operazione == OperazioneContabile.Nessuna;
            RigheIva.IsReadOnly = Entity.CausaleEDI.TipoVentilazione == TipoCorrispettivo.Ventilato;
        }

        /// <summary>
        /// Used when the registration date changes. It recomputes only the dates that follow the
        /// registration date: accounting competence when it is not taken from the document date,
        /// and IVA dates when the note is not suspended and they are not taken from the document
        /// date.
        /// </summary>
        private void ImpostaDateAutomatiche()
        {
            if (!Entity.Impostazioni.DataCompetenzaDaDataDocumento)
            {
                ImpostaDataCompContabile();
            }

            if (!Entity.InSospensione && !Entity.Impostazioni.CompetenzaIvaDaDataDocumento)
            {
                ImpostaDateIva();
            }
        }

        /// <summary>
        /// Only when the card is editing and validity dates are enabled, it keeps counterparty
        /// records whose FineValidita is on or after the registration date, or null. Corrispettivi
        /// cashes are filtered on the customer table like customers; other types get no filter.
        /// </summary>
        private void FiltraDataValiditaAnagrafica(BrowserFilterArg arg)
        {
            if (Entity != null && Entity.EntityState != CardEntityState.None && Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                switch (Entity.TipoControparte)
                {
                    case Pellarex.Enum.TipoAnagraficaOperativa.Cliente:
                    case Pellarex.Enum.TipoAnagraficaOperativa.CassaCorrispettivi:
                        arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                        arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                        arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.Equal, null));
                        break;
                    case Pellarex.Enum.TipoAnagraficaOperativa.Fornitore:
                        arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                        arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                        arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.Equal, null));
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Loads Intrastat data from the store the first time, then opens the Intrastat modal with
        /// the parameters generated by the entity and with a flag that is true in view state. A
        /// cancelled modal (null) leaves the entity's data unchanged.
        /// </summary>
        protected void ApriIntrastat()
        {
            if (Entity.TestaIntrastat == null)
            {
                DatiIntrastat datiDoc = AlbeTorIntrastat.GetIntrastat(cz.AlbeTor, Entity.TipoDocumento, Entity.IdDocumento);
                Entity.SetIntrastat(datiDoc);
            }
            ParametriGenerazioneIntrastat parametri = Entity.GeneraParametriIntrastat();
            // OnBeforeAction ensures the document date is filled before this modal can open.
            TestaIntrastat testa = ClientCommand.ShowModal<TestaIntrastat>("Intrastat", null, null, parametri, Entity.EntityState == CardEntityState.None);
            if (testa == null)
            {
                return;
            }

            Entity.SetIntrastat(testa);
        }

        /// <summary>
        /// Opens the linked activities as a customer for Cliente and as a supplier for every other
        /// counterparty type. The last flag is true only while editing with operator activity
        /// management on.
        /// </summary>
        private void VisualizzaAttivita()
        {
            AttivitaCollegateParamEntity parametri = new AttivitaCollegateParamEntity(Entity.TipoControparte == TipoAnagraficaOperativa.Cliente ? TipoAnagraficaClienteFornitoreLeads.Cliente : TipoAnagraficaClienteFornitoreLeads.Fornitore,
                                                                                        Entity.IdAnagrafica, Entity.TipoDocumento, Entity.IdDocumento,
                                                                                        Entity.EntityState != CardEntityState.None && Entity.Impostazioni.GestioneAttivitaOperatore);

            ClientCommand.ShowModal("AttivitaCollegate", null, null, parametri, false);
        }

        /// <summary>
        /// Prefills a new CRM event with the anagrafica, document type and id, and the company's
        /// accounting label, then opens the event card.
        /// </summary>
        private void InserisciAttivita()
        {
            ParametriAperturaAttivita parametri = new ParametriAperturaAttivita();
            parametri.IdAnagrafica = Entity.IdAnagrafica;
            parametri.TipoAnagrafica = Entity.TipoControparte == TipoAnagraficaOperativa.Cliente ? TipoAnagraficaClienteFornitoreLeads.Cliente : TipoAnagraficaClienteFornitoreLeads.Fornitore;
            parametri.TipoDocumento = Entity.TipoDocumento;
            parametri.IdDocumento = Entity.IdDocumento;
            // Example: document number 12 dated 5 March gives the type description followed by
            // "N.12 del" and the culture's short date.
            parametri.Subject = UtilityGestionale.DescrizioneTipologiaDocumento(Entity.TipoDocumento, true) + " N." + Entity.NumeroDocumento + " del " + Entity.DataDocumento.ToShortDateString();
            string etichettaContabilita = AlbeTorCommon.GetParametriCRM(cz.AlbeTor).EtichettaContabilita;
            parametri.Etichetta = etichettaContabilita;

            ClientCommand.ShowCard("GestioneEventi", null, parametri);
        }

        /// <summary>
        /// Opens the fixed-asset modal for the current accounting row. A row with no asset code and
        /// no asset anagrafica gets fresh parameters; otherwise the row's stored asset data are
        /// reused. On confirmation every returned field, including the category and asset code, is
        /// copied back to the row and the entity's asset causale.
        /// </summary>
        private void VisualizzaDettaglioCespiti()
        {
            // OnAllowAction only allows this action with a current row, so riga is expected to be
            // non-null here.
            PrimaNotaRigaContabileBase riga = RigheContabili.CurrentItem as PrimaNotaRigaContabileBase;

            DatiCespitiParamEntity parametri = new DatiCespitiParamEntity();

            CategorieCespiti categ = AlbeTorCommon.GetCategorieCespiti(cz.AlbeTor, riga.CategoriaCespite);

            // For a new asset the historical cost is the row's Dare VB amount, with quantity 1.
            // The acquisition date follows the company setting, and the cost centre comes from the
            // row if set, otherwise from the category.
            if (string.IsNullOrWhiteSpace(riga.CodiceCespite) && string.IsNullOrWhiteSpace(riga.DatiCespiti.AnagraficaCespite))
            {
                parametri.Categoria = riga.CategoriaCespite;
                parametri.CostoStorico = riga.ImportoDareVB;
                parametri.DataAcquisizione = AlbeTorCommon.GetParametriAziendaCespiti(cz.AlbeTor).DataAcquisizioneCespiteDaDocumento ? Entity.DataDocumento : Entity.DataRegistrazione;
                parametri.QuantitaAcquisto = 1;
                parametri.ContributoConcedente = riga.DatiCespiti.ContributoConcedente;
                parametri.DurataConcessione = riga.DatiCespiti.DurataConcessione;
                parametri.TipoAmmortamento = riga.DatiCespiti.TipoAmmortamento;
                if (!string.IsNullOrEmpty(riga.CentroDiCosto))
                {
                    parametri.CentroDiCosto = riga.CentroDiCosto;
                    parametri.Sottocentro = riga.SottocentroDiCosto;
                }
                else
                {
                    parametri.CentroDiCosto = categ.CentroDiCosto;
                    parametri.Sottocentro = categ.Sottocentro;
                }
                parametri.CodiceCespite = riga.CodiceCespite;
                parametri.EntityStateDocChiamante = Entity.EntityState;

                if (Entity.CausaleDatiCespiti != null)
                {
                    parametri.CausaleCespite = Entity.CausaleDatiCespiti;
                }
                else
                {
                    parametri.Proprieta = Entity.Proprieta;
                }
            }
            else
            {
                parametri = GetDatiCespitiModale(riga, categ.CentroDiCosto, categ.Sottocentro);
            }

            // The exercise is found with the same date used for acquisition. If its depreciation
            // has already run, the modal is opened with the last flag true, as it is in view
            // state.
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(cz.AlbeTor, AlbeTorCommon.GetParametriAziendaCespiti(cz.AlbeTor).DataAcquisizioneCespiteDaDocumento ? Entity.DataDocumento : Entity.DataRegistrazione);
            parametri.AmmortamentoEffettuato = esercizio.AmmortamentoEffettuato;

            DatiCespitiEntity entity = ClientCommand.ShowModal<DatiCespitiEntity>("DatiCespiti", null, null, parametri, Entity.EntityState == CardEntityState.None || esercizio.AmmortamentoEffettuato);
            if (entity != null)
            {
                riga.DatiCespiti.AnagraficaCespite = entity.AnagraficaCespite;
                riga.DatiCespiti.Descrizione = entity.Descrizione;
                riga.DatiCespiti.CostoStoricoVB = entity.CostoStorico;
                riga.DatiCespiti.Categoria = entity.Categoria;
                riga.DatiCespiti.Classe = entity.Classe;
                riga.DatiCespiti.SottoClasse = entity.Sottoclasse;
                riga.DatiCespiti.PercentualeFiscale = entity.PercentualeFiscale;
                riga.DatiCespiti.AbilitaAmmCivilistico = entity.AbilitaAmmortamentoCivilistico;
                riga.DatiCespiti.PercentualeCivilistica = entity.PercentualeCivilistica;
                riga.DatiCespiti.DataInizioVitaUtile = entity.DataInizioVitaUtile;
                riga.DatiCespiti.DataFineVitaUtile = entity.DataFineVitaUtile;
                riga.DatiCespiti.DurataVitaUtile = entity.DurataVitaUtile;
                riga.DatiCespiti.IdRigaPrimaNota = riga.IdRiga;
                riga.DatiCespiti.ManutenzioneOrdinaria = entity.ManutenzioneOrdinaria;
                riga.DatiCespiti.PercentualeDeducibile = entity.PercentualeDeducibile;
                riga.DatiCespiti.QtaAcquisto = entity.QuantitaAcquisto;
                riga.CategoriaCespite = entity.Categoria;
                riga.DatiCespiti.ContributoConcedente = entity.ContributoConcedente;
                riga.DatiCespiti.DurataConcessione = entity.DurataConcessione;
                riga.DatiCespiti.TipoAmmortamento = entity.TipoAmmortamento;
                riga.DatiCespiti.CentroDiCosto = entity.CentroDiCosto;
                riga.DatiCespiti.Sottocentro = entity.Sottocentro;
                Entity.CausaleDatiCespiti = entity.CausaleCespite;
                riga.CodiceCespite = entity.CodiceCespite;
            }
        }

        /// <summary>
        /// Copies the row's stored asset data into modal parameters. The cost centre comes from the
        /// caller, which passes the category's. The entity's asset causale is passed when set,
        /// otherwise the document property.
        /// </summary>
        private DatiCespitiParamEntity GetDatiCespitiModale(PrimaNotaRigaContabileBase riga, string centroDiCosto, string sottocentro)
        {
            DatiCespitiParamEntity parametri = new DatiCespitiParamEntity();
            parametri.AbilitaAmmortamentoCivilistico = riga.DatiCespiti.AbilitaAmmCivilistico;
            parametri.AnagraficaCespite = riga.DatiCespiti.AnagraficaCespite;
            parametri.Categoria = riga.CategoriaCespite;
            parametri.Classe = riga.DatiCespiti.Classe;
            parametri.CostoStorico = riga.DatiCespiti.CostoStoricoVB;
            parametri.DataFineVitaUtile = riga.DatiCespiti.DataFineVitaUtile;
            parametri.DataInizioVitaUtile = riga.DatiCespiti.DataInizioVitaUtile;
            parametri.Descrizione = riga.DatiCespiti.Descrizione;
            parametri.DurataVitaUtile = riga.DatiCespiti.DurataVitaUtile;
            parametri.PercentualeCivilistica = riga.DatiCespiti.PercentualeCivilistica;
            parametri.PercentualeFiscale = riga.DatiCespiti.PercentualeFiscale;
            parametri.Sottoclasse = riga.DatiCespiti.SottoClasse;
            parametri.CodiceCespite = riga.CodiceCespite;
            parametri.QuantitaAcquisto = riga.DatiCespiti.QtaAcquisto;
            parametri.ManutenzioneOrdinaria = riga.DatiCespiti.ManutenzioneOrdinaria;
            parametri.PercentualeDeducibile = riga.DatiCespiti.PercentualeDeducibile;
            parametri.ContributoConcedente = riga.DatiCespiti.ContributoConcedente;
            parametri.DurataConcessione = riga.DatiCespiti.DurataConcessione;
            parametri.TipoAmmortamento = riga.DatiCespiti.TipoAmmortamento;
            parametri.CentroDiCosto = centroDiCosto;
            parametri.Sottocentro = sottocentro;
            parametri.IdDoc = Entity.IdPrimaNota;
            parametri.EntityStateDocChiamante = Entity.EntityState;
            if (Entity.CausaleDatiCespiti != null)
            {
                parametri.CausaleCespite = Entity.CausaleDatiCespiti;
            }
            else
            {
                parametri.Proprieta = Entity.Proprieta;
            }
            return parametri;
        }

        /// <summary>
        /// The ReverseCharge column of the VAT grid is visible only while the header flag is on.
        /// </summary>
        protected void ImpostaVisibilitaColonnaReverseCharge()
        {
            if (Entity.ReverseCharge)
            {
                RigheIva.HiddenColumns.Remove("ReverseCharge");
            }
            else
            {
                RigheIva.HiddenColumns.Add("ReverseCharge");
            }
        }

        /// <summary>
        /// The MonteAcquisti column of the VAT grid is visible only while the header flag is on.
        /// </summary>
        private void ImpostaVisibilitaColonnaMonteAcquisti()
        {
            if (Entity.MonteAcquisti)
            {
                RigheIva.HiddenColumns.Remove("MonteAcquisti");
            }
            else
            {
                RigheIva.HiddenColumns.Add("MonteAcquisti");
            }
        }

        /// <summary>
        /// Hides TipoBlackList by default and shows it only when FiscalitaAgevolata is on, the
        /// causale is not Acquisti, its VAT sign is not negative, and at least one row uses an
        /// excluded/exempt rate. The first such row ends the scan.
        /// </summary>
        private void ImpostaVisibilitaColonnaTipoBlackList()
        {
            RigheIva.HiddenColumns.Add("TipoBlackList");
            if (!Entity.FiscalitaAgevolata)
            {
                return;
            }
            if (Entity.CausaleEDI.TipoRegistro == TipoRegistro.Acquisti)
            {
                return;
            }
            // A negative VAT sign means the rows are inverted, and in that case the column stays
            // hidden.
            if (Entity.CausaleEDI.SegnoIVA == Segno.Negativo)    //inversione riga
            {
                return;
            }
            foreach (var rigaIva in Entity.RigheIva)
            {
                if (!string.IsNullOrEmpty(rigaIva.CodiceIva))
                {
                    Pellarex.Common.AliquotaIva aliquota = Entity.AliquoteIvaEDI.Where(a => a.Iva == rigaIva.CodiceIva).FirstOrDefault();
                    if (aliquota != null && aliquota.TipologiaIva == Pellarex.Enum.TipoIva.EsclusaOEsente)
                    {
                        RigheIva.HiddenColumns.Remove("TipoBlackList");
                        return;
                    }
                }
            }
        }
        #endregion

        #region Commesse e CDC
        /// <summary>
        /// With ControlloDiGestione enabled, re-runs the commessa amount handler for every row that
        /// generates a commessa movement, as if its amount had just changed.
        /// </summary>
        private void AggiornaMovimentoCOMCollegato()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.ControlloDiGestione))
            {
                List<PrimaNotaRigaContabileBase> lstRigheAggiorna = Entity.GetRigheContabili<PrimaNotaRigaDocumento>().Where(r => r.GeneraMovimentoAnaliticoCom).ToList<PrimaNotaRigaContabileBase>();
                foreach (PrimaNotaRigaContabileBase rigaPNCont in lstRigheAggiorna)
                {
                    OnDataSlaveChanged_RigheContabili_Commesse_Importo(rigaPNCont);
                }
            }
        }

        /// <summary>
        /// Same pattern for cost-centre details, on rows that generate a cost-centre movement.
        /// </summary>
        private void AggiornaMovimentoCDCDettagliCollegato()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.ControlloDiGestione))
            {
                List<PrimaNotaRigaContabileBase> lstRigheAggiorna = Entity.GetRigheContabili<PrimaNotaRigaDocumento>().Where(r => r.GeneraMovimentoAnaliticoCDC).ToList<PrimaNotaRigaContabileBase>();
                foreach (PrimaNotaRigaContabileBase rigaPNCont in lstRigheAggiorna)
                {
                    OnDataSlaveChanged_RigheContabili_CdcDettagli_Importo(rigaPNCont);
                }
            }
        }

        /// <summary>
        /// Same pattern for cost centres, on the same set of rows as the details update.
        /// </summary>
        private void AggiornaMovimentoCDCCollegato()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.ControlloDiGestione))
            {
                List<PrimaNotaRigaContabileBase> lstRigheAggiorna = Entity.GetRigheContabili<PrimaNotaRigaDocumento>().Where(r => r.GeneraMovimentoAnaliticoCDC).ToList<PrimaNotaRigaContabileBase>();
                foreach (PrimaNotaRigaContabileBase rigaPNCont in lstRigheAggiorna)
                {
                    OnDataSlaveChanged_RigheContabili_CentriDiCosto_Importo(rigaPNCont);
                }
            }
        }
        #endregion

        /// <summary>
        /// After base initialisation, sets the lookup views and attaches the browser filters and
        /// VAT grid events. The linked document type starts locked, and InvioProgrammato is never
        /// offered in the linked status list.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            // Impostazioni
            CodProprieta.ViewName = "ProprietaPrimeNoteDoc";
            IdAnagrafica.ViewName = "Anagrafiche";
            TipoDocumentoPA.ViewName = "TipologieDocumentoPA";

            TipoDocumentoPA.BrowserFilter = TipoDocumentoPA_BrowserFilter;
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;
            CodCausale.BrowserFilter = Causale_BrowserFilter;
            CodProprieta.BrowserFilter = Proprieta_BrowserFilter;
            Sezionale.BrowserFilter = Sezionale_BrowserFilter;

            // Righe Iva
            RigheIva_CodiceIva.BrowserFilter = RigheIva_CodiceIva_BrowserFilter;
            RigheIva.BeforeDelete = RigheIva_BeforeDelete;
            RigheIva.AfterDelete = RigheIva_AfterDelete;
            RigheIva.BeforeDataEdit = RigheIva_BeforeDataEdit;
            DichiarazioneIntenti.ViewName = "DichiarazioniIntento";
            DichiarazioneIntenti.BrowserFilter = DichiarazioneIntenti_BrowserFilter;
            DichiarazioneIntenti2.ViewName = "DichiarazioniIntento";
            DichiarazioneIntenti2.BrowserFilter = DichiarazioneIntenti2_BrowserFilter;
            TipoDocCollegatoPA.ViewName = "TipologieDocumentoPA";
            TipoDocCollegatoPA.BrowserFilter = TipoDocCollegatoPA_BrowserFilter;
            TipoDocCollegatoPA.IsReadOnly = true;
            // Hiding the value only removes it from the choices; an InvioProgrammato already
            // stored is left as it is.
            StatoDocCollegatoPA.HiddenValues.Add((int)Pellarex.Enum.StatoDocumentoPA.InvioProgrammato);
        }

        /// <summary>
        /// Sets the initial control state for a loaded note. The counterparty is locked when there
        /// is no causale or closures are linked. Without a causale, the counterparty view and
        /// ImpostaControlli are skipped, so those controls keep their current state until a causale
        /// is chosen. It ends with the withholding percentage fill and the PA status lock.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Anagrafica
            IdAnagrafica.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CausaleContabile) || Entity.ChiusureCollegate;
            ImpostaVisibilitaColonnaReverseCharge();

            // Sezionale
            if (Entity.TipoDocumento == TipologiaDocumento.AutofatturaDocPA)
            {
                // AutofatturaDocPA documents pick from provisional accounting sezionali, matching
                // the exercise filter in Sezionale_BrowserFilter; other documents pick from IVA
                // sezionali.
                Sezionale.ViewName = "SezionaliContabiliProvv";
            }
            else
            {
                Sezionale.ViewName = "SezionaliIva";
            }

            // Tipo conto testa
            if (!string.IsNullOrWhiteSpace(Entity.CausaleContabile))
            {
                ImpostaViewNameCliforTesta();
            }

            // ImpostaControlli reads CausaleEDI, so it only runs when a causale is present.
            if (!string.IsNullOrWhiteSpace(Entity.CausaleContabile))
            {
                ImpostaControlli();
            }

            // Monte acquisti, se la prima nota è di acquisti e la flag monte acquisti e visibile nasconde mette come hidden la colonna acquisti
            ImpostaVisibilitaColonnaMonteAcquisti();

            RigheIva_CodiceIva.ViewName = "AliquoteIva";

            ImpostaVisibilitaColonnaTipoBlackList();

            AbilitaControlliRitenutaAcconto();
            // Se devo ereditare le percentuali di ritenuta di acconto dalla scheda azienda, allora lo faccio per documento. In questo caso, se la percentuale è 0, vuol dire che o non è stata inserita mai, oppure che nella causale per quella tipologia personale (impreso, autonomo, altro) la percentuale è 0. Imposto quindi la percentuale inserita in scheda azienda 
            if (Entity.IdDocumentoCollegato == 0 && Entity.TipoDocumento != Pellarex.Enum.TipologiaDocumento.RicevutaFiscale)
            {
                if (Entity.SoggettoARitenutaAccontoAttiva && Entity.PercentualeRitenutaAccontoAttiva == 0)
                {
                    Entity.PercentualeRitenutaAccontoAttiva = Entity.PercentualeRitenutaAccontoAttivaAzienda;
                }
            }

            // Margin controls are locked for separate activities, for notes not al margine and for
            // Acquisti registers.
            EscludiMargine.IsReadOnly = Entity.GestioneAttivitaSeparate || !Entity.PrimaNotaAlMargine || Entity.TipoRegistroIva == TipoRegistro.Acquisti;
            CostoEsportato.IsReadOnly = Entity.GestioneAttivitaSeparate || !Entity.PrimaNotaAlMargine || Entity.TipoRegistroIva == TipoRegistro.Acquisti;

            // The second declaration can only be chosen when a main declaration of Importo type is
            // set.
            DichiarazioneIntenti2.IsReadOnly = Entity.IdDichiarazione == 0 || (Entity.IdDichiarazione != 0 && Entity.TipoDichiarazionePrincipale != TipoDichiarazioneIntento.Importo);
            // A note with no document id cannot edit the linked type yet. This overrides the state
            // ImpostaControlli may have set through GestisciDatiIntegrAutofatt.
            if (Entity.IdDocumento == 0)
            {
                TipoDocCollegatoPA.IsReadOnly = true;
            }

            AbilitaStatoDocumentoPA();
        }

        /// <summary>
        /// After the base extracts the parcel results, the VAT summary becomes VAT rows and the
        /// accounting section is rebuilt without notifications. Both arguments are false: no
        /// counter-entries and no split payment.
        /// </summary>
        protected override void EstraiDatiParcella()
        {
            base.EstraiDatiParcella();
            Entity.AggiungiRigheIvaPercipiente(Entity.ResultDatiParcella.CastellettoIva);
            RunWithoutNotification(delegate
            {
                Entity.GestisciRigheSezioneContabile(false, false);
            });
        }

        /// <summary>
        /// Dispatches on the changed property after the base handler has run. Several cases store
        /// OldRitenuta/OldIdAnagrafica first and then trigger row rebuilds, so those assignments
        /// must stay ahead of the rebuild calls.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                // A counterparty change is first checked against linked closures and block
                // messages. Then the counterparty is applied, the main declaration is reloaded,
                // and the withholding controls, manual scadenze, margin exclusion and analytic
                // data are updated.
                case "IdAnagrafica":
                    // Anagrafica blocata o emessa, Messaggio Blocco e Errore, domanda (Si/No) se voglio continuare con il cambiamento dell'anagrafica

                    if (Entity.IdAnagrafica == 0)
                    {
                        // Clearing the anagrafica (0) is accepted with no further work, before the
                        // old values are stored.
                        return;
                    }

                    // OldIdAnagrafica takes the event's old value, so later rebuilds know which
                    // anagrafica the current rows were built for.
                    Entity.OldRitenuta = Entity.Ritenuta;
                    Entity.OldIdAnagrafica = (int)e.OldValue;

                    // Once scadenze are closed the counterparty cannot change, and the previous id
                    // is written back after the message.
                    if (Entity.ChiusureCollegate)
                    {
                        MessageList messageList = new MessageList();
                        messageList.Add(new MessageItem("Impossibile modificare l'anagrafica. Il documento ha già delle rate chiuse", -1, "IdAnagrafica"));
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                        Entity.IdAnagrafica = (int)e.OldValue;
                        return;
                    }

                    ContropartePrimaNotaResult c_result = null;

                    // Counterparty data are read as of the document date, or as of the
                    // registration date when no document date is set.
                    if (Entity.DataDocumento == DBHelper.NullDateValue)
                    {
                        c_result = AlbeTorContabilita.GetContropartePrimaNotaResult(cz.AlbeTor, Entity.TipoControparte, Entity.IdAnagrafica, Entity.CausaleContabile, Entity.DataRegistrazione);
                    }
                    else
                    {
                        c_result = AlbeTorContabilita.GetContropartePrimaNotaResult(cz.AlbeTor, Entity.TipoControparte, Entity.IdAnagrafica, Entity.CausaleContabile, Entity.DataDocumento);
                    }

                    // A refused counterparty is rolled back to the previous id. The code below
                    // still runs, using the restored id.
                    if (AnagraficaBloccata(c_result.MessaggioBlocco))
                    {
                        Entity.IdAnagrafica = (int)e.OldValue;
                    }
                    else
                    {
                        SetControparte(c_result);
                    }

                    // Main declaration details are reloaded at the document date, so the
                    // second-declaration lock below sees the current type.
                    DichiarazioneIntento ddi = AlbeTorCommon.GetDichiarazioneIntento(cz.AlbeTor, Entity.IdDichiarazione, Entity.DataDocumento);
                    if (ddi.IsValid)
                    {
                        Entity.TipoDichiarazionePrincipale = ddi.TipoDichiarazione;
                        Entity.IvaDichiarazionePrincipale = ddi.Iva;
                    }
                    DichiarazioneIntenti2.IsReadOnly = Entity.IdDichiarazione == 0 || (Entity.IdDichiarazione != 0 && Entity.TipoDichiarazionePrincipale != TipoDichiarazioneIntento.Importo);

                    AbilitaControlliRitenutaAcconto();
                    // With manual scadenze the installments are moved to the new anagrafica, and
                    // any payment condition is cleared.
                    if (Entity.ScadenzeManuali && Entity.IdAnagrafica != (int)e.OldValue)
                    {
                        Entity.ScadenzeApertura.ForEach(s => { s.IdAnagrafica = Entity.IdAnagrafica; });
                    }
                    if (Entity.ScadenzeManuali && !string.IsNullOrEmpty(Entity.CondizionePagamento))
                    {
                        Entity.CondizionePagamento = string.Empty;
                    }
                    // When the sezionale keeps a global margin register and activities are not
                    // separate, the exclusion default follows the counterparty and the
                    // exported-cost lock follows the exclusion.
                    SezionaliIVA sezionaleIvaEntity = AlbeTorCommon.GetSezionaleIva(cz.AlbeTor, Entity.TipoRegistroIva, checked((short)Entity.DataRegistrazione.Year), Entity.SezionaleIva);
                    if (!Entity.GestioneAttivitaSeparate && sezionaleIvaEntity.RegIvaMargineGlobale)
                    {
                        Entity.EscludiRegIvaMargine = c_result.EscludiRegistroIvaAlMargine;
                        CostoEsportato.IsReadOnly = !Entity.EscludiRegIvaMargine;
                    }
                    // With ControlloDiGestione enabled, the analytic info of every accounting row
                    // is rebuilt for the new counterparty type.
                    if (LicenseHelper.IsEnabled(ModuliGestionali.ControlloDiGestione))
                    {
                        foreach (PrimaNotaRigaContabileBase riga in Entity.GetRigheContabili())
                        {
                            AggiornaInfoAnaliticheRigaCont(riga, Entity.TipoControparte);
                        }
                    }
                    break;
                case "CausaleContabile":
                    OnDataChanged_CausaleContabile();
                    break;
                case "SezionaleIva":
                    OnDataChanged_SezionaleIva();
                    break;
                case "InSospensione":
                    GestisciSospensione();
                    break;
                // Marks margin registrations for refresh. Linked dates are then updated
                // automatically, according to the answer already given on the document-date
                // change, or after asking now. Nothing is recomputed when both dates come from the
                // document date.
                case "DataRegistrazione":
                    Entity.RegistrazioniMargineDaAggiornare = true;
                    if (!Entity.Impostazioni.DataCompetenzaDaDataDocumento || !Entity.Impostazioni.CompetenzaIvaDaDataDocumento)
                    {
                        // Modifica automatica
                        if (Entity.GestioneAutomaticaDate)
                        {
                            ImpostaDateAutomatiche();
                        }
                        else if (mNonChiedereAggiornamentoDataRegistrazione)
                        {
                            if (mAggiornaDataRegistrazione)
                            {
                                ImpostaDateAutomatiche();
                            }
                        }
                        else
                        {
                            if (ClientCommand.ShowUserMessage(new TextItem("Si desidera modificare le date collegate?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                            {
                                ImpostaDateAutomatiche();
                            }
                        }
                    }
                    // Analytic movement dates follow in every case. The stored yes is used only
                    // once, because it is reset at the end of each registration-date change.
                    Entity.AggiornaDateMovimentoAnalitico();
                    mAggiornaDataRegistrazione = false;
                    break;
                case "NumeroDocumento":
                    ControllaNumeroDocumento(e.OldValue);
                    break;
                // A blank Partita is first reassigned from the document numbering. Accounting rows
                // carrying the old value, and scadenze carrying it or none, then take the current
                // one. Example: old A1 and new A2: rows with A1 become A2, rows with B7 are kept,
                // and scadenze with a blank partita also become A2.
                case "Partita":
                    if (string.IsNullOrWhiteSpace(Entity.Partita))
                    {
                        Entity.AssegnaInformazioniNumerazione(Entity.NumerazioneDocumentoEDI, false);
                    }

                    // The old value comes from the event, because the entity already holds the new
                    // one.
                    string oldPartita = (string)e.OldValue;

                    foreach (PrimaNotaRigaDocumento exItem in Entity.GetRigheContabili<PrimaNotaRigaDocumento>().Where(a => a.Partita == oldPartita))
                    {
                        exItem.Partita = Entity.Partita;
                    }
                    if (Entity.ScadenzeApertura != null)
                    {
                        foreach (RigaScadenza dueS in Entity.ScadenzeApertura.Where(a => a.Partita == oldPartita || string.IsNullOrWhiteSpace(a.Partita)))
                        {
                            dueS.Partita = Entity.Partita;
                        }
                    }
                    break;
                // Reverse charge drives the VAT column and row flags, the mutually exclusive
                // controls and the linked document type.
                case "ReverseCharge":
                    ImpostaVisibilitaColonnaReverseCharge();
                    if (!Entity.ReverseCharge)
                    {
                        Entity.AzzeraFlagReverseChargeRighe();
                    }
                    GestisciControlliAutofattura();
                    ImpostaTipoDocumentoCollegato(Entity.GeneraAutofattura || Entity.ReverseCharge || Entity.Intracomunitario);
                    break;
                case "Intracomunitario":
                    OnDataChanged_Intracomunitario();
                    GestisciControlliAutofattura();
                    ImpostaTipoDocumentoCollegato(Entity.GeneraAutofattura || Entity.ReverseCharge || Entity.Intracomunitario);
                    break;
                // Autofattura also locks suspension and the document status; SetStatoDocumentoPA
                // resets that status to DaGenerare.
                case "GeneraAutofattura":
                    GestisciControlliAutofattura();
                    InSospensione.IsReadOnly = Entity.CausaleEDI.TipoRegistro == TipoRegistro.Corrispettivi || Entity.ChiusureCollegate || Entity.GeneraAutofattura;
                    ImpostaTipoDocumentoCollegato(Entity.GeneraAutofattura || Entity.ReverseCharge || Entity.Intracomunitario);
                    AbilitaStatoDocumentoPA();
                    SetStatoDocumentoPA();
                    break;
                // The header flag is shown as a VAT-grid column and pushed onto every VAT row.
                case "MonteAcquisti":
                    ImpostaVisibilitaColonnaMonteAcquisti();
                    Entity.ImpostaFlagMonteAcquistiRigheIva(Entity.MonteAcquisti);
                    break;
                // The rows are always rebuilt with true first. Turning the subject flag off also
                // ends manual mode and zeroes the four withholding amounts. Otherwise a zero
                // percentage is filled from the counterparty, then from the company, and the rows
                // are rebuilt with false only when a withholding amount exists.
                case "PercentualeRitenutaAccontoAttiva":
                case "SoggettoARitenutaAccontoAttiva":
                    Entity.OldRitenuta = Entity.Ritenuta;
                    Entity.OldIdAnagrafica = Entity.IdAnagrafica;
                    AbilitaControlliRitenutaAcconto();
                    if (!Entity.SoggettoARitenutaAccontoAttiva)
                    {
                        Entity.RitenutaAccontoManuale = false;
                    }
                    if (!Entity.RitenutaAccontoManuale)
                    {
                        Entity.CalcolaRitenutaAccontoAttiva();
                    }
                    Entity.GestisciRigheGirocontoRAA(true);
                    if (!Entity.SoggettoARitenutaAccontoAttiva)
                    {
                        Entity.ImponibileIrpef = 0;
                        Entity.Ritenuta = 0;
                        Entity.ImponibileIrpefVB = 0;
                        Entity.RitenutaVB = 0;
                    }
                    else
                    {
                        // Example: counterparty 0% and company 20% gives 20; counterparty 4% gives
                        // 4 and the company value is not read.
                        if (Entity.PercentualeRitenutaAccontoAttiva == 0)
                        {
                            ContropartePrimaNotaResult controparteInfo = AlbeTorContabilita.GetContropartePrimaNotaResult(cz.AlbeTor, Entity.TipoControparte, Entity.IdAnagrafica, Entity.CausaleContabile, Entity.DataDocumento);
                            if (controparteInfo.PercentualeRitenutaAccontoAttiva != 0)
                            {
                                Entity.PercentualeRitenutaAccontoAttiva = controparteInfo.PercentualeRitenutaAccontoAttiva;
                            }
                            else
                            {
                                Entity.PercentualeRitenutaAccontoAttiva = Entity.PercentualeRitenutaAccontoAttivaAzienda;
                            }
                        }
                        // Ritenuta here is the value CalcolaRitenutaAccontoAttiva produced above,
                        // before the percentage was filled, unless the note is in manual mode.
                        if (Entity.Ritenuta != 0)
                        {
                            Entity.GestisciRigheGirocontoRAA(false);
                        }
                    }
                    break;
                // When manual mode is left, the withholding is recalculated. Zero withholding only
                // runs the true rebuild; otherwise true and then false run, but only when VAT rows
                // exist. Entering manual mode only refreshes the controls.
                case "RitenutaAccontoManuale":
                    AbilitaControlliRitenutaAcconto();
                    Entity.OldRitenuta = Entity.Ritenuta;
                    Entity.OldIdAnagrafica = Entity.IdAnagrafica;
                    // The same true/false sequence is repeated in the Ritenuta and ImponibileIrpef
                    // cases.
                    if (!Entity.RitenutaAccontoManuale)
                    {
                        Entity.CalcolaRitenutaAccontoAttiva();
                        if (Entity.Ritenuta == 0)
                        {
                            Entity.GestisciRigheGirocontoRAA(true);
                        }
                        else
                        {
                            if (Entity.RigheIva.Count() != 0)
                            {
                                Entity.GestisciRigheGirocontoRAA(true);
                                Entity.GestisciRigheGirocontoRAA(false);
                            }
                        }
                    }
                    break;
                // A valid declaration sets the exemption with its VAT code and becomes the main
                // one with its code and type. An invalid or cleared id resets both declaration ids
                // and the exemption code. Totals are recalculated at the end.
                case "IdDichiarazione":                    
                    if (Entity.IdDichiarazione != 0)
                    {
                        DichiarazioneIntento dich = AlbeTorCommon.GetDichiarazioneIntento(cz.AlbeTor, Entity.IdDichiarazione, Entity.DataDocumento);
                        if (dich.IsValid)
                        {
                            Entity.SetEsenzione(true, dich.Iva);
                            Entity.IdDichiarazione = dich.IdDichiarazione;                            
                            Entity.IvaDichiarazionePrincipale = dich.Iva;
                            Entity.TipoDichiarazionePrincipale = dich.TipoDichiarazione;
                        }
                        else
                        {
                            Entity.SetEsenzione(true, string.Empty);
                            Entity.IdDichiarazione = 0;                            
                            Entity.IdDichiarazione2 = 0;
                        }
                    }
                    else
                    {
                        Entity.SetEsenzione(false, string.Empty);
                        Entity.IdDichiarazione = 0;
                        Entity.IdDichiarazione2 = 0;                        
                    }

                    // Example: a note with a single VAT row whose taxable amount is 0 takes the
                    // exempt rate code; two rows, or one with a taxable amount, are left alone.
                    if (Entity.RigheIva.Count() == 1 && !string.IsNullOrWhiteSpace(Entity.AliquotaIvaEsente) && Entity.RigheIva[0].Imponibile == 0)
                    {
                        Entity.RigheIva[0].CodiceIva = Entity.AliquotaIvaEsente;
                    }
                    DichiarazioneIntenti2.IsReadOnly = Entity.IdDichiarazione == 0 || (Entity.IdDichiarazione != 0 && Entity.TipoDichiarazionePrincipale != TipoDichiarazioneIntento.Importo);
                    Entity.CalcolaTotali();
                    break;
                // Marks margin registrations for refresh. For customer or supplier counterparties
                // with a document date, it selects the declaration valid at that date or clears
                // it, and the exemption follows.
                case "DataDocumento":
                    Entity.RegistrazioniMargineDaAggiornare = true;
                    if (!DBHelper.IsNullDate(Entity.DataDocumento) && Entity.IdAnagrafica > 0 && Entity.TipoControparte != Pellarex.Enum.TipoAnagraficaOperativa.CassaCorrispettivi)
                    {
                        // The enum cast keeps the numeric value of TipoControparte.
                        DichiarazioneIntento dich = AlbeTorCommon.GetDichiarazioneIntento(cz.AlbeTor, (Pellarex.Enum.TipoAnagrafica)Entity.TipoControparte,
                            (int)Entity.IdAnagrafica, Entity.DataDocumento);
                        if (dich.IsValid)
                        {
                            Entity.IdDichiarazione = dich.IdDichiarazione;
                            Entity.SetEsenzione(true, dich.Iva);
                        }
                        else
                        {
                            Entity.IdDichiarazione = 0;
                            Entity.SetEsenzione(false, string.Empty);
                        }
                    }
                    break;
                // OldRitenuta is taken from the event's old value rather than from the current
                // amount, because Ritenuta is the field that changed. The VB amount is converted
                // with the document's exchange. Rows are rebuilt only in manual mode.
                case "Ritenuta":
                    Entity.OldRitenuta = (decimal)e.OldValue;
                    Entity.OldIdAnagrafica = Entity.IdAnagrafica;
                    Entity.RitenutaVB = Entity.CambioEDI.ControvaloreVB(Entity.Ritenuta);
                    if (Entity.RitenutaAccontoManuale)
                    {
                        if (Entity.Ritenuta == 0)
                        {
                            Entity.GestisciRigheGirocontoRAA(true);
                        }
                        else
                        {
                            if (Entity.RigheIva.Count() != 0)
                            {
                                Entity.GestisciRigheGirocontoRAA(true);
                                Entity.GestisciRigheGirocontoRAA(false);
                            }
                        }
                    }
                    break;
                // Same rebuild as the Ritenuta case, run only in manual mode, with no snapshot
                // taken.
                case "ImponibileIrpef":
                    if (Entity.RitenutaAccontoManuale)
                    {
                        if (Entity.Ritenuta == 0)
                        {
                            Entity.GestisciRigheGirocontoRAA(true);
                        }
                        else
                        {
                            if (Entity.RigheIva.Count() != 0)
                            {
                                Entity.GestisciRigheGirocontoRAA(true);
                                Entity.GestisciRigheGirocontoRAA(false);
                            }
                        }
                    }
                    break;
                // Reapplies the current IVA sezionale settings after a property change.
                case "Proprieta":
                    SezionaliIVA sezionaleIvaProprieta = AlbeTorCommon.GetSezionaleIva(cz.AlbeTor, Entity.TipoRegistroIva,
                        checked((short)Entity.DataRegistrazione.Year), Entity.SezionaleIva);
                    Entity.GestisciSezionaleIva(sezionaleIvaProprieta);
                    break;
                // Excluding the note from the margin register turns PrimaNotaAlMargine off and
                // unlocks the exported cost. Including it again zeroes and locks the cost but does
                // not turn PrimaNotaAlMargine back on.
                case "EscludiRegIvaMargine":
                    if (Entity.EscludiRegIvaMargine)
                    {
                        Entity.PrimaNotaAlMargine = false;
                        CostoEsportato.IsReadOnly = false;
                    }
                    else
                    {
                        Entity.CostoAcquistoBeneEsportato = 0;
                        CostoEsportato.IsReadOnly = true;
                    }
                    break;
                // Any change to a competence date means the margin registrations must be
                // refreshed.
                case "DataCompetenzaIva":
                case "DataCompetenzaContabile":
                    Entity.RegistrazioniMargineDaAggiornare = true;
                    break;
                // Both status cases compare the new value with the stored previous value and may
                // write that previous value back.
                case nameof(PrimaNotaDocumentoEntity.StatoDocPACollegato):
                    CheckStati();
                    break;
                case nameof(TipoDocumentoPA):
                    AbilitaStatoDocumentoPA();
                    SetStatoDocumentoPA();
                    break;
                case nameof(PrimaNotaDocumentoEntity.StatoDocPA):
                    OnDataChanged_StatoDocumentoPA();
                    break;
            }
        }

        /// <summary>
        /// Autofattura always locks the document status; otherwise it is editable only for type
        /// TD28.
        /// </summary>
        private void AbilitaStatoDocumentoPA()
        {
            if (Entity.GeneraAutofattura)
            {
                StatoDocumentoPA.IsReadOnly = true;
            }
            else
            {
                StatoDocumentoPA.IsReadOnly = Entity.TipoDocumentoPA != "TD28";
            }
        }

        /// <summary>
        /// Uses the same condition as AbilitaStatoDocumentoPA, so a status that cannot be edited is
        /// reset to DaGenerare.
        /// </summary>
        private void SetStatoDocumentoPA()
        {
            if (Entity.GeneraAutofattura || Entity.TipoDocumentoPA != "TD28")
            {
                Entity.StatoDocPA = Pellarex.Enum.StatoDocumentoPA.DaGenerare;
            }
        }

        /// <summary>
        /// Only while editing, validates a manual change of the linked status against
        /// OldStatoDocPACollegato. A refused value is written back after the message. From
        /// DaGenerare or DaRigenerare only Escluso is allowed. Generato cannot return to DaGenerare
        /// or DaRigenerare. Scartato cannot go to DaGenerare, DaRigenerare, Generato or Escluso.
        /// MancataConsegna allows Consegnato or Rifiutato, Inviato allows Consegnato or
        /// MancataConsegna, Rifiutato allows Consegnato, and Escluso allows DaGenerare.
        /// </summary>
        private void CheckStati()
        {
            if (Entity.EntityState != CardEntityState.None)
            {
                MessageList messageList = new MessageList();
                switch (Entity.OldStatoDocPACollegato)
                {
                    case Pellarex.Enum.StatoDocumentoPA.DaGenerare:
                    case Pellarex.Enum.StatoDocumentoPA.DaRigenerare:
                        if (Entity.StatoDocPACollegato != Pellarex.Enum.StatoDocumentoPA.Escluso)
                        {
                            messageList.Add(new MessageItem("Attenzione, l'unica voce selezionabile è Escluso", -1, "StatoDocPACollegato"));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                            Entity.StatoDocPACollegato = Entity.OldStatoDocPACollegato;
                        }
                        break;
                    case Pellarex.Enum.StatoDocumentoPA.Generato:
                        if (Entity.StatoDocPACollegato == Pellarex.Enum.StatoDocumentoPA.DaGenerare || Entity.StatoDocPACollegato == Pellarex.Enum.StatoDocumentoPA.DaRigenerare)
                        {
                            messageList.Add(new MessageItem("Attenzione, le uniche voci selezionabili manualmente sono : Escluso, Consegnato, Mancata Consegna, Scartato, Rifiutato", -1, "StatoDocPACollegato"));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                            Entity.StatoDocPACollegato = Entity.OldStatoDocPACollegato;
                        }
                        break;
                    case Pellarex.Enum.StatoDocumentoPA.Scartato:
                        if (Entity.StatoDocPACollegato == Pellarex.Enum.StatoDocumentoPA.DaGenerare || Entity.StatoDocPACollegato == Pellarex.Enum.StatoDocumentoPA.DaRigenerare || Entity.StatoDocPACollegato == Pellarex.Enum.StatoDocumentoPA.Generato || Entity.StatoDocPACollegato == Pellarex.Enum.StatoDocumentoPA.Escluso)
                        {
                            messageList.Add(new MessageItem("Attenzione, le uniche voci selezionabili manualmente sono : Consegnato, Mancata Consegna, Scartato, Rifiutato", -1, "StatoDocPACollegato"));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                            Entity.StatoDocPACollegato = Entity.OldStatoDocPACollegato;
                        }
                        break;
                    // Consegnato refuses every change, even re-selecting itself. Previous states
                    // with no case here accept any value. Example: old Inviato and new Rifiutato
                    // is refused and reset to Inviato.
                    case Pellarex.Enum.StatoDocumentoPA.Consegnato:
                        messageList.Add(new MessageItem("Attenzione, non è possibile modificare manualmente lo stato del documento", -1, "StatoDocPACollegato"));
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                        Entity.StatoDocPACollegato = Entity.OldStatoDocPACollegato;
                        break;
                    case Pellarex.Enum.StatoDocumentoPA.MancataConsegna:
                        if (Entity.StatoDocPACollegato != Pellarex.Enum.StatoDocumentoPA.Consegnato && Entity.StatoDocPACollegato != Pellarex.Enum.StatoDocumentoPA.Rifiutato)
                        {
                            messageList.Add(new MessageItem("Attenzione, le uniche voci selezionabili manualmente sono Consegnato e Rifiutato", -1, "StatoDocPACollegato"));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                            Entity.StatoDocPACollegato = Entity.OldStatoDocPACollegato;
                        }
                        break;
                    case Pellarex.Enum.StatoDocumentoPA.Inviato:
                        if (Entity.StatoDocPACollegato != Pellarex.Enum.StatoDocumentoPA.Consegnato && Entity.StatoDocPACollegato != Pellarex.Enum.StatoDocumentoPA.MancataConsegna)
                        {
                            messageList.Add(new MessageItem("Attenzione, le uniche voci selezionabili manualmente sono Consegnato e Mancata Consegna", -1, "StatoDocPACollegato"));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                            Entity.StatoDocPACollegato = Entity.OldStatoDocPACollegato;
                        }
                        break;
                    case Pellarex.Enum.StatoDocumentoPA.Rifiutato:
                        if (Entity.StatoDocPACollegato != Pellarex.Enum.StatoDocumentoPA.Consegnato)
                        {
                            messageList.Add(new MessageItem("Attenzione, l'unica voce selezionabile manualmente è Consegnato", -1, "StatoDocPACollegato"));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                            Entity.StatoDocPACollegato = Entity.OldStatoDocPACollegato;
                        }
                        break;
                    case Pellarex.Enum.StatoDocumentoPA.Escluso:
                        if (Entity.StatoDocPACollegato != Pellarex.Enum.StatoDocumentoPA.DaGenerare)
                        {
                            messageList.Add(new MessageItem("Attenzione, l'unica voce selezionabile manualmente è Da Generare", -1, "StatoDocPACollegato"));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                            Entity.StatoDocPACollegato = Entity.OldStatoDocPACollegato;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Applies the same transition table as CheckStati to StatoDocPA against
        /// OldStatoDocumentoPA, with messages tied to StatoDocumentoPA. A rule changed in one
        /// method has to be changed in the other.
        /// </summary>
        private void OnDataChanged_StatoDocumentoPA()
        {
            MessageList messageList = new MessageList();

            if (Entity.EntityState != CardEntityState.None)
            {
                switch (Entity.OldStatoDocumentoPA)
                {
                    case Pellarex.Enum.StatoDocumentoPA.DaGenerare:
                    case Pellarex.Enum.StatoDocumentoPA.DaRigenerare:
                        if (Entity.StatoDocPA != Pellarex.Enum.StatoDocumentoPA.Escluso)
                        {
                            messageList.Add(new MessageItem("Attenzione, l'unica voce selezionabile è Escluso", -1, "StatoDocumentoPA"));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                            Entity.StatoDocPA = Entity.OldStatoDocumentoPA;
                        }
                        break;
                    case Pellarex.Enum.StatoDocumentoPA.Generato:
                        if (Entity.StatoDocPA == Pellarex.Enum.StatoDocumentoPA.DaGenerare || Entity.StatoDocPA == Pellarex.Enum.StatoDocumentoPA.DaRigenerare)
                        {
                            messageList.Add(new MessageItem("Attenzione, le uniche voci selezionabili manualmente sono : Escluso, Consegnato, Mancata Consegna, Scartato, Rifiutato", -1, "StatoDocumentoPA"));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                            Entity.StatoDocPA = Entity.OldStatoDocumentoPA;
                        }
                        break;
                    case Pellarex.Enum.StatoDocumentoPA.Scartato:
                        if (Entity.StatoDocPA == Pellarex.Enum.StatoDocumentoPA.DaGenerare || Entity.StatoDocPA == Pellarex.Enum.StatoDocumentoPA.DaRigenerare || Entity.StatoDocPA == Pellarex.Enum.StatoDocumentoPA.Generato || Entity.StatoDocPA == Pellarex.Enum.StatoDocumentoPA.Escluso)
                        {
                            messageList.Add(new MessageItem("Attenzione, le uniche voci selezionabili manualmente sono : Consegnato, Mancata Consegna, Scartato, Rifiutato", -1, "StatoDocumentoPA"));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                            Entity.StatoDocPA = Entity.OldStatoDocumentoPA;
                        }
                        break;
                    case Pellarex.Enum.StatoDocumentoPA.Consegnato:
                        messageList.Add(new MessageItem("Attenzione, non è possibile modificare manualmente lo stato del documento", -1, "StatoDocumentoPA"));
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                        Entity.StatoDocPA = Entity.OldStatoDocumentoPA;
                        break;
                    case Pellarex.Enum.StatoDocumentoPA.MancataConsegna:
                        if (Entity.StatoDocPA != Pellarex.Enum.StatoDocumentoPA.Consegnato && Entity.StatoDocPA != Pellarex.Enum.StatoDocumentoPA.Rifiutato)
                        {
                            messageList.Add(new MessageItem("Attenzione, le uniche voci selezionabili manualmente sono Consegnato e Rifiutato", -1, "StatoDocumentoPA"));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                            Entity.StatoDocPA = Entity.OldStatoDocumentoPA;
                        }
                        break;
                    case Pellarex.Enum.StatoDocumentoPA.Inviato:
                        if (Entity.StatoDocPA != Pellarex.Enum.StatoDocumentoPA.Consegnato && Entity.StatoDocPA != Pellarex.Enum.StatoDocumentoPA.MancataConsegna)
                        {
                            messageList.Add(new MessageItem("Attenzione, le uniche voci selezionabili manualmente sono Consegnato e Mancata Consegna", -1, "StatoDocumentoPA"));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                            Entity.StatoDocPA = Entity.OldStatoDocumentoPA;
                        }
                        break;
                    case Pellarex.Enum.StatoDocumentoPA.Rifiutato:
                        if (Entity.StatoDocPA != Pellarex.Enum.StatoDocumentoPA.Consegnato)
                        {
                            messageList.Add(new MessageItem("Attenzione, l'unica voce selezionabile manualmente è Consegnato", -1, "StatoDocumentoPA"));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                            Entity.StatoDocPA = Entity.OldStatoDocumentoPA;
                        }
                        break;
                    case Pellarex.Enum.StatoDocumentoPA.Escluso:
                        if (Entity.StatoDocPA != Pellarex.Enum.StatoDocumentoPA.DaGenerare)
                        {
                            messageList.Add(new MessageItem("Attenzione, l'unica voce selezionabile manualmente è Da Generare", -1, "StatoDocumentoPA"));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                            Entity.StatoDocPA = Entity.OldStatoDocumentoPA;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Reads the split-payment state before reloading the sezionale, then applies the new
        /// sezionale and its margin settings. If the split-payment state differs on a Vendite note
        /// with a split-payment account configured, the IVA accounting row is replaced and its
        /// account data reloaded with no anagrafica.
        /// </summary>
        private void OnDataChanged_SezionaleIva()
        {
            bool splitPaymentEntity = Entity.IsSezionaleIvaSplitPayment;
            SezionaliIVA sezionaleIva = AlbeTorCommon.GetSezionaleIva(cz.AlbeTor, Entity.TipoRegistroIva, checked((short)Entity.DataRegistrazione.Year), Entity.SezionaleIva);
            Entity.GestisciSezionaleIva(sezionaleIva);
            SettaIvaMargineGlobale(sezionaleIva.RegIvaMargineGlobale);

            // True only when the value read before the reload differs from IsPrimaNotaSplitPayment
            // after it, in either direction.
            if ((!splitPaymentEntity && Entity.IsPrimaNotaSplitPayment()) || (splitPaymentEntity && !Entity.IsPrimaNotaSplitPayment()))
            {
                if (Entity.TipoRegistro == TipoRegistro.Vendite && !string.IsNullOrEmpty(Entity.Impostazioni.ContoIvaSplitPayment))
                {
                    PrimaNotaRigaContabileBase rigaRemove = Entity.GetRigheContabili<PrimaNotaRigaDocumento>().FirstOrDefault(a => a.TipoRiga == Pellarex.Enum.TipoRigaPrimaNota.Iva);
                    if (rigaRemove != null)
                    {
                        Entity.GetRigheContabili<PrimaNotaRigaDocumento>().Remove(rigaRemove);
                    }

                    // The row is regenerated for the new mode only after the old one is gone, and
                    // only the first Iva row is removed.
                    Entity.GestisciRigaIva(false, Entity.IsPrimaNotaSplitPayment());

                    rigaRemove = Entity.GetRigheContabili<PrimaNotaRigaDocumento>().FirstOrDefault(a => a.TipoRiga == Pellarex.Enum.TipoRigaPrimaNota.Iva);
                    if (rigaRemove != null)
                    {
                        rigaRemove.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(cz.AlbeTor, rigaRemove.CodiceConto, Pellarex.Enum.TipoAnagraficaOperativa.Nessuna, 0, Entity.DataCompetenzaContabile, Entity.DataRegistrazione));
                    }
                }
            }
        }

        /// <summary>
        /// Reacts to a new causale in a fixed order. It sets the counterparty lock and view,
        /// declaration lock and IVA dates, then the analytic causale and columns, then the
        /// sezionale. Reverse charge and autofattura come last because they read the register from
        /// the new causale.
        /// </summary>
        private void OnDataChanged_CausaleContabile()
        {
            // Anagrafica
            IdAnagrafica.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CausaleContabile) || Entity.ChiusureCollegate;
            ImpostaViewNameCliforTesta();
            ImpostaVisibilitaDichiarazioneIntento();
            // ImpostaDateIva also sets DataPlafond for Acquisti causali.
            ImpostaDateIva(); // Data competenza

            // Imposta Modificabilità Del Campo IdCausaleAnalitica
            ImpostaCausaleAnalitica();

            // Correzione Vista Colonna
            SetColonneAnaliticheNascoste();

            // Imposta Sezionale
            SezionaliIVA sezionaleIva = AlbeTorCommon.GetSezionaleIva(cz.AlbeTor, Entity.TipoRegistroIva,
                        checked((short)Entity.DataRegistrazione.Year), Entity.SezionaleIva);
            // The sezionale is looked up with the register type as it stands after the causale
            // change.
            Entity.GestisciSezionaleIva(sezionaleIva);

            // Reverse charge
            GestisciReverseCharge();

            // Autofattura
            GestisciAutofattura();
        }

        /// <summary>
        /// Does nothing without a causale. Otherwise the entity picks its analytic causale before
        /// the base applies its control state.
        /// </summary>
        protected override void ImpostaCausaleAnalitica()
        {
            if (string.IsNullOrEmpty(Entity.CausaleContabile))
            {
                return;
            }

            Entity.SetCausaleAnalitica();
            base.ImpostaCausaleAnalitica();
        }

        /// <summary>
        /// Stores the public-body flag and lets the entity apply the related rules.
        /// GestisciIntracomunitario reads the same flag later.
        /// </summary>
        private void GestisciControlliSeEntePubblico(bool isEntePubblico)
        {
            Entity.IsEntePubblico = isEntePubblico;
            Entity.AssegnaControlliEntePubblico();
        }

        /// <summary>
        /// Only for automatically numbered documents that are not Acquisti and not
        /// AutofatturaDocPA, with a number set. The numbering validates the number, then the part
        /// between prefix and suffix must parse as an int. On failure the old number is restored in
        /// the entity and in the numbering. Example: prefix FV, suffix /A and number FV123/A leave
        /// 123, while FV12X/A is rejected.
        /// </summary>
        private void ControllaNumeroDocumento(object oldValue)
        {
            if (Entity.TipoRegistroIva != TipoRegistro.Acquisti &&
                    Entity.TipoDocumento != TipologiaDocumento.AutofatturaDocPA && Entity.NumerazioneDocumentoEDI != null && !Entity.NumerazioneDocumentoEDI.NumerazioneManuale
                    && !string.IsNullOrWhiteSpace(Entity.NumeroDocumento))
            {
                MessageList message = new MessageList();
                Entity.NumerazioneDocumentoEDI.CheckNumeroDocumento(message);
                if (!message.IsEmpty)
                {
                    message.Add(new MessageItem("Numero documento non valido", -1, "NumeroDocumento"));
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione"), message);
                    Entity.NumeroDocumento = (string)oldValue;
                    Entity.NumerazioneDocumentoEDI.NumeroCompleto = Entity.NumeroDocumento;
                    return;
                }

                // The length is the full number minus prefix and suffix, so the number must
                // contain both.
                string numeriNoPrefisso = Entity.NumeroDocumento.Substring(Entity.NumerazioneDocumentoEDI.Prefisso.Length, Entity.NumeroDocumento.Length - Entity.NumerazioneDocumentoEDI.Prefisso.Length - Entity.NumerazioneDocumentoEDI.Suffisso.Length);
                int result = 0;
                if (!int.TryParse(numeriNoPrefisso, out result))
                {
                    message.Add(new MessageItem("Il Numero Documento può essere solo numerico!", -1, "NumeroDocumento"));
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione"), message);
                    Entity.NumeroDocumento = (string)oldValue;
                    Entity.NumerazioneDocumentoEDI.NumeroCompleto = Entity.NumeroDocumento;
                    return;
                }

                NumeroModificato(numeriNoPrefisso);
            }
        }

        /// <summary>
        /// Passes only the numeric part, without a numbering, so the entity updates its numbering
        /// data from that number.
        /// </summary>
        private void NumeroModificato(string numeroDocumento)
        {
            Entity.AssegnaInformazioniNumerazione(null, false, numeroDocumento);
        }

        /// <summary>
        /// Toggles the Intrastat lock, assigns Intrastat values and stores the withholding
        /// snapshots. Automatic rows are regenerated only when a CliFor row exists, and the linked
        /// type is then preset if needed.
        /// </summary>
        private void OnDataChanged_Intracomunitario()
        {
            NoDatiIntrastat.IsReadOnly = !Entity.Intracomunitario;

            Entity.AssegnaValoriIntrastat();
            Entity.OldRitenuta = Entity.Ritenuta;
            Entity.OldIdAnagrafica = Entity.IdAnagrafica;
            // Without a CliFor row, the rows were entered by hand and are left as they are.
            if (Entity.GetRigheContabili<PrimaNotaRigaDocumento>().Where(a => a.TipoRiga == TipoRigaPrimaNota.CliFor).Count() != 0)
            {
                AggiungeRigheAutomatiche();
            }

            ImpostaTipoDocumentoCollegato(Entity.GeneraAutofattura || Entity.ReverseCharge || Entity.Intracomunitario);
        }
        #endregion
        /// <summary>
        /// Marks margin registrations for refresh for any detail-grid change, but does further work
        /// only for VAT rows. Any amount change recalculates the row, regenerates automatic
        /// accounting rows when there are none or a CliFor row exists, and realigns the analytic
        /// data and totals.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            Entity.RegistrazioniMargineDaAggiornare = true;

            if (e.DataSlave == "RigheIva")
            {
                PrimaNotaRigaIva riga = (PrimaNotaRigaIva)e.CurrentItem;
                // Declining the accrual warning shows a message and returns before the
                // recalculation below.
                if (LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti))
                {
                    if (Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Provvisoria && Entity.RigheDefinizioneRateiRisconti != null && Entity.RigheDefinizioneRateiRisconti.Count > 0)
                    {
                        if (ClientCommand.ShowUserMessage(new TextItem("Attenzione: le righe di ratei e risconti collegate verranno eliminate\nSi desidera continuare?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                        {
                            Entity.DeleteRigheRateiRisconti();
                        }
                        else
                        {
                            MessageList message = new MessageList();
                            message.Add(new MessageItem("Operazione annullata dall'utente", -1, e.Property, MessageType.Warning));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), message);
                            return;
                        }
                    }
                }
                // Taxable changes recalculate the withholding; code changes update the
                // description, black-list type and row flags.
                switch (e.Property)
                {
                    case "Imponibile":
                        Entity.OldRitenuta = Entity.Ritenuta;
                        Entity.OldIdAnagrafica = Entity.IdAnagrafica;
                        Entity.CalcolaRitenutaAccontoAttiva();
                        break;
                    // The description follows the rate. An unknown code reloads the full rate list
                    // once and looks again.
                    case "CodiceIva":
                        if (string.IsNullOrWhiteSpace(riga.CodiceIva))
                        {
                            riga.Descrizione = string.Empty;
                        }
                        else
                        {
                            AliquotaIva aliquota = Entity.AliquoteIvaEDI.Where(a => a.Iva == riga.CodiceIva).FirstOrDefault();
                            // The reloaded list replaces AliquoteIvaEDI, so later lookups also see
                            // the new codes.
                            if (aliquota == null)
                            {
                                Entity.SetAliquoteIva(AlbeTorCommon.GetAliquotaIvaArray(cz.AlbeTor));
                                aliquota = Entity.AliquoteIvaEDI.Where(a => a.Iva == riga.CodiceIva).FirstOrDefault();
                                riga.Descrizione = aliquota.Descrizione;
                            }
                            else
                            {
                                riga.Descrizione = aliquota.Descrizione;
                            }

                            // For sales or corrispettivi with fiscalità agevolata and a
                            // non-negative VAT sign, exempt rates take their own TipoBlackList. A
                            // rate marked NonPartecipa takes the property's TipoRigaAttivaEsclusa
                            // instead, and other rates get NonPartecipa.
                            if (Entity.FiscalitaAgevolata && Entity.CausaleEDI.SegnoIVA != Segno.Negativo)   //gestisce riga invertita
                            {
                                if (Entity.CausaleEDI.TipoRegistro == TipoRegistro.Vendite || Entity.CausaleEDI.TipoRegistro == TipoRegistro.Corrispettivi)
                                {
                                    var r = Entity.AliquoteIvaEDI.Where(a => a.Iva == riga.CodiceIva).FirstOrDefault();
                                    if (r.TipologiaIva == Pellarex.Enum.TipoIva.EsclusaOEsente)
                                    {
                                        if (aliquota.TipoAliquotaFiscalitaAgevolata == TipoFiscalitaAgevolata.NonPartecipa)
                                        {
                                            TipoFiscalitaAgevolata tipoFiscalta = AlbeTorCommon.GetProprietaDocumentoContabile(cz.AlbeTor,
                                                Entity.Proprieta).TipoRigaAttivaEsclusa;
                                            riga.TipoBlackList = tipoFiscalta;
                                        }
                                        else
                                        {
                                            riga.TipoBlackList = aliquota.TipoAliquotaFiscalitaAgevolata;
                                        }
                                    }
                                    else //uguali calcoli fisciali agevolati senza Esenti
                                    {
                                        riga.TipoBlackList = TipoFiscalitaAgevolata.NonPartecipa;
                                    }
                                }
                            }
                            // Flags the row as non-taxable whenever its rate's type is
                            // NonImponibile.
                            riga.TipoNonImponibile = aliquota.TipologiaIva == TipoIva.NonImponibile;
                        }
                        // On every code change, the row copies the header's ReverseCharge and
                        // MonteAcquisti flags.
                        riga.ReverseCharge = Entity.ReverseCharge;
                        riga.MonteAcquisti = Entity.MonteAcquisti;
                        ImpostaVisibilitaColonnaTipoBlackList();
                        Entity.OldRitenuta = Entity.Ritenuta;
                        Entity.OldIdAnagrafica = Entity.IdAnagrafica;
                        break;
                    default:
                        break;
                }

                // The recalculation runs only when some row amount is non-zero, so choosing a code
                // on an empty row does not rebuild the accounting rows.
                if (riga.Imponibile != 0 || riga.ImponibileVB != 0 || riga.Totale != 0 || riga.TotaleVB != 0 || riga.Imposta != 0 || riga.ImpostaVB != 0)
                {
                    Entity.CalcolaImportiRigheIva(e.Property, riga);

                    if (Entity.CausaleEDI.Operazione != OperazioneContabile.Nessuna)
                    {
                        // Generare di nuovo le righe della contabilità
                        if (Entity.GetRigheContabili<PrimaNotaRigaDocumento>().Count() == 0)
                        {
                            Entity.AggiornaDatiAnaliticiRCont = true;
                        }

                        // Rows are regenerated when there are none yet or when a CliFor row
                        // exists. A note holding only manual rows keeps them.
                        if (Entity.GetRigheContabili<PrimaNotaRigaDocumento>().Count() == 0 || ((Entity.GetRigheContabili<PrimaNotaRigaDocumento>().Count() != 0) && (Entity.GetRigheContabili<PrimaNotaRigaDocumento>().Where(a => a.TipoRiga == TipoRigaPrimaNota.CliFor).Count() != 0)))
                        {
                            Entity.IsFromImportoIva = true;
                            AggiungeRigheAutomatiche();
                        }

                        AggiornaMovimentoCDCCollegato();
                        AggiornaMovimentoCOMCollegato();
                        AggiornaMovimentoCDCDettagliCollegato();
                    }

                    // Aggiornamento testata
                    Entity.CalcolaTotali();

                    // Esco da fiscalita agevolata
                    if (Entity.FiscalitaAgevolata && Entity.DatiFiscalitaAgevolata != null && !Entity.DatiFiscalitaAgevolata.RigaModificata)
                    {
                        // An amount change discards the fiscalità agevolata data unless its row
                        // was marked as modified.
                        Entity.SetFiscalitaAgevolata(null);
                    }
                }
            }
        }

        /// <summary>
        /// After Save, the header comment is copied to the first CliFor row without one. After
        /// Duplicate, the suspension lock and control states are refreshed. After Modify, the
        /// suspension lock is reapplied and CliFor and Iva are hidden from the row types.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            if (action == "Save")
            {
                // Only the first matching row gets the comment; a CliFor row that already has one
                // keeps it.
                PrimaNotaRigaContabileBase riga = Entity.GetRigheContabili<PrimaNotaRigaDocumento>().FirstOrDefault(a => a.TipoRiga == TipoRigaPrimaNota.CliFor && string.IsNullOrWhiteSpace(a.Commento));

                if (riga != null)
                {
                    riga.Commento = Entity.Commento;
                }
            }
            else if (action == "Duplicate")
            {
                // Duplicate keeps the suspension flag, so the IVA date lock is reapplied from it.
                DataIva.IsReadOnly = Entity.InSospensione;
                ImpostaControlli();
            }
            else if (action == "Modify")
            {
                // Same suspension lock rule as in ImpostaControlli.
                InSospensione.IsReadOnly = Entity.CausaleEDI.TipoRegistro == TipoRegistro.Corrispettivi || Entity.ChiusureCollegate || Entity.GeneraAutofattura;
                this.RigheContabili_TipoRiga.HiddenValues.Add((int)TipoRigaPrimaNota.CliFor);
                this.RigheContabili_TipoRiga.HiddenValues.Add((int)TipoRigaPrimaNota.Iva);
            }
        }

        /// <summary>
        /// Runs the base action first, then the actions handled here; unknown names do nothing.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);
            switch (action)
            {
                case "Intrastat":
                    ApriIntrastat();
                    break;
                case "DatiParcella":
                    ApriDatiParcella(Entity.IdAnagrafica);
                    break;
                case "CMInserisciCespite":
                    VisualizzaDettaglioCespiti();
                    break;
                case "VisualizzaAttivita":
                    VisualizzaAttivita();
                    break;
                case "InserisciAttivita":
                    InserisciAttivita();
                    break;
                case "FiscalitaAgevolata":
                    // The first CliFor row, or null when there is none, is passed to the fiscalità
                    // agevolata mask.
                    if (CheckFiscalitaAgevolata())
                    {
                        PrimaNotaRigaContabileBase riga = Entity.GetRigheContabili<PrimaNotaRigaDocumento>().Where(a => a.TipoRiga == Pellarex.Enum.TipoRigaPrimaNota.CliFor).FirstOrDefault();
                        ApriFiscalitaAgevolata(riga);
                    }
                    break;
                case "RicercaPartitaIVA":
                    ApriModaleDigitalHub();
                    break;
                case "SituazioneClienti":
                    ApriStampaSituazioneClienti(Entity.IdAnagrafica, Entity.RagioneSociale);
                    break;
                case "SituazioneFornitori":
                    ApriStampaSituazioneFornitori(Entity.IdAnagrafica, Entity.RagioneSociale);
                    break;
                case "RegistroMovimentiIvaMargineGlobale":
                    ApriRegistrazioniMargineGlobale();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Opening the Intrastat modal requires a document date; otherwise an error is added to the
        /// base messages.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList message = base.OnBeforeAction(action);
            if (action == "Intrastat")
            {
                if (DBHelper.IsNullDate(Entity.DataDocumento))
                {
                    message.Add(new MessageItem("La data documento deve essere compilata prima di aprire la maschera dei dati intrastat", messageType: MessageType.Error));
                }
            }
            return message;
        }

        /// <summary>
        /// Decides which toolbar actions are enabled. Unknown actions fall back to the base.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            PrimaNotaRigaContabileBase riga = RigheContabili.CurrentItem as PrimaNotaRigaContabileBase;
            switch (action)
            {
                case "Intrastat":
                    return Entity.GeneraIntrastat;
                case "FiscalitaAgevolata":
                    return Entity.FiscalitaAgevolata && Entity.CausaleEDI.Operazione != OperazioneContabile.Nessuna;
                case "DatiParcella":
                    // Parcel data are available for suppliers with Percipiente set, unless the
                    // current row belongs to a studio-percipient installment.
                    return Entity.IdAnagrafica != 0 && Entity.TipoControparte == TipoAnagraficaOperativa.Fornitore && Entity.Percipiente && (riga == null || (riga != null && riga.TipoScadenzaCollegata != Pellarex.Enum.TipoRata.PercipienteDaStudio));
                case "CMInserisciCespite":
                    // Assets can only be entered from a current row on a non-negative causale of a
                    // provisional note, and only for an Immobilizzazioni account on an Acquisti
                    // register.
                    if (riga == null || Entity.CausaleEDI.SegnoIVA == Pellarex.Enum.Segno.Negativo)
                    {
                        return false;
                    }
                    if (Entity.TipoPrimaNotaProvvDefinitiva == Pellarex.Enum.TipoPrimaNota.Definitiva)
                    {
                        return false;
                    }
                    else
                    {
                        if (riga.CaratteristicheConto == CaratteristicheConto.Immobilizzazioni && Entity.TipoRegistroIva == TipoRegistro.Acquisti)
                        {
                            return true;
                        }
                        return false;
                    }
                // Pasting rows from a spreadsheet is always disabled on this card.
                case "CMIncollaRigheDaXls":
                    return false;
                case "VisualizzaAttivita":
                    // Requires the CRM module, document activity management and a customer or
                    // supplier counterparty.
                    return LicenseHelper.IsEnabled(ModuliGestionali.CRM) && Entity.Impostazioni.GestioneAttivitaDocumenti && (Entity.TipoControparte == Pellarex.Enum.TipoAnagraficaOperativa.Fornitore || Entity.TipoControparte == Pellarex.Enum.TipoAnagraficaOperativa.Cliente);
                case "InserisciAttivita":
                    if (LicenseHelper.IsEnabled(ModuliGestionali.CRM) && Entity.Impostazioni.GestioneAttivitaDocumenti)
                    {
                        if (Entity.EntityState == Pellarex.EstroAF.CardEntityState.Modified || Entity.EntityState == Pellarex.EstroAF.CardEntityState.None)
                        {
                            if (Entity.TipoControparte == Pellarex.Enum.TipoAnagraficaOperativa.Fornitore || Entity.TipoControparte == Pellarex.Enum.TipoAnagraficaOperativa.Cliente)
                            {
                                return Entity.Impostazioni.GestioneAttivitaOperatore;
                            }
                        }
                        return false;
                    }
                    return false;
                case "RicercaPartitaIVA":
                    // Tax-number search is allowed only while adding or modifying, for customers,
                    // suppliers and leads.
                    if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
                    {
                        switch (Entity.TipoControparte)
                        {
                            case TipoAnagraficaOperativa.Cliente:
                            case TipoAnagraficaOperativa.Fornitore:
                            case TipoAnagraficaOperativa.Leads:
                                return true;
                            default:
                                return false;
                        }
                    }
                    return false;
                // Available on Vendite, Acquisti or Corrispettivi notes al margine that are not
                // excluded from the margin register.
                case "RegistroMovimentiIvaMargineGlobale":
                    if (Entity.TipoRegistroIva == Pellarex.Enum.TipoRegistro.Vendite ||
                        Entity.TipoRegistroIva == Pellarex.Enum.TipoRegistro.Acquisti ||
                        Entity.TipoRegistroIva == Pellarex.Enum.TipoRegistro.Corrispettivi)
                    {
                        if (Entity.PrimaNotaAlMargine)
                        {
                            return !Entity.EscludiRegIvaMargine;
                        }
                    }
                    return false;
                case "SituazioneClienti":
                    return Entity.TipoControparte == Pellarex.Enum.TipoAnagraficaOperativa.Cliente;
                case "SituazioneFornitori":
                    return Entity.TipoControparte == Pellarex.Enum.TipoAnagraficaOperativa.Fornitore;
                default:
                    return base.OnAllowAction(action);
            }
        }

        /// <summary>
        /// When the note generates Intrastat, checks that the Intrastat parameters exist for the
        /// year. The year is the registration year or the document year according to the setting. A
        /// missing year adds one error and returns false; without Intrastat it returns true.
        /// </summary>
        protected bool VerificaApriIntrastat(MessageList message)
        {
            if (Entity.GeneraIntrastat)
            {
                int Anno = 0;

                if (Entity.Impostazioni.CompetenzaIntrastatDaDataRegistrazione)
                {
                    Anno = Entity.DataRegistrazione.Year;
                }
                else
                {
                    Anno = Entity.DataDocumento.Year;
                }

                if (!AlbeTorIntrastat.GetParametriIntrastat(cz.AlbeTor, Anno).IsValid)
                {
                    message.Add(new MessageItem("Non sono stati definiti i parametri Intrastat per l'anno {0}", messageType: MessageType.Error, args: Anno.ToString()));
                    return false;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Maps the counterparty type to the anagrafica type for the update modal; any other type
        /// leaves TipoAnagrafica at its default. A success message is shown only when the modal
        /// returns Success.
        /// </summary>
        private void ApriModaleDigitalHub()
        {
            AggiornaAnagraficaDigitalHubParamEntity p = new AggiornaAnagraficaDigitalHubParamEntity();
            p.IdAnagrafica = Entity.IdAnagrafica;
            switch (Entity.TipoControparte)
            {
                case TipoAnagraficaOperativa.Cliente:
                    p.TipoAnagrafica = Pellarex.Enum.TipoAnagrafica.Cliente;
                    break;
                case TipoAnagraficaOperativa.Fornitore:
                    p.TipoAnagrafica = Pellarex.Enum.TipoAnagrafica.Fornitore;
                    break;
                case TipoAnagraficaOperativa.Leads:
                    p.TipoAnagrafica = Pellarex.Enum.TipoAnagrafica.Lead;
                    break;
            }

            AggiornaAnagraficaDigitalHubEntity result = ClientCommand.ShowModal<AggiornaAnagraficaDigitalHubEntity>("AggiornaAnagraficaDigitalHub", null, null, p, false);
            if (result != null && result.Success)
            {
                ClientCommand.ShowUserMessage(new TextItem("Aggiornamento Anagrafica eseguito con Successo"));
            }
        }

        /// <summary>
        /// Opens the global-margin registrations modal, with a read-only grid in view state. Manual
        /// flags and modified registrations are taken back only when the modal returns a result.
        /// </summary>
        private void ApriRegistrazioniMargineGlobale()
        {
            RegistrazioniMargineGlobaleParamEntity parametri = new RegistrazioniMargineGlobaleParamEntity();

            parametri.GrigliaIsReadOnly = Entity.EntityState == CardEntityState.None;
            parametri.IdDoc = Entity.IdPrimaNota;
            parametri.TipoDocumento = Entity.TipoDocumento;

            // While adding or modifying, one line per VAT row is proposed with quantity 1 and the
            // row's VB total; in view state no lines are generated.
            if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
            {
                parametri.RegistrazioniGenerate = new List<RigaRegistrazioneMargineGlobale>();
                foreach (var item in Entity.RigheIva)
                {
                    RigaRegistrazioneMargineGlobale riga = new RigaRegistrazioneMargineGlobale();
                    riga.CodiceIva = item.CodiceIva;
                    riga.Descrizione = item.Descrizione;
                    riga.NumeroRiga = (int)item.NumeroRiga;
                    riga.TotaleVB = item.TotaleVB;
                    riga.Qta = 1;

                    parametri.RegistrazioniGenerate.Add(riga);
                }
            }
            parametri.TipoRegistroIva = Entity.TipoRegistroIva;
            parametri.Manuali = Entity.RegIvaMargineGlobaleManuali;
            parametri.RegistrazioniModificate = Entity.RegistrazioniModificate;
            parametri.DataCompetenzaIva = Entity.DataCompetenzaIva;
            parametri.AbilitaGestioneDateValidita = Entity.Impostazioni.AbilitaGestioneDateValidita;

            RegistrazioniMargineGlobaleEntity result = ClientCommand.ShowModal<RegistrazioniMargineGlobaleEntity>("RegistrazioniMargineGlobale", null, null, parametri, false);
            if (result != null)
            {
                Entity.RegIvaMargineGlobaleManuali = result.Manuali;
                Entity.RegistrazioniModificate = result.RegistrazioniModificate;
            }
        }

        /// <summary>
        /// Gives the row the comment of the last other row by NumeroRiga, skipping rows whose
        /// comment is one of the generated withholding, contribution, RAA-giroconto or
        /// split-payment texts. Example: row 1 with "Acquisto merci" and row 2 with "Ritenuta di
        /// acconto da versare" give a new row 3 the comment "Acquisto merci".
        /// </summary>
        protected override void CopiaCommentoRiga(PrimaNotaRigaContabileBase riga)
        {
            var righeAttive = Entity.GetRigheContabili<PrimaNotaRigaContabileBase>()
                .Where(a => a.Commento != "Ritenuta di acconto da versare" &&
                            a.Commento != "Contributo Enasarco carico agente" &&
                            a.Commento != "Contributo Enasarco" &&
                            a.Commento != "Contributo Inps da versare" &&
                            a.Commento != "Contributo Inps a nostro carico" &&
                            a.Commento != "Contributo Inail da versare" &&
                            a.Commento != "Contributo Inail a nostro carico" &&
                            a.Commento != "Giroconto Ritenuta d'Acconto da Accertare" &&
                            a.Commento != "Giroconto Ritenuta d'Acconto Accertata" &&
                            a.Commento != "Giroconto automatico per Split Payment" && !(a.NumeroRiga == riga.NumeroRiga))
                .OrderBy(a => a.NumeroRiga);
            // With no other eligible row, the comment is left unchanged.
            var rigaPrecedente = righeAttive.LastOrDefault();

            if (rigaPrecedente != null)
            {
                riga.Commento = rigaPrecedente.Commento;
            }
        }
    }
}
