/*
 * Describes one worker record, its default timesheet rows and its inquadramento history, and looks
 * up hourly rate rows by regime. Personale maps its scalar values to columns and holds two lists
 * that its constructor creates empty. Each RigaInquadramentoEdi in RigheInquadramento has a
 * FineValidita and its own list of RigaRegimeInquadramento rows, each with cost, revenue and
 * moltiplicatore for one regime orario. The two GetRegimeCostoOrario overloads first pick one
 * inquadramento row by FineValidita. They then return that row's entry for the requested regime,
 * or a new empty entry when nothing matches.
 */
using System;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Enum;
using System.Linq;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "Operai", "OperatoriCalendario", "ParametriAzienda", "ParametriAziendaAvanzati" })]
    public class Personale : EntityDataInfoBase
    {
        // Both lists start empty, so callers can add rows and iterate at once. The public setters
        // still accept null, which is why GetRegimeCostoOrario checks for it.
        public Personale()
        {
            RigheDefaultTimeSheet = new List<RigaDefaultTimeSheetEdi>();
            RigheInquadramento = new List<RigaInquadramentoEdi>();
        }

        [DataMember]
        [Column(Name = "CodOperaio")]
        public string CodicePersonale { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        [DataMember]
        [Column(Name = "CodCentro")]
        public string CentroLavoro { get; set; }

        [DataMember]
        [Column(Name = "TempoMan")]
        public int TempoManodopera { get; set; }

        [DataMember]
        [Column(Name = "CostoMan")]
        public decimal CostoManodopera { get; set; }

        [DataMember]
        [Column(Name = "Interno")]
        public TipoPersonale TipoPersonale { get; set; }

        [DataMember]
        [Column(Name = "CodRuolo")]
        public string Ruolo { get; set; }

        [DataMember]
        [Column(Name = "CodContoANAManodoperaDefault")]
        public string ContoAnaliticoCommessaDefault { get; set; }

        [DataMember]
        [Column(Name = "CodContoANAManodoperaDefaultCdc")]
        public string ContoAnaliticoCdcDefault { get; set; }

        // A stored value only; the lookup methods read FineValidita from RigheInquadramento and
        // never this property.
        [DataMember]
        [Column(Name = "UltimaDataInquadramento")]
        public DateTime UltimaDataInquadramento { get; set; }

        [DataMember]
        [Column(Name = "RegimeOrarioDefault")]
        public string RegimeOrarioDefault { get; set; }

        [DataMember]
        [Column(Name = "DescrizioneRegimeOrarioDefault")]
        public string DescrizioneRegimeOrarioDefault { get; set; }

        [DataMember]
        [Column(Name = "CodReparto")]
        public string Reparto { get; set; }

        [DataMember]
        [Column(Name = "ImportoAutorizzazione")]
        public decimal ImportoAutorizzazione { get; set; }

        // CostoOrario and RicavoOrario have no Column attribute, unlike most of their neighbours.
        // Per-regime rates come from RigaRegimeInquadramento through GetRegimeCostoOrario.
        [DataMember]
        public decimal CostoOrario { get; set; }

        [DataMember]
        public decimal RicavoOrario { get; set; }

        [DataMember]
        [Column(Name = "IdFluida")]
        public string IdFluida { get; set; }

        [DataMember]
        [Column(Name = "CodContoANAManodoperaDefaultRicavo")]
        public string ContoAnaliticoCommessaDefaultRicavo { get; set; }

        [DataMember]
        [Column(Name = "CodContoANAManodoperaDefaultCdcRicavo")]
        public string ContoAnaliticoCdcDefaultRicavo { get; set; }

        [DataMember]
        [Column(Name = "RicavoManodopera")]
        public decimal RicavoManodopera { get; set; }

        [DataMember]
        public List<RigaDefaultTimeSheetEdi> RigheDefaultTimeSheet { get; set; }

        [DataMember]
        public List<RigaInquadramentoEdi> RigheInquadramento { get; set; }

        // Uses the inquadramento row with the earliest FineValidita, regardless of any date.
        // OrderBy is stable, so among rows with equal FineValidita the one earlier in the list
        // wins. Any and FirstOrDefault use the same predicate on the same ordering, so when Any
        // succeeds the second call finds a row. Example: row A ends earlier, row B ends later, and
        // regime R exists only in B. A is chosen, R is not in A, so a new empty row with
        // CostoOrario 0 is returned.
        public RigaRegimeInquadramento GetRegimeCostoOrario(string regimeOrario)
        {
            // A null or empty list yields a new RigaRegimeInquadramento rather than null, so
            // callers can read CostoOrario (0) directly.
            if (RigheInquadramento != null && RigheInquadramento.Count > 0)
            {
                if (RigheInquadramento.OrderBy(z => z.FineValidita).FirstOrDefault().RigheRegimeInquadramento.Any(p => p.RegimeOrario == regimeOrario))
                    return RigheInquadramento.OrderBy(z => z.FineValidita).FirstOrDefault().RigheRegimeInquadramento.FirstOrDefault(p => p.RegimeOrario == regimeOrario);
                else
                    return new RigaRegimeInquadramento();
            }
            else
                return new RigaRegimeInquadramento();
        }

        // Picks the inquadramento row in force at dataFine: among rows whose FineValidita is on or
        // after dataFine, the one with the smallest FineValidita. Example: with rows ending at D1
        // < D2, a dataFine where D1 < dataFine <= D2 selects the D2 row. A dataFine equal to D1
        // selects D1, because the test is >=.
        public RigaRegimeInquadramento GetRegimeCostoOrario(string regimeOrario, DateTime dataFine)
        {
            if (RigheInquadramento != null && RigheInquadramento.Count > 0)
            {
                if (RigheInquadramento.Exists(r => r.FineValidita >= dataFine))
                {
                    // If the chosen row lacks the regime, a new empty row is returned. Later rows
                    // are not searched.
                    if (RigheInquadramento.OrderBy(z => z.FineValidita).FirstOrDefault(z => z.FineValidita >= dataFine).RigheRegimeInquadramento.Any(p => p.RegimeOrario == regimeOrario))
                        return RigheInquadramento.OrderBy(z => z.FineValidita).FirstOrDefault(z => z.FineValidita >= dataFine).RigheRegimeInquadramento.FirstOrDefault(p => p.RegimeOrario == regimeOrario);
                    else
                        return new RigaRegimeInquadramento();
                }
                else
                {
                    // Reached only when every FineValidita is before dataFine. The Exists check
                    // first confirms that a row exists whose FineValidita DBHelper.IsNullDate
                    // reports as a null date. That guarantees FirstOrDefault finds one before its
                    // list is read. With no such row, or with a row that lacks the regime, a new
                    // empty row is returned.
                    if (RigheInquadramento.Exists(r => DBHelper.IsNullDate(r.FineValidita)) && RigheInquadramento.OrderBy(z => z.FineValidita).FirstOrDefault(z => DBHelper.IsNullDate(z.FineValidita)).RigheRegimeInquadramento.Any(p => p.RegimeOrario == regimeOrario))
                        return RigheInquadramento.OrderBy(z => z.FineValidita).FirstOrDefault(z => DBHelper.IsNullDate(z.FineValidita)).RigheRegimeInquadramento.FirstOrDefault(p => p.RegimeOrario == regimeOrario);
                    else
                        return new RigaRegimeInquadramento();
                }
            }
            else
                return new RigaRegimeInquadramento();
        }

        [DataMember]
        [Column(Name = "ImportoAutorizzazioneSingolaRata")]
        public decimal ImportoAutorizzazioneSingolaRata { get; set; }
    }

    /// <summary>
    /// Default timesheet row for the worker identified by CodOperaio. Several properties map to
    /// differently named columns; for example, CodArt maps to LavorazioneInterna.
    /// </summary>
    public class RigaDefaultTimeSheetEdi :EntityDataInfoBase
    {
        [DataMember]
        [Column(Name = "CodOperaio")]
        public string CodOperaio { get; set; }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga { get; set; }

        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga { get; set; }

        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa { get; set; }

        [DataMember]
        [Column(Name = "CodSottoCommessa")]
        public string SottoCommessa { get; set; }

        [DataMember]
        [Column(Name = "CodCdc")]
        public string CentroDiCosto { get; set; }

        [DataMember]
        [Column(Name = "CodSottoCdc")]
        public string SottoCentroDiCosto { get; set; }

        [DataMember]
        [Column(Name = "CodArt")]
        public string LavorazioneInterna { get; set; }

        [DataMember]
        [Column(Name = "DescrizioneLavorazione")]
        public string DescrizioneLavorazione { get; set; }

        [DataMember]
        [Column(Name = "CodRegimeOrario")]
        public string RegimeOrario { get; set; }

        [DataMember]
        [Column(Name = "DescrizioneRegimeOrario")]
        public string DescrizioneRegimeOrario { get; set; }
    }

    /// <summary>
    /// One inquadramento period. FineValidita closes the period and RigheRegimeInquadramento lists
    /// its per-regime rates. The constructor starts that list empty, and Personale's lookups
    /// dereference it without a null check.
    /// </summary>
    public class RigaInquadramentoEdi
    {
        public RigaInquadramentoEdi()
        {
            RigheRegimeInquadramento = new List<RigaRegimeInquadramento>();
        }

        [DataMember]
        [Column(Name = "CodOperaio")]
        public string CodOperaio { get; set; }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga { get; set; }

        [DataMember]
        [Column(Name = "IdInquadramento")]
        public int IdInquadramento { get; set; }

        /// <summary>
        /// The sort key in both GetRegimeCostoOrario overloads. It is also compared with dataFine
        /// using &gt;= and tested with DBHelper.IsNullDate.
        /// </summary>
        [DataMember]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita { get; set; }

        [DataMember]
        public List<RigaRegimeInquadramento> RigheRegimeInquadramento { get; set; }
    }

    /// <summary>
    /// Per-regime rate row. It repeats CodOperaio, IdRiga and IdInquadramento from the
    /// inquadramento row and adds IdRigaInquadramento. When no regime matches, the lookups return a
    /// new instance with every value at its default, so a null RegimeOrario can mark that case.
    /// </summary>
    public class RigaRegimeInquadramento
    {
        [DataMember]
        [Column(Name = "CodOperaio")]
        public string CodOperaio { get; set; }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga { get; set; }

        [DataMember]
        [Column(Name = "IdInquadramento")]
        public int IdInquadramento { get; set; }

        [DataMember]
        [Column(Name = "IdRigaInquadramento")]
        public int IdRigaInquadramento { get; set; }

        /// <summary>
        /// Matched with == against the requested regime, so the comparison is exact and
        /// case-sensitive.
        /// </summary>
        [DataMember]
        [Column(Name = "CodRegimeOrario")]
        public string RegimeOrario { get; set; }

        /// <summary>
        /// The column name Decrizione matches the property's own spelling.
        /// </summary>
        [DataMember]
        [Column(Name = "Decrizione")]
        public string DecrizioneRegimeOrario { get; set; }

        [DataMember]
        [Column(Name = "CostoOrario")]
        public decimal CostoOrario { get; set; }

        [DataMember]
        [Column(Name = "RicavoOrario")]
        public decimal RicavoOrario { get; set; }

        [DataMember]
        [Column(Name = "Moltiplicatore")]
        public decimal Moltiplicatore { get; set; }
    }
}
