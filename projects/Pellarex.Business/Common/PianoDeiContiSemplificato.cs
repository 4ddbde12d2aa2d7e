/*
 * Holds a reduced chart-of-accounts record as a data-contract entity. Most properties pair with
 * the field named in their Column attribute and have protected setters, so outside code can read
 * them but not assign them. Two public methods set values after the object is built:
 * ImpostaDatiMastro writes nature, balance-sheet section and account type, and
 * ImpostaInformazioniPadre writes the parent code and parent account type, which have no Column
 * attribute.
 */
#region using directives

using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

#endregion

namespace Pellarex.Common
{
    [EDICachable(CardItemNames = new[] { "PianoDeiConti" })]
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PianoDeiContiSemplificato : EntityDataInfoBase
    {
        #region Properties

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
        [Column(Name = "CodRipartoAna")]
        public string CodiceRipartoCdc { get; protected set; }

        [DataMember]
        [Column(Name = "TipoCliFor")]
        public TipoAnagraficaOperativa TipoAnagrafica { get; protected set; }

        [DataMember]
        [Column(Name = "TipoConto")]
        public TipoConto TipoContoContabile { get; protected set; }

        [DataMember]
        [Column(Name = "Natura")]
        public NaturaConto Natura { get; protected set; }

        [DataMember]
        [Column(Name = "SezioneBilancio")]
        public SezioneBilancio SezioneBilancio { get; protected set; }

        [DataMember]
        [Column(Name = "HasSottoconti")]
        public bool HasSottoconti { get; protected set; }

        [DataMember]
        [Column(Name = "Infragruppo")]
        public bool Infragruppo { get; protected set; }

        // Unlike every other property here, CodDivisa has a public setter, so any caller can
        // overwrite it once the record exists.
        [DataMember]
        [Column(Name = "CodDivisa")]
        public string CodDivisa { get; set; }

        // This property and the next have no Column attribute; in this class they are assigned
        // only by ImpostaInformazioniPadre.
        [DataMember]
        public string CodicePadre { get; protected set; }

        [DataMember]
        public TipoConto TipoContoContabilePadre { get; protected set; }

        #endregion

        public PianoDeiContiSemplificato()
        {
        }

        // Overwrites all three values together with no checks, so a caller changing only one must
        // pass the current values of the other two.
        public void ImpostaDatiMastro(NaturaConto natura, SezioneBilancio sezione, TipoConto tipoContoContabile)
        {
            Natura = natura;
            SezioneBilancio = sezione;
            TipoContoContabile = tipoContoContabile;
        }

        public void ImpostaInformazioniPadre(string codicePadre, TipoConto tipoContoContabilePadre)
        {
            CodicePadre = codicePadre;
            TipoContoContabilePadre = tipoContoContabilePadre;
        }
    }
}
