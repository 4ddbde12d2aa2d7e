/*
 * Builds, checks and propagates numbering, registry and counterpart data for an operational
 * document held in Entity while it is being saved. UpdateRiferimenti picks or reserves the
 * document number, through a numbering data layer and the open DataDB, and copies it onto the
 * warehouse movement and the accounting entry held in engine fields. Other private methods run the
 * checks: blocked customer or supplier, number and date sequence, VAT rates against the exemption
 * mode and the declaration of intent. Two helpers flag rows that belong to an expanded kit or
 * bundle. The counterpart record is cached in mAnagrafica and reloaded only when IdAnagrafica
 * changes.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Contabilita;
using Pellarex.Magazzino;
using Pellarex.EstroAF.Factories;
using Pellarex.Analitica;

using Pellarex.Servizi;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoEngine : DocumentoCommonEngine
    {
        #region Methods

        /// <summary>
        /// Builds the analytic cost-centre movement for the document, through the project module,
        /// and stores it on Entity.
        /// </summary>
        private void PrepareUpdate_AnaliticaCom()
        {
            long tm = Logger.StartTime(null, mItemName);
            
            // An invoice with any FatturaAccompagnatoria among its fulfilment details gets no
            // analytic movement from here, so it is not generated twice.
            if (Entity.TipoDocumento == TipologiaDocumento.Fattura &&
                Entity.DettaglioEvasione.Where(r => r.TipoDocumentoCollegato == TipologiaDocumento.FatturaAccompagnatoria).Count() > 0)
            {
                return;
            }
            // Runs only when the Commesse module is licensed and a project reason code is set;
            // otherwise Entity keeps whatever movement it already had.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse) &&
                !String.IsNullOrWhiteSpace(Entity.CodCausaleCommessa))
            {
                CausaleMovimentoAnalitico causaleAnalitica = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, Entity.CodCausaleCommessa);
                ParametriMovimentiAnaliticiComEntity parametri = Entity.GeneraParametriMovimentoAnaliticoCom(
                    causaleAnalitica
                    );
                foreach (var riga in parametri.DefaultRighe)
                {
                    CausaleMovimentoAnalitico causaleAnaliticaRiga = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, riga.CodCausaleAnalitica);
                    riga.SegnoCausaleAnaliticaRiga = causaleAnalitica.Segno;
                }
                // The DAL builds the movement from the prepared parameters, with per-row defaults,
                // and the result replaces the movement on Entity.
                Entity.SetMovimentoAnaliticoCom(
                    GetMovimentiAnaliticiComDAL().GeneraMovimentoAnalitico(parametri, true)
                    );
            }

            Logger.StopTime(tm);
        }

        /// <summary>
        /// Copies IdMatricola and IdLotto from the document's movement details onto the detail rows
        /// of the warehouse movement linked to the same document, in one UPDATE on the given
        /// connection.
        /// </summary>
        private void UpdateDettagliMovimentoLinked(DataDB db)
        {
            StringBuilder sb = new StringBuilder();
            DataParameters parameters = new DataParameters();

            string tipoDocumentoBase = "";
            string tipoRighe = "";
            string tipoDettagliRighe = "";
            string tipoMovimentoDettagli = "";

            // Active-cycle and return documents share the ATT tables and passive-cycle documents
            // use the PAS tables. Any other family leaves tipoDocumentoBase empty, and the method
            // then does nothing.
            switch (Entity.TipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                case TipoFamigliaDocumento.Reso:
                    tipoDocumentoBase = "ATTDocTeste";
                    tipoRighe = "ATTDocRighe";
                    tipoDettagliRighe = "ATTDocDettaglioRighe";
                    tipoMovimentoDettagli = "ATTDocDettaglioMovimentazione";
                    break;

                case TipoFamigliaDocumento.CicloPassivo:
                    tipoDocumentoBase = "PASDocTeste";
                    tipoRighe = "PASDocRighe";
                    tipoDettagliRighe = "PASDocDettaglioRighe";
                    tipoMovimentoDettagli = "PASDocDettaglioMovimentazione";
                    break;
            }
            if (!String.IsNullOrWhiteSpace(tipoDocumentoBase))
            {

                parameters.Add(new DataParameter("@IdDocumento", DataType.Int, Entity.IdDocumento));

                //update Matricola e Lotto movimentazione
                sb.Clear();
                sb.Append("UPDATE MDM ");
                sb.Append("SET MDM.IdMatricola = DDM.IdMatricola, ");
                sb.Append("MDM.IdLotto = DDM.IdLotto ");
                // The table names are formatted into the SQL because they come only from the fixed
                // literals chosen above; the document id goes in as a parameter.
                sb.AppendFormat("From {0} DT ", tipoDocumentoBase);
                sb.AppendFormat("INNER JOIN {0} DR ON DT.IdDoc = DR.IdDoc ", tipoRighe);
                sb.AppendFormat("INNER JOIN {0} DDR ON DR.IdDoc = DDR.IdDoc AND DR.IdRiga = DDR.IdRiga ", tipoDettagliRighe);
                sb.AppendFormat("INNER JOIN {0} DDM ON DDR.IdDoc = DDM.IdDoc AND DDR.IdRiga = DDM.IdRiga AND DDR.NrDettaglio = DDM.NrDettaglio ", tipoMovimentoDettagli);
                // The warehouse side is matched on document id and type, then row through
                // RigaLinkDoc, then NrDettaglio and NrDettaglioMov. A document row with no linked
                // warehouse row is left untouched by the inner joins.
                sb.Append("INNER JOIN MAGMovTeste MT ON DT.IdDoc = MT.IdDoc AND DT.TipoDocumento = MT.TipoDocumento ");
                sb.Append("INNER JOIN MAGMovRighe MR ON MT.IdMovMag = MR.IdMovMag AND DR.IdRiga = MR.RigaLinkDoc ");
                sb.Append("INNER JOIN MAGMovDettaglioRighe MDR ON MR.IdMovMag = MDR.IdMovMag AND MR.IdRiga = MDR.IdRiga AND DDR.NrDettaglio = MDR.NrDettaglio ");
                sb.Append("INNER JOIN MAGMovDettaglioMovimentazione MDM ON MDR.IdMovMag = MDM.IdDoc AND MDR.IdRiga = MDM.IdRiga AND MDR.NrDettaglio = MDM.NrDettaglio AND DDM.NrDettaglioMov = MDM.NrDettaglioMov ");
                sb.Append("WHERE DT.IdDoc = @IdDocumento ");
                db.ExecuteCommand(sb.ToString(), parameters);

            }
        }

        /// <summary>
        /// Reserves the next number for Entity in its own register through the numbering data
        /// layer, using the caller's db so the reservation belongs to the same save.
        /// </summary>
        private NumerazioneDocumento SetProssimoNumero(DataDB db)
        {
            NumerazioneDocumentoDataLayer ndl = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");

            NumerazioneDocumento numero = ndl.SetProssimoNumero(
                db,
                Entity,
                Entity.TipoRegistro);

            return numero;
        }

        /// <summary>
        /// Same reservation for another, linked document; no register is passed, so the data layer
        /// works it out from that document.
        /// </summary>
        private NumerazioneDocumento SetProssimoNumero(DataDB db, DocumentoEntityBase documentoCollegato)
        {
            NumerazioneDocumentoDataLayer ndl = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");

            NumerazioneDocumento numero = ndl.SetProssimoNumero(
                db,
                documentoCollegato);

            return numero;
        }

        /// <summary>
        /// Reads the current numbering for Entity's register without reserving a new one.
        /// UpdateRiferimenti uses it when the number is neither to be assigned nor edited by hand.
        /// Derived engines may override it.
        /// </summary>
        protected virtual NumerazioneDocumento GetNumerazioneDocumento()
        {
            NumerazioneDocumentoDataLayer ndl = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");

            NumerazioneDocumento numero = ndl.GetNumerazioneDocumento(
                Entity,
                Entity.TipoRegistro);

            return numero;
        }

        /// <summary>
        /// True when at least one Nota, Articolo or MessaSeparata row is flagged IsRigaDiMagazzino;
        /// other row types never make the document touch stock.
        /// </summary>
        private bool RigheMovimentoMagazzino()
        {
            if (Entity.GetRigheDocumento<RigaDocumentoOperativo>().Count(a =>
            (a.TipoRiga == TipoRigaDocumento.Nota || a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.MessaSeparata)
                && a.IsRigaDiMagazzino) > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Marks as ElementoDiKit every row whose RigaCollegata points to the IdRiga of a kit
        /// bill-of-materials row. The flag is only ever set to true here, never cleared.
        /// </summary>
        private void ImpostaElementoDiKit()
        {
            foreach (RigaDocumentoOperativo riga in Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.TipoDistinta == TipoDistintaBase.DistintaBaseKit))
            {
                Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata == riga.IdRiga).ToList().ForEach(a => a.ElementoDiKit = true);
            }
        }

        /// <summary>
        /// True for a Nota or Articolo kit row that has no component rows linked to it yet. For
        /// example, kit row 5 with no row whose RigaCollegata is 5 counts as not exploded, but it
        /// stops counting once row 6 links to 5.
        /// </summary>
        private bool KitNonEsploso(RigaDocumentoOperativo riga)
        {
            if (riga.TipoRiga == TipoRigaDocumento.Nota || riga.TipoRiga == TipoRigaDocumento.Articolo)
            {
                if (riga.IsDistintaBase && riga.TipoDistinta == TipoDistintaBase.DistintaBaseKit && Entity.GetRigheDocumento<RigaDocumentoOperativo>().Count(a => a.RigaCollegata == riga.IdRiga) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Bundle counterpart of ImpostaElementoDiKit: component rows of each bundle row get
        /// ElementoDiBundle = true.
        /// </summary>
        private void ImpostaElementoDiBundle()
        {
            foreach (RigaDocumentoOperativo riga in Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.TipoDistinta == TipoDistintaBase.DistintaBaseBundle))
            {
                Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata == riga.IdRiga).ToList().ForEach(a => a.ElementoDiBundle = true);
            }
        }

        /// <summary>
        /// Bundle counterpart of KitNonEsploso, with the same rule of no linked rows.
        /// </summary>
        private bool BundleNonEsploso(RigaDocumentoOperativo riga)
        {
            if (riga.TipoRiga == TipoRigaDocumento.Nota || riga.TipoRiga == TipoRigaDocumento.Articolo)
            {
                if (riga.IsDistintaBase && riga.TipoDistinta == TipoDistintaBase.DistintaBaseBundle && Entity.GetRigheDocumento<RigaDocumentoOperativo>().Count(a => a.RigaCollegata == riga.IdRiga) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Loads the analytic reason for the project code and hands it to Entity. applicaDefault is
        /// passed through to decide whether its defaults are applied.
        /// </summary>
        private void ImpostaDefaultCausaleAnalitica(Boolean applicaDefault)
        {
            CausaleMovimentoAnalitico result = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, Entity.CodCausaleCommessa);
            Entity.SetCausaleAnalitica(result, applicaDefault);
        }

        /// <summary>
        /// Adds a blocked-counterpart message to messageList. It is skipped for orders, quotes,
        /// generic passive documents, pro-forma invoices, purchase orders, purchase quotes and DDT.
        /// </summary>
        private void CheckAnagraficaBloccata(MessageList messageList)
        {
            if (Entity.TipoDocumento != TipologiaDocumento.Ordine &&
                Entity.TipoDocumento != TipologiaDocumento.Preventivo &&
                Entity.TipoDocumento != TipologiaDocumento.DocumentoGenericoPassivo &&
                Entity.TipoDocumento != TipologiaDocumento.FatturaProforma &&
                Entity.TipoDocumento != TipologiaDocumento.OrdineAFornitore &&
                Entity.TipoDocumento != TipologiaDocumento.PreventivoAcquisto &&
                Entity.TipoDocumento != TipologiaDocumento.DDT)
            {
                //è un nuovo documento o un documento in fase di numerazione
                Boolean check = true;

                // check tells the data layer whether this is the numbering step. New receipts
                // (Scontrini) pass false and other new documents pass true. Existing documents
                // pass true only while their number is not yet assigned.
                if (Entity.EntityState == CardEntityState.Added)
                {
                    if (Entity.TipoDocumento == TipologiaDocumento.Scontrini)
                    {
                        //la data scontrino è la data attuale, butto a vuoto
                        check = false;
                    }
                    else
                    {
                        check = true;
                    }
                }
                else
                {
                    check = !Entity.NumerazioneGiaAssegnata;
                }

                AnagraficheDataLayer dl = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
                // Reloads the counterpart only when the cached one is missing or belongs to
                // another id, so repeated checks on the same document avoid a lookup.
                if (mAnagrafica == null || mAnagrafica.IdAnagrafica != Entity.IdAnagrafica)
                {
                    mAnagrafica = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, Entity.TipologiaControparte, Entity.IdAnagrafica);
                }
                MessageItem msg = null;
                if (Entity.TipologiaAnagrafica == TipoAnagrafica.Fornitore)
                {
                    msg = dl.CheckFornitoreBloccato(Entity.IdAnagrafica, mAnagrafica.RagioneSociale, mAnagrafica.NumeroBlocco, check);
                }
                else if (Entity.TipologiaAnagrafica == TipoAnagrafica.Cliente)
                {
                    // For customers the data layer also needs the last dunning type, which only
                    // AnagraficaCliente carries.
                    AnagraficaCliente anaCli = (AnagraficaCliente)mAnagrafica;
                    msg = dl.CheckClienteBloccato(Entity.IdAnagrafica, mAnagrafica.RagioneSociale, mAnagrafica.NumeroBlocco, anaCli.TipoUltimoSollecito, check);
                }
                // With IncludiAnagraficheBloccate set, the check still runs but its message is
                // dropped.
                if (msg != null && !Entity.IncludiAnagraficheBloccate)
                {
                    messageList.Add(msg);
                }
            }
        }

        /// <summary>
        /// Settles the document number and then copies the number, reference, protocol and partita
        /// to the warehouse movement and accounting entry. It must run before those entities are
        /// saved.
        /// </summary>
        private void UpdateRiferimenti(DataDB db)
        {
            //Setto il numero documento
            if (Entity.NumerazioneDaAssegnare)
            {
                // A new number is reserved on db and written to Entity. The two true flags mark it
                // as newly assigned.
                mNumeroCompleto = SetProssimoNumero(db);
                Entity.SetNumerazioneDocumento(mNumeroCompleto, true, true);
            }
            else
            {
                if (Entity.NumeroDocumentoModificato)
                {
                    // A number edited by hand is kept as it is, taken from
                    // NumerazioneDocumentoEDI, instead of being read back from the numbering
                    // table.
                    mNumeroCompleto = Entity.NumerazioneDocumentoEDI;
                }
                else
                {
                    mNumeroCompleto = GetNumerazioneDocumento();
                }
                // An accounting document still to be registered gets its numbering set again
                // without being marked as new. So does one whose partita is still the literal "Da
                // Assegnare" while it already has a number.
                if (Entity.DocumentoContabile && Entity.OpzioniDocumento.RegistraDocumento && !Entity.Registrato)
                {
                    Entity.SetNumerazioneDocumento(mNumeroCompleto, false, true);
                }
                else if (Entity.DocumentoContabile && Entity.OpzioniDocumento.RegistraDocumento && Entity.Partita == "Da Assegnare" && !String.IsNullOrEmpty(Entity.NumeroDocumento))
                {
                    Entity.SetNumerazioneDocumento(mNumeroCompleto, false, true);
                }

                //Copiato dalle vendite effettuo questo controllo per verificare se occorre effettuare
                //una nuova numerazione di documento
                if (Entity.TipoDocumento == TipologiaDocumento.FatturaPosticipata && Entity.OpzioniDocumento.NumeraDocumento && Entity.EntityState == CardEntityState.Modified)
                {
                    StringBuilder sb = new StringBuilder();
                    DataTable tb = new DataTable();
                    DataParameters parameters = new DataParameters();
                    parameters.Add(new DataParameter("@IdDocumento", DataType.Int, Entity.IdDocumento));
                    sb.Clear();
                    sb.Append("SELECT NumeroDocumento FROM PASDocTeste ");
                    sb.Append("WHERE Iddoc = @IdDocumento");
                    db.ExecuteRead(tb, sb.ToString(), parameters);
                    if (tb.Rows.Count > 0)
                    {
                        if (String.IsNullOrEmpty(tb.Rows[0].GetField<String>("NumeroDocumento")))
                        {
                            mNumeroCompleto = SetProssimoNumero(db);
                            Entity.SetNumerazioneDocumento(mNumeroCompleto, true, true);
                        }
                    }
                }
            }

            // The warehouse movement takes UltimoNumero as its protocol and the document number as
            // its number. These values are read after numbering, so they reflect any number
            // assigned above.
            if (Entity.GeneraMagazzino)
            {
                mMovimentoMagazzinoEntity.Protocollo = Entity.NumerazioneDocumentoEDI.UltimoNumero;
                mMovimentoMagazzinoEntity.NumeroDocumento = Entity.NumeroDocumento;
            }

            // The accounting entry receives the same number and protocol, plus the reference and
            // partita, which the numbering step may have filled in.
            if (Entity.GeneraPrimaNota)
            {
                mPrimaNotaEntity.NumeroDocumento = Entity.NumeroDocumento;
                mPrimaNotaEntity.Riferimento = Entity.Riferimento;
                mPrimaNotaEntity.Protocollo = Entity.NumerazioneDocumentoEDI.UltimoNumero;
                mPrimaNotaEntity.Partita = Entity.Partita;
            }
        }

        /// <summary>
        /// Delegates to the numbering-controls data layer, which adds its findings on number and
        /// date ordering to messageList.
        /// </summary>
        private void CheckSequenzaNumeroData(MessageList messageList)
        {
            ControlliNumerazioniDataLayer dl = CreateDataLayer<ControlliNumerazioniDataLayer>("ControlliNumerazioniDataLayer");
            dl.CheckSequenzialitaNumeroData(messageList, Entity);
        }

        /// <summary>
        /// Delegates the number-validity check for Entity to the same data layer; messages go to
        /// messageList.
        /// </summary>
        private void CheckNumerazioneDocumento(MessageList messageList)
        {
            ControlliNumerazioniDataLayer dl = CreateDataLayer<ControlliNumerazioniDataLayer>("ControlliNumerazioniDataLayer");
            dl.CheckNumerazioneDocumento(messageList, Entity);
        }

        /// <summary>
        /// Returns a new list holding at most one blocked-counterpart message. Unlike
        /// CheckAnagraficaBloccata it ignores document type and IncludiAnagraficheBloccate, and it
        /// always passes check as true.
        /// </summary>
        private MessageList AnagraficaControlliDuplicazione()
        {
            MessageList messageList = new MessageList();
            AnagraficheDataLayer dl = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");

            MessageItem msg = null;
            if (mAnagrafica == null || mAnagrafica.IdAnagrafica != Entity.IdAnagrafica)
            {
                mAnagrafica = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, Entity.TipologiaControparte,
                    Entity.IdAnagrafica);
            }

            if (Entity.TipologiaAnagrafica == TipoAnagrafica.Cliente)
            {
                msg = dl.CheckClienteBloccato(Entity.IdAnagrafica, mAnagrafica.RagioneSociale, mAnagrafica.NumeroBlocco, ((AnagraficaCliente)mAnagrafica).TipoUltimoSollecito,
                 true);
            }
            if (Entity.TipologiaAnagrafica == TipoAnagrafica.Fornitore)
            {
                msg = dl.CheckFornitoreBloccato(Entity.IdAnagrafica, mAnagrafica.RagioneSociale, mAnagrafica.NumeroBlocco, true);
            }
            if (msg != null)
            {
                messageList.Add(msg);
            }

            return messageList;
        }

        /// <summary>
        /// Adds warnings when VAT rates clash with the document's exemption mode or with the
        /// selected declaration of intent. It never adds errors.
        /// </summary>
        private void CheckAliquoteIvaEsenzioneDocumento(MessageList messageList)
        {
            // A document counts as national only when the counterpart's nation is Italy and it is
            // not Intrastat.
            bool isDocumentoNazionale = Entity.Impostazioni.TipoNazioneControparte == TipoNazione.Italia;
            if (Entity.Intrastat)
            {
                isDocumentoNazionale = false;
            }

            if (Entity.GetRigheDocumento<RigaDocumentoOperativo>().Count() != 0)
            {
                bool checkImponibili = false;
                bool checkNonImponibili = false;

                // Rows with a blank Iva code are skipped by every rate check below.
                var righeConAliquota = Entity.GetRigheDocumento<RigaDocumentoOperativo>().Cast<RigaDocumentoOperativo>().Where(righeDocumento => !String.IsNullOrWhiteSpace(righeDocumento.Iva));
                DichiarazioneIntento currDI = AlbeTorCommon.GetDichiarazioneIntento(AlbeTor, Entity.IdDichiarazione, Entity.DataDocumento);

                //controlliamo se la data del documento è compresa nella validità della DI
                if (currDI.IsValid)
                {
                    // A valid declaration whose date range does not contain DataDocumento adds one
                    // warning, whatever the rows hold.
                    if (Entity.DataDocumento < currDI.DataInizioValidita || Entity.DataDocumento > currDI.DataFineValidita)
                    {
                        messageList.Add(new MessageItem("La validità della dichiarazione  d'intento selezionata differisce dalla data del documento.", -1, MessageType.Warning));
                    }
                }

                foreach (RigaDocumentoOperativo rigaDocumento in righeConAliquota)
                {

                    TipoIva iva = Entity.CastellettoIvaEDI.LeggiTipoIva(rigaDocumento.Iva);
                    

                    #region controllo se l'aliquota è corretta
                    if (isDocumentoNazionale)
                    {
                        //verifico il fatto che se il documento è nazionale allora non ci devono essere nè aliquote non imponibili nè soggetti a dichiarazioone di intento
                        if (iva != TipoIva.NonImponibile && Entity.SoggettoDichiarazioneIntento || (iva == TipoIva.NonImponibile && !Entity.SoggettoDichiarazioneIntento))
                        {
                            messageList.Add(new MessageItem("Alcune aliquote iva sono incompatibili con la modalità di esenzione del documento.", -1, MessageType.Warning));
                        }
                        // With a valid declaration, every row whose VAT code differs from the
                        // declaration's code adds a warning.
                        if (currDI.IsValid && rigaDocumento.Iva != currDI.Iva)
                        {
                            messageList.Add(new MessageItem("Alcune aliquote iva sono diverse rispetto a quella indicata nella dichiarazione d'intento selezionata.", -1, MessageType.Warning));
                        }
                    }

                    #endregion

                    #region controllo se sono presenti aliquote diverse
                    // Each row sets one of two flags, so after the loop both are true only when
                    // non-taxable and other rates are mixed.
                    if (iva == TipoIva.NonImponibile)
                    {
                        checkNonImponibili = true;
                    }
                    else
                    {
                        checkImponibili = true;
                    }
                    #endregion
                }

                // For example, one row with a NonImponibile rate and one with an ordinary rate set
                // both flags, and this single warning is added for national and foreign documents
                // alike.
                if (checkNonImponibili && checkImponibili)
                {
                    messageList.Add(new MessageItem("Nel documento sono presenti righe non imponibili in presenza di righe imponibili, escluse e/o esenti. Questa condizione non è corretta.", -1, MessageType.Warning));
                }
            }
        }
        #endregion
    }
}
