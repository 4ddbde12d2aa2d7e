/*
 * A serializable result for one document row that extends RigaDocumentoCommonResult with tax,
 * weight, date, flag and cost-allocation fields. It also nests lists of rows of its own type in
 * ContributiRaee and RighePromozioni. Every member travels under a short explicit name such as R41
 * instead of its property name. The static helper SpostaRigaZero works on a RigaCollection rather
 * than on a single row: it reorders the collection so the row with id 0 ends up last.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentoOperativoResult : RigaDocumentoCommonResult
    {
        public RigaDocumentoOperativoResult()
        {
            // Both dates start at DBHelper.NullDateValue rather than the DateTime default, so code
            // that compares against that marker treats them as unset.
            DataInizioRateiRisconti = DBHelper.NullDateValue;
            DataFineRateiRisconti = DBHelper.NullDateValue;
            // RighePromozioni, Note and PrezziProdotto are created here so a new row can be filled
            // without null checks. ContributiRaee is not created and stays null until assigned.
            RighePromozioni = new List<RigaDocumentoOperativoResult>();
            Note = new List<Nota>();
            PrezziProdotto = new PrezziScontiProdottoRigaDocumento();
            // A new row starts valid; IsValid is inherited.
            IsValid = true;
        }

        /// <summary>
        /// The Name codes are the wire element names, so each must stay unique and unchanged. They
        /// are not declared in numeric order (R86 comes first, R80 sits between R64 and R66, R61
        /// between R55 and R58), so check all of them before choosing a new code.
        /// </summary>
        [DataMember(Name = "R86")]
        public List<Nota> Note { get; set; }

        [DataMember(Name = "R41")]
        public string Iva { get; set; }

        [DataMember(Name = "R42")]
        public TipoRigaDocumento TipoRiga { get; set; }

        [DataMember(Name = "R43")]
        public string ContoContabile { get; set; }

        [DataMember(Name = "R44")]
        public decimal PesoNetto { get; set; }

        [DataMember(Name = "R45")]
        public decimal PesoLordo { get; set; }

        [DataMember(Name = "R46")]
        public decimal Cubaggio { get; set; }

        [DataMember(Name = "R47")]
        public int NumeroColli { get; set; }

        [DataMember(Name = "R48")]
        public bool NonStampareNoteEsplose { get; set; }

        [DataMember(Name = "R49")]
        public bool GeneraRateiRisconti { get; set; }

        [DataMember(Name = "R50")]
        public short NrGiorniRateiRisconti { get; set; }

        [DataMember(Name = "R51")]
        public DateTime DataInizioRateiRisconti { get; set; }

        [DataMember(Name = "R52")]
        public DateTime DataFineRateiRisconti { get; set; }

        [DataMember(Name = "R53")]
        public bool SoggettoContributoRAEE { get; set; }

        [DataMember(Name = "R54")]
        public bool IsContributoRAEE { get; set; }

        [DataMember(Name = "R55")]
        public string CodicePadreRaee { get; set; }

        [DataMember(Name = "R61")]
        public List<RigaDocumentoOperativoResult> ContributiRaee { get; set; }

        [DataMember(Name = "R58")]
        public decimal QuantitaTotale { get; set; }

        [DataMember(Name = "R59")]
        public decimal QuantitaPagata { get; set; }

        [DataMember(Name = "R60")]
        public int IdPromozione { get; set; }

        [DataMember(Name = "R62")]
        public List<RigaDocumentoOperativoResult> RighePromozioni { get; set; }

        [DataMember(Name = "R63")]
        public bool NonGenerareDatiIntrastat { get; set; }

        [DataMember(Name = "R64")]
        public bool RigaChiusa { get; set; }

        /// <summary>
        /// This is a public field, not a property. DataContractSerializer still serializes a field
        /// marked [DataMember], so it travels as R80 like the others.
        /// </summary>
        [DataMember(Name = "R80")]
        public string RagioneSocialeFornitoreAcquisto;

        [DataMember(Name = "R66")]
        public string LineaProdotto { get; set; }

        [DataMember(Name = "R67")]
        public bool GeneraMovimentoAnaliticoCDC { get; set; }

        [DataMember(Name = "R68")]
        public bool GeneraMovimentoAnaliticoCom { get; set; }

        [DataMember(Name = "R69")]
        public string ModelloRiparto { get; set; }

        [DataMember(Name = "R70")]
        public string CategoriaMerceologica { get; set; }

        [DataMember(Name = "R72")]
        public string CentroDiCosto { get; set; }

        [DataMember(Name = "R73")]
        public string Sottocentro { get; set; }

        [DataMember(Name = "R74")]
        public string Commessa { get; set; }

        [DataMember(Name = "R75")]
        public string Sottocommessa { get; set; }

        [DataMember(Name = "R76")]
        public int IdRevisioneSemilavorato { get; set; }

        [DataMember(Name = "R77")]
        public bool NonStampa { get; set; }

        [DataMember(Name = "R78")]
        public bool Gratuita { get; set; }

        [DataMember(Name = "R79")]
        public int IdFornitoreAcquisto { get; set; }

        [DataMember(Name = "R81")]
        public bool GestisciMultipli { get; set; }

        [DataMember(Name = "R82")]
        public bool AbilitaGestioneQuantitaNonFatturata { get; set; }

        [DataMember(Name = "R83")]
        public DateTime DataPresConsegnaRichiesta { get; set; }

        [DataMember(Name = "R84")]
        public DateTime DataPresConsegnaConfermata { get; set; }

        [DataMember(Name = "R85")]
        public bool RigaChiusaManuale { get; set; }

        /// <summary>
        /// Moves the empty row (IdRiga 0) behind the other rows, so rows brought in by an import
        /// come before it; the moved row becomes the current one.
        /// </summary>
        public static void SpostaRigaZero<T>(RigaCollection<T> righe) where T : RigaDocumentoBase
        {
            // FindByIdIndex(0) locates the row whose id is 0; a negative ItemIndex means no such
            // row exists.
            int index = righe.FindByIdIndex(0).ItemIndex;
            // Nothing moves when there is no zero row or it is already last, which also covers a
            // one-row list.
            if (index < 0 || index == righe.Righe.Count - 1)
                return;
            // Removing before adding keeps the count unchanged. With four rows and the zero row at
            // index 1, rows 2 and 3 shift down to 1 and 2 and the zero row lands at index 3, which
            // MoveCurrentToPosition then selects.
            object riga = righe.Righe[index];
            righe.Righe.RemoveAt(index);
            righe.Righe.Add(riga);
            righe.MoveCurrentToPosition(righe.Righe.Count - 1);
        }
    }
}
