/*
 * Builds an analytic movement, a head plus rows, from a source document's default rows, expense
 * rows and header parameters. The caller fills the header fields, DefaultRighe and
 * DefaultRigheSpese. For the prima nota kinds, and for expenses not sent to a specific account,
 * the caller also fills ContiInformazioni keyed by account code. MovimentoAnaliticoCom can hold an
 * existing movement to extend. GeneraMovimentoAnalitico either fills a new head through FillTesta
 * or reuses that movement, appends rows not yet linked to it, optionally appends expense rows,
 * then sets the head total and moves any remaining deviation onto the last row. The
 * GetTipologiaMovimento overloads pick each row's movement type, and ParametriDefaultRigaPerCom
 * carries one input row.
 */
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriMovimentiAnaliticiComEntity : Pellarex.EstroAF.GenericParamEntity
    {
        /// <summary>
        /// ContiInformazioni has a protected setter, so it is created here. DefaultRighe and
        /// DefaultRigheSpese are not created, yet GeneraMovimentoAnalitico enumerates DefaultRighe
        /// unconditionally and DefaultRigheSpese when ConsideraSpese is set, so the caller must
        /// assign them first or a NullReferenceException follows.
        /// </summary>
        public ParametriMovimentiAnaliticiComEntity()
        {
            ContiInformazioni = new Dictionary<string, PianoDeiConti>();
        }
        /// <summary>
        /// The DataMember names PCom01 to PCom32 are the serialized keys: renaming a property keeps
        /// the contract, while changing a Name changes it for both sides.
        /// </summary>
        [DataMember(Name = "PCom01")]
        public int IdDocumento { get; set; }
        [DataMember(Name = "PCom02")]
        public TipologiaDocumento TipoDocumento { get; set; }

        /// <summary>
        /// True for the same three document kinds that GeneraMovimentoAnalitico treats as prima
        /// nota, whose rows take their analytic account from ContiInformazioni and link through
        /// LinkIdRigaPrimaNota. It is not a DataMember, so it is recomputed from TipoDocumento on
        /// each side.
        /// </summary>
        public bool ModaleDaPrimaNota { get { return (TipoDocumento == TipologiaDocumento.PrimaNotaDefinitiva || TipoDocumento == TipologiaDocumento.PrimaNotaFisco || TipoDocumento == TipologiaDocumento.CassaECassaFiscale); } }
        [DataMember(Name = "PCom03")]
        public TipoContoAnalitico TipoPianoContiAnalitica { get; set; }
        [DataMember(Name = "PCom04")]
        public bool ForzaContoAnaliticoSeNonValorizzatoCom { get; set; }
        [DataMember(Name = "PCom05")]
        public DateTime DataRegistrazione { get; set; }
        [DataMember(Name = "PCom06")]
        public DateTime DataCompetenza { get; set; }
        [DataMember(Name = "PCom07")]
        public string CodCausaleCommessa { get; set; }
        [DataMember(Name = "PCom08")]
        public Segno Segno { get; set; }
        [DataMember(Name = "PCom09")]
        public TipoRipartoAnalitico TipoRipartizione { get; set; }
        [DataMember(Name = "PCom10")]
        public string Commessa { get; set; }
        [DataMember(Name = "PCom11")]
        public string Sottocommessa { get; set; }
        [DataMember(Name = "PCom12")]
        public string CodLineaProdotto { get; set; }
        [DataMember(Name = "PCom13")]
        public string CodUnitaBusiness { get; set; }
        /// <summary>
        /// Keyed by the CodConto of the input rows and read with the indexer, so a code missing
        /// from it throws KeyNotFoundException both in the prima nota branch and in
        /// AggiungiRigheSpese unless a specific expense account is configured.
        /// </summary>
        [DataMember(Name = "PCom14")]
        public Dictionary<string, PianoDeiConti> ContiInformazioni { get; protected set; }
        [DataMember(Name = "PCom15")]
        public List<ParametriDefaultRigaPerCom> DefaultRighe { get; set; }
        [DataMember(Name = "PCom16")]
        public List<ParametriDefaultRigaPerCom> DefaultRigheSpese { get; set; }
        /// <summary>
        /// When set, SituazioneCorrenteDefinita is true, and a generation that considers the
        /// current situation extends this movement and skips input rows already linked to it.
        /// </summary>
        [DataMember(Name = "PCom17")]
        public MovimentoAnaliticoCom MovimentoAnaliticoCom { get; set; }
        [DataMember(Name = "PCom18")]
        public bool ConsideraSpese { get; set; }
        /// <summary>
        /// With an Intra document, any value other than Nessuno or PrimaNotaFisco suppresses every
        /// new document row when the current situation is considered.
        /// </summary>
        [DataMember(Name = "PCom19")]
        public TipologiaDocumento TipoDocumentoCollegato { get; set; }
        [DataMember(Name = "PCom20")]
        public bool OnlyBrowsing { get; set; }
        [DataMember(Name = "PCom21")]
        public TipoRegistro TipoRegistro { get; set; }
        [DataMember(Name = "PCom22")]
        public TipoContoSpeseAnalitica TipoContoSpesa { get; set; }
        [DataMember(Name = "PCom23")]
        public string ContoSpeseSpecifico { get; set; }
        [DataMember(Name = "PCom24")]
        public string DescrizioneContoSpeseSpecifico { get; set; }
        [DataMember(Name = "PCom25")]
        public decimal TotaleIndetraibileVB { get; set; }
        [DataMember(Name = "PCom26")]
        public decimal ImportoScontoVB { get; set; }
        [DataMember(Name = "PCom27")]
        public decimal ImportoMaggiorazioneVB { get; set; }
        [DataMember(Name = "PCom28")]
        public CausaliContabili CausaleContabile { get; set; }
        [DataMember(Name = "PCom29")]
        public decimal TotaleIndetraibileVBRigheDocumento { get; set; }
        [DataMember(Name = "PCom30")]
        public string ContoAnalitico { get; set; }
        [DataMember(Name = "PCom31")]
        public DateTime DataDocumento { get; set; }
        [DataMember(Name = "PCom32")]
        public int NrRigaContabileCliFor { get; set; }
        public bool SituazioneCorrenteDefinita { get { return MovimentoAnaliticoCom != null; } }
        /// <summary>
        /// These three members have no explicit Name, so they are serialized under their property
        /// names.
        /// </summary>
        [DataMember]
        public TipoAnagraficaOperativa TipoAnagrafica { get; set; }
        [DataMember]
        public int IdAnagrafica { get; set; }
        [DataMember]
        public string CategoriaCliFor { get; set; }

        /// <summary>
        /// Works in order: head, document rows, head total, expense rows, then deviation on the
        /// last row. With consideraSituazioneCorrente false the result is a new movement built from
        /// all DefaultRighe. With it true an existing MovimentoAnaliticoCom is reused and only rows
        /// not yet linked to it are appended.
        /// </summary>
        public MovimentoAnaliticoCom GeneraMovimentoAnalitico(bool consideraSituazioneCorrente) {
            MovimentoAnaliticoCom movimentoAnaliticoCom = new MovimentoAnaliticoCom();
            // These are the sets used when consideraSituazioneCorrente is false; the true branch
            // replaces them with filtered sets.
            IEnumerable<ParametriDefaultRigaPerCom> righeDaAggiungere = DefaultRighe;
            IEnumerable<ParametriDefaultRigaPerCom> righeSpeseDaAggiungere = DefaultRigheSpese;
            decimal importo = 0;
            decimal totaleMovimentoAffluitoSuAnalitica = 0;
            
            if(consideraSituazioneCorrente) {
                if(SituazioneCorrenteDefinita) {
                    movimentoAnaliticoCom = MovimentoAnaliticoCom;
                }
                else {
                    // With no existing movement, the new head takes its data from the entity
                    // fields.
                    FillTesta(movimentoAnaliticoCom.Testa);                    
                }
                // Where is deferred, so each input row is checked against Righe as it stands when
                // the loop below reaches it, including rows added earlier in that same loop.
                righeDaAggiungere = GetRigheDaAggiungere();
                // This must follow the filter above so that it overrides it. An Intra document
                // linked to anything but Nessuno or PrimaNotaFisco gets no new rows, and the total
                // further down falls back to the head's current value.
                if(TipoDocumentoCollegato != TipologiaDocumento.Nessuno && TipoDocumentoCollegato != TipologiaDocumento.PrimaNotaFisco && TipoDocumento == TipologiaDocumento.Intra) {
                    righeDaAggiungere = new List<ParametriDefaultRigaPerCom>();
                }
                if(ConsideraSpese) {
                    righeSpeseDaAggiungere = GetRigheSpeseDaAggiungere();
                }
            }
            else {
                // FillTesta still copies IdMovCommessa from MovimentoAnaliticoCom when one is set,
                // so a rebuilt movement keeps the existing id while all its rows are generated
                // again.
                FillTesta(movimentoAnaliticoCom.Testa);
            }
            // Numbering continues after the highest existing NrRiga: rows 1, 2 and 5 make the
            // first new row 6, and an empty movement starts at 1.
            int nrRiga = movimentoAnaliticoCom.Righe.Count() > 0 ? movimentoAnaliticoCom.Righe.Max(r => r.NrRiga) + 1 : 1;
            foreach (ParametriDefaultRigaPerCom riga in righeDaAggiungere) {
                RigaMovimentoAnaliticoComCollegatoEntity rigaMovimentoAnalitico = new RigaMovimentoAnaliticoComCollegatoEntity();
                PianoDeiConti conto = null;                
                rigaMovimentoAnalitico.NrRiga = nrRiga++;
                rigaMovimentoAnalitico.CodLineaProdotto = riga.LineaProdotto;
                rigaMovimentoAnalitico.CodUnitaBusiness = riga.UnitaBusiness;
                // The entity's Commessa and Sottocommessa survive only on prima nota rows; the
                // Intra and default branches replace them with the row's own values.
                rigaMovimentoAnalitico.CodCommessa = Commessa;
                rigaMovimentoAnalitico.CodSottoCommessa = Sottocommessa;
                rigaMovimentoAnalitico.IdMovCommessa = movimentoAnaliticoCom.Testa.IdMovCommessa;
                rigaMovimentoAnalitico.DataCompetenza = riga.DataCompetenza;
                rigaMovimentoAnalitico.ContoAnalitico = riga.CodContoAnalitico;
                rigaMovimentoAnalitico.DescrizioneContoAnalitico = riga.DescrizioneContoAnalitico;
                rigaMovimentoAnalitico.SegnoCausaleAnaliticaRigaOriginale = riga.SegnoCausaleAnaliticaRiga;
                switch (TipoDocumento) {
                    case TipologiaDocumento.PrimaNotaDefinitiva:
                    case TipologiaDocumento.PrimaNotaFisco:
                    case TipologiaDocumento.CassaECassaFiscale:
                        // Prima nota rows take the analytic account from the PianoDeiConti entry
                        // of the row's CodConto, overwriting the values copied from the row just
                        // above.
                        conto = ContiInformazioni[riga.CodConto];
                        rigaMovimentoAnalitico.LinkIdRigaPrimaNota = riga.IdRiga;
                        rigaMovimentoAnalitico.LinkNrRigaPrimaNota = riga.NrRiga;
                        rigaMovimentoAnalitico.ContoAnalitico = conto.CodContoANACom;
                        rigaMovimentoAnalitico.DescrizioneContoAnalitico = conto.DescrizioneContoANACom;
                        rigaMovimentoAnalitico.CausaleAnalitica = movimentoAnaliticoCom.Testa.CodCausale;
                        rigaMovimentoAnalitico.TipoMovimento = TipoMovimentoAnalitico.Contabile;
                        // Applies when the account has no analytic code, the plan is
                        // Sincronizza_trasparente, forcing is enabled and the account is flagged
                        // IsContoAnaliticoCOM. In that case the account's own code and description
                        // become the analytic account.
                        if (String.IsNullOrWhiteSpace(rigaMovimentoAnalitico.ContoAnalitico) && TipoPianoContiAnalitica == TipoContoAnalitico.Sincronizza_trasparente && ForzaContoAnaliticoSeNonValorizzatoCom && conto.IsContoAnaliticoCOM) {
                            rigaMovimentoAnalitico.ContoAnalitico = conto.Conto;
                            rigaMovimentoAnalitico.DescrizioneContoAnalitico = conto.Descrizione;
                        }
                        break;
                    case TipologiaDocumento.Intra:
                        rigaMovimentoAnalitico.LinkIdRiga = riga.IdRiga;
                        rigaMovimentoAnalitico.LinkNrRiga = riga.NrRiga;
                        rigaMovimentoAnalitico.ContoAnalitico = riga.CodContoAnalitico;
                        rigaMovimentoAnalitico.DescrizioneContoAnalitico = riga.DescrizioneContoAnalitico;
                        rigaMovimentoAnalitico.Articolo = riga.Codarticolo;
                        rigaMovimentoAnalitico.CodUnitaMisura = riga.UnitaMisura;
                        rigaMovimentoAnalitico.CostoUnitario = riga.ValoreUnitario;
                        rigaMovimentoAnalitico.Quantita = riga.Quantita;
                        rigaMovimentoAnalitico.CategoriaMerceologica = riga.CategoriaMerceologica;
                        rigaMovimentoAnalitico.CodCommessa = riga.Commessa;
                        rigaMovimentoAnalitico.CodSottoCommessa = riga.Sottocommessa;
                        rigaMovimentoAnalitico.CausaleAnalitica = riga.CodCausaleAnalitica;
                        // Intra rows take their type from the entity's register: Acquisti or
                        // Nessuno with a Costo split gives ContabileDifferito, and anything else
                        // gives ContabileImmediato.
                        rigaMovimentoAnalitico.TipoMovimento = GetTipologiaMovimento(TipoRegistro);
                        break;
                    default:
                        rigaMovimentoAnalitico.LinkIdRiga = riga.IdRiga;
                        rigaMovimentoAnalitico.LinkNrRiga = riga.NrRiga;
                        rigaMovimentoAnalitico.ContoAnalitico = riga.CodContoAnalitico;
                        rigaMovimentoAnalitico.DescrizioneContoAnalitico = riga.DescrizioneContoAnalitico;
                        rigaMovimentoAnalitico.Articolo = riga.Codarticolo;
                        rigaMovimentoAnalitico.CodUnitaMisura = riga.UnitaMisura;
                        rigaMovimentoAnalitico.CausaleAnalitica = riga.CodCausaleAnalitica;
                        // The unit value keeps its sign when the head sign equals the row's causal
                        // sign and is negated otherwise.
                        rigaMovimentoAnalitico.CostoUnitario = movimentoAnaliticoCom.Testa.Segno == riga.SegnoCausaleAnaliticaRiga ? riga.ValoreUnitario : decimal.MinusOne * riga.ValoreUnitario;
                        rigaMovimentoAnalitico.Quantita = riga.Quantita;
                        rigaMovimentoAnalitico.CategoriaMerceologica = riga.CategoriaMerceologica;                        
                        rigaMovimentoAnalitico.CodCommessa = riga.Commessa;
                        rigaMovimentoAnalitico.CodSottoCommessa = riga.Sottocommessa;
                        // The label comes from the link row number, so NrRiga 3 gives "Riga Nr. 3
                        // ".
                        rigaMovimentoAnalitico.DescrizioneLinkIdRiga = GetDescrizioneLinkIDRiga(rigaMovimentoAnalitico.LinkNrRiga);                        
                        rigaMovimentoAnalitico.TipoMovimento = GetTipologiaMovimento(riga.TipoArticolo);
                        break;
                }
                // Non-Intra amounts pass through AggiustaSegnoImporto with the row's section,
                // amount and balance plus the causal's register type and VAT sign, both 0 when no
                // CausaleContabile is set. Intra rows use the raw amount.
                if (TipoDocumento != TipologiaDocumento.Intra) {
                    importo = UtilityGestionale.AggiustaSegnoImporto(riga.SezioneBilancio, riga.Importo, riga.Saldo, CausaleContabile != null ? CausaleContabile.TipoRegistro : 0, CausaleContabile != null ? CausaleContabile.SegnoIVA : 0, TipoRipartizione);
                }
                else {
                    importo = riga.Importo;
                }
                // The amount is multiplied by the head sign, then negated if the row's causal sign
                // differs. With importo 100, a matching row sign keeps 100 times the head sign and
                // a different one gives its negation. Any other split type leaves both CostoVB and
                // RicavoVB unset.
                switch (TipoRipartizione) {
                    case TipoRipartoAnalitico.Costo:
                        rigaMovimentoAnalitico.CostoVB = importo * (decimal)movimentoAnaliticoCom.Testa.Segno;
                        rigaMovimentoAnalitico.CostoVB = movimentoAnaliticoCom.Testa.Segno == riga.SegnoCausaleAnaliticaRiga ? rigaMovimentoAnalitico.CostoVB : rigaMovimentoAnalitico.CostoVB * decimal.MinusOne;
                        break;
                    case TipoRipartoAnalitico.Ricavo:
                        rigaMovimentoAnalitico.RicavoVB = importo*(decimal)movimentoAnaliticoCom.Testa.Segno;
                        rigaMovimentoAnalitico.RicavoVB = movimentoAnaliticoCom.Testa.Segno == riga.SegnoCausaleAnaliticaRiga ? rigaMovimentoAnalitico.RicavoVB : rigaMovimentoAnalitico.RicavoVB * decimal.MinusOne;
                        break;                    
                }
                movimentoAnaliticoCom.Righe.Add(rigaMovimentoAnalitico);
            }
            // The head total is summed over every DefaultRighe entry, not just the rows appended
            // above, so on a reused movement it covers rows that already existed.
            importo = 0;
            if (TipoDocumento != TipologiaDocumento.Intra) {
                foreach (ParametriDefaultRigaPerCom riga in DefaultRighe) {
                    importo = UtilityGestionale.AggiustaSegnoImporto(riga.SezioneBilancio, riga.Importo, riga.Saldo, CausaleContabile != null ? CausaleContabile.TipoRegistro : 0, CausaleContabile != null ? CausaleContabile.SegnoIVA : 0, TipoRipartizione);
                    importo = movimentoAnaliticoCom.Testa.Segno == riga.SegnoCausaleAnaliticaRiga ? importo : importo * decimal.MinusOne;
                    totaleMovimentoAffluitoSuAnalitica += importo;
                }
            }
            else if (consideraSituazioneCorrente && TipoDocumentoCollegato != TipologiaDocumento.Nessuno && TipoDocumentoCollegato != TipologiaDocumento.PrimaNotaFisco
                    && TipoDocumento == TipologiaDocumento.Intra) {
                // An Intra document with a linked document adds no rows when the current entry is
                // considered, so its current head total is kept as the base.
                totaleMovimentoAffluitoSuAnalitica = movimentoAnaliticoCom.Testa.TotaleImportoVB;
            }
            else {
                foreach (ParametriDefaultRigaPerCom riga in DefaultRighe) {
                    importo = movimentoAnaliticoCom.Testa.Segno == riga.SegnoCausaleAnaliticaRiga ? riga.Importo : riga.Importo * decimal.MinusOne;
                    totaleMovimentoAffluitoSuAnalitica += importo;
                }
            }
            // The sum is scaled by the head sign. In the linked Intra case this scaling also
            // applies to the total taken from the head.
            movimentoAnaliticoCom.Testa.TotaleImportoVB = totaleMovimentoAffluitoSuAnalitica * (decimal)movimentoAnaliticoCom.Testa.Segno;
            // Expense rows go after the document rows. The adjusted amounts of every
            // DefaultRigheSpese entry, without the per-row sign comparison, are then added to the
            // head total scaled by the head sign.
            if(ConsideraSpese) {
                AggiungiRigheSpese(movimentoAnaliticoCom, righeSpeseDaAggiungere);
                totaleMovimentoAffluitoSuAnalitica = 0;                
                foreach (ParametriDefaultRigaPerCom riga in DefaultRigheSpese) {
                    totaleMovimentoAffluitoSuAnalitica += UtilityGestionale.AggiustaSegnoImporto(riga.SezioneBilancio, riga.Importo, riga.Saldo, CausaleContabile != null ? CausaleContabile.TipoRegistro : 0, CausaleContabile != null ? CausaleContabile.SegnoIVA : 0, TipoRipartizione);
                }
                movimentoAnaliticoCom.Testa.TotaleImportoVB += totaleMovimentoAffluitoSuAnalitica * (decimal)movimentoAnaliticoCom.Testa.Segno;
            }
            // Totals are recalculated before ScostamentoVB is read. For non-manual movements, a
            // non-zero deviation is added to the last row's CostoVB or RicavoVB according to the
            // split, e.g. 0.01 on a last CostoVB of 33.33 gives 33.34. Totals are recalculated
            // again so the head reflects that change.
            movimentoAnaliticoCom.CalcoloTotaleMovimento();
            if (!movimentoAnaliticoCom.Testa.MovimentoManuale) {                
                if (movimentoAnaliticoCom.Testa.ScostamentoVB != decimal.Zero && movimentoAnaliticoCom.Righe.Count() > 0) {
                    // This is the row last in Righe. That is the newest appended row when any were
                    // added, and otherwise the last existing row of a reused movement.
                    RigaMovimentoAnaliticoComCollegatoEntity rigaScostamento = movimentoAnaliticoCom.Righe.Last();
                    if(rigaScostamento != null) {
                        switch (TipoRipartizione) {
                            case TipoRipartoAnalitico.Costo: rigaScostamento.CostoVB = (rigaScostamento.CostoVB + movimentoAnaliticoCom.Testa.ScostamentoVB); break;
                            case TipoRipartoAnalitico.Ricavo: rigaScostamento.RicavoVB = (rigaScostamento.RicavoVB + movimentoAnaliticoCom.Testa.ScostamentoVB); break;
                        }
                    }                    
                }
                movimentoAnaliticoCom.CalcoloTotaleMovimento();
            }            
            return movimentoAnaliticoCom;
        }
        /// <summary>
        /// Used for Intra rows with the entity's TipoRegistro. Only Acquisti or Nessuno together
        /// with a Costo split is deferred.
        /// </summary>
        private TipoMovimentoAnalitico GetTipologiaMovimento(TipoRegistro tipoRegistro) {
            if (tipoRegistro == TipoRegistro.Acquisti || tipoRegistro == TipoRegistro.Nessuno) {
                if (TipoRipartizione == TipoRipartoAnalitico.Costo) {
                    return TipoMovimentoAnalitico.ContabileDifferito;
                }
            }
            return TipoMovimentoAnalitico.ContabileImmediato;
        }
        /// <summary>
        /// Products and services on FatturaEmessa or FatturaRicevuta are always ContabileDifferito.
        /// Otherwise only an active-cycle document on the Vendite register is deferred, and every
        /// other family is immediate. Variation products, taxes and stamps map to their own types,
        /// and any other article type maps to Contabile.
        /// </summary>
        private TipoMovimentoAnalitico GetTipologiaMovimento(TipoArticolo tipoArticolo) {
            switch (tipoArticolo) {
                case TipoArticolo.Prodotto:
                case TipoArticolo.Servizio:
                    if (TipoDocumento == TipologiaDocumento.FatturaEmessa || TipoDocumento == TipologiaDocumento.FatturaRicevuta) {
                        return TipoMovimentoAnalitico.ContabileDifferito;
                    }
                    switch (UtilityGestionale.TipoFamiglia(TipoDocumento)) {
                        case TipoFamigliaDocumento.CicloAttivo:
                            if (TipoRegistro == TipoRegistro.Vendite) {
                                return TipoMovimentoAnalitico.ContabileDifferito;
                            }
                            return TipoMovimentoAnalitico.ContabileImmediato;
                        case TipoFamigliaDocumento.CicloPassivo:
                            return TipoMovimentoAnalitico.ContabileImmediato;
                        default:
                            return TipoMovimentoAnalitico.ContabileImmediato;
                    }
                case TipoArticolo.ProdottoVariazione:
                    return TipoMovimentoAnalitico.Quantita;
                case TipoArticolo.Imposta:
                    return TipoMovimentoAnalitico.ImportoIva;
                case TipoArticolo.Bollo:
                    return TipoMovimentoAnalitico.ImportoBollo;
                default:
                    return TipoMovimentoAnalitico.Contabile;
            }
        }

        /// <summary>
        /// Positive numbers give "Riga Nr. n " with a trailing space. The values -1 to -6 name the
        /// expense kinds, e.g. -2 gives "Spese Incasso". Zero and any other value give an empty
        /// string.
        /// </summary>
        public string GetDescrizioneLinkIDRiga(int linkNrRiga) {
            if (linkNrRiga > 0) {
                return $"Riga Nr. {linkNrRiga} ";
            }
            switch (linkNrRiga) {
                case -5: return "Spese Accessorie";
                case -1: return "Spese Bolli";
                case -4: return "Spese Imballo";
                case -2: return "Spese Incasso";
                case -3: return "Spese Spedizione";
                case -6: return "Spese Varie";
                default: return string.Empty;
            }
        }
        /// <summary>
        /// Appends one row per expense entry, numbered after the current highest NrRiga, so it must
        /// run after the document rows are added. Unlike document rows, the adjusted amount is only
        /// multiplied by the head sign, with no comparison against the row's causal sign, and the
        /// type is always Contabile.
        /// </summary>
        private void AggiungiRigheSpese(MovimentoAnaliticoCom movimentoAnaliticoCom, IEnumerable<ParametriDefaultRigaPerCom> righeSpeseDaAggiungere) {
            int nrRiga = movimentoAnaliticoCom.Righe.Count() > 0 ? movimentoAnaliticoCom.Righe.Max(r => r.NrRiga) + 1 : 1;            
            decimal importo = 0;
            foreach (ParametriDefaultRigaPerCom riga in righeSpeseDaAggiungere) {
                RigaMovimentoAnaliticoComCollegatoEntity rigaMovimentoAnalitico = new RigaMovimentoAnaliticoComCollegatoEntity();
                PianoDeiConti conto = null;
                rigaMovimentoAnalitico.NrRiga = nrRiga++;
                rigaMovimentoAnalitico.CodLineaProdotto = riga.LineaProdotto;
                rigaMovimentoAnalitico.CodUnitaBusiness = riga.UnitaBusiness;
                rigaMovimentoAnalitico.CausaleAnalitica = riga.CodCausaleAnalitica;
                rigaMovimentoAnalitico.CodCommessa = Commessa;
                rigaMovimentoAnalitico.CodSottoCommessa = Sottocommessa;
                rigaMovimentoAnalitico.IdMovCommessa = movimentoAnaliticoCom.Testa.IdMovCommessa;
                rigaMovimentoAnalitico.DataCompetenza = riga.DataCompetenza;
                rigaMovimentoAnalitico.TipoMovimento = TipoMovimentoAnalitico.Contabile;
                rigaMovimentoAnalitico.LinkIdRiga = riga.IdRiga;
                // The label is looked up from LinkIdRiga, so the negative ids handled by
                // GetDescrizioneLinkIDRiga yield the expense names.
                rigaMovimentoAnalitico.DescrizioneLinkIdRiga = GetDescrizioneLinkIDRiga(rigaMovimentoAnalitico.LinkIdRiga);
                // ContoSpecifico sends every expense row to the one configured account. Otherwise
                // the account comes from ContiInformazioni, with the same fallback used for prima
                // nota rows.
                if (TipoContoSpesa == TipoContoSpeseAnalitica.ContoSpecifico) {
                    rigaMovimentoAnalitico.ContoAnalitico = ContoSpeseSpecifico;
                    rigaMovimentoAnalitico.DescrizioneContoAnalitico = DescrizioneContoSpeseSpecifico;
                }
                else {
                    conto = ContiInformazioni[riga.CodConto];
                    rigaMovimentoAnalitico.ContoAnalitico = conto.CodContoANACom;
                    rigaMovimentoAnalitico.DescrizioneContoAnalitico = conto.DescrizioneContoANACom;
                    if (String.IsNullOrWhiteSpace(rigaMovimentoAnalitico.ContoAnalitico) && TipoPianoContiAnalitica == TipoContoAnalitico.Sincronizza_trasparente && ForzaContoAnaliticoSeNonValorizzatoCom && conto.IsContoAnaliticoCOM) {
                        rigaMovimentoAnalitico.ContoAnalitico = conto.Conto;
                        rigaMovimentoAnalitico.DescrizioneContoAnalitico = conto.Descrizione;
                    }
                }
                importo = UtilityGestionale.AggiustaSegnoImporto(riga.SezioneBilancio, riga.Importo, riga.Saldo, CausaleContabile != null ? CausaleContabile.TipoRegistro : 0, CausaleContabile != null ? CausaleContabile.SegnoIVA : 0, TipoRipartizione);                
                switch (TipoRipartizione) {
                    case TipoRipartoAnalitico.Costo:
                        rigaMovimentoAnalitico.CostoVB = importo * (int)movimentoAnaliticoCom.Testa.Segno;
                        break;
                    case TipoRipartoAnalitico.Ricavo:
                        rigaMovimentoAnalitico.RicavoVB = importo * (int)movimentoAnaliticoCom.Testa.Segno;
                        break;
                }
                movimentoAnaliticoCom.Righe.Add(rigaMovimentoAnalitico);
            }
        }
        /// <summary>
        /// Without an existing movement, every input row is returned. With one, a row is dropped
        /// when an existing row already links to its IdRiga: prima nota kinds match on
        /// LinkIdRigaPrimaNota, and all other kinds match on LinkIdRiga.
        /// </summary>
        public IEnumerable<ParametriDefaultRigaPerCom> GetRigheDaAggiungere() {
            if(SituazioneCorrenteDefinita) {
                switch (TipoDocumento) {
                    case TipologiaDocumento.PrimaNotaDefinitiva:
                    case TipologiaDocumento.PrimaNotaFisco:
                    case TipologiaDocumento.CassaECassaFiscale:                        
                        return DefaultRighe.Where(r => !MovimentoAnaliticoCom.Righe.Any(t => t.LinkIdRigaPrimaNota == r.IdRiga));                    
                    default:
                        return DefaultRighe.Where(r => !MovimentoAnaliticoCom.Righe.Any(t => t.LinkIdRiga == r.IdRiga));                    
                }
            }
            else {
                return DefaultRighe;
            }
        }
        /// <summary>
        /// Works the same way as GetRigheDaAggiungere, but always matches expense rows on
        /// LinkIdRiga whatever the document kind.
        /// </summary>
        public IEnumerable<ParametriDefaultRigaPerCom> GetRigheSpeseDaAggiungere() {
            if (SituazioneCorrenteDefinita) {
                return DefaultRigheSpese.Where(r => !MovimentoAnaliticoCom.Righe.Any(t => t.LinkIdRiga == r.IdRiga));
            }
            else {
                return DefaultRigheSpese;
            }
        }
        /// <summary>
        /// Copies the header parameters onto a new head. IdMovCommessa is taken from the existing
        /// movement when there is one, and is otherwise left at whatever the new head holds.
        /// </summary>
        private void FillTesta(TestaMovimentoAnaliticoComCollegatoEntity testa) {
            if(SituazioneCorrenteDefinita) {
                testa.IdMovCommessa = MovimentoAnaliticoCom.Testa.IdMovCommessa;
            }
            testa.IdDoc = IdDocumento;
            testa.TipoDocumento = TipoDocumento;
            testa.DataRegistrazione = DataRegistrazione;
            testa.DataCompetenza = DataCompetenza;
            testa.CodCausale = CodCausaleCommessa;
            testa.TipoRipartizione = TipoRipartizione;
            testa.Segno = Segno;
        }        
    }
    /// <summary>
    /// Holds one input row for generation. IdRiga and NrRiga become the row links, CodConto keys
    /// ContiInformazioni, SezioneBilancio, Importo and Saldo feed the sign adjustment, and
    /// SegnoCausaleAnaliticaRiga is compared with the head sign.
    /// </summary>
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriDefaultRigaPerCom
    {
        [DataMember]
        public int IdMovCommessa { get; set; }
        /// <summary>
        /// This is matched against LinkIdRiga or LinkIdRigaPrimaNota of existing rows to decide
        /// whether this row is already present.
        /// </summary>
        [DataMember]
        public int IdRiga { get; set; }
        /// <summary>
        /// Copied into the link row number, which for document rows also builds the "Riga Nr. n "
        /// label.
        /// </summary>
        [DataMember]
        public int NrRiga { get; set; }

        /// <summary>
        /// Must be a key of ContiInformazioni whenever the account is looked up there, or the
        /// lookup throws.
        /// </summary>
        [DataMember]
        public string CodConto { get; set; }
        [DataMember]
        public string CodContoAnalitico { get; set; }
        [DataMember]
        public string DescrizioneContoAnalitico { get; set; }
        [DataMember]
        public decimal Importo { get; set; }
        
        [DataMember]
        public string LineaProdotto { get; set; }
        [DataMember]
        public string UnitaBusiness { get; set; }

        [DataMember]
        public string Codarticolo { get; set; }
        [DataMember]
        public string UnitaMisura { get; set; }
        /// <summary>
        /// Copied as the unit cost; the default branch negates it when the row's causal sign
        /// differs from the head sign.
        /// </summary>
        [DataMember]
        public decimal ValoreUnitario { get; set; }
        [DataMember]
        public decimal Quantita { get; set; }        
        [DataMember]
        public string CategoriaMerceologica { get; set; }
        /// <summary>
        /// Overrides the entity's Commessa on Intra and default rows, but not on prima nota or
        /// expense rows.
        /// </summary>
        [DataMember]
        public string Commessa { get; set; }
        [DataMember]
        public string Sottocommessa { get; set; }
        [DataMember]
        public TipoArticolo TipoArticolo { get; set; }
        [DataMember]
        public decimal Indetraibile { get; set; }
        /// <summary>
        /// Passed with Importo and Saldo to AggiustaSegnoImporto on every non-Intra row and every
        /// expense row.
        /// </summary>
        [DataMember]
        public SezioneBilancio SezioneBilancio { get; set; }
        [DataMember]
        public decimal Saldo { get; set; }
        [DataMember]
        public string CodCausaleMagazzino { get; set; }

        [DataMember]
        public DateTime DataCompetenza { get; set; }

        [DataMember]
        public string CodCausaleAnalitica { get; set; }
        /// <summary>
        /// When this differs from the head sign, the row's cost, revenue and unit value are
        /// negated, and its share of the head total is too, except for expense rows.
        /// </summary>
        [DataMember]
        public Segno SegnoCausaleAnaliticaRiga { get; set; }
    }
}
