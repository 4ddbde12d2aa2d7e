/*
 * Defines serializable data entities for a business program: a currency exchange rate, accounting
 * transaction codes, payment terms with their instalment rows, generic documents, fiscal years and
 * VAT rates. Most types are property bags with protected setters; their DataMember attributes
 * shape the serialized contract, and their Column attributes pair each property with a column
 * name. Cambio holds the only arithmetic here, converting amounts both ways between a base and a
 * document currency. CausaliContabili uses its integer movement type to pick a balance side and,
 * given an Esercizio, a preset competence date. CondizionePagamento's validity follows from its
 * instalment rows, and each Esercizio can link to the years before and after it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "CambiGiornalieri", "Divise" })]
    public class Cambio : EntityDataInfoBase
    {
        // Scale factor applied to the fixing when it is stored, and removed by every conversion,
        // so it cancels out. For example, a fixing of 1.25 is stored as 125.
        private static readonly decimal MOLTIPLICATORE = 100M;

        [DataMember]
        decimal mCambioCorrente;

        public Cambio(Valuta divisaBase, Valuta divisaDocumento, decimal fixing, DateTime dataFixing, bool inverso)
        {
            // A freshly built exchange is marked valid, whatever fixing is passed, including zero.
            IsValid = true;

            ValutaBase = divisaBase;
            ValutaDocumento = divisaDocumento;
            Fixing = fixing;
            DataFixing = dataFixing;
            CambioInverso = inverso;

            mCambioCorrente = Fixing * MOLTIPLICATORE;
        }

        [DataMember]
        public string DescrizioneCambio { get; protected set; }

        [DataMember]
        public bool CambioInverso { get; protected set; }

        [DataMember]
        public Valuta ValutaBase { get; protected set; }

        [DataMember]
        public Valuta ValutaDocumento { get; protected set; }

        [DataMember]
        public decimal Fixing { get; protected set; }

        [DataMember]
        public DateTime DataFixing { get; protected set; }

        // If rounding to 4 and to 5 decimals gives the same number, the value is returned
        // untouched; otherwise it is cut, not rounded, to 4 decimals. Example: 1.23456 rounds to
        // 1.2346 and to 1.23456, which differ, so the result is 1.2345. By contrast, 1.2345 passes
        // unchanged. Because Math.Truncate goes toward zero, -1.23456 becomes -1.2345.
        private decimal TruncCurrency(decimal v)
        {
            if (Math.Round(v, 4, MidpointRounding.AwayFromZero) == Math.Round(v, 5, MidpointRounding.AwayFromZero))
                return v;

            return Math.Truncate(v * 10000) / 10000;
        }

        // Converts a base-currency amount into the document currency and rounds it with
        // ValutaDocumento.Arrotonda. With fixing 1.25 (stored as 125), the direct case gives 100 /
        // 125 * 100 = 80, and the inverse case gives 100 * 125 / 100 = 125. With no rate, the
        // amount is only passed through TruncCurrency.
        public decimal Controvalore(decimal valoreVB)
        {
            if (mCambioCorrente == decimal.Zero) return TruncCurrency(valoreVB);
            if (CambioInverso) return ValutaDocumento.Arrotonda(valoreVB * mCambioCorrente / MOLTIPLICATORE);
            return ValutaDocumento.Arrotonda(valoreVB / mCambioCorrente * MOLTIPLICATORE);
        }

        // The reverse of Controvalore, rounded with ValutaBase instead. It swaps the multiply and
        // divide, so with the same fixing 1.25 in the direct case, 80 goes back to 80 * 125 / 100
        // = 100.
        public decimal ControvaloreVB(decimal valore)
        {
            if (mCambioCorrente == decimal.Zero) return TruncCurrency(valore);
            if (CambioInverso) return ValutaBase.Arrotonda(valore / mCambioCorrente * MOLTIPLICATORE);
            return ValutaBase.Arrotonda(valore * mCambioCorrente / MOLTIPLICATORE);
        }

        // Same arithmetic as Controvalore, but it uses the document currency's unit-price
        // rounding. With a zero rate it applies that rounding directly rather than TruncCurrency.
        public decimal ControValoreUnitario(decimal valore)
        {
            if (mCambioCorrente == decimal.Zero) return ValutaDocumento.ArrotondaValoreUnitario(valore);
            if (CambioInverso) return ValutaDocumento.ArrotondaValoreUnitario(valore * mCambioCorrente / MOLTIPLICATORE);
            return ValutaDocumento.ArrotondaValoreUnitario(valore / mCambioCorrente * MOLTIPLICATORE);
        }

        // Unit-price counterpart of ControvaloreVB, rounded by ValutaBase.ArrotondaValoreUnitario,
        // including when no rate is set.
        public decimal ControValoreUnitarioVB(decimal valore)
        {
            if (mCambioCorrente == decimal.Zero) return ValutaBase.ArrotondaValoreUnitario(valore);
            if (CambioInverso) return ValutaBase.ArrotondaValoreUnitario(valore / mCambioCorrente * MOLTIPLICATORE);
            return ValutaBase.ArrotondaValoreUnitario(valore * mCambioCorrente / MOLTIPLICATORE);
        }

        // Uses the document currency's own code as the row currency. So when base and document
        // currencies share a code, the fixing is forced to 1 and the argument is ignored.
        public void SetFixing(decimal fixing)
        {
            SetFixing(fixing, ValutaDocumento.Divisa);
        }

        // Replaces the fixing and rescales the stored rate. The string comparison is ordinal and
        // case-sensitive.
        public void SetFixing(decimal fixing, string divisaRiga)
        {
            Fixing = fixing;

            // A row already in the base currency needs no conversion. Forcing 1 gives a stored
            // rate of 100, so the conversions reduce to value / 100 * 100, leaving only rounding.
            if (ValutaBase.Divisa == divisaRiga)
                Fixing = 1;

            // A fixing of 0 gives a stored rate of 0, which sends all four conversions down their
            // no-rate paths.
            mCambioCorrente = Fixing * MOLTIPLICATORE;
        }

    }

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "CausaliContabili" })]
    public class CausaliContabili : EntityDataInfoBase
    {
        // Serialized under short names CC01 to CC12, while Column carries the source name.
        // Renaming either side changes the wire contract or the column pairing.
        [DataMember(Name = "CC01")]
        [Column(Name = "CodCausale")]
        public String CodiceCausale { get; protected set; }

        [DataMember(Name = "CC02")]
        [Column(Name = "Descrizione")]
        public String Descrizione { get; protected set; }

        [DataMember(Name = "CC03")]
        [Column(Name = "TipoRegIVA")]
        public TipoRegistro TipoRegistro { get; protected set; }

        [DataMember(Name = "CC04")]
        [Column(Name = "SegnoIVA")]
        public Segno SegnoIVA { get; protected set; }

        [DataMember(Name = "CC05")]
        [Column(Name = "Operazione")]
        public OperazioneContabile Operazione { get; protected set; }

        [DataMember(Name = "CC06")]
        [Column(Name = "RegistrazioneLibera")]
        public Boolean RegistrazioneLibera { get; protected set; }

        // Kept as a plain Int32. The three members below cast it to TipoMovimentoContabile, so
        // values outside that enum simply fall to their default branches.
        [DataMember(Name = "CC07")]
        [Column(Name = "IdTipoMovimento")]
        public Int32 TipoMovimento { get; protected set; }

        [DataMember(Name = "CC08")]
        [Column(Name = "TipoVentilazione")]
        public TipoCorrispettivo TipoVentilazione { get; protected set; }

        [DataMember(Name = "CC09")]
        [Column(Name = "TipoAnagrafica")]
        public TipoAnagraficaOperativa TipoAnagrafica { get; protected set; }

        [DataMember(Name = "CC10")]
        [Column(Name = "DettaglioContiAnagrafici")]
        public Boolean DettaglioContiAnagrafici { get; protected set; }

        [DataMember(Name = "CC11")]
        [Column(Name = "TipoDocumentoIntegrazione")]
        public String TipoDocumentoIntegrazione { get; protected set; }

        [DataMember(Name = "CC12")]
        [Column(Name = "TipoInvio")]
        public TipoInvio TipoInvio { get; protected set; }

        /// <summary>
        /// TIPO SALDO DERIVATO DAL TIPO MOVIMENTO
        /// </summary>
        public TipoSaldoContabile TipoSaldo
        {
            get
            {
                // An invalid transaction code reports Dare. Avere maps to Avere, Libero to Dare,
                // and Nessuno to Entrambi. Any other value also yields Dare.
                if (!IsValid) return TipoSaldoContabile.Dare;

                switch ((TipoMovimentoContabile)TipoMovimento)
                {
                    case TipoMovimentoContabile.Avere: return TipoSaldoContabile.Avere;
                    case TipoMovimentoContabile.Libero: return TipoSaldoContabile.Dare;
                    case TipoMovimentoContabile.Nessuno: return TipoSaldoContabile.Entrambi;
                }

                return TipoSaldoContabile.Dare;
            }
        }

        /// <summary>
        /// FLAG PER EVIDENZIARE SE E' POSSIBILE INDICARE LA DATA DI COMPETENZA
        /// </summary>
        public bool DataCompetenzaAbilitata
        {
            get
            {
                // Editing the competence date is allowed for invalid codes, for Libero and for any
                // unlisted value; only Avere and Nessuno disable it.
                if (!IsValid) return true;

                switch ((TipoMovimentoContabile)TipoMovimento)
                {
                    case TipoMovimentoContabile.Avere: return false;
                    case TipoMovimentoContabile.Libero: return true;
                    case TipoMovimentoContabile.Nessuno: return false;
                }

                return true;
            }
        }

        /// <summary>
        /// EVENTUALE PREDISPOSIZIONE DELLA DATA DI COMPETENZA PER REGISTRAZIONE HARD-CODED
        /// </summary>
        public DateTime DataCompetenza(Esercizio esercizio)
        {
            // Presets a date exactly in the cases where DataCompetenzaAbilitata forbids editing.
            // Avere takes the year's DataFine and Nessuno its DataInizio; everything else, and an
            // invalid code, returns DBHelper.NullDateValue. The esercizio argument is dereferenced
            // only for Avere and Nessuno, so a null one throws only in those two cases.
            if (!IsValid) return DBHelper.NullDateValue;

            switch ((TipoMovimentoContabile)TipoMovimento)
            {
                case TipoMovimentoContabile.Avere: return esercizio.DataFine;
                case TipoMovimentoContabile.Libero: break;
                case TipoMovimentoContabile.Nessuno: return esercizio.DataInizio;
            }

            return DBHelper.NullDateValue;
        }
    }

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "CondizioniPagamento" })]
    public class CondizionePagamento : EntityDataInfoBase
    {
        public CondizionePagamento()
        {
            // Starts with an empty row list, so Righe is never null after construction. IsValid is
            // left at whatever the base class gives it.
            Righe = new List<CondizionePagamentoRighe>();
        }

        [DataMember]
        [Column(Name = "CodPagamento")]
        public String CodicePagamento { get; protected set; }

        [DataMember]
        [Column(Name = "SpeseIncasso")]
        public decimal SpeseIncasso { get; protected set; }

        [DataMember]
        [Column(Name = "PercSconto")]
        public decimal PercentualeSconto { get; protected set; }

        [DataMember]
        [Column(Name = "PercMaggiorazione")]
        public decimal PercentualeMaggiorazione { get; protected set; }

        [DataMember]
        [Column(Name = "AnnoCommerciale")]
        public Boolean AnnoCommerciale { get; protected set; }

        [DataMember]
        [Column(Name = "ChiusuraAutomaticaScadenze")]
        public Boolean ChiusuraAutomaticaScadenze { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoIncassi")]
        public String ContoIncassi { get; protected set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione { get; protected set; }

        // The declared instalment count is stored separately from Righe; nothing here checks that
        // the two match.
        [DataMember]
        [Column(Name = "NrRate")]
        public Int16 NumeroRate { get; protected set; }

        [DataMember]
        [Column(Name = "RateCostanti")]
        public Boolean RateCostanti { get; protected set; }

        [DataMember]
        [Column(Name = "TipoGestioneIva")]
        public TipoGestioneIva TipoGestioneIva { get; protected set; }

        [DataMember]
        [Column(Name = "CodDivisaSpeseIncasso")]
        public String DivisaSpeseIncasso { get; protected set; }

        // These two flags, unlike the rest, have public setters and no Column attribute.
        [DataMember]
        public Boolean PagamentoElettronico { get; set; }

        [DataMember]
        public Boolean PagamentoAnticipato { get; set; }

        [DataMember]
        public List<CondizionePagamentoRighe> Righe { get; protected set; }

        // Stores the given list reference itself rather than a copy. The terms count as valid only
        // if there is at least one row. A null list becomes Righe first, and then Count throws
        // NullReferenceException.
        public void SetRighe(List<CondizionePagamentoRighe> righe)
        {
            Righe = righe;

            IsValid = righe.Count > 0;
        }

    }

    /// <summary>
    /// One instalment row of a CondizionePagamento, with no EDICachable attribute of its own. Its
    /// values are fixed outside subclasses.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CondizionePagamentoRighe : EntityDataInfoBase
    {
        [DataMember]
        [Column(Name = "FineMese")]
        public Boolean FineMese { get; protected set; }

        [DataMember]
        [Column(Name = "GgRata")]
        public Int16 GiorniRata { get; protected set; }

        [DataMember]
        [Column(Name = "IdTipologiaPagamento")]
        public Int16 IdTipologiaPagamento { get; protected set; }

        [DataMember]
        [Column(Name = "NrRata")]
        public Int16 NumeroRata { get; protected set; }

        [DataMember]
        [Column(Name = "PercRata")]
        public decimal PercentualeRata { get; protected set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione { get; protected set; }

        [DataMember]
        [Column(Name = "Effetto")]
        public Boolean Effetto { get; protected set; }
    }

    /// <summary>
    /// A document header that can hold child documents of the same type in DettaglioDocumenti, so
    /// documents form a tree of any depth.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DocumentoGenerico : EntityDataInfoBase
    {
        public DocumentoGenerico()
        {
        }

        /// <summary>
        /// Stores the given list reference. Until this or the public setter is called,
        /// DettaglioDocumenti is null, because the constructor does not create a list.
        /// </summary>
        public void SetDettaglioDocumenti(List<DocumentoGenerico> dettaglioDocumenti)
        {
            DettaglioDocumenti = dettaglioDocumenti;
        }

        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento { get; protected set; }

        [DataMember]
        [Column(Name = "IdDocumento")]
        public Int32 IdDocumento { get; protected set; }

        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public String NumeroDocumento { get; protected set; }

        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento { get; protected set; }

        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione { get; protected set; }

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public Int32 IdAnagrafica { get; protected set; }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public String RagioneSociale { get; protected set; }

        [DataMember]
        [Column(Name = "Commento")]
        public String Commento { get; protected set; }

        [DataMember]
        [Column(Name = "IdIndirizzoMerce")]
        public Int32 IdIndirizzoSpedizione { get; protected set; }

        [DataMember]
        [Column(Name = "idIndirizzoFattura")]
        public Int32 IdIndirizzoFatturazione { get; protected set; }

        [DataMember]
        [Column(Name = "CodCausale")]
        public String Causale { get; protected set; }

        [DataMember]
        [Column(Name = "TipoRiga")]
        public TipoFaseProduzione TipoRiga { get; protected set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione { get; protected set; }

        [DataMember]
        [Column(Name = "TipoRipartizione")]
        public TipoRipartoAnalitico TipoRipartizione { get; protected set; }

        [DataMember]
        [Column(Name = "TipoMovimento")]
        public TipoMovimentoAnalitico TipoMovimento { get; protected set; }

        [DataMember]
        public List<DocumentoGenerico> DettaglioDocumenti { get; set; }

    }

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "Esercizi", "MovimentiMagazzino" })]
    public class Esercizio : EntityDataInfoBase
    {
        public Esercizio()
        {
        }

        // Links to the adjacent fiscal years are not filled from columns; SetEsercizi assigns
        // them. They are serialized as nested objects under E1 and E2.
        [DataMember(Name = "E1")]
        public Esercizio EsercizioPrecedente { get; protected set; }

        [DataMember(Name = "E2")]
        public Esercizio EsercizioSuccessivo { get; protected set; }

        [DataMember(Name = "E3")]
        [Column(Name = "ContabilitaChiusa")]
        public Boolean ContabilitaChiusa { get; protected set; }

        [DataMember(Name = "E4")]
        [Column(Name = "ContabilitaInfraDaAggiornare")]
        public Boolean ContabilitaInfraDaAggiornare { get; protected set; }

        [DataMember(Name = "E5")]
        [Column(Name = "MagazzinoDaAggiornare")]
        public Boolean MagazzinoDaAggiornare { get; protected set; }

        [DataMember(Name = "E6")]
        [Column(Name = "EsercizioChiuso")]
        public Boolean EsercizioChiuso { get; protected set; }

        [DataMember(Name = "E7")]
        [Column(Name = "MagazzinoChiuso")]
        public Boolean MagazzinoChiuso { get; protected set; }

        [DataMember(Name = "E8")]
        [Column(Name = "AmmortamentoEffettuato")]
        public Boolean AmmortamentoEffettuato { get; protected set; }

        [DataMember(Name = "E9")]
        [Column(Name = "CodEsercizio")]
        public Int16 CodiceEsercizio { get; protected set; }

        [DataMember(Name = "E10")]
        [Column(Name = "DataFine")]
        public DateTime DataFine { get; protected set; }

        [DataMember(Name = "E11")]
        [Column(Name = "DataInizio")]
        public DateTime DataInizio { get; protected set; }

        [DataMember(Name = "E12")]
        [Column(Name = "EsercizioTemporaneo")]
        public Boolean EsercizioTemporaneo { get; protected set; }

        [DataMember(Name = "E13")]
        [Column(Name = "IdMemoNote")]
        public Int32 IdMemoNote { get; protected set; }

        [DataMember(Name = "E14")]
        [Column(Name = "TipoValorizzazioneRimanenze")]
        public TipoValorizzazioneMagazzino TipoValorizzazioneRimanenze { get; protected set; }

        [DataMember(Name = "E15")]
        [Column(Name = "UltimaModifica")]
        public DateTime UltimaModifica { get; protected set; }

        [DataMember(Name = "E16")]
        [Column(Name = "Utente")]
        public String Utente { get; protected set; }

        /// <summary>
        /// PERMETTE DI SAPERE SE INVALORIZZARE E' OBBLIGATORIO FACENDO LE VERIFICHE SUI FLAGS
        /// </summary>
        public Boolean TemporaneoDaAggiornare
        {
            // A temporary year never requires an update; otherwise the answer is
            // MagazzinoDaAggiornare.
            get { return EsercizioTemporaneo ? false : MagazzinoDaAggiornare; }
        }

        public Boolean EsercizioPrecedenteDefinito
        {
            // False when there is no linked year or the linked year is not valid; the next
            // property applies the same rule to the following year.
            get { return EsercizioPrecedente != null ? EsercizioPrecedente.IsValid : false; }
        }

        public Boolean EsercizioSuccessivoDefinito
        {
            get { return EsercizioSuccessivo != null ? EsercizioSuccessivo.IsValid : false; }
        }

        /// <summary>
        /// METODO PER DETERMINARE IL VALORE DELL'ANNO DATO IL MESE
        /// </summary>
        public int Anno(int mese)
        {
            // Months from the start month onward belong to the starting calendar year, and earlier
            // months to the ending one. For a year running from July to the next June, month 9
            // returns DataInizio.Year and month 3 returns DataFine.Year. For a year starting in
            // January, every month 1 to 12 returns DataInizio.Year. The method relies on the year
            // spanning at most twelve months.
            if (mese >= DataInizio.Month)
                return DataInizio.Year;

            return DataFine.Year;
        }

        // Assigns both neighbours at once, and either may be null. Nothing here sets the reverse
        // links on the neighbours themselves.
        public void SetEsercizi(Esercizio esPrecedente, Esercizio esSuccessivo)
        {
            EsercizioPrecedente = esPrecedente;

            EsercizioSuccessivo = esSuccessivo;
        }

        public short NumeroGiorniEsercizio()
        {
            // Counts days inclusively: Days gives whole days between the two dates, and adding 1
            // counts both ends. A year from 1 January to 31 December of a non-leap year gives 364
            // + 1 = 365. The cast to short holds spans up to 32767 days.
            return (short)(DataFine.Subtract(DataInizio).Days + 1);
        }

    }

    /// <summary>
    /// One VAT code row with its percentages and flags. It has no logic, and its values are
    /// read-only outside subclasses.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "AliquoteIva" })]
    public class AliquotaIva : EntityDataInfoBase
    {
        [DataMember]
        [Column(Name = "CodIva")]
        public String Iva { get; protected set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione { get; protected set; }

        [DataMember]
        [Column(Name = "TipoIva")]
        public TipoIva TipologiaIva { get; protected set; }

        [DataMember]
        [Column(Name = "PercIva")]
        public decimal Aliquota { get; protected set; }

        [DataMember]
        [Column(Name = "PercIvaACosto")]
        public decimal AliquotaACosto { get; protected set; }

        [DataMember]
        [Column(Name = "PercIndetraibile")]
        public decimal AliquotaIndetraibile { get; protected set; }

        [DataMember]
        [Column(Name = "PlafondAcquisti")]
        public Boolean PlafondSuAcquisti { get; protected set; }

        // Stored as an Int32, unlike the decimal percentage fields above it.
        [DataMember]
        [Column(Name = "ProRata")]
        public Int32 ProRata { get; protected set; }

        [DataMember]
        [Column(Name = "VolumeAffari")]
        public Boolean VolumeAffari { get; protected set; }

        [DataMember]
        [Column(Name = "TipoAliquotaBL")]
        public TipoFiscalitaAgevolata TipoAliquotaFiscalitaAgevolata { get; protected set; }

        [DataMember]
        [Column(Name = "CodIvaAutoFtReverse")]
        public String CodiceIvaAutofattura { get; protected set; }

        [DataMember]
        [Column(Name = "Natura")]
        public String Natura { get; protected set; }

        [DataMember]
        [Column(Name = "ApplicaBolli")]
        public Boolean ApplicaBolli { get; protected set; }

        [DataMember]
        [Column(Name = "CodIvaScorporoBeniUsati")]
        public String CodIvaScorporoBeniUsati { get; protected set; }

    }

}
