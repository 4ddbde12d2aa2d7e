/*
 * Converts one operational document, the source, into another, the destination. It copies header
 * and footer data, transport service rows, note rows, extension fields, due dates and analytic
 * cost-centre and job movements, and offers helpers for copying rows, recalculating them, adding
 * reference notes and creating rows of the destination's type. Both documents are reached through
 * shadowing properties that cast the entities kept by the base class. SetParametriCoverter has to
 * run before ConvertTesta and ConvertCoda, because the flag it sets controls nearly everything
 * they do. Many amounts and totals are added rather than assigned, so converting several sources
 * into one destination sums them. MemorizzaCommento and RegistraCommenti share the mCommentiFinali
 * list of reference strings.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using Pellarex.Scadenziario;
using Pellarex.Vendite;
using Pellarex.Acquisti;
using Pellarex.Terzisti;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Pellarex.Common
{
    /// <summary>
    /// Abstract converter between DocumentoOperativoEntity instances. It is used through derived
    /// converters, which can override the virtual copy and creation steps. The non-virtual helpers
    /// rely on the fields filled by SetParametriCoverter.
    /// </summary>
    public abstract class ConverterOperativo : ConverterBase
    {
        /// <summary>
        /// Hides the base member with `new` and returns the base destination cast on every read.
        /// The explicit cast throws InvalidCastException if the stored entity is not a
        /// DocumentoOperativoEntity. A null value passes through as null.
        /// </summary>
        new protected DocumentoOperativoEntity mEntityDestinazione
        {
            get
            {
                return (DocumentoOperativoEntity)mEntityDestinazioneBase;
            }
        }

        /// <summary>
        /// Same shadowing pattern for the source document. Every read in this class goes through
        /// this cast, so source fields are always seen with their operational-document type.
        /// </summary>
        new protected DocumentoOperativoEntity mEntitySorgente
        {
            get
            {
                return (DocumentoOperativoEntity)mEntitySorgenteBase;
            }
        }

        /// <summary>
        /// Main gate for header and footer work. SetParametriCoverter sets it to the negation of
        /// AggiornaSoloRighe. Until that runs it is false, so ConvertTesta only copies the comment
        /// and ConvertCoda does nothing.
        /// </summary>
        protected bool importaDatiTestaCodaDocumento = false;
        /// <summary>
        /// Filled from the PosRiferimenti parameter in SetParametriCoverter. It is protected, so
        /// derived converters can read the chosen note position.
        /// </summary>
        protected Enum.TipoPosizioneNote posizioneNoteRiferimento;
        protected bool crossArea = false;
        /// <summary>
        /// Passed as the last argument to UtilityGestionale.ComponiRiferimentoDocumento by
        /// MemorizzaCommento and InserisciCommento. It is set from the DataDocumentoInRiferimento
        /// parameter.
        /// </summary>
        private bool mDataDocumentoInRiferimento = false;
        /// <summary>
        /// Passed along with the date flag to ComponiRiferimentoDocumento when reference text is
        /// composed. It is set from the CodiceNumerazioneInRiferimento parameter.
        /// </summary>
        private bool mCodiceNumerazioneInRiferimento = false;
        /// <summary>
        /// Used by RicalcoliRiga. When this is true and the destination has a CausaleMagazzinoEDI,
        /// the row's first causale and deposito are replaced by the destination header's values
        /// instead of keeping what was copied from the source row.
        /// </summary>
        protected bool mNoCausaliDepositiRiga = false;
        protected bool soloRighe = false;

        /// <summary>
        /// Properties left out when commessa analytic rows are copied in
        /// AggiornaLinkRigaMovimentoCommessaCollegato. The new row keeps the identifier it got from
        /// CreateRow, and the two link fields are assigned to the destination row right after the
        /// copy.
        /// </summary>
        private List<string> propertiesIgnoredCom = new List<string>() { "IdMovCommessa", "LinkIdRiga", "LinkNrRiga" };

        /// <summary>
        /// Collects reference strings built by MemorizzaCommento so that RegistraCommenti can turn
        /// them into note rows later. Nothing in this class clears the list, so each
        /// RegistraCommenti call goes through every string collected so far.
        /// </summary>
        private List<string> mCommentiFinali = new List<string>();

        /// <summary>
        /// Filled from the ImportaCampiNCPCrossArea parameter. It is protected so derived
        /// converters can check it.
        /// </summary>
        protected bool mImportaCampiNCPCrossArea = false;

        /// <summary>
        /// Hands both entities to ConverterBase. The typed properties above cast them back when
        /// they are read.
        /// </summary>
        public ConverterOperativo(DocumentoOperativoEntity entitySorgente, DocumentoOperativoEntity entityDestinazione)
            : base(entitySorgente, entityDestinazione)
        {
        }

        #region Testa & Coda

        /// <summary>
        /// Copies header data from source to destination when importaDatiTestaCodaDocumento is
        /// true. Otherwise it only fills a blank destination comment. Values the destination
        /// already has are kept in several places (anagrafica, comment, banks, partita). Acconto,
        /// Abbuono and Contrassegno are summed. Analytic movements are merged or created only when
        /// the Analitica module is licensed.
        /// </summary>
        public virtual void ConvertTesta()
        {
            //stabilisce i parametri che disciplinano l'aggiornamento della testa
            if (importaDatiTestaCodaDocumento)
            {
                // The anagrafica is filled only when the destination has none, where 0 means none.
                // An anagrafica already chosen on the destination, for example by an earlier
                // source, is kept.
                if (mEntityDestinazione.IdAnagrafica == 0)
                {
                    mEntityDestinazione.IdAnagrafica = mEntitySorgente.IdAnagrafica;
                }

                // When the source is provisional, its id and type are stored on the destination,
                // so the destination keeps a reference to the provisional document it came from.
                if (mEntitySorgente.Provvisoria)
                {
                    mEntityDestinazione.IdDocumentoProvvisoria = mEntitySorgente.IdDocumento;
                    mEntityDestinazione.TipoDocumentoProvvisoria = mEntitySorgente.TipoDocumento;
                }

                mEntityDestinazione.CondizionePagamento = mEntitySorgente.CondizionePagamento;

                // Runs after CondizionePagamento has been assigned, so it receives a destination
                // that already carries the source's payment condition, together with the source's
                // automatic due-date closing settings.
                mEntityDestinazione.Impostazioni.SetDefaultPagamento(mEntityDestinazione, mEntitySorgente.Impostazioni.ChiusuraAutomaticaScadenze,
                                                                                            mEntitySorgente.Impostazioni.ContoChiusuraAutomaticaScadenze);

                mEntityDestinazione.Divisa = mEntitySorgente.Divisa;
                // The currency is assigned before SetCambio, so the exchange rate taken from the
                // source's CambioDocumentoEDI matches the currency just set.
                mEntityDestinazione.SetCambio(mEntitySorgente.CambioDocumentoEDI, false);

                // Destinations of type RapportoIntervento skip this whole block: area, banks,
                // due-date flags, VAT and Intrastat data, partita, comment and the summed amounts.
                if (mEntityDestinazione.TipoDocumento != Enum.TipologiaDocumento.RapportoIntervento)
                {
                    mEntityDestinazione.Area = mEntitySorgente.Area;

                    // Only an offer-to-offer conversion copies TipologiaAnagrafica. It then copies
                    // the company bank only for non-anonymous parties. Every other pair copies the
                    // company bank whenever the source has one.
                    if (mEntitySorgente.TipoDocumento == Enum.TipologiaDocumento.OffertaDiVendita && mEntityDestinazione.TipoDocumento == Enum.TipologiaDocumento.OffertaDiVendita)
                    {
                        mEntityDestinazione.TipologiaAnagrafica = mEntitySorgente.TipologiaAnagrafica;

                        if (mEntityDestinazione.TipologiaAnagrafica != Enum.TipoAnagrafica.Anonima)
                        {
                            // Bank ids are copied only when positive. A source with 0 or a
                            // negative id leaves the destination's bank as it is.
                            if (mEntitySorgente.BancaDitta > 0)
                            {
                                mEntityDestinazione.BancaDitta = mEntitySorgente.BancaDitta;
                            }
                        }
                    }
                    else
                    {
                        if (mEntitySorgente.BancaDitta > 0)
                        {
                            mEntityDestinazione.BancaDitta = mEntitySorgente.BancaDitta;
                        }
                    }

                    // The customer or supplier bank is overwritten only when the source has a
                    // positive id.
                    if (mEntitySorgente.BancaCliFor > 0)
                    {
                        mEntityDestinazione.BancaCliFor = mEntitySorgente.BancaCliFor;
                    }

                    if (mEntitySorgente.BancaCliFor > 0)
                    {
                        mEntityDestinazione.BancaCliFor = mEntitySorgente.BancaCliFor;
                    }

                    // ScadenzeModificate is copied here and read again further down to decide
                    // whether the source's opening due dates are duplicated. For
                    // RapportoIntervento destinations it is not copied.
                    mEntityDestinazione.ScadenzeManuali = mEntitySorgente.ScadenzeManuali;
                    mEntityDestinazione.ScadenzeModificate = mEntitySorgente.ScadenzeModificate;
                    mEntityDestinazione.DataManualeCalcoloScadenze = mEntitySorgente.DataManualeCalcoloScadenze;

                    //Dati per l'Iva di Esigibilità Differita
                    mEntityDestinazione.IvaEsigibilitaDifferita = mEntitySorgente.IvaEsigibilitaDifferita;
                    // Called after the deferred-VAT flag is copied, so it works with the source's
                    // setting rather than the destination's earlier one.
                    mEntityDestinazione.ImpostaIvaEsigibilitaDifferita();

                    mEntityDestinazione.Intrastat = mEntitySorgente.Intrastat;
                    mEntityDestinazione.NoIntraBis = mEntitySorgente.NoIntraBis;
                    mEntityDestinazione.NoIntraQuater = mEntitySorgente.NoIntraQuater;

                    // The carrier category is copied only when the Trasporti module is licensed.
                    if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Trasporti))
                    {
                        mEntityDestinazione.IdCategoriaVettore = mEntitySorgente.IdCategoriaVettore;
                    }

                    // The Intrastat causale is not carried to any credit-note destination, final
                    // or provisional. Every other destination type gets the source's value.
                    if (mEntityDestinazione.TipoDocumento != Enum.TipologiaDocumento.NotaDiCreditoEmessaProvvisoria && mEntityDestinazione.TipoDocumento != Enum.TipologiaDocumento.NotaDiCreditoEmessa
                    && mEntityDestinazione.TipoDocumento != Enum.TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria
                    && mEntityDestinazione.TipoDocumento != Enum.TipologiaDocumento.NotaDiCreditoRicevuta)
                    {
                        mEntityDestinazione.CausaleIntrastat = mEntitySorgente.CausaleIntrastat;
                    }

                    mEntityDestinazione.EsenzioneSpeseCoda = mEntitySorgente.EsenzioneSpeseCoda;

                    // A blank source partita never replaces a destination partita.
                    if (!String.IsNullOrWhiteSpace(mEntitySorgente.Partita))
                    {
                        mEntityDestinazione.Partita = mEntitySorgente.Partita;
                    }

                    // The comment is filled only when the destination's is blank. When several
                    // sources are converted into the same destination, the first one that supplies
                    // a comment keeps it.
                    if (String.IsNullOrWhiteSpace(mEntityDestinazione.Commento))
                    {
                        mEntityDestinazione.Commento = mEntitySorgente.Commento;
                    }

                    // This only ever switches AccontoInCassa on. A source with false leaves a true
                    // destination flag unchanged.
                    if (mEntitySorgente.AccontoInCassa)
                    {
                        mEntityDestinazione.AccontoInCassa = mEntitySorgente.AccontoInCassa;
                    }
                    // These amounts accumulate across sources. Example: a destination with Acconto
                    // 100 and a source with Acconto 50 ends with 150. The other two amounts are
                    // summed the same way.
                    mEntityDestinazione.Acconto += mEntitySorgente.Acconto;
                    mEntityDestinazione.Abbuono += mEntitySorgente.Abbuono;
                    mEntityDestinazione.Contrassegno += mEntitySorgente.Contrassegno;
                }

                // Marks the header as imported, then applies the source's counterpart settings
                // (VAT on free goods, note position, VAT rate, category, country type) through
                // SetControparte.
                mEntityDestinazione.TestaImportata = true;
                mEntityDestinazione.Impostazioni.SetControparte(mEntityDestinazione, mEntitySorgente.Impostazioni.AddebitaIvaSuOmaggi,
                                                                                    mEntitySorgente.Impostazioni.PosizioneNoteImportatore,
                                                                                    mEntitySorgente.Impostazioni.AliquotaIvaAnagrafica,
                                                                                    mEntitySorgente.Impostazioni.Categoria, mEntitySorgente.Impostazioni.TipoNazioneControparte);

                // Anonymous counterparts get no customer or supplier account from the source.
                if (mEntityDestinazione.TipologiaControparte != Enum.TipoAnagraficaOperativa.Anonimo)
                {
                    mEntityDestinazione.ContoClienteFornitore = mEntitySorgente.ContoClienteFornitore;
                }

                // Due dates are duplicated only when the destination is not a final credit note,
                // generates due dates itself, and has ScadenzeModificate set, a value copied from
                // the source above. Provisional credit notes are not excluded by this test.
                if (mEntityDestinazione.TipoDocumento != Enum.TipologiaDocumento.NotaDiCreditoEmessa &&
                   mEntityDestinazione.TipoDocumento != Enum.TipologiaDocumento.NotaDiCreditoRicevuta)
                {
                    if (mEntityDestinazione.GeneraScadenze && mEntityDestinazione.ScadenzeModificate)
                    {
                        DuplicaScadenze();
                    }
                }

                // Fiscal, CIG/CUP and declaration-of-intent data are again skipped for
                // RapportoIntervento destinations.
                if (mEntityDestinazione.TipoDocumento != Enum.TipologiaDocumento.RapportoIntervento)
                {
                    mEntityDestinazione.FiscalitaAgevolata = mEntitySorgente.FiscalitaAgevolata;
                    mEntityDestinazione.SoggettoDichiarazioneIntento = mEntitySorgente.SoggettoDichiarazioneIntento;
                    mEntityDestinazione.CodiceCIG = mEntitySorgente.CodiceCIG;
                    mEntityDestinazione.CodiceCUP = mEntitySorgente.CodiceCUP;

                    // Once EscludiDaElenco is true on the destination it stays true. The source
                    // can only turn it on.
                    if (!mEntityDestinazione.EscludiDaElenco)
                    {
                        mEntityDestinazione.EscludiDaElenco = mEntitySorgente.EscludiDaElenco;
                    }

                    mEntityDestinazione.IdDichiarazione = mEntitySorgente.IdDichiarazione;
                    mEntityDestinazione.IvaDichiarazionePrincipale = mEntitySorgente.IvaDichiarazionePrincipale;
                    mEntityDestinazione.TipoDichiarazionePrincipale = mEntitySorgente.TipoDichiarazionePrincipale;
                    mEntityDestinazione.IdDichiarazione2 = mEntitySorgente.IdDichiarazione2;
                }

                // Merges the cost-centre analytic movements. A destination without a collection
                // gets the source's collection through SetMovimentiAnaliticiCDC. A destination
                // that has one gets renumbered copies of every source head with its rows appended.
                if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Analitica))
                {
                    if (mEntitySorgente.GetMovimentiAnaliticiCDC() != null)
                    {
                        if (mEntityDestinazione.GetMovimentiAnaliticiCDC() == null)
                        {
                            mEntityDestinazione.SetMovimentiAnaliticiCDC(mEntitySorgente.GetMovimentiAnaliticiCDC()); //semplice copia!!!!
                        }
                        else
                        {
                            // An empty destination collection counts as a maximum of 0. Copied
                            // heads are numbered above the
                            // current highest IdRelation so they cannot collide with existing
                            // ones. For example, with an existing maximum of 4, two copied heads
                            // get 5 and 6.
                            int idRelation = mEntityDestinazione.GetMovimentiAnaliticiCDC().Master.Select(t => t.IdRelation).DefaultIfEmpty().Max() + 1;

                            // Each source head is copied into a row created by the destination
                            // master. It is renumbered before its rows are copied, so the rows
                            // take the new IdRelation. The head itself is added after its rows.
                            foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in mEntitySorgente.GetMovimentiAnaliticiCDC().Master)
                            {
                                TestaMovimentoAnaliticoCdcCollegatoEntity nuovaTesta = mEntityDestinazione.GetMovimentiAnaliticiCDC().Master.CreateRow();

                                EntityMapper.Copy(testa, nuovaTesta);

                                nuovaTesta.IdRelation = idRelation++;

                                // Rows are matched to their head by the source head's IdRelation
                                // in UnfilteredSlave, so the filtered Slave view does not limit
                                // which rows are copied.
                                foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in mEntitySorgente.GetMovimentiAnaliticiCDC().UnfilteredSlave.Where(r => r.IdRelation == testa.IdRelation))
                                {
                                    RigaMovimentoAnaliticoCdcCollegatoEntity nuovaRiga = new RigaMovimentoAnaliticoCdcCollegatoEntity();

                                    EntityMapper.Copy(riga, nuovaRiga);

                                    nuovaRiga.IdRelation = nuovaTesta.IdRelation;

                                    mEntityDestinazione.GetMovimentiAnaliticiCDC().UnfilteredSlave.Add(nuovaRiga);
                                }

                                mEntityDestinazione.GetMovimentiAnaliticiCDC().Master.Add(nuovaTesta);
                            }
                        }
                    }

                    // The expense analytic movements are set from the source whatever the
                    // destination held before, including when the source returns null.
                    mEntityDestinazione.SetMovimentiAnaliticiCDCSpese(mEntitySorgente.GetMovimentiAnaliticiCDCSpese()); //codice semplice

                    // After the merge every head, including heads the destination already had,
                    // takes the destination's registration date, competence date and document
                    // type.
                    if (mEntityDestinazione.GetMovimentiAnaliticiCDC() != null)
                    {
                        foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in mEntityDestinazione.GetMovimentiAnaliticiCDC().Master)
                        {
                            testa.DataRegistrazione = mEntityDestinazione.DataRegistrazione;
                            testa.DataCompetenza = mEntityDestinazione.DataCompetenza;
                            testa.TipoDocumento = mEntityDestinazione.TipoDocumento;
                        }
                    }
                }

                // Copies cost-centre and commessa header fields. When the source is an
                // OrdineLavorazione they are copied only under the stricter condition below. Any
                // other source needs a non-null CodCausaleCommessa.
                if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Analitica))
                {
                    // An OrdineLavorazione source passes these fields only to DDT emesso a
                    // fornitore, DDT ricevuto and received invoices (final or provisional), and
                    // only when GeneraAnaliticaComTerz is set and a commessa causale exists.
                    if (mEntitySorgente.TipoDocumento == Enum.TipologiaDocumento.OrdineLavorazione)
                    {
                        if ((mEntityDestinazione.TipoDocumento == Enum.TipologiaDocumento.DDTEmessoAFornitore || mEntityDestinazione.TipoDocumento == Enum.TipologiaDocumento.DDTRicevuto
                            || mEntityDestinazione.TipoDocumento == Enum.TipologiaDocumento.FatturaRicevuta || mEntityDestinazione.TipoDocumento == Enum.TipologiaDocumento.FatturaRicevutaProvvisoria)
                            && (((Terzisti.OrdineDiLavorazioneEntity)mEntitySorgente).GeneraAnaliticaComTerz && mEntitySorgente.CodCausaleCommessa != null))
                        {
                            // Besides the shared fields, this branch also copies
                            // TipoGenerazioneMovimentoAna through casts to
                            // OrdineDiLavorazioneEntity and DocumentoAcquistoEntity. Either cast
                            // throws InvalidCastException if the runtime type differs.
                            mEntityDestinazione.CentroDiCosto = mEntitySorgente.CentroDiCosto;
                            mEntityDestinazione.GeneraMovimentoCentroDiCosto = mEntitySorgente.GeneraMovimentoCentroDiCosto;
                            mEntityDestinazione.SottocentroDiCosto = mEntitySorgente.SottocentroDiCosto;
                            mEntityDestinazione.DettagliCdc = mEntitySorgente.DettagliCdc;
                            mEntityDestinazione.CodCausaleCommessa = mEntitySorgente.CodCausaleCommessa;
                            mEntityDestinazione.GeneraMovimentoCommessa = mEntitySorgente.GeneraMovimentoCommessa;
                            mEntityDestinazione.Commessa = mEntitySorgente.Commessa;
                            mEntityDestinazione.Sottocommessa = mEntitySorgente.Sottocommessa;
                            mEntityDestinazione.TipoRipartoCausaleAnalitica = mEntitySorgente.TipoRipartoCausaleAnalitica;
                            ((Acquisti.DocumentoAcquistoEntity)mEntityDestinazione).TipoGenerazioneMovimentoAna = ((Terzisti.OrdineDiLavorazioneEntity)mEntitySorgente).TipoGenerazioneMovimentoAna;
                        }
                    }
                    else if (mEntitySorgente.CodCausaleCommessa != null)
                    {
                        // For every non-OrdineLavorazione source with a commessa causale, the same
                        // cost-centre and commessa fields are copied, without the generation type.
                        mEntityDestinazione.CentroDiCosto = mEntitySorgente.CentroDiCosto;
                        mEntityDestinazione.GeneraMovimentoCentroDiCosto = mEntitySorgente.GeneraMovimentoCentroDiCosto;
                        mEntityDestinazione.SottocentroDiCosto = mEntitySorgente.SottocentroDiCosto;
                        mEntityDestinazione.DettagliCdc = mEntitySorgente.DettagliCdc;
                        mEntityDestinazione.CodCausaleCommessa = mEntitySorgente.CodCausaleCommessa;
                        mEntityDestinazione.GeneraMovimentoCommessa = mEntitySorgente.GeneraMovimentoCommessa;
                        mEntityDestinazione.Commessa = mEntitySorgente.Commessa;
                        mEntityDestinazione.Sottocommessa = mEntitySorgente.Sottocommessa;
                        mEntityDestinazione.TipoRipartoCausaleAnalitica = mEntitySorgente.TipoRipartoCausaleAnalitica;
                    }

                    // A manual source commessa movement is recreated only when the destination has
                    // none. Only the head is copied, without its id, document id, type and
                    // registration number. Its rows are added later by
                    // AggiornaLinkRigaMovimentoCommessaCollegato and
                    // AggiungiRigheSpeseMovimentoCommessaCollegato.
                    if (mEntitySorgente.GetMovimentoAnaliticoCom() != null && mEntitySorgente.GetMovimentoAnaliticoCom().Testa.MovimentoManuale
                        && mEntityDestinazione.GetMovimentoAnaliticoCom() == null)
                    {
                        MovimentoAnaliticoCom movAna = new MovimentoAnaliticoCom();

                        EntityMapper.Copy(mEntitySorgente.GetMovimentoAnaliticoCom().Testa, movAna.Testa,
                            new List<string>() { "IdMovCommessa", "IdDoc", "TipoDocumento", "NrRegistrazione" });

                        mEntityDestinazione.SetMovimentoAnaliticoCom(movAna);
                    }

                    // Whether the movement was just created or already existed, its head is
                    // aligned with the destination's dates and document type.
                    if (mEntityDestinazione.GetMovimentoAnaliticoCom() != null)
                    {
                        mEntityDestinazione.GetMovimentoAnaliticoCom().Testa.DataRegistrazione = mEntityDestinazione.DataRegistrazione;
                        mEntityDestinazione.GetMovimentoAnaliticoCom().Testa.DataCompetenza = mEntityDestinazione.DataCompetenza;
                        mEntityDestinazione.GetMovimentoAnaliticoCom().Testa.TipoDocumento = mEntityDestinazione.TipoDocumento;
                    }

                    // Same pattern for the manual cost-centre detail movement. It is stored
                    // through SetMovimentoAnaliticoCdcDettagli and later filled by the Cdc row
                    // helpers.
                    if (mEntitySorgente.GetMovimentoAnaliticoCdc() != null && mEntitySorgente.GetMovimentoAnaliticoCdc().Testa.MovimentoManuale
                        && mEntityDestinazione.GetMovimentoAnaliticoCdc() == null)
                    {
                        MovimentoAnaliticoCdc movAna = new MovimentoAnaliticoCdc();

                        EntityMapper.Copy(mEntitySorgente.GetMovimentoAnaliticoCdc().Testa, movAna.Testa,
                            new List<string>() { "IdMovCdc", "IdDoc", "TipoDocumento", "NrRegistrazione" });

                        mEntityDestinazione.SetMovimentoAnaliticoCdcDettagli(movAna);
                    }

                    if (mEntityDestinazione.GetMovimentoAnaliticoCdc() != null)
                    {
                        mEntityDestinazione.GetMovimentoAnaliticoCdc().Testa.DataRegistrazione = mEntityDestinazione.DataRegistrazione;
                        mEntityDestinazione.GetMovimentoAnaliticoCdc().Testa.DataCompetenza = mEntityDestinazione.DataCompetenza;
                        mEntityDestinazione.GetMovimentoAnaliticoCdc().Testa.TipoDocumento = mEntityDestinazione.TipoDocumento;
                    }
                }

                // Extension fields are matched by name. A source field with no same-named
                // destination field is skipped. Both extension sets must be non-null, or nothing
                // is copied.
                if (mEntityDestinazione.Extensions != null && mEntitySorgente.Extensions != null)
                {
                    foreach (FieldColumnInfo info in mEntitySorgente.Extensions.Definitions)
                    {
                        if (mEntityDestinazione.Extensions.Contains(info.Name))
                        {
                            mEntityDestinazione.Extensions[info.Name] = mEntitySorgente.Extensions[info.Name];
                        }
                    }
                }
            }
            else
            {
                if (String.IsNullOrWhiteSpace(mEntityDestinazione.Commento))
                {
                    mEntityDestinazione.Commento = mEntitySorgente.Commento;
                }
            }
        }

        /// <summary>
        /// Copies footer data only when importaDatiTestaCodaDocumento is true. Costs, discount and
        /// weight totals are summed into the destination, while settings and addresses are
        /// overwritten. Notes and extensions are handled last.
        /// </summary>
        public virtual void ConvertCoda()
        {
            //stabilisce i parametri che disciplinano l'aggiornamento della coda
            if (importaDatiTestaCodaDocumento)
            {
                // The expense and discount block is skipped only for the pair OrdineLavorazione to
                // DDTRicevuto. Every other pair runs it.
                if (mEntitySorgente.TipoDocumento != Enum.TipologiaDocumento.OrdineLavorazione || mEntityDestinazione.TipoDocumento != Enum.TipologiaDocumento.DDTRicevuto)
                {
                    mEntityDestinazione.CodaDocumento.AddebitaSpeseIncasso = mEntitySorgente.CodaDocumento.AddebitaSpeseIncasso;
                    mEntityDestinazione.CodaDocumento.SpeseIncasso = mEntitySorgente.CodaDocumento.SpeseIncasso;
                    mEntityDestinazione.CodaDocumento.AddebitaBolli = mEntitySorgente.CodaDocumento.AddebitaBolli;
                    mEntityDestinazione.CodaDocumento.AddebitaSpeseSpedizione = mEntitySorgente.CodaDocumento.AddebitaSpeseSpedizione;
                    mEntityDestinazione.CodaDocumento.UsaCategorieCostoTrasporto = mEntitySorgente.CodaDocumento.UsaCategorieCostoTrasporto;

                    mEntityDestinazione.CodaDocumento.SpeseSpedizioneManuali = mEntitySorgente.CodaDocumento.SpeseSpedizioneManuali;
                    // The test reads the destination flags just copied from the source. Shipping
                    // costs are added unless transport cost categories are used without manual
                    // shipping costs. Example: categories on and manual off skips the sum, and
                    // every other combination adds.
                    if (!mEntityDestinazione.CodaDocumento.UsaCategorieCostoTrasporto ||
                        (mEntityDestinazione.CodaDocumento.UsaCategorieCostoTrasporto && mEntityDestinazione.CodaDocumento.SpeseSpedizioneManuali))
                    {
                        mEntityDestinazione.CodaDocumento.SpeseSpedizione += mEntitySorgente.CodaDocumento.SpeseSpedizione;
                    }

                    // Percentages (Sconto, Maggiorazione) are replaced, while amounts are summed.
                    // Example: a destination ImportoSconto of 10 plus a source value of 5 gives
                    // 15, and Sconto takes the source's value.
                    mEntityDestinazione.CodaDocumento.SpeseImballo += mEntitySorgente.CodaDocumento.SpeseImballo;
                    mEntityDestinazione.CodaDocumento.SpeseAccessorie += mEntitySorgente.CodaDocumento.SpeseAccessorie;
                    mEntityDestinazione.CodaDocumento.SpeseVarie += mEntitySorgente.CodaDocumento.SpeseVarie;
                    mEntityDestinazione.CodaDocumento.Sconto = mEntitySorgente.CodaDocumento.Sconto;
                    mEntityDestinazione.CodaDocumento.Maggiorazione = mEntitySorgente.CodaDocumento.Maggiorazione;
                    mEntityDestinazione.CodaDocumento.ImportoSconto += mEntitySorgente.CodaDocumento.ImportoSconto;
                    mEntityDestinazione.CodaDocumento.ImportoMaggiorazione += mEntitySorgente.CodaDocumento.ImportoMaggiorazione;

                    // The invoice address is replaced only when the source's id is positive.
                    if (mEntitySorgente.CodaDocumento.IndirizzoFattura > 0)
                    {
                        mEntityDestinazione.CodaDocumento.IndirizzoFattura = mEntitySorgente.CodaDocumento.IndirizzoFattura;
                    }

                    mEntityDestinazione.CodaDocumento.TipologiaTariffario = mEntitySorgente.CodaDocumento.TipologiaTariffario;

                    mEntityDestinazione.CodaDocumento.Network = mEntitySorgente.CodaDocumento.Network;
                }

                if ((mEntitySorgente.TipoDocumento == Enum.TipologiaDocumento.DDTEmesso && (mEntityDestinazione.TipoDocumento == Enum.TipologiaDocumento.FatturaEmessa || mEntityDestinazione.TipoDocumento == Enum.TipologiaDocumento.FatturaEmessaProvvisoria))
                    || (mEntitySorgente.TipoDocumento == Enum.TipologiaDocumento.DDTRicevuto && (mEntityDestinazione.TipoDocumento == Enum.TipologiaDocumento.FatturaRicevuta || mEntityDestinazione.TipoDocumento == Enum.TipologiaDocumento.FatturaRicevutaProvvisoria)))
                {
                    mEntityDestinazione.CodaDocumento.Aspetto = mEntitySorgente.CodaDocumento.Aspetto;
                }

                // Shipping name and address are copied from orders, offers, supplier offer
                // requests and DDTs, and from an OrdineLavorazione only when the destination is a
                // DDTEmessoAFornitore.
                if (mEntitySorgente.TipoDocumento == Enum.TipologiaDocumento.OrdineDaCliente
                    || mEntitySorgente.TipoDocumento == Enum.TipologiaDocumento.OrdineAFornitore
                    || mEntitySorgente.TipoDocumento == Enum.TipologiaDocumento.OffertaDiVendita
                    || mEntitySorgente.TipoDocumento == Enum.TipologiaDocumento.RichiestaDiOffertaFornitore
                    || mEntitySorgente.TipoDocumento == Enum.TipologiaDocumento.DDTEmesso
                    || mEntitySorgente.TipoDocumento == Enum.TipologiaDocumento.DDTRicevuto
                    || (mEntitySorgente.TipoDocumento == Enum.TipologiaDocumento.OrdineLavorazione
                        && mEntityDestinazione.TipoDocumento == Enum.TipologiaDocumento.DDTEmessoAFornitore))
                {
                    mEntityDestinazione.CodaDocumento.RagioneSocialeSpedizione = mEntitySorgente.CodaDocumento.RagioneSocialeSpedizione;
                    mEntityDestinazione.CodaDocumento.IndirizzoSpedizione = mEntitySorgente.CodaDocumento.IndirizzoSpedizione;
                    mEntityDestinazione.CodaDocumento.CittaSpedizione = mEntitySorgente.CodaDocumento.CittaSpedizione;
                    mEntityDestinazione.CodaDocumento.CapSpedizione = mEntitySorgente.CodaDocumento.CapSpedizione;
                    mEntityDestinazione.CodaDocumento.ProvinciaSpedizione = mEntitySorgente.CodaDocumento.ProvinciaSpedizione;
                    mEntityDestinazione.CodaDocumento.NazioneSpedizione = mEntitySorgente.CodaDocumento.NazioneSpedizione;
                }

                // Porto, Aspetto, causale and Trasporto are overwritten for every pair, whatever
                // the branches above did.
                mEntityDestinazione.CodaDocumento.Porto = mEntitySorgente.CodaDocumento.Porto;
                mEntityDestinazione.CodaDocumento.Aspetto = mEntitySorgente.CodaDocumento.Aspetto;
                mEntityDestinazione.CodaDocumento.CausaleTrasporto = mEntitySorgente.CodaDocumento.CausaleTrasporto;
                // Carriers are copied when the id is zero or positive, so a 0 from the source
                // replaces the destination's carrier. A negative id leaves the destination carrier
                // unchanged.
                if (mEntitySorgente.CodaDocumento.Vettore1 >= 0)
                {
                    mEntityDestinazione.CodaDocumento.Vettore1 = mEntitySorgente.CodaDocumento.Vettore1;
                }
                if (mEntitySorgente.CodaDocumento.Vettore2 >= 0)
                {
                    mEntityDestinazione.CodaDocumento.Vettore2 = mEntitySorgente.CodaDocumento.Vettore2;
                }
                if (mEntitySorgente.CodaDocumento.Vettore3 >= 0)
                {
                    mEntityDestinazione.CodaDocumento.Vettore3 = mEntitySorgente.CodaDocumento.Vettore3;
                }
                mEntityDestinazione.CodaDocumento.Trasporto = mEntitySorgente.CodaDocumento.Trasporto;
                // The goods address is replaced only for positive source ids.
                if (mEntitySorgente.CodaDocumento.IndirizzoMerce > 0)
                {
                    mEntityDestinazione.CodaDocumento.IndirizzoMerce = mEntitySorgente.CodaDocumento.IndirizzoMerce;
                }

                // The destination's flag is taken from the source first. Totals are summed only
                // when automatic packaging is off, and each only when the source value is
                // positive. Example: 3 parcels plus a source with 2 gives 5.
                mEntityDestinazione.CodaDocumento.ImballaggioAutomatico = mEntitySorgente.CodaDocumento.ImballaggioAutomatico;
                if (!mEntityDestinazione.CodaDocumento.ImballaggioAutomatico)
                {
                    if (mEntitySorgente.CodaDocumento.TotaleNumeroColli > 0)
                    {
                        mEntityDestinazione.CodaDocumento.TotaleNumeroColli += mEntitySorgente.CodaDocumento.TotaleNumeroColli;
                    }
                    if (mEntitySorgente.CodaDocumento.TotalePesoNetto > 0)
                    {
                        mEntityDestinazione.CodaDocumento.TotalePesoNetto += mEntitySorgente.CodaDocumento.TotalePesoNetto;
                    }
                    if (mEntitySorgente.CodaDocumento.TotalePesoLordo > 0)
                    {
                        mEntityDestinazione.CodaDocumento.TotalePesoLordo += mEntitySorgente.CodaDocumento.TotalePesoLordo;
                    }
                    if (mEntitySorgente.CodaDocumento.TotaleCubaggio > 0)
                    {
                        mEntityDestinazione.CodaDocumento.TotaleCubaggio += mEntitySorgente.CodaDocumento.TotaleCubaggio;
                    }
                }

                // Notes and footer extensions are copied only inside the gate. When called
                // directly, both methods work regardless of the flag.
                ConvertCodaNote();

                ConvertCodaExtension();
            }
        }

        /// <summary>
        /// Head and footer notes fill only blank destination notes, so existing text wins. The two
        /// print flags are always overwritten with the source's values.
        /// </summary>
        public virtual void ConvertCodaNote()
        {
            if (string.IsNullOrWhiteSpace(mEntityDestinazione.CodaDocumento.NoteTesta))
            {
                mEntityDestinazione.CodaDocumento.NoteTesta = mEntitySorgente.CodaDocumento.NoteTesta;
            }

            if (string.IsNullOrWhiteSpace(mEntityDestinazione.CodaDocumento.NoteCoda))
            {
                mEntityDestinazione.CodaDocumento.NoteCoda = mEntitySorgente.CodaDocumento.NoteCoda;
            }

            mEntityDestinazione.CodaDocumento.StampaNoteTesta = mEntitySorgente.CodaDocumento.StampaNoteTesta;
            mEntityDestinazione.CodaDocumento.StampaNoteCoda = mEntitySorgente.CodaDocumento.StampaNoteCoda;
        }

        /// <summary>
        /// Not controlled by importaDatiTestaCodaDocumento, only by the Trasporti licence. Each
        /// source transport row is appended to the destination's rows, and rows already there are
        /// kept.
        /// </summary>
        public virtual void ConvertRigheTrasporto()
        {
            //stabilisce i parametri che disciplinano l'aggiornamento delle righe di trasporto
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Trasporti))
            {
                if (mEntitySorgente.RigheServiziTrasporto != null)
                {
                    foreach (RigaDocumentoServizioTrasporto riga in mEntitySorgente.RigheServiziTrasporto)
                    {
                        // The row is created by the destination collection and added before its
                        // values are copied. The copy skips document id, row id and row number, so
                        // those keep whatever CreateRow gave them.
                        RigaDocumentoServizioTrasporto nuovaRigheTrasporto = mEntityDestinazione.RigheServiziTrasporto.CreateRow();
                        mEntityDestinazione.RigheServiziTrasporto.Add(nuovaRigheTrasporto);
                        CopiaRigaServiziTrasportoEntity(nuovaRigheTrasporto, riga);
                    }
                }
            }
        }

        /// <summary>
        /// Footer extension fields are copied by matching name. Names missing on the destination
        /// are ignored, and a null extension set on either side disables the copy.
        /// </summary>
        public virtual void ConvertCodaExtension()
        {
            if(mEntityDestinazione.CodaDocumento.Extensions != null && mEntitySorgente.CodaDocumento.Extensions != null)
            {
                foreach(FieldColumnInfo info in mEntitySorgente.CodaDocumento.Extensions.Definitions)
                {
                    if(mEntityDestinazione.CodaDocumento.Extensions.Contains(info.Name))
                    {
                        mEntityDestinazione.CodaDocumento.Extensions[info.Name] = mEntitySorgente.CodaDocumento.Extensions[info.Name];
                    }
                }
            }
        }

        #endregion Testa & Coda

        /// <summary>
        /// Reads the converter options from a DataParameters set by key. Each Value is unboxed with
        /// a direct cast, so a value of another type throws InvalidCastException. The header/footer
        /// gate is the inverse of AggiornaSoloRighe: true there means only rows are updated.
        /// </summary>
        protected void SetParametriCoverter(DataParameters param)
        {
            importaDatiTestaCodaDocumento = !(bool)param["AggiornaSoloRighe"].Value;
            posizioneNoteRiferimento = (Enum.TipoPosizioneNote)param["PosRiferimenti"].Value;
            mCodiceNumerazioneInRiferimento = (bool)param["CodiceNumerazioneInRiferimento"].Value;
            mDataDocumentoInRiferimento = (bool)param["DataDocumentoInRiferimento"].Value;
            mNoCausaliDepositiRiga = (bool)param["NoCauDepRiga"].Value;
            soloRighe = (bool)param["SoloRighe"].Value;
            mRiassegnaLinkNote = (bool)param["RiassegnaLinkNote"].Value;
            mDDTProvienteTerzista = (bool)param["DDTProvenienteTerzista"].Value;
            mAbilitaGestioneDestini = (bool)param["AbilitaGestioneDestini"].Value;
            mImportaCampiNCPCrossArea = (bool)param["ImportaCampiNCPCrossArea"].Value;
        }
        /// <summary>
        /// Copies every mapped property of the source row except its identity, number, link-closing
        /// flag, cost-centre link and closed flag, then marks the row as imported. Derived
        /// converters can extend this step.
        /// </summary>
        protected virtual void CopiaRigaEntity(RigaDocumentoOperativo rigaDest, RigaDocumentoOperativo riga)
        {
            List<string> propertiesToIgnored = new List<string>(new string[] { "IdDocumento", "IdRiga", "NumeroRiga", "ChiudiRigaCollegata", "LinkMovimentoAnaliticoCdc", "RigaChiusa" });
            EntityMapper.Copy(riga, rigaDest, propertiesToIgnored);

            rigaDest.RigaImportata = true;
        }

        /// <summary>
        /// Transport service rows copy everything but document id, row id and row number, so the
        /// destination row keeps its own identity.
        /// </summary>
        protected virtual void CopiaRigaServiziTrasportoEntity(RigaDocumentoServizioTrasporto rigaDest, RigaDocumentoServizioTrasporto riga)
        {
            List<string> propertiesToIgnored = new List<string>(new string[] { "IdDocumento", "IdRiga", "NumeroRiga" });
            EntityMapper.Copy(riga, rigaDest, propertiesToIgnored);
        }

        /// <summary>
        /// Note rows copy only type, description and linked-row reference. ChiudiRigaCollegata is
        /// forced to false so a note never closes its original. NonStampa is copied only when the
        /// destination setting ImportaFlagNoStampaNote allows it.
        /// </summary>
        protected virtual void CopiaRigaNota(RigaDocumentoOperativo rigaDest, RigaDocumentoOperativo riga)
        {
            rigaDest.TipoRiga = riga.TipoRiga;
            rigaDest.Descrizione = riga.Descrizione;
            rigaDest.ChiudiRigaCollegata = false;
            rigaDest.RigaImportata = true;
            rigaDest.RigaCollegata = riga.RigaCollegata;

            if (mEntityDestinazione.Impostazioni.ImportaFlagNoStampaNote)
            {
                rigaDest.NonStampa = riga.NonStampa;
            }

            // Row extension fields are copied by matching name when both rows carry an extension
            // set.
            if (riga.Extensions != null && rigaDest.Extensions != null)
            {
                foreach(FieldColumnInfo info in riga.Extensions.Definitions)
                {
                    if(rigaDest.Extensions.Contains(info.Name))
                    {
                        rigaDest.Extensions[info.Name] = riga.Extensions[info.Name];
                    }
                }
            }
        }

        /// <summary>
        /// Detail quantities follow the residual quantity to fulfil rather than the row's full
        /// quantity. Example: QuantitaDaEvadere 3 with FattoreConversione 12 gives QtaDettaglio 3
        /// and, after rounding, QtaDettaglioBase 36.
        /// </summary>
        protected override void AggiornaQuantitaDettagli(RigaDocumentoBase riga, RigaDettaglioMovimentazioneBase nuovaRigheDettaglioMovimentazione)
        {
            nuovaRigheDettaglioMovimentazione.QtaDettaglio = ((RigaDocumentoOperativo)riga).QuantitaDaEvadere;
            nuovaRigheDettaglioMovimentazione.QtaDettaglioBase = ProdottiBase.ArrotondaQuantita(((RigaDocumentoOperativo)riga).QuantitaDaEvadere * riga.FattoreConversione);
        }

        /// <summary>
        /// Adjusts a copied row for the destination: clears header discount when the source row had
        /// line discounts, sets quantities to the residual, fixes warehouse causali and depots, and
        /// recomputes totals. It expects rigaDest to be already filled from riga.
        /// </summary>
        protected void RicalcoliRiga(RigaDocumentoOperativo rigaDest, RigaDocumentoOperativo riga)
        {
            // Se la riga della sorgente aveva degli sconti, il nuovo documento ha un diverso castelletto iva
            // azzeriamo gli sconti di testa altrimenti avri un castelletto errato!!!
            if (riga.Sconto1 != 0 || riga.Sconto2 != 0 || riga.Sconto3 != 0 || riga.Sconto4 != 0)
            {
                rigaDest.ImportoSconto = 0;
            }

            // Non-note rows take QuantitaDaEvadere as quantity, with the base quantity rounded
            // from quantity times conversion factor. The pair OrdineDaCliente to OrdineAFornitore
            // keeps the quantities copied from the source row.
            if (riga.TipoRiga != Enum.TipoRigaDocumento.Nota)
            {
                if (!(mEntitySorgente.TipoDocumento == Enum.TipologiaDocumento.OrdineDaCliente && mEntityDestinazione.TipoDocumento == Enum.TipologiaDocumento.OrdineAFornitore))
                {
                    rigaDest.Quantita = riga.QuantitaDaEvadere;
                    rigaDest.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.QuantitaDaEvadere * riga.FattoreConversione);
                }
            }

            // The warehouse causale and deposito logic applies only to rows whose type is neither
            // Articolo nor Nota.
            if (riga.TipoRiga != Enum.TipoRigaDocumento.Articolo && riga.TipoRiga != Enum.TipoRigaDocumento.Nota)
            {
                // When per-row causali are disabled and the destination has a causale, the row's
                // first causale, its flags and deposito 1 are replaced by the destination header's
                // values.
                if (mNoCausaliDepositiRiga && mEntityDestinazione.CausaleMagazzinoEDI != null)
                {
                    rigaDest.Causale1 = mEntityDestinazione.CausaleMagazzino;
                    rigaDest.Causale1_FlagQtaDisponibile = mEntityDestinazione.CausaleMagazzinoEDI.FlagQtaDisponibile;
                    rigaDest.Causale1_MovimentoDaDepositoADeposito = mEntityDestinazione.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito;
                    rigaDest.Causale1_MovimentoAValore = mEntityDestinazione.CausaleMagazzinoEDI.MovimentoAValore;
                    rigaDest.Deposito1 = mEntityDestinazione.Deposito;
                    rigaDest.Deposito1_GestisceUbicazioni = mEntityDestinazione.CausaleMagazzinoEDI.Deposito1_GestisceUbicazioni;
                    rigaDest.Deposito1_NumeroCoordinate = mEntityDestinazione.CausaleMagazzinoEDI.Deposito1_NumeroCoordinate;
                }

                if (mEntityDestinazione.CausaleMagazzinoEDI != null)
                {
                    // For a depot-to-depot causale, the second causale and deposito are filled
                    // from the header's causale only when the row has none, so row-level values
                    // copied from the source are kept.
                    if (mEntityDestinazione.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito)
                    {
                        if (String.IsNullOrWhiteSpace(rigaDest.Causale2))
                        {
                            rigaDest.Causale2 = mEntityDestinazione.CausaleMagazzinoEDI.Causale2;

                            if (mEntityDestinazione.CausaleMagazzinoEDI.CausaleMagazzino2 != null)
                            {
                                rigaDest.Causale2_FlagQtaDisponibile = mEntityDestinazione.CausaleMagazzinoEDI.CausaleMagazzino2.FlagQtaDisponibile;
                                rigaDest.Causale2_MovimentoDaDepositoADeposito = mEntityDestinazione.CausaleMagazzinoEDI.CausaleMagazzino2.MovimentoDaDepositoADeposito;
                            }
                        }

                        if (String.IsNullOrWhiteSpace(rigaDest.Deposito2))
                        {
                            rigaDest.Deposito2 = mEntityDestinazione.CausaleMagazzinoEDI.Deposito2;
                            rigaDest.Deposito2_GestisceUbicazioni = mEntityDestinazione.CausaleMagazzinoEDI.Deposito2_GestisceUbicazioni;
                            rigaDest.Deposito2_NumeroCoordinate = mEntityDestinazione.CausaleMagazzinoEDI.Deposito2_NumeroCoordinate;
                        }
                    }
                    else if (mEntityDestinazione.TipoDocumento != Enum.TipologiaDocumento.FatturaEmessa && mEntityDestinazione.TipoDocumento != Enum.TipologiaDocumento.FatturaRicevuta
                            && mEntityDestinazione.TipoDocumento != Enum.TipologiaDocumento.NotaDiCreditoEmessa && mEntityDestinazione.TipoDocumento != Enum.TipologiaDocumento.NotaDiCreditoRicevuta
                            || mEntityDestinazione.Accompagnatoria)
                    {
                        // && binds tighter than ||, so this runs when the destination is none of
                        // the four final invoice and credit-note types, or when it is an
                        // accompanying document. It clears the second causale and deposito.
                        rigaDest.Causale2 = string.Empty;
                        rigaDest.Deposito2 = string.Empty;
                    }
                }
                else if (!rigaDest.Causale1_MovimentoDaDepositoADeposito)
                {
                    // With no destination causale, a row whose first causale is not depot-to-depot
                    // has its second causale and deposito cleared under the same document-type
                    // rule as above.
                    if (mEntityDestinazione.TipoDocumento != Enum.TipologiaDocumento.FatturaEmessa && mEntityDestinazione.TipoDocumento != Enum.TipologiaDocumento.FatturaRicevuta
                        && mEntityDestinazione.TipoDocumento != Enum.TipologiaDocumento.NotaDiCreditoEmessa && mEntityDestinazione.TipoDocumento != Enum.TipologiaDocumento.NotaDiCreditoRicevuta
                        || mEntityDestinazione.Accompagnatoria)
                    {
                        rigaDest.Causale2 = string.Empty;
                        rigaDest.Deposito2 = string.Empty;
                    }
                }
            }

            // Totals are recomputed only for non-note rows and only when the destination has both
            // an exchange rate and a VAT summary. The VAT rate is looked up from the summary by
            // the row's own Iva code.
            if (rigaDest.TipoRiga != Enum.TipoRigaDocumento.Nota && mEntityDestinazione.CambioDocumentoEDI != null && mEntityDestinazione.CastellettoIvaEDI != null)
            {
                mEntityDestinazione.CalcolaTotaliRiga(rigaDest, mEntityDestinazione.CambioDocumentoEDI, mEntityDestinazione.Impostazioni.NoScontoSuOmaggio, mEntityDestinazione.TipoDocumento,
                                                            mEntityDestinazione.CastellettoIvaEDI.LeggiAliquotaIva(rigaDest.Iva), mEntityDestinazione.ValoreUnitarioIvato,
                                                            mEntityDestinazione.QuadraImpostaInValuta, mEntityDestinazione.DettaglioAgentiEDI,
                                                            mEntityDestinazione.Impostazioni.TipoScontoListino, mEntityDestinazione.Impostazioni.ScontoAValoreUnitario);
            }
        }

        /// <summary>
        /// Builds the reference text for an old document number and date with the flags set by
        /// SetParametriCoverter and keeps it in mCommentiFinali. No row is created until
        /// RegistraCommenti runs.
        /// </summary>
        protected void MemorizzaCommento(string oldNumeroDocumento, DateTime oldDataDocumento, string codiceNumerazione)
        {
            mCommentiFinali.Add(UtilityGestionale.ComponiRiferimentoDocumento(mEntitySorgente.TipoDocumento, oldNumeroDocumento, oldDataDocumento,
                                                                            codiceNumerazione, mCodiceNumerazioneInRiferimento, mDataDocumentoInRiferimento));
        }

        /// <summary>
        /// Turns each stored reference into a printable, open note row. CreaRigaEntity already adds
        /// the row to the destination, so nothing else is needed here. For destination types
        /// CreaRigaEntity does not list it returns null, and the assignments below would then throw
        /// NullReferenceException.
        /// </summary>
        protected void RegistraCommenti()
        {
            foreach (string commento in mCommentiFinali)
            {
                RigaDocumentoOperativo nuovaRigaDocumentoOperativo = CreaRigaEntity();
                nuovaRigaDocumentoOperativo.TipoRiga = Enum.TipoRigaDocumento.Nota;
                nuovaRigaDocumentoOperativo.NonStampa = false;
                nuovaRigaDocumentoOperativo.RigaChiusa = false;
                nuovaRigaDocumentoOperativo.RigaChiusaManuale = false;

                // Descriptions are cut to 50 characters. Example: a 62-character reference keeps
                // its first 50, while a 40-character one is stored whole.
                if (commento.Length > 50)
                {
                    nuovaRigaDocumentoOperativo.Descrizione = commento.Substring(0, 50);
                }
                else
                {
                    nuovaRigaDocumentoOperativo.Descrizione = commento;
                }
            }
        }

        /// <summary>
        /// Adds the reference note straight away rather than collecting it. RigaCollegata is -1 and
        /// the text is cut to 50 characters like in RegistraCommenti. A provisional source adds no
        /// row.
        /// </summary>
        protected void InserisciCommento(string oldNumeroDocumento, DateTime oldDataDocumento, string codiceNumerazione)
        {
            //Modifica per commessa 10712 - gestione delle provvisorie.//
            if (!mEntitySorgente.Provvisoria)
            {
                RigaDocumentoOperativo nuovaRigaDocumentoOperativo = CreaRigaEntity();
                nuovaRigaDocumentoOperativo.TipoRiga = Enum.TipoRigaDocumento.Nota;
                nuovaRigaDocumentoOperativo.NonStampa = false;
                nuovaRigaDocumentoOperativo.RigaChiusa = false;
                nuovaRigaDocumentoOperativo.RigaChiusaManuale = false;
                nuovaRigaDocumentoOperativo.RigaCollegata = -1;

                string riferimento = UtilityGestionale.ComponiRiferimentoDocumento(mEntitySorgente.TipoDocumento, oldNumeroDocumento, oldDataDocumento,
                                                                                    codiceNumerazione, mCodiceNumerazioneInRiferimento, mDataDocumentoInRiferimento);

                if (riferimento.Length > 50)
                {
                    nuovaRigaDocumentoOperativo.Descrizione = riferimento.Substring(0, 50);
                }
                else
                {
                    nuovaRigaDocumentoOperativo.Descrizione = riferimento;
                }
            }
        }

        /// <summary>
        /// When the source commessa movement is manual, the destination's movement is marked manual
        /// and every source analytic row linked to rigaOrigine's number is copied and relinked. The
        /// destination movement must already exist, which ConvertTesta ensures only when it runs
        /// with the gate on. Example: source row 3 copied to destination row 7 produces rows
        /// described as "Riga Nr. 7".
        /// </summary>
        protected void AggiornaLinkRigaMovimentoCommessaCollegato(RigaDocumentoOperativo rigaOrigine, RigaDocumentoOperativo rigaDestinazione)
        {
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Analitica))
            {
                //Seleziono le righe del Movimento Analitico collegato alla Riga 'rigaOrigine' presente nella testata Col
                if (mEntitySorgente.GetMovimentoAnaliticoCom() != null && mEntitySorgente.GetMovimentoAnaliticoCom().Testa.MovimentoManuale)
                {
                    mEntityDestinazione.GetMovimentoAnaliticoCom().Testa.MovimentoManuale = true;

                    // Source rows are matched by LinkNrRiga, the row number, not by LinkIdRiga.
                    // The destination link uses both the new row's id and its number.
                    foreach (RigaMovimentoAnaliticoComCollegatoEntity rigaCom in mEntitySorgente.GetMovimentoAnaliticoCom().Righe.Where(r => r.LinkNrRiga == rigaOrigine.NumeroRiga))
                    {
                        RigaMovimentoAnaliticoComCollegatoEntity rRows = mEntityDestinazione.GetMovimentoAnaliticoCom().Righe.CreateRow();
                        EntityMapper.Copy(rigaCom, rRows, propertiesIgnoredCom);

                        rRows.LinkIdRiga = rigaDestinazione.IdRiga; //(Identificativo Univoco)
                        rRows.LinkNrRiga = rigaDestinazione.NumeroRiga; //(Numero Riga)

                        rRows.DescrizioneLinkIdRiga = String.Format("Riga Nr. {0}", rRows.LinkNrRiga);

                        mEntityDestinazione.GetMovimentoAnaliticoCom().Righe.Add(rRows);
                    }
                }
            }
        }

        /// <summary>
        /// Same relinking for the cost-centre detail movement. The copy skips its id and link
        /// fields, and they are then set to the destination row. A destination movement must exist
        /// when the source one is manual.
        /// </summary>
        protected void AggiornaLinkRigaMovimentoCdcDettagliCollegato(RigaDocumentoOperativo rigaOrigine, RigaDocumentoOperativo rigaDestinazione)
        {
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Analitica))
            {
                //Seleziono le righe del Movimento Analitico collegato alla Riga 'rigaOrigine' presente nella testata Cdc

                if (mEntitySorgente.GetMovimentoAnaliticoCdc() != null && mEntitySorgente.GetMovimentoAnaliticoCdc().Testa.MovimentoManuale)
                {
                    mEntityDestinazione.GetMovimentoAnaliticoCdc().Testa.MovimentoManuale = true;

                    foreach (RigaMovimentoAnaliticoCdcCollegatoEntity rigaCdc in mEntitySorgente.GetMovimentoAnaliticoCdc().Righe.Where(r => r.LinkNrRiga == rigaOrigine.NumeroRiga))
                    {
                        RigaMovimentoAnaliticoCdcCollegatoEntity rRows = mEntityDestinazione.GetMovimentoAnaliticoCdc().Righe.CreateRow();
                        List<string> propertiesToIgnored = new List<string>(new string[] { "IdMovCdc", "LinkIdRiga", "LinkNrRiga" });
                        EntityMapper.Copy(rigaCdc, rRows, propertiesToIgnored);

                        rRows.LinkIdRiga = rigaDestinazione.IdRiga; //(Identificativo Univoco)
                        rRows.LinkNrRiga = rigaDestinazione.NumeroRiga; //(Numero Riga)

                        rRows.DescrizioneLinkIdRiga = String.Format("Riga Nr. {0}", rRows.LinkNrRiga);

                        mEntityDestinazione.GetMovimentoAnaliticoCdc().Righe.Add(rRows);
                    }
                }
            }
        }

        /// <summary>
        /// Works on the destination's cost-centre collection, already merged by ConvertTesta. It
        /// finds the head whose IdMovCDC equals the source row's LinkMovimentoAnaliticoCdc and
        /// records the destination row id on it. Because that id is set to -1 afterwards, a later
        /// call carrying the same link will not find this head again.
        /// </summary>
        protected void AggiornaLinkRigaMovimentoCdcCollegato(RigaDocumentoOperativo rigaOrigine, RigaDocumentoOperativo rigaDestinazione)
        {
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Analitica))
            {
                //Seleziono le righe del Movimento Analitico collegato alla Riga 'rigaOrigine' presente nella testata Cdc

                if (mEntityDestinazione.GetMovimentiAnaliticiCDC() != null)
                {
                    TestaMovimentoAnaliticoCdcCollegatoEntity testa = mEntityDestinazione.GetMovimentiAnaliticiCDC().Master.FirstOrDefault(t => t.IdMovCDC == rigaOrigine.LinkMovimentoAnaliticoCdc);

                    if (testa != null)
                    {
                        //devo poter sfruttare la modifica sollecitata con il mantis 10650: "Legare le righe del cdc alla riga del documento collegato"
                        //ho un master ed uno slave.
                        List<RigaMovimentoAnaliticoCdcCollegatoEntity> slave = mEntityDestinazione.GetMovimentiAnaliticiCDC().UnfilteredSlave.Where(r => r.IdRelation == testa.IdRelation).ToList();

                        //id riga doc
                        if (testa.IdRigheDoc == null)
                        {
                            // IdRigheDoc is created on first use and never receives the same row
                            // id twice.
                            testa.IdRigheDoc = new List<int>() { rigaDestinazione.IdRiga };
                        }
                        else if (!testa.IdRigheDoc.Contains(rigaDestinazione.IdRiga))
                        {
                            testa.IdRigheDoc.Add(rigaDestinazione.IdRiga);
                        }

                        //devo azzerare l'id movimento, altrimenti viene solamente modificata la testata
                        testa.IdMovCDC = -1;
                        slave.ForEach(r => { r.IdMovCDC = -1; });
                    }
                }
            }
        }

        /// <summary>
        /// Copies the manual cost-centre rows tied to document expenses rather than to rows. The
        /// source marks these with a negative LinkIdRiga, and the switch below turns the codes -1
        /// to -6 into labels. LinkIdRiga is kept, and the row number continues after the
        /// destination's current highest.
        /// </summary>
        protected void AggiungiRigheSpeseMovimentoCdcDettagliCollegato()
        {
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Analitica))
            {
                //Seleziono le righe del Movimento Analitico collegato alla Riga 'rigaOrigine' presente nella testata Cdc

                if (mEntitySorgente.GetMovimentoAnaliticoCdc() != null && mEntitySorgente.GetMovimentoAnaliticoCdc().Testa.MovimentoManuale)
                {
                    if (mEntitySorgente.GetMovimentoAnaliticoCdc().Righe.Where(r => r.LinkIdRiga < 0).Count() > 0)
                    {
                        foreach (RigaMovimentoAnaliticoCdcCollegatoEntity rigaCdc in mEntitySorgente.GetMovimentoAnaliticoCdc().Righe.Where(r => r.LinkIdRiga < 0))
                        {
                            RigaMovimentoAnaliticoCdcCollegatoEntity rRows = mEntityDestinazione.GetMovimentoAnaliticoCdc().Righe.CreateRow();
                            List<string> propertiesToIgnored = new List<string>(new string[] { "IdMovCdc", "LinkNrRiga" });
                            EntityMapper.Copy(rigaCdc, rRows, propertiesToIgnored);

                            // Numbering starts at 1 on an empty collection. Otherwise it is the
                            // highest LinkNrRiga plus one. Since each new row is added before the
                            // next is numbered, an existing maximum of 4 gives 5, then 6.
                            rRows.LinkNrRiga = mEntityDestinazione.GetMovimentoAnaliticoCdc().Righe.Count == 0 ? 1 : mEntityDestinazione.GetMovimentoAnaliticoCdc().Righe.Max(r => r.LinkNrRiga) + 1; //(Numero Riga)

                            switch (rRows.LinkIdRiga)
                            {
                                case -5: rRows.DescrizioneLinkIdRiga = "Spese Accessorie"; break;
                                case -1: rRows.DescrizioneLinkIdRiga = "Spese Bolli"; break;
                                case -4: rRows.DescrizioneLinkIdRiga = "Spese Imballo"; break;
                                case -2: rRows.DescrizioneLinkIdRiga = "Spese Incasso"; break;
                                case -3: rRows.DescrizioneLinkIdRiga = "Spese Spedizione"; break;
                                case -6: rRows.DescrizioneLinkIdRiga = "Spese Varie"; break;
                                default: rRows.DescrizioneLinkIdRiga = String.Empty; break;
                            }

                            mEntityDestinazione.GetMovimentoAnaliticoCdc().Righe.Add(rRows);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Commessa counterpart of the method above. Expense rows (negative LinkIdRiga) are copied
        /// without id and row number, numbered after the destination's highest LinkNrRiga, and
        /// labelled from their code. The destination movement must already exist.
        /// </summary>
        protected void AggiungiRigheSpeseMovimentoCommessaCollegato()
        {
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Analitica))
            {
                if (mEntitySorgente.GetMovimentoAnaliticoCom() != null && mEntitySorgente.GetMovimentoAnaliticoCom().Testa.MovimentoManuale)
                {
                    if (mEntitySorgente.GetMovimentoAnaliticoCom().Righe.Where(r => r.LinkIdRiga < 0).Count() > 0)
                    {
                        foreach (RigaMovimentoAnaliticoComCollegatoEntity rigaCom in mEntitySorgente.GetMovimentoAnaliticoCom().Righe.Where(r => r.LinkIdRiga < 0))
                        {
                            RigaMovimentoAnaliticoComCollegatoEntity rRows = mEntityDestinazione.GetMovimentoAnaliticoCom().Righe.CreateRow();
                            EntityMapper.Copy(rigaCom, rRows, new List<string>() { "IdMovCommessa", "LinkNrRiga" });

                            rRows.LinkNrRiga = mEntityDestinazione.GetMovimentoAnaliticoCom().Righe.Count == 0 ? 1 : mEntityDestinazione.GetMovimentoAnaliticoCom().Righe.Max(r => r.LinkNrRiga) + 1; //(Numero Riga)

                            switch (rRows.LinkIdRiga)
                            {
                                case -5: rRows.DescrizioneLinkIdRiga = "Spese Accessorie"; break;
                                case -1: rRows.DescrizioneLinkIdRiga = "Spese Bolli"; break;
                                case -4: rRows.DescrizioneLinkIdRiga = "Spese Imballo"; break;
                                case -2: rRows.DescrizioneLinkIdRiga = "Spese Incasso"; break;
                                case -3: rRows.DescrizioneLinkIdRiga = "Spese Spedizione"; break;
                                case -6: rRows.DescrizioneLinkIdRiga = "Spese Varie"; break;
                                default: rRows.DescrizioneLinkIdRiga = String.Empty; break;
                            }

                            mEntityDestinazione.GetMovimentoAnaliticoCom().Righe.Add(rRows);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a row in the collection typed for the destination's document type and adds it at
        /// once, so callers only fill it in. Types not listed, for example any type without a case
        /// here, return null with nothing added.
        /// </summary>
        protected virtual RigaDocumentoOperativo CreaRigaEntity()
        {
            RigaDocumentoOperativo nuovaRiga;

            switch (mEntityDestinazione.TipoDocumento)
            {
                case Enum.TipologiaDocumento.OffertaDiVendita:
                    nuovaRiga = (RigaDocumentoOfferteDiVendita)mEntityDestinazione.GetRigheDocumento<RigaDocumentoOfferteDiVendita>().CreateRow();
                    mEntityDestinazione.GetRigheDocumento<RigaDocumentoOfferteDiVendita>().Add(nuovaRiga);
                    break;
                case Enum.TipologiaDocumento.OrdineDaCliente:
                    nuovaRiga = (RigaDocumentoOrdineDaCliente)mEntityDestinazione.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().CreateRow();
                    mEntityDestinazione.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().Add(nuovaRiga);
                    break;
                case Enum.TipologiaDocumento.DDTEmesso:
                    nuovaRiga = (RigaDocumentoDDTEmesso)mEntityDestinazione.GetRigheDocumento<RigaDocumentoDDTEmesso>().CreateRow();
                    mEntityDestinazione.GetRigheDocumento<RigaDocumentoDDTEmesso>().Add(nuovaRiga);
                    break;
                case Enum.TipologiaDocumento.FatturaEmessa:
                    nuovaRiga = (RigaDocumentoFatturaEmessa)mEntityDestinazione.GetRigheDocumento<RigaDocumentoFatturaEmessa>().CreateRow();
                    mEntityDestinazione.GetRigheDocumento<RigaDocumentoFatturaEmessa>().Add(nuovaRiga);
                    break;
                case Enum.TipologiaDocumento.FatturaEmessaProvvisoria:
                    nuovaRiga = (RigaDocumentoFatturaEmessaProvvisoria)mEntityDestinazione.GetRigheDocumento<RigaDocumentoFatturaEmessaProvvisoria>().CreateRow();
                    mEntityDestinazione.GetRigheDocumento<RigaDocumentoFatturaEmessaProvvisoria>().Add(nuovaRiga);
                    break;
                case Enum.TipologiaDocumento.NotaDiCreditoEmessa:
                    nuovaRiga = (RigaDocumentoNotaDiCreditoEmessa)mEntityDestinazione.GetRigheDocumento<RigaDocumentoNotaDiCreditoEmessa>().CreateRow();
                    mEntityDestinazione.GetRigheDocumento<RigaDocumentoNotaDiCreditoEmessa>().Add(nuovaRiga);
                    break;
                case Enum.TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                    nuovaRiga = (RigaDocumentoNotaDiCreditoEmessaProvvisoria)mEntityDestinazione.GetRigheDocumento<RigaDocumentoNotaDiCreditoEmessaProvvisoria>().CreateRow();
                    mEntityDestinazione.GetRigheDocumento<RigaDocumentoNotaDiCreditoEmessaProvvisoria>().Add(nuovaRiga);
                    break;
                case Enum.TipologiaDocumento.Scontrini:
                    nuovaRiga = (RigaDocumentoRicevutaFiscale)mEntityDestinazione.GetRigheDocumento<RigaDocumentoRicevutaFiscale>().CreateRow();
                    mEntityDestinazione.GetRigheDocumento<RigaDocumentoRicevutaFiscale>().Add(nuovaRiga);
                    break;
                case Enum.TipologiaDocumento.ScontrinoFiscaleProvvisorio:
                    nuovaRiga = (RigaDocumentoRicevutaFiscaleProvvisoria)mEntityDestinazione.GetRigheDocumento<RigaDocumentoRicevutaFiscaleProvvisoria>().CreateRow();
                    mEntityDestinazione.GetRigheDocumento<RigaDocumentoRicevutaFiscaleProvvisoria>().Add(nuovaRiga);
                    break;
                case Enum.TipologiaDocumento.DDTRicevuto:
                    nuovaRiga = (RigaDocumentoDDTRicevuto)mEntityDestinazione.GetRigheDocumento<RigaDocumentoDDTRicevuto>().CreateRow();
                    mEntityDestinazione.GetRigheDocumento<RigaDocumentoDDTRicevuto>().Add(nuovaRiga);
                    break;
                case Enum.TipologiaDocumento.FatturaRicevuta:
                    nuovaRiga = (RigaDocumentoFatturaRicevuta)mEntityDestinazione.GetRigheDocumento<RigaDocumentoFatturaRicevuta>().CreateRow();
                    mEntityDestinazione.GetRigheDocumento<RigaDocumentoFatturaRicevuta>().Add(nuovaRiga);
                    break;
                case Enum.TipologiaDocumento.FatturaRicevutaProvvisoria:
                    nuovaRiga = (RigaDocumentoFatturaRicevutaProvvisoria)mEntityDestinazione.GetRigheDocumento<RigaDocumentoFatturaRicevutaProvvisoria>().CreateRow();
                    mEntityDestinazione.GetRigheDocumento<RigaDocumentoFatturaRicevutaProvvisoria>().Add(nuovaRiga);
                    break;
                case Enum.TipologiaDocumento.OrdineAFornitore:
                    nuovaRiga = (RigaDocumentoOrdineAFornitore)mEntityDestinazione.GetRigheDocumento<RigaDocumentoOrdineAFornitore>().CreateRow();
                    mEntityDestinazione.GetRigheDocumento<RigaDocumentoOrdineAFornitore>().Add(nuovaRiga);
                    break;
                case Enum.TipologiaDocumento.NotaDiCreditoRicevuta:
                    nuovaRiga = (RigaDocumentoNotaDiCreditoRicevuta)mEntityDestinazione.GetRigheDocumento<RigaDocumentoNotaDiCreditoRicevuta>().CreateRow();
                    mEntityDestinazione.GetRigheDocumento<RigaDocumentoNotaDiCreditoRicevuta>().Add(nuovaRiga);
                    break;
                case Enum.TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                    nuovaRiga = (RigaDocumentoNotaDiCreditoRicevutaProvvisoria)mEntityDestinazione.GetRigheDocumento<RigaDocumentoNotaDiCreditoRicevutaProvvisoria>().CreateRow();
                    mEntityDestinazione.GetRigheDocumento<RigaDocumentoNotaDiCreditoRicevutaProvvisoria>().Add(nuovaRiga);
                    break;
                case Enum.TipologiaDocumento.DDTEmessoAFornitore:
                    nuovaRiga = (RigaDocumentoDDTEmessoAFornitore)mEntityDestinazione.GetRigheDocumento<RigaDocumentoDDTEmessoAFornitore>().CreateRow();
                    mEntityDestinazione.GetRigheDocumento<RigaDocumentoDDTEmessoAFornitore>().Add(nuovaRiga);
                    break;
                case Enum.TipologiaDocumento.RichiestaDiOffertaFornitore:
                    nuovaRiga = (RigaDocumentoRichiestaDiOffertaFornitore)mEntityDestinazione.GetRigheDocumento<RigaDocumentoRichiestaDiOffertaFornitore>().CreateRow();
                    mEntityDestinazione.GetRigheDocumento<RigaDocumentoRichiestaDiOffertaFornitore>().Add(nuovaRiga);
                    break;
                case Enum.TipologiaDocumento.OrdineLavorazione:
                    nuovaRiga = (RigaDocumentoOrdineDiLavorazione)mEntityDestinazione.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>().CreateRow();
                    mEntityDestinazione.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>().Add(nuovaRiga);
                    break;
                case Enum.TipologiaDocumento.RapportoIntervento:
                    nuovaRiga = (RigaDocumentoIntervento)mEntityDestinazione.GetRigheDocumento<RigaDocumentoIntervento>().CreateRow();
                    mEntityDestinazione.GetRigheDocumento<RigaDocumentoIntervento>().Add(nuovaRiga);
                    break;
                default:
                    return null;
            }

            return nuovaRiga;
        }

        /// <summary>
        /// Clones each opening due date of the source, resets its id to -1 and attaches it to the
        /// destination's id and type before appending it. ConvertTesta calls it only under its
        /// due-date conditions.
        /// </summary>
        private void DuplicaScadenze()
        {
            foreach (RigaScadenza scadenza in mEntitySorgente.ScadenzeApertura)
            {
                RigaScadenza nuovaScadenza = (RigaScadenza)scadenza.Clone();
                nuovaScadenza.IdScadenza = -1;
                nuovaScadenza.IdDocumento = mEntityDestinazione.IdDocumento;
                nuovaScadenza.TipoDocumento = mEntityDestinazione.TipoDocumento;
                mEntityDestinazione.ScadenzeApertura.Add(nuovaScadenza);
            }
        }
    }
}
