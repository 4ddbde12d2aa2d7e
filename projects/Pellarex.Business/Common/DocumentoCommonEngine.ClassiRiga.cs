/*
 * Declares an empty part of the partial DocumentoCommonEngine and three plain property holders for
 * row data. RigheFittizie carries the document, row, detail and movement-detail numbers that
 * identify a movement detail elsewhere in the document engines, plus a linked document and a
 * state. RigaNumerazioniLottiMatricole pairs a detail type, a numbering class and a year with a
 * last number. RigaLottoModificaQta holds a linked document reference, a row id and one boolean.
 * None of them has logic.
 */
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;


namespace Pellarex.Common
{
    public partial class DocumentoCommonEngine : CardEngineBase
    {
    }

    public class RigheFittizie
    {
        public int IdDocumento { get; set;}
        public int IdRiga {get; set;}
        public int NrDettaglio {get; set; }
        public int NrDettaglioMovimentazione { get; set; }
        public bool GestitoMatricole { get; set; }
        public int IdDocumentoCollegato { get; set; }
        public int IdRigaDocumentoCollegato { get; set; }
        public TipologiaDocumento TipoDocumentoCollegato { get; set; }
        /// <summary>
        /// Holds an EntityState value on each instance.
        /// </summary>
        public EntityState State { get; set;}

    }

    public class RigaNumerazioniLottiMatricole
    {
        public TipoDettaglio TipoDettaglio { get; set; }
        public string ClasseNumerazione { get; set; }
        public int Anno { get; set; }
        /// <summary>
        /// Holds a number for the given type, class and year combination.
        /// </summary>
        public int UltimoNumero { get; set; }
    }

    public class RigaLottoModificaQta
    {
       
        public int IdDocumentoCollegato { get; set; }

        public int IdRigaDocumentoCollegato { get; set; }
       
        public TipologiaDocumento TipoDocumentoCollegato { get; set; }

        public int IdRiga { get; set; }

        public bool Causale1_MovimentoDaDepositoADeposito { get; set; }
        

    }
}
