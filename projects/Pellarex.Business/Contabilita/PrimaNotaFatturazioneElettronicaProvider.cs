/*
 * Builds the proposed purchase journal entry for one received electronic-invoice XML file.
 * CreateEDI drives everything in a fixed order: it loads the stored file row and parses its XML,
 * fills the header through CompilaTestaPrimaNota (property, causal, supplier counterpart, payment
 * condition, numbering and VAT section), resolves counter-accounts and VAT natures, builds the
 * accounting rows and VAT rows, and ends with the analytic causal. All results and warnings are
 * written into the single mEntityInstance field, so later steps read values that earlier steps
 * set. When no stored payment condition matches the file, VerificaCondizionePagamento can fall
 * back to CreaScadenzeManuali, which builds one installment per payment row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Scadenziario;
using Pellarex.Tabelle;
using System.Text.RegularExpressions;
using System.Text;
using System.IO;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Provider that CreateEDI uses to return a PrimaNotaFatturazioneElettronicaEDI filled from the
    /// file identified by the PrimaNotaFatturazioneElettronicaParam.
    /// </summary>
    public class PrimaNotaFatturazioneElettronicaProvider : EntityDataInfoProviderBase
    {

        #region Fields
        /// <summary>
        /// Single entity instance shared by every private method. It is created once per provider
        /// and never recreated. CreateEDI replaces only MessaggiAvviso and RigheContabiliIvaResult,
        /// and appends to the other result lists.
        /// </summary>
        PrimaNotaFatturazioneElettronicaEDI mEntityInstance = new PrimaNotaFatturazioneElettronicaEDI();
        #endregion

        #region Overrides
        /// <summary>
        /// Returns the same entity type whatever EDIName is passed.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(PrimaNotaFatturazioneElettronicaEDI);
        }

        /// <summary>
        /// The entity has no generic parameter type, so null is returned.
        /// </summary>
        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        /// <summary>
        /// Each step depends on fields set by earlier ones. TipoDocumento must be set before
        /// CheckImportiNegativiNotaCredito. Percipiente must be set before CompilaTestaPrimaNota,
        /// whose payment check reads it. The header must be filled before counter-accounts are
        /// resolved, because they use IdAnagrafica, CodProprieta and DataDocumento. CompilaRigheIva
        /// sets ReverseCharge, which is tested afterwards.
        /// </summary>
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            this.mEntityInstance.MessaggiAvviso = new MessageList();
            // The cast throws InvalidCastException if EDIParam is a different parameter type.
            PrimaNotaFatturazioneElettronicaParam p = (PrimaNotaFatturazioneElettronicaParam)this.EDIParam;
            DataDB db = DataDBFactory.DBCreate();
            Cambio cambio = AlbeTorCommon.GetCambio(this.AlbeTor);
            // The stored received-file row supplies the XML content, the reception date, the
            // document type and the file names.
            RigaDocumentiRicevuti rigaFile = db.ExecuteRead<RigaDocumentiRicevuti>("select * from [TELFattElettronicaPAS] where idfile = " + p.IdFile.ToString());
            XmlFatturaElettronicaPNDal loaderXml = new XmlFatturaElettronicaPNDal(rigaFile.Contenuto);
            this.mEntityInstance.XmlFatturazioneElettronica = loaderXml.Read();
            // The reception date becomes the registration date. CompilaTestaPrimaNota uses it for
            // the counterpart, the numbering and the VAT-section year.
            this.mEntityInstance.DataRegistrazione = rigaFile.DataRicezione;
            this.mEntityInstance.TipoDocumento = rigaFile.TipoDocumento;
            // The parcel check runs only when the Percipienti module is licensed. A non-empty
            // cassa previdenziale type or withholding type in the XML is enough to flag it.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Percipienti))
            {
                if (!string.IsNullOrEmpty(this.mEntityInstance.XmlFatturazioneElettronica.TipoCassaPrevidenziale) || !string.IsNullOrEmpty(this.mEntityInstance.XmlFatturazioneElettronica.TipoRitenuta))
                {
                    this.mEntityInstance.Percipiente = true;
                    this.mEntityInstance.MessaggiAvviso.Add(new MessageItem("Attenzione! Il file XML contiene dati relativi ad una parcella. Si consiglia di aprire i Dati Parcella per far ricalcolare le informazioni", -1));
                }
            }

            // Adds at most one warning, and only for the two credit-note document types.
            this.CheckImportiNegativiNotaCredito();
            this.CompilaTestaPrimaNota(rigaFile, p, db);
            // Keeps rows with a non-zero amount, and zero-amount rows only when they carry an
            // article code. Example: a row of 0 with article "X" is kept, and a row of 0 with no
            // article is dropped.
            List<XmlFatturazioneElettronicaRiga> righe = this.mEntityInstance.XmlFatturazioneElettronica.RigheContropartita
                                                                            .Where(a => a.ImportoRiga != 0 || a.ImportoRiga == 0 && !string.IsNullOrEmpty(a.Articolo)).ToList();
            // Rounds each kept row amount to the document currency before it is used to look up
            // counter-accounts.
            righe.ForEach(r => r.ImportoRiga = cambio.ValutaDocumento.Arrotonda(r.ImportoRiga));
            // Counts over every counter-account row, not just the filtered ones, so a zero-amount
            // row without an article still triggers the warning.
            int contOmaggi = this.mEntityInstance.XmlFatturazioneElettronica.RigheContropartita.Where(a => a.TipoCessionePrestazione == "AB" || a.TipoCessionePrestazione == "SC").Count();
            if (contOmaggi > 0) 
            {
                this.mEntityInstance.MessaggiAvviso.Add(new MessageItem("Attenzione! Il documento potrebbe contenere degli omaggi e/o sconti. Inserire il giroconto manualmente", -1));
            }
            FatturazioneElettronicaDataLayer layer = this.CreateDataLayer<FatturazioneElettronicaDataLayer>("FatturazioneElettronicaDataLayer");
            // A caller can pass both lists already resolved. In that case both are taken from the
            // parameter and the data layer is not queried for either of them.
            if(p.ContropartiteList == null)
            {
                this.mEntityInstance.ContropartiteList = layer.GetContropartite(this.mEntityInstance.IdAnagrafica, righe, this.mEntityInstance.CodProprieta,
                                                                                p.ForzaScalataProprieta, this.mEntityInstance.TipoDocumento);
                this.mEntityInstance.NatureList = layer.GetNature(this.mEntityInstance.XmlFatturazioneElettronica.RigheIva, this.mEntityInstance.IdAnagrafica,
                                                                  this.mEntityInstance.DataDocumento);
            }
            else
            {
                this.mEntityInstance.ContropartiteList = p.ContropartiteList;
                this.mEntityInstance.NatureList = p.NatureList;
            }
            // Adds one accounting row per kept XML row, in the same order. The account comes from
            // the counter-account list, with no operative registry entry and the registration date
            // for both dates.
            foreach (XmlFatturazioneElettronicaRiga riga in righe)
            {
                this.mEntityInstance.RigaContabileResultList.Add(
                    AlbeTorContabilita.GetRigaContabileResult(this.AlbeTor, 
                                                                TELContropartitaExt.GetConto(this.mEntityInstance.ContropartiteList, riga), 
                                                                                             TipoAnagraficaOperativa.Nessuna, 0, 
                                                                 this.mEntityInstance.DataRegistrazione,
                                                                 this.mEntityInstance.DataRegistrazione)); 
            }
            // Supplier row, built on the counterpart account of the registry entry chosen in
            // CompilaTestaPrimaNota.
            this.mEntityInstance.RigaFornitoreResult = AlbeTorContabilita.GetRigaContabileResult(this.AlbeTor,
                                                                                                    this.mEntityInstance.ContropartePrimaNota.Conto,
                                                                                                    TipoAnagraficaOperativa.Fornitore, this.mEntityInstance.IdAnagrafica,
                                                                                                    this.mEntityInstance.DataRegistrazione, 
                                                                                                    this.mEntityInstance.DataRegistrazione);
            // The three VAT accounting rows are always added in this order: VAT credit account,
            // VAT debit account, then non-deductible account.
            this.mEntityInstance.RigheContabiliIvaResult = new List<RigaContabileResult>();
            this.mEntityInstance.RigheContabiliIvaResult.Add(AlbeTorContabilita.GetRigaContabileResult(this.AlbeTor,
                                                                                                           AlbeTorCommon.GetParametriAziendaConti(this.AlbeTor).ContoIvaCredito,
                                                                                                           TipoAnagraficaOperativa.Nessuna, 0, 
                                                                                                           this.mEntityInstance.DataRegistrazione,
                                                                                                           this.mEntityInstance.DataRegistrazione));
            this.mEntityInstance.RigheContabiliIvaResult.Add(AlbeTorContabilita.GetRigaContabileResult(this.AlbeTor,
                                                                                                           AlbeTorCommon.GetParametriAziendaConti(this.AlbeTor).ContoIvaDebito,
                                                                                                           TipoAnagraficaOperativa.Nessuna, 0,
                                                                                                           this.mEntityInstance.DataRegistrazione,
                                                                                                           this.mEntityInstance.DataRegistrazione));
            this.mEntityInstance.RigheContabiliIvaResult.Add(AlbeTorContabilita.GetRigaContabileResult(this.AlbeTor,
                                                                                                           AlbeTorCommon.GetParametriAziendaConti(this.AlbeTor).CodContoIndetraibile,
                                                                                                           TipoAnagraficaOperativa.Nessuna, 0,
                                                                                                           this.mEntityInstance.DataRegistrazione,
                                                                                                           this.mEntityInstance.DataRegistrazione));
            // The choice depends on the document type inside the XML. Simplified invoices derive
            // VAT rows from gross totals, and the others derive them from the resolved nature
            // list.
            if (UtilityGestionale.IsFatturaElettronicaSemplificata(this.mEntityInstance.XmlFatturazioneElettronica.TipoDocumento))
            {
                this.CompilaRigheIvaSemplificate(this.mEntityInstance.IdAnagrafica, this.mEntityInstance.DataDocumento);
            }
            else
            {
                this.CompilaRigheIva(this.mEntityInstance.NatureList);
            }
            // ReverseCharge can become true only inside CompilaRigheIva, so the simplified path
            // never reaches this lookup.
            if (this.mEntityInstance.ReverseCharge)
            {
                this.mEntityInstance.TipoDocPACollegato = layer.GetTipoDocPACollegato(this.mEntityInstance.ReverseCharge, this.mEntityInstance.CausaleEDI.SegnoIVA, this.mEntityInstance.ProprietaPrimaNotaEDI);
            }
            this.CompilaAnalitica();
            return this.mEntityInstance;
        }

        /// <summary>
        /// Builds one VAT row per XML VAT summary. It picks the VAT code, then splits the gross
        /// total into tax and taxable amount.
        /// </summary>
        private void CompilaRigheIvaSemplificate(int idAnagrafica, DateTime dataDocumento)
        {
            FatturazioneElettronicaDataLayer layer = this.CreateDataLayer<FatturazioneElettronicaDataLayer>("FatturazioneElettronicaDataLayer");
            foreach (XmlFatturazioneElettronicaRigaIva rigaIva in this.mEntityInstance.XmlFatturazioneElettronica.RigheIva)
            {
                // The row is created from the result list but is added to it only at the end of
                // the iteration.
                RigaIva riga = this.mEntityInstance.RigaIvaResultList.CreateRow();
                Cambio cambio = AlbeTorCommon.GetCambio(this.AlbeTor);
                // PercIva is copied first because the default-rate comparison below reads it from
                // the new row.
                riga.PercIva = rigaIva.PercIva;
                riga.Natura = rigaIva.Natura;
                // With no default VAT code on the counterpart, the code is always looked up from
                // rate, nature and document date.
                if (string.IsNullOrWhiteSpace(this.mEntityInstance.ContropartePrimaNota.AliquotaIvaEDIDefault.Iva))
                {
                    riga.CodiceIva = layer.GetNatura(idAnagrafica, rigaIva.PercIva, rigaIva.Natura, dataDocumento);
                }
                else
                {
                	// The default code is used only when its rate equals the file rate. A
                	// different rate falls back to the lookup.
                	if(this.mEntityInstance.ContropartePrimaNota.AliquotaIvaEDIDefault.Aliquota == riga.PercIva)
                    {
                        if (riga.PercIva == 0)
                        {
                            // At zero rate, the default is accepted only when the file nature
                            // agrees with the default's VAT type: N1 or N2 with NonSoggetto, N3
                            // with NonImponibile, N4 with Esente. Any other pairing uses the
                            // lookup.
                            if ((rigaIva.Natura == "N1" && this.mEntityInstance.ContropartePrimaNota.AliquotaIvaEDIDefault.TipologiaIva == TipoIva.NonSoggetto)
                              || (rigaIva.Natura == "N2" && this.mEntityInstance.ContropartePrimaNota.AliquotaIvaEDIDefault.TipologiaIva == TipoIva.NonSoggetto)
                              || (rigaIva.Natura == "N3" && this.mEntityInstance.ContropartePrimaNota.AliquotaIvaEDIDefault.TipologiaIva == TipoIva.NonImponibile)
                              || (rigaIva.Natura == "N4" && this.mEntityInstance.ContropartePrimaNota.AliquotaIvaEDIDefault.TipologiaIva == TipoIva.Esente))
                        	{
                            	riga.CodiceIva = this.mEntityInstance.ContropartePrimaNota.AliquotaIvaEDIDefault.Iva;
                            }
                            else
                            {
                                riga.CodiceIva = layer.GetNatura(idAnagrafica, rigaIva.PercIva, rigaIva.Natura, dataDocumento);
                            }
                        }
                        else
                        {
                            // A matching non-zero rate uses the default code without checking the
                            // nature.
                            riga.CodiceIva = this.mEntityInstance.ContropartePrimaNota.AliquotaIvaEDIDefault.Iva;
                        }
                    }
                    else
                    {
                        riga.CodiceIva = layer.GetNatura(idAnagrafica, rigaIva.PercIva, rigaIva.Natura, dataDocumento);
                    }
                }
                riga.AliquotaIva = AlbeTorCommon.GetAliquotaIva(this.AlbeTor, riga.CodiceIva);
                // Tax is extracted from the gross total at the resolved rate, and the taxable
                // amount is the remainder. Example: if ScorporaImposta yields 22 for a gross of
                // 122 at 22%, the taxable amount is 100.
                riga.Imposta = cambio.ValutaDocumento.ScorporaImposta(rigaIva.TotaleIvato, riga.AliquotaIva.Aliquota);
                riga.Imponibile = rigaIva.TotaleIvato - riga.Imposta;
                riga.Indetraibile = 0;
                riga.EsigibilitaIVA = rigaIva.EsigibilitaIVA;
                // For natures starting with N6 and a non-zero rate, tax is recomputed on the
                // taxable amount. This path does not set the row or entity ReverseCharge flag. The
                // length check keeps Substring(0, 2) from throwing on one-character natures.
                if (riga.Natura != null && riga.Natura.Length > 1 && riga.Natura.Substring(0,2) == "N6" && riga.AliquotaIva.Aliquota != 0)
                {
                    riga.Imposta = cambio.ValutaDocumento.CalcolaImposta(riga.Imponibile, riga.AliquotaIva.Aliquota);
                }
                // Non-deductible and cost-side VAT are each computed as a percentage of the tax,
                // and only when their own rate is non-zero.
                if (riga.AliquotaIva.AliquotaIndetraibile != 0 || riga.AliquotaIva.AliquotaACosto != 0)
                {
                    if (riga.AliquotaIva.AliquotaIndetraibile != 0)
                    {
                        riga.Indetraibile = cambio.ValutaDocumento.CalcolaImposta(riga.Imposta, riga.AliquotaIva.AliquotaIndetraibile);
                    }
                    if (riga.AliquotaIva.AliquotaACosto != 0)
                    {
                        riga.IvaACosto = cambio.ValutaDocumento.CalcolaImposta(riga.Imposta, riga.AliquotaIva.AliquotaACosto);
                    }
                }

                this.mEntityInstance.RigaIvaResultList.Add(riga);
            }
        }

        /// <summary>
        /// Warns once about negative amounts on TD04 or TD08 documents. A positive total never
        /// warns.
        /// </summary>
        private void CheckImportiNegativiNotaCredito()
        {
            if (this.mEntityInstance.TipoDocumento == "TD04" || this.mEntityInstance.TipoDocumento == "TD08")
            {
                if (this.mEntityInstance.XmlFatturazioneElettronica.ImportoTotaleDocumento < 0)
                {
                    this.mEntityInstance.MessaggiAvviso.Add(new MessageItem("Attenzione! La nota di credito contiene importi negativi. Verificare la correttezza della registrazione proposta", -1));
                    // The return keeps the zero-total check below from adding a second identical
                    // warning.
                    return;
                }
                // With a total of exactly zero, a single VAT row with negative taxable amount is
                // enough to warn. Example: rows of +100 and -100 give total 0 and a warning.
                if (this.mEntityInstance.XmlFatturazioneElettronica.ImportoTotaleDocumento == 0)
                {
                    XmlFatturazioneElettronicaRigaIva rigaIvaNegativa = this.mEntityInstance.XmlFatturazioneElettronica.RigheIva
                                                                                  .Where(a => a.ImponibileImporto < 0).FirstOrDefault();
                    if (rigaIvaNegativa != null)
                    {
                        this.mEntityInstance.MessaggiAvviso.Add(new MessageItem("Attenzione! La nota di credito contiene importi negativi. Verificare la correttezza della registrazione proposta", -1));
                    }
                }
            }

        }

        /// <summary>
        /// Fills header data in dependency order. Property and causal come first, then the
        /// counterpart, which needs the causal and the registration date. The payment check needs
        /// both. The numbering and VAT section come next, and the file references last.
        /// </summary>
        private void CompilaTestaPrimaNota(RigaDocumentiRicevuti riga, PrimaNotaFatturazioneElettronicaParam param, DataDB db)
        {
            this.mEntityInstance.CodProprieta = param.CodProprietaPND;
            if (string.IsNullOrEmpty(this.mEntityInstance.CodProprieta))
            {
                // A fixed property code is used when the parameter supplies none.
                this.mEntityInstance.CodProprieta = "DFPI";
            }
            this.mEntityInstance.ProprietaPrimaNotaEDI = AlbeTorCommon.GetProprietaDocumentoContabile(this.AlbeTor,
                                                                                                         this.mEntityInstance.CodProprieta);
            this.mEntityInstance.CausaleContabile = param.CausaleContabile;
            if (string.IsNullOrEmpty(this.mEntityInstance.CausaleContabile))
            {
                this.SetCausaleContabile();
            }
            else
            {
                this.mEntityInstance.CausaleEDI = AlbeTorCommon.GetCausaliContabili(this.AlbeTor, this.mEntityInstance.CausaleContabile);
            }
            this.mEntityInstance.IdAnagrafica = param.IdAnagrafica;
            this.mEntityInstance.ContropartePrimaNota = AlbeTorContabilita.GetContropartePrimaNotaResult(this.AlbeTor, TipoAnagraficaOperativa.Fornitore,
                                                                                                             this.mEntityInstance.IdAnagrafica, 
                                                                                                             this.mEntityInstance.CausaleContabile, this.mEntityInstance.DataRegistrazione);
            // The document date comes from the stored file row, not from the parsed XML.
            this.mEntityInstance.DataDocumento = riga.DataDocumento;
            // Must run after ProprietaPrimaNotaEDI and ContropartePrimaNota are set, because it
            // reads both.
            this.VerificaCondizionePagamento(db);
            // The VAT section is the counterpart's own section when it is non-blank, otherwise the
            // property's default purchase section. The same choice feeds the section lookup below.
            this.mEntityInstance.NumerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, TipologiaDocumento.RegistrazioneAcquisti,
                                                                                                    this.mEntityInstance.DataRegistrazione, TipoFamigliaDocumento.Contabile,
                                                                                                    TipoRegistro.Acquisti,
                                                                                                    !string.IsNullOrWhiteSpace(this.mEntityInstance.ContropartePrimaNota.SezionaleIva) ?
                                                                                                        this.mEntityInstance.ContropartePrimaNota.SezionaleIva :
                                                                                                        this.mEntityInstance.ProprietaPrimaNotaEDI.SezionaleIvaAcquistiDefinitivo);
            // The section is looked up for the registration year, cast to short.
            this.mEntityInstance.SezionaleIva = AlbeTorCommon.GetSezionaleIva(this.AlbeTor, TipoRegistro.Acquisti,
                                                                                 (short)this.mEntityInstance.DataRegistrazione.Year,
                                                                                   !string.IsNullOrWhiteSpace(this.mEntityInstance.ContropartePrimaNota.SezionaleIva) ?
                                                                                                        this.mEntityInstance.ContropartePrimaNota.SezionaleIva :
                                                                                                        this.mEntityInstance.ProprietaPrimaNotaEDI.SezionaleIvaAcquistiDefinitivo);
            this.mEntityInstance.AllegatoPresente = riga.AllegatoPresente;
            this.mEntityInstance.IdFile = riga.IdFile;
            this.mEntityInstance.NomeFileXml = riga.NomeFile;
            this.mEntityInstance.NomeFileAllegato = riga.NomeFileAttachment;
        }

        /// <summary>
        /// Chooses the causal from the per-document-type table, then from fixed defaults. The
        /// causal entity is then loaded.
        /// </summary>
        private void SetCausaleContabile()
        {
            // cerca prima la causale in base al tipo documento:
            string causale = AlbeTorCommon.GetTELTipoDocumentoCausale(this.AlbeTor, this.mEntityInstance.TipoDocumento).CodCausale;
            if (!string.IsNullOrWhiteSpace(causale))
            {
                this.mEntityInstance.CausaleContabile = causale;
            }
            else
            {
                // With no table entry, credit-note types get "NR" and every other type gets "FR",
                // so a causal code is always set here.
                switch (this.mEntityInstance.TipoDocumento)
                {
                    case "TD08":
                    case "TD04":
                        this.mEntityInstance.CausaleContabile = "NR";
                        break;
                    default:
                        this.mEntityInstance.CausaleContabile = "FR";
                        break;
                }
            }
            if (!string.IsNullOrEmpty(this.mEntityInstance.CausaleContabile))
            {
                this.mEntityInstance.CausaleEDI = AlbeTorCommon.GetCausaliContabili(this.AlbeTor, this.mEntityInstance.CausaleContabile);
            }
        }

        /// <summary>
        /// Builds one VAT row per resolved nature entry. Code, taxable amount and tax come from the
        /// entry, and the rate comes from the code's VAT table.
        /// </summary>
        private void CompilaRigheIva(List<AssegnaNaturaFattElRiga> righeNatura)
        {
            foreach (AssegnaNaturaFattElRiga rigaNatura in righeNatura)
            {
                RigaIva riga = this.mEntityInstance.RigaIvaResultList.CreateRow();
                Cambio cambio = AlbeTorCommon.GetCambio(this.AlbeTor);
                riga.Natura = rigaNatura.Natura;
                riga.CodiceIva = rigaNatura.CodIva;
                riga.AliquotaIva = AlbeTorCommon.GetAliquotaIva(this.AlbeTor, riga.CodiceIva);
                // PercIva is taken from the resolved VAT code, not from the XML.
                riga.PercIva = riga.AliquotaIva.Aliquota;
                riga.Imponibile = rigaNatura.ImponibileImporto;
                riga.Imposta = rigaNatura.Imposta;
                riga.Indetraibile = 0;
                riga.EsigibilitaIVA = rigaNatura.EsigibilitaIva;
                // in creazione di un documento reverse charge è necessario
                // mettere ReverseCharge a true e calcolare l'imposta con l'aliquota iva
                if (riga.Natura.Count() > 1 && riga.Natura.Substring(0, 2) =="N6")
                {
                    this.mEntityInstance.ReverseCharge = true;
                    riga.ReverseCharge = true;
                    if (riga.AliquotaIva.Aliquota != 0)
                    {
                        // With a zero rate the supplied tax is kept. Otherwise it is recomputed
                        // from the taxable amount at the code's rate.
                        riga.Imposta = cambio.ValutaDocumento.CalcolaImposta(riga.Imponibile, riga.AliquotaIva.Aliquota);
                    }
                }
                // calcola le imposte indetraibili e/o a costo
                if (riga.AliquotaIva.AliquotaIndetraibile != 0 || riga.AliquotaIva.AliquotaACosto != 0)
                {
                    if (riga.AliquotaIva.AliquotaIndetraibile != 0)
                    {
                        // Example: a tax of 22 with a non-deductible rate of 50 gives 11 if
                        // CalcolaImposta applies the rate as a percentage.
                        riga.Indetraibile = cambio.ValutaDocumento.CalcolaImposta(riga.Imposta, riga.AliquotaIva.AliquotaIndetraibile);
                    }
                    if (riga.AliquotaIva.AliquotaACosto != 0)
                    {
                        riga.IvaACosto = cambio.ValutaDocumento.CalcolaImposta(riga.Imposta, riga.AliquotaIva.AliquotaACosto);
                    }
                }

                // indica le non imponibili
                riga.TipoNonImponibile = riga.AliquotaIva.TipologiaIva == TipoIva.NonImponibile;
                // The purchase plafond flag is copied from the VAT code.
                riga.PlafondSuAcquisti = riga.AliquotaIva.PlafondSuAcquisti; 
                this.mEntityInstance.RigaIvaResultList.Add(riga);
            }
        }

        /// <summary>
        /// Sets CodPagamento through three paths. (1) When the property prefers the registry entry
        /// and that entry has a condition, the entry's condition is used. (2) When the XML has no
        /// payment rows, the entry's condition is used, even if empty. (3) Otherwise the method
        /// looks for a stored condition matching the file's payment type, installment count, days
        /// and modes. If none matches, it may use the entry's condition, build manual installments,
        /// or only warn.
        /// </summary>
        private void VerificaCondizionePagamento(DataDB db)
        {
            CondizionePagamentoFE condizioneProprieta = this.mEntityInstance.ProprietaPrimaNotaEDI.CondizionePagamentoFE;
            if (condizioneProprieta == CondizionePagamentoFE.primaAnagrafica && 
                !string.IsNullOrEmpty(this.mEntityInstance.ContropartePrimaNota.CondizionePagamento))
            {
                this.mEntityInstance.CodPagamento = this.mEntityInstance.ContropartePrimaNota.CondizionePagamento;
                return;
            }
            else if (this.mEntityInstance.XmlFatturazioneElettronica.RighePagamento.Count() == 0)
            {
                // The registry condition may be empty here; no warning is added in that case.
                this.mEntityInstance.CodPagamento = this.mEntityInstance.ContropartePrimaNota.CondizionePagamento;
                return;
            }
            else
            {
                // PRECONDIZIONE! Il tipo pagamento è obbligatorio valido
                string tipoPagamento = this.mEntityInstance.XmlFatturazioneElettronica.TipoPagamento; //tipologia FE
                // PRECONDIZIONE! i terminiPagamento è obbligatorio valido
                this.mEntityInstance.NrRate = this.mEntityInstance.XmlFatturazioneElettronica.RighePagamento.Count(); // sono le rate;
                // ScadenzeDefinite is overwritten on each iteration, so after the loop it reflects
                // only the last payment row.
                foreach (XmlFatturazioneElettronicaRigaPagamento riga in this.mEntityInstance.XmlFatturazioneElettronica.RighePagamento)
                {
                    this.mEntityInstance.ScadenzeDefinite = this.ScadenzePresenti(riga);
                    if (string.IsNullOrWhiteSpace(this.mEntityInstance.XmlFatturazioneElettronica.GiorniTerminiPagamento))
                    {
                        // Builds a comma-separated day list. Example: rows with 30 and 60 days,
                        // starting from a blank value, give "30, 60".
                        this.mEntityInstance.XmlFatturazioneElettronica.GiorniTerminiPagamento = riga.GiorniTerminiPagamento.ToString();
                    }
                    else
                    {
                        this.mEntityInstance.XmlFatturazioneElettronica.GiorniTerminiPagamento = this.mEntityInstance.XmlFatturazioneElettronica.GiorniTerminiPagamento + ", " + riga.GiorniTerminiPagamento.ToString();
                    }
                    if (string.IsNullOrWhiteSpace(this.mEntityInstance.XmlFatturazioneElettronica.ModalitaPagamento))
                    {
                        // Builds a quoted mode list with single quotes doubled. Example: modes A
                        // and B give "'A', 'B'". The query below uses separate parameters, not
                        // this string.
                        this.mEntityInstance.XmlFatturazioneElettronica.ModalitaPagamento = "'" + (riga.ModalitaPagamento ?? string.Empty).Replace("'", "''") + "'";
                    }
                    else
                    {
                        this.mEntityInstance.XmlFatturazioneElettronica.ModalitaPagamento = this.mEntityInstance.XmlFatturazioneElettronica.ModalitaPagamento + ", '" + (riga.ModalitaPagamento ?? string.Empty).Replace("'", "''") + "'";
                    }
                }

                DataParameters param = new DataParameters();
                param.Add(new DataParameter("@tipoPagamento", DataType.String, this.mEntityInstance.XmlFatturazioneElettronica.TipoPagamento));
                param.Add(new DataParameter("@NrRate", DataType.Int, this.mEntityInstance.NrRate));
                List<string> giorniParam = new List<string>();
                // Pieces that do not parse as integers are skipped. Any values already present in
                // GiorniTerminiPagamento before the loop are also included. Example: "30, 60"
                // gives @ggRata0 = 30 and @ggRata1 = 60.
                foreach (string giorno in this.mEntityInstance.XmlFatturazioneElettronica.GiorniTerminiPagamento.Split(','))
                {
                    int gg;
                    if (int.TryParse(giorno.Trim(), out gg))
                    {
                        string nomeParam = "@ggRata" + giorniParam.Count.ToString();
                        param.Add(new DataParameter(nomeParam, DataType.Int, gg));
                        giorniParam.Add(nomeParam);
                    }
                }
                List<string> modalitaParam = new List<string>();
                // One parameter per payment row, with a null mode sent as an empty string.
                foreach (XmlFatturazioneElettronicaRigaPagamento rigaPag in this.mEntityInstance.XmlFatturazioneElettronica.RighePagamento)
                {
                    string nomeParam = "@modalitaPagamento" + modalitaParam.Count.ToString();
                    param.Add(new DataParameter(nomeParam, DataType.String, rigaPag.ModalitaPagamento ?? string.Empty));
                    modalitaParam.Add(nomeParam);
                }
                // When a list is empty, "NULL" is substituted, and IN(NULL) matches no rows, so
                // the query returns nothing.
                string listaGiorni = giorniParam.Count > 0 ? string.Join(", ", giorniParam) : "NULL";
                string listaModalita = modalitaParam.Count > 0 ? string.Join(", ", modalitaParam) : "NULL";
                StringBuilder strQuery = new StringBuilder();
                strQuery.Clear();
                strQuery.Append("SELECT STDCondizioniPagamentoTeste.CodPagamento FROM STDCondizioniPagamentoTeste INNER JOIN");
                strQuery.Append("(SELECT CodPagamento, Count(*) as NrRate ");
                strQuery.Append("FROM STDCondizioniPagamentoRighe LEFT OUTER JOIN STDTipologiePagamento ON(STDCondizioniPagamentoRighe.IdTipologiaPagamento = STDTipologiePagamento.IdTipologiaPagamento) ");
                // Days and modes are matched independently, not in pairs. Example: file rows 30/A
                // and 60/B also match a stored condition with rows 30/B and 60/A, because both
                // detail rows satisfy both IN lists.
                strQuery.AppendFormat("WHERE(GgRata IN({0}) AND ModalitaPagamento IN({1})) GROUP BY CodPagamento) AS Rate ON", listaGiorni, listaModalita);
                // A condition qualifies only when its payment type matches, its header declares
                // exactly NrRate installments, and exactly NrRate of its detail rows matched.
                strQuery.Append("(STDCondizioniPagamentoTeste.CodPagamento = Rate.CodPagamento) WHERE (TipoPagamentoPA = @tipoPagamento AND STDCondizioniPagamentoTeste.NrRate = @NrRate AND Rate.NrRate = @NrRate) ");
                DataTable dt = new DataTable();
                db.ExecuteRead(dt, strQuery.ToString(), param);
                // The query has no ORDER BY, so "first" below is whatever row the database returns
                // first.
                if (dt.Rows.Count > 0)
                {
                    if (string.IsNullOrEmpty(this.mEntityInstance.ContropartePrimaNota.CondizionePagamento))
                    {
                        this.mEntityInstance.CodPagamento = dt.Rows[0].GetField<string>("CodPagamento");
                    }
                    else
                    {
                        // The registry condition wins when it is among the matches. Otherwise a
                        // warning is added and the first match replaces it.
                        this.mEntityInstance.CodPagamento = this.mEntityInstance.ContropartePrimaNota.CondizionePagamento;
                        bool trovata = false;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (dt.Rows[i].GetField<string>("CodPagamento") == this.mEntityInstance.ContropartePrimaNota.CondizionePagamento)
                            {
                                trovata = true;
                                break;
                            }
                        }
                        if (!trovata)
                        {
                            this.mEntityInstance.MessaggiAvviso.Add(new MessageItem("La condizione di Pagamento dell'anagrafica non è congruente con quella indicata sul file e verrà sostituita", -1, MessageType.Warning));
                            this.mEntityInstance.CodPagamento = dt.Rows[0].GetField<string>("CodPagamento");
                        }
                    }
                    return;
                }
                else
                {
                    this.mEntityInstance.CodPagamento = string.Empty;
                    // Manual installments are considered only when the last payment row had a due
                    // date or a reference date.
                    if(this.mEntityInstance.ScadenzeDefinite == true)
                    {
                        // For parcels, only a warning is added and CodPagamento stays empty.
                        if (this.mEntityInstance.Percipiente) 
                        {
                         this.mEntityInstance.MessaggiAvviso.Add(new MessageItem("Il documento si riferisce ad una parcella e non esiste una condizione di pagamento corrispondente a quella del file. Il campo non verrà compilato", -1, MessageType.Warning));
                        }
                        else if (condizioneProprieta == CondizionePagamentoFE.secondoFile && 
                            !string.IsNullOrEmpty(this.mEntityInstance.ContropartePrimaNota.CondizionePagamento))
                        {
                            this.mEntityInstance.CodPagamento = this.mEntityInstance.ContropartePrimaNota.CondizionePagamento;
                            return;
                        }
                        else 
                        {
                            bool mancanoCampi = false;
                            // Every payment row must map to a payment type (a non-zero id) before
                            // manual installments are built. One unmapped row stops the process.
                            foreach (XmlFatturazioneElettronicaRigaPagamento riga in this.mEntityInstance.XmlFatturazioneElettronica.RighePagamento)
                            {
                        		if (this.GetTipologiaPagamento(riga) == 0)
                        		{
                            		mancanoCampi = true;
                            		break;
                        		}
                            }
                            if (mancanoCampi)
                            {
                                this.mEntityInstance.MessaggiAvviso.Add(new MessageItem("Mancano alcuni dati fondamentali alla generazione di scadenze manuali. Occorre crearle manualmente.", -1, MessageType.Warning));
                            }
                            else
                            {
                                this.mEntityInstance.MessaggiAvviso.Add(new MessageItem("Non esiste una condizione di pagamento corrispondente a quella del file, il campo non verrrà compilato e verranno create le scadenze manuali", -1, MessageType.Warning));
                                this.CreaScadenzeManuali();
                            }
                        }
                    }
                    else
                    {
                        this.mEntityInstance.MessaggiAvviso.Add(new MessageItem("Mancano alcuni dati fondamentali alla generazione di scadenze manuali. Occorre crearle manualmente.", -1, MessageType.Warning));
                    }
                }

            }
        }

        /// <summary>
        /// Creates one new principal installment per XML payment row, numbered 1, 2, and so on,
        /// with amount, side, authorization state and due date taken from that row. It then marks
        /// the entity as having manual installments.
        /// </summary>
        private void CreaScadenzeManuali()
        {
            short numeroRata = 0;
            foreach (XmlFatturazioneElettronicaRigaPagamento riga in this.mEntityInstance.XmlFatturazioneElettronica.RighePagamento)
            {
                RigaScadenza scadenzaApertura = new RigaScadenza();
                scadenzaApertura.State = EntityState.Added;
                scadenzaApertura.BancaDitta = this.mEntityInstance.ContropartePrimaNota.IdBancaDitta;
                scadenzaApertura.BancaCliente = this.mEntityInstance.ContropartePrimaNota.IdBancaCliente;
                scadenzaApertura.DescrizioneBancaDitta = AlbeTorCommon.GetBancheDitta(this.AlbeTor, scadenzaApertura.BancaDitta).Descrizione;
                scadenzaApertura.DescrizioneBancaCliente = AlbeTorCommon.GetAnagraficaBanche(this.AlbeTor, TipoAnagrafica.Fornitore, this.mEntityInstance.ContropartePrimaNota.IdAnagrafica,
                                                                                 this.mEntityInstance.ContropartePrimaNota.IdBancaCliente).Descrizione;
                scadenzaApertura.TipoRata = TipoRata.RataPrincipale;
                // Every installment gets IdScadenza -1 and IdRiga 1. Only NumeroRata differs
                // between them.
                scadenzaApertura.IdScadenza = -1;
                scadenzaApertura.IdRiga = 1;
                scadenzaApertura.NumeroRata = ++numeroRata;
                scadenzaApertura.TipologiaPagamento = this.GetTipologiaPagamento(riga);
                scadenzaApertura.DescrizioneTipoPagamento = AlbeTorCommon.GetTipologiaPagamento(this.AlbeTor, scadenzaApertura.TipologiaPagamento).Descrizione;
                // A document number longer than 20 characters is replaced by an empty string
                // rather than truncated.
                if(this.mEntityInstance.XmlFatturazioneElettronica.NumeroDocumento.Length <= 20)
                {
                    scadenzaApertura.NumeroDocumento = this.mEntityInstance.XmlFatturazioneElettronica.NumeroDocumento;
                }
                else
                {
                    scadenzaApertura.NumeroDocumento = string.Empty;
                }
                scadenzaApertura.DataDocumento = this.mEntityInstance.XmlFatturazioneElettronica.DataDocumento;
                scadenzaApertura.Divisa = this.mEntityInstance.ContropartePrimaNota.Divisa;
                scadenzaApertura.TipoAnagrafica = TipoAnagraficaOperativa.Fornitore;
                scadenzaApertura.IdAnagrafica = this.mEntityInstance.IdAnagrafica;
                // All the modified flags are set to true.
                scadenzaApertura.DataModificata = true;
                scadenzaApertura.ImportoModificato = true;
                scadenzaApertura.AnnotazioneModificata = true;
                scadenzaApertura.NumeroDocumentoModificato = true;
                scadenzaApertura.DataDocumentoModificata = true;
                // A causal with VAT sign -1 puts the amount in dare, and any other sign puts it in
                // avere. The no-provision and closing balances start equal to that amount.
                if ((int)this.mEntityInstance.CausaleEDI.SegnoIVA == -1)
                {
                    scadenzaApertura.ImportoDare = riga.ImportoPagamento;
                    scadenzaApertura.ImportoDareVB = riga.ImportoPagamento;
                    scadenzaApertura.SaldoChiusuraNoProvv = scadenzaApertura.ImportoDare;
                    scadenzaApertura.SaldoChiusuraNoProvvVB = scadenzaApertura.ImportoDareVB;
                    scadenzaApertura.SaldoChiusura = scadenzaApertura.ImportoDare;
                    scadenzaApertura.SaldoChiusuraVB = scadenzaApertura.ImportoDareVB;
                }
                else
                {
                    scadenzaApertura.ImportoAvere = riga.ImportoPagamento;
                    scadenzaApertura.ImportoAvereVB = riga.ImportoPagamento;
                    scadenzaApertura.SaldoChiusuraNoProvv = scadenzaApertura.ImportoAvere;
                    scadenzaApertura.SaldoChiusuraNoProvvVB = scadenzaApertura.ImportoAvereVB;
                    scadenzaApertura.SaldoChiusura = scadenzaApertura.ImportoAvere;
                    scadenzaApertura.SaldoChiusuraVB = scadenzaApertura.ImportoAvereVB;

                }
                // Needs authorization when the amount is at or above the class threshold. Example:
                // with a threshold of 1000, an amount of 1000 needs authorization and 999.99 does
                // not.
                if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze))
                {
                    string classeAutorizzazione = this.mEntityInstance.ProprietaPrimaNotaEDI.ClasseAutorizzazione;
                    decimal limiteAutorizzazione = AlbeTorTabelle.GetClasseAutorizzazione(this.AlbeTor, classeAutorizzazione).SogliaSingolaScadenza;
                    if (scadenzaApertura.ImportoAvereVB != 0 && scadenzaApertura.ImportoDareVB == 0)
                    {
                        scadenzaApertura.StatoAutorizzScad = scadenzaApertura.ImportoAvereVB >= limiteAutorizzazione ? StatoAutorizzazioneScadenze.DaAutorizzare : StatoAutorizzazioneScadenze.Autorizzata;
                    }
                    else
                    {
                        scadenzaApertura.StatoAutorizzScad = scadenzaApertura.ImportoDareVB >= limiteAutorizzazione ? StatoAutorizzazioneScadenze.DaAutorizzare : StatoAutorizzazioneScadenze.Autorizzata;
                    }
                }

                // A missing due date is derived from the reference date plus the term days. If
                // both are missing, the null date value is copied.
                if (riga.DataScadenzaPagamento == DBHelper.NullDateValue && riga.DataRiferimento != DBHelper.NullDateValue)
                {
                    scadenzaApertura.DataScadenza = riga.DataRiferimento.AddDays(riga.GiorniTerminiPagamento);
                }
                else
                {
                    scadenzaApertura.DataScadenza = riga.DataScadenzaPagamento;
                }
                // When the module is enabled, this block sets the final authorization state and
                // replaces the one assigned above. If the class is not valid, the installment is
                // marked authorized.
                if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze))
                {
                    ClasseAutorizzazione rAutorizzazioni = AlbeTorTabelle.GetClasseAutorizzazione(this.AlbeTor, AlbeTorCommon.GetProprietaDocumentoContabile(this.AlbeTor, this.mEntityInstance.CodProprieta).ClasseAutorizzazione);
                    if (rAutorizzazioni.IsValid)
                    {
                        decimal sogliaDefault = rAutorizzazioni.SogliaSingolaScadenza;
                        if (scadenzaApertura.ImportoAvereVB != 0 && scadenzaApertura.ImportoDareVB == 0)
                        {
                            scadenzaApertura.StatoAutorizzScad = scadenzaApertura.ImportoAvereVB >= sogliaDefault ? StatoAutorizzazioneScadenze.DaAutorizzare : StatoAutorizzazioneScadenze.Autorizzata;
                        }
                        else
                        {
                            scadenzaApertura.StatoAutorizzScad = scadenzaApertura.ImportoDareVB >= sogliaDefault ? StatoAutorizzazioneScadenze.DaAutorizzare : StatoAutorizzazioneScadenze.Autorizzata;
                        }
                    }
                    else
                    {
                        scadenzaApertura.StatoAutorizzScad = StatoAutorizzazioneScadenze.Autorizzata;
                    }
                }

                this.mEntityInstance.ScadenzeApertura.Add(scadenzaApertura);
            }
            this.mEntityInstance.ScadenzeManuali = true;
        }

        /// <summary>
        /// Returns the first payment type id whose mode equals the row's mode, or 0 when none is
        /// found. Callers treat 0 as an unmapped type. It opens its own DataDB.
        /// </summary>
        private short GetTipologiaPagamento(XmlFatturazioneElettronicaRigaPagamento riga)
        {
            short tipologiaPagamento = 0;
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder strQuery = new StringBuilder();
            DataTable dt = new DataTable();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@modalitaPagamento", DataType.String, riga.ModalitaPagamento));
            strQuery.Clear();
            // The format string has no placeholders, so the text is appended unchanged and the
            // mode travels only as the @modalitaPagamento parameter.
            strQuery.AppendFormat("SELECT IdTipologiaPagamento FROM STDTipologiePagamento WHERE ModalitaPagamento = @modalitaPagamento ", param);
            db.ExecuteRead(dt, strQuery.ToString(), param);
            if (dt.Rows.Count > 0)
            {
                tipologiaPagamento = dt.Rows[0].GetField<short>("IdTipologiaPagamento");
            }
            return tipologiaPagamento;
        }
        /// <summary>
        /// Returns false only when the row has neither a due date nor a reference date.
        /// </summary>
        private bool ScadenzePresenti(XmlFatturazioneElettronicaRigaPagamento riga)
        {
            bool scadenzePresenti = true;
            if (riga.DataScadenzaPagamento == DBHelper.NullDateValue)
            {
                if (riga.DataRiferimento != DBHelper.NullDateValue)
                {
                    riga.DataRiferimento.AddDays(riga.GiorniTerminiPagamento);
                }
                else
                {
                    scadenzePresenti = false;
                }

            }
            return scadenzePresenti;
        }

        /// <summary>
        /// Derives the analytic causal code from the property's default through UtilityGestionale,
        /// then loads the matching causal entity.
        /// </summary>
        private void CompilaAnalitica()
        {
            this.mEntityInstance.CodCausaleAnalitica = UtilityGestionale.SetCausaleAnalitica(TipoRegistro.Vendite, this.mEntityInstance.ProprietaPrimaNotaEDI.CausaleAnaliticaComDefault,
                                                                                             this.mEntityInstance.ProprietaPrimaNotaEDI.CausaleAnaliticaComDefault);
            this.mEntityInstance.CausaleAnaliticaEDI = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(this.AlbeTor, this.mEntityInstance.CodCausaleAnalitica);
        }

        /// <summary>
        /// Builds the attachment file name from the XML attachment name. It appends the compression
        /// and format extensions, each with a leading dot, when the name does not already end with
        /// them; the comparison ignores case. Example: "doc" with "zip" and "pdf" gives
        /// "doc.zip.pdf", and "DOC.PDF" with "pdf" stays unchanged.
        /// </summary>
        private string LeggiNomeFile()
        {
            string nomeFile = string.Empty;
            string estensione1 = string.Empty;
            string estensione2 = string.Empty;

            estensione1 = this.mEntityInstance.XmlFatturazioneElettronica.AlgoritmoCompressione;
            estensione2 = this.mEntityInstance.XmlFatturazioneElettronica.Formato;
            nomeFile = this.mEntityInstance.XmlFatturazioneElettronica.NomeFileAllegato;
            if (!string.IsNullOrWhiteSpace(estensione1))
            {
                if (estensione1.Substring(0, 1) != ".")
                {
                    estensione1 = "." + estensione1;
                }
            }
            if (!string.IsNullOrWhiteSpace(estensione2))
            {
                if (estensione2.Substring(0, 1) != ".")
                {
                    estensione2 = "." + estensione2;
                }
            }
            if (!string.IsNullOrWhiteSpace(estensione1) || !string.IsNullOrWhiteSpace(estensione2))
            {
                if (!string.IsNullOrWhiteSpace(estensione1) && estensione1.ToLower() != nomeFile.Substring(nomeFile.Length - estensione1.Length, estensione1.Length).ToLower())
                {
                    nomeFile = nomeFile + estensione1;
                }
                if (!string.IsNullOrWhiteSpace(estensione2) && estensione2.ToLower() != nomeFile.Substring(nomeFile.Length - estensione2.Length, estensione2.Length).ToLower())
                {
                    nomeFile = nomeFile + estensione2;

                }
            }
            if (!string.IsNullOrWhiteSpace(nomeFile))
            {
                // The pattern matches any character other than 'A', '#' or '.', so almost any
                // non-empty name is passed to RimuoveCaratteriNonValidi.
                Regex rgAllegato = new Regex("[^A#\\.]");
                if (rgAllegato.IsMatch(nomeFile))
                {
                    nomeFile = PrimaNotaFatturazioneElettronicaProvider.RimuoveCaratteriNonValidi(nomeFile);
                }
            }
            return nomeFile;
        }

        /// <summary>
        /// Removes every character that Path.GetInvalidFileNameChars reports for the current
        /// platform, one Replace per character. Example: where ':' and '?' are invalid, "a:b?.pdf"
        /// becomes "ab.pdf".
        /// </summary>
        public static string RimuoveCaratteriNonValidi(string nomeFile)
        {
            string invalid = new string(Path.GetInvalidFileNameChars());
            for (int i = 0; i < invalid.Length; i++)
            {
                char c = invalid[i];
                nomeFile = nomeFile.Replace(c.ToString(), "");
            }

            return nomeFile;
        }

        /// <summary>
        /// Delegates to the base implementation unchanged.
        /// </summary>
        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            return base.CreateEDIArray(entityName);
        }
        #endregion
    }
}
