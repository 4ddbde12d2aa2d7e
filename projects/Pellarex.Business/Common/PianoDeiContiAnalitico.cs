/*
 * Represents one analytic account. Most column-backed values have protected setters, and outside
 * code can change them only through the ImpostaDatiMastro overloads. The parent code, parent type
 * and TipologiaContoAnalitico are public and can also be set through ImpostaInformazioniPadre or
 * directly.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;
using System;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "PianoContiAnalitico" })]
    public class PianoDeiContiAnalitico : EntityDataInfoBase
    {
        #region Avvalorati per via stored

        // No shown method sets Conto, Descrizione, FineValidita or HasSottoconti. Conto maps to
        // column CodConto.
        [DataMember]
        [Column(Name = "CodConto")]
        public string Conto { get; protected set; }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; protected set; }
        [DataMember]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita { get; protected set; }
        [DataMember]
        [Column(Name = "TipoConto")]
        public TipoConto TipoContoAnalitico { get; protected set; }
        [DataMember]
        [Column(Name = "MovANACdc")]
        public Boolean MovAnaCdc { get; protected set; }
        [DataMember]
        [Column(Name = "MovANACom")]
        public Boolean MovAnaCom { get; protected set; }
        [DataMember]
        [Column(Name = "HasSottoconti")]
        public Boolean HasSottoconti { get; protected set; }

        #endregion

        #region Avvalorati solo dal mastro 
        
        [DataMember]
        public string CodicePadre { get; set; }

        [DataMember]
        public TipoConto TipoContoPadre { get; set; }

        // TipologiaContoAnalitico, of type TipologiaContoAnalitico, is not TipoContoAnalitico,
        // which holds a TipoConto from column TipoConto.
        [DataMember]
        [Column(Name = "TipoContoAnalitico")]
        public TipologiaContoAnalitico TipologiaContoAnalitico { get; set; }

        #endregion Avvalorati dal mastro

        #region Utility Methods

        // Overwrites MovAnaCdc, MovAnaCom and TipoContoAnalitico. It leaves
        // TipologiaContoAnalitico unchanged, and the parameter tipoContoContabile goes into
        // TipoContoAnalitico.
        public void ImpostaDatiMastro(Boolean movAnaCdc, Boolean movAnaCom, TipoConto tipoContoContabile)
        {
            MovAnaCdc = movAnaCdc;
            MovAnaCom = movAnaCom;
            TipoContoAnalitico = tipoContoContabile;
        }

        // Does the same as the three-argument overload and also sets TipologiaContoAnalitico from
        // the parameter named tipoContoAnalitico.
        public void ImpostaDatiMastro(Boolean movAnaCdc, Boolean movAnaCom, TipoConto tipoContoContabile, TipologiaContoAnalitico tipoContoAnalitico)
        {
            MovAnaCdc = movAnaCdc;
            MovAnaCom = movAnaCom;
            TipoContoAnalitico = tipoContoContabile;
            TipologiaContoAnalitico = tipoContoAnalitico;
        }

        // Sets both parent fields together with no checks, so a null codicePadre is stored as
        // given.
        public void ImpostaInformazioniPadre(String codicePadre, TipoConto tipoContoContabilePadre)
        {
            CodicePadre = codicePadre;
            TipoContoPadre = tipoContoContabilePadre;
        }

        #endregion
    }
}
