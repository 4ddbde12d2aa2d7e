/*
 * Defines serializable records: a ribaltamento plan with its source filters, destination settings
 * and storno options, the percentage rows that belong to a plan, a job (Commessa) and a
 * distribution-model account. Every class derives from EntityDataInfoBase, and each mapped
 * property carries a Column attribute naming its data column, which often differs from the
 * property name. Plans and rows share CodPiano: GetPianoRibaltamento loads a plan by that code,
 * and GetRighePianoRibaltamento loads its rows as a separate list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]      
    public class PianiRibaltamento : EntityDataInfoBase
    {
        #region Constructors

        /// <summary>
        /// Starts RigheRibaltamento as an empty list, so a new plan can take rows without a null
        /// check. The data contract serializer does not run constructors, so a deserialized plan
        /// gets this list from its data instead.
        /// </summary>
        public PianiRibaltamento()
        {
            RigheRibaltamento = new List<RigaRibaltamento>();
        }

        #endregion
        #region Property

        [DataMember]
        [Column(Name = "CodPiano")]
        public string CodPiano { set; get; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { set; get; }


        /// <summary>
        /// Origin and destination use the same TipologiaRibaltamento enum, so both ends are chosen
        /// from one set of values.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoOrigine")]
        public TipologiaRibaltamento TipoOrigine { set; get; }

        [DataMember]
        [Column(Name = "TipoDestinazione")]
        public TipologiaRibaltamento TipoDestinazione { set; get; }

        /// <summary>
        /// The column CodContoContabile feeds the property ContoContabile. The Column name, not the
        /// property name, identifies the data field, and the same holds for the codes that follow.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoContabile")]
        public string ContoContabile { get; set; }

        [DataMember]
        [Column(Name = "CodContoAnalitico")]
        public string ContoAnalitico { get; set; }

        /// <summary>
        /// CentroDiCosto and Sottocentro are code strings here, not the CentroDiCosto entity that
        /// GetCentroDiCosto returns.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCDC")]
        public string CentroDiCosto { get; set; }

        [DataMember]
        [Column(Name = "CodSottoCDC")]
        public string Sottocentro { get; set; }

        /// <summary>
        /// Commessa here is a code string, even though a Commessa class is declared below;
        /// GetCommessa turns such a code into the entity.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa { get; set; }

        [DataMember]
        [Column(Name = "CodSottoCommessa")]
        public string Sottocommessa { get; set; }

        /// <summary>
        /// TipoRipartizione and TipoRipartizioneStorno share the TipoRipartoAnalitico enum; the
        /// second belongs with StornaDaOrigine and CausaleStorno.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRipartizione")]
        public TipoRipartoAnalitico TipoRipartizione { get; set; }

        /// <summary>
        /// Tipo di destinazione per il conto analitico
        /// </summary>
        [DataMember]
        [Column(Name = "TipoContoAnaliticoDest")]
        public TipoDesinazioneRibaltamento TipoContoAnaliticoDestinazione { get; set; }

        /// <summary>
        /// Conto analitico di destinazione
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoAnaliticoDest")]
        public string ContoAnaliticoDestinazione { get; set; }

        /// <summary>
        /// Tipo di destinazione per il conto contabile
        /// </summary>
        [DataMember]
        [Column(Name = "TipoContoContabileDest")]
        public TipoDesinazioneRibaltamento TipoContoContabileDestinazione { get; set; }

        /// <summary>
        /// Conto contabile di destinazione
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoContabileDest")]
        public string ContoContabileDestinazione { get; set; }

        /// <summary>
        /// Tipo di destinazione per la sotto commessa
        /// </summary>
        [DataMember]
        [Column(Name = "TipoSottoCommessaDest")]
        public TipoDesinazioneRibaltamento TipoSottoCommessaDestinazione { get; set; }

        /// <summary>
        /// Sotto commessa di destinazione
        /// </summary>
        [DataMember]
        [Column(Name = "CodSottoCommessaDest")]
        public string SottoCommessaDestinazione { set; get; }

        /// <summary>
        /// Tipo di destinazione per il sotto centro di costo
        /// </summary>
        [DataMember]
        [Column(Name = "TipoSottoCDCDest")]
        public TipoDesinazioneRibaltamento TipoSottoCDCDestinzione { get; set; }

        /// <summary>
        /// Sotto cdc di destinazione
        /// </summary>
        [DataMember]
        [Column(Name = "CodSottoCDCDest")]
        public string SottoCDCDestinazione { get; set; }

        /// <summary>
        /// Causale per la movimentazione dell'analitica orima parte
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausale")]
        public string CausaleAnalitica { get; set; }

        /// <summary>
        /// Stato della commessa
        /// </summary>
        [DataMember]
        [Column(Name = "CodStato")]
        public string StatoCommessa { get; set; }

        /// <summary>
        /// Product and business lines follow the same pairing as the other destinations: a
        /// TipoDesinazioneRibaltamento field next to its code string.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoLineaProdottoDest")]
        public TipoDesinazioneRibaltamento TipoLineaProdottoDestinazione { set; get; }

        [DataMember]
        [Column(Name = "LineaProdottoDest")]
        public string LineaProdottoDestinazione { set; get; }

        [DataMember]
        [Column(Name = "TipoLineaBusinessDest")]
        public TipoDesinazioneRibaltamento TipoLineaBusinessDestinazione { set; get; }

        [DataMember]
        [Column(Name = "LineaBusinessDest")]
        public string LineaBusinessDestinazione { set; get; }

      
        /// <summary>
        /// Groups with CausaleStorno and TipoRipartizioneStorno. As a bool it is false when it is
        /// not set.
        /// </summary>
        [DataMember]
        [Column(Name = "StornaDaOrigine")]
        public bool StornaDaOrigine {get;set;}

        [DataMember]
        [Column(Name = "CodCausaleStorno")]
        public string CausaleStorno { set; get; }

        [DataMember]
        [Column(Name = "TipoRipartizioneStorno")]
        public TipoRipartoAnalitico TipoRipartizioneStorno { set; get; }


        /// <summary>
        /// Has DataMember but no Column, so it travels with the serialized plan but is tied to no
        /// data column; the rows come separately from GetRighePianoRibaltamento.
        /// </summary>
        [DataMember]
        public List<RigaRibaltamento> RigheRibaltamento { set; get; }
        #endregion

    }

    /// <summary>
    /// Classi per la rappresentazione di una riga del ribaltamento
    /// </summary>

    [DataContract(Namespace = "http://www.pellarex.example/entity")]      
    public class RigaRibaltamento : EntityDataInfoBase
    {
        #region Constructors

        public RigaRibaltamento()
        {
        }
        #endregion

        private string mLineaProdotto;
        #region Property
        [DataMember]
        [Column(Name = "CodPiano")]
        public string CodPiano { set; get; }

        [DataMember]
        [Column(Name = "CodCDC")]
        public string CentroDiCosto { set; get; }

        [DataMember]
        [Column(Name = "CodSottoCdc")]
        public string CodSottoCdc { set; get; }

        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa { set; get; }

        [DataMember]
        [Column(Name = "CodSottoCommessa")]
        public string Sottocommessa { get; set; }

        /// <summary>
        /// As a decimal, a value such as 33.33 is kept exactly, with no binary rounding.
        /// </summary>
        [DataMember]
        [Column(Name = "PercRibaltamento")]
        public decimal PercentualeRibaltamento { set; get; }

        /// <summary>
        /// LineaBusiness maps to the column CodUnitaBusiness, so the row's business line is stored
        /// as a unit code.
        /// </summary>
        [DataMember]
        [Column(Name = "CodUnitaBusiness")]
        public string LineaBusiness { set; get; }

        [DataMember]
        [Column(Name = "CodLineaProdotto")]
        public string LineaProdotto
        {
            set; get;
        }

        #endregion
    }


    /// <summary>
    /// Serialized under the short names C1 to C12. With no Order set, the data contract serializer
    /// writes members in ordinal name order, so C10, C11 and C12 come right after C1 and before C2.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]      
    public class Commessa : EntityDataInfoBase
    {
        /// <summary>
        /// 
        /// COD: Commessa
        /// NOM: DESCRCOMMESSA
        /// NomeEstesa: DESCREST
        /// CODCLIENTE; 
        /// CODSSCOMMDEFAULT: Codice Sotto commessa DEfaulkt
        /// CHIUSA: CHIUSA
        /// INIZIOVALIDITA: Data_Validità di partenza
        /// FINEVALIDITA: Data_validita a cui fermarsi
        /// CODUNITABUSINESSCLIENTE: UNITABUSINESSIMPUTATA
        /// 
        /// 
        /// </summary>
        public Commessa ()
        {     
        }

        /// <summary>
        /// Codice commessa
        /// </summary>

        [DataMember(Name = "C1")]
        [Column(Name = "CodCommessa")]
        public string CodCommessa { set; get; }

        /// <summary>
        /// Nome commessa
        /// </summary>

        [DataMember(Name = "C2")]
        [Column(Name="Descrizione")]
        public string Descrizione { set; get; }

        /// <summary>
        /// Descrizione estesa
        /// </summary>

        [DataMember(Name = "C3")]
        [Column(Name = "DescrizioneEstesa")]
        public string DescrizioneEstesa { set; get; }

        /// <summary>
        /// Cliente a cui è associata la commessa
        /// </summary>

        [DataMember(Name = "C4")]
        [Column(Name = "IdCliente")]
        public int IdCliente { set; get; }

        /// <summary>
        /// Sottocommessa di default
        /// </summary>

        [DataMember(Name = "C5")]
        [Column(Name = "CodSottoCommessaDefault")]
        public string SottoCommessaDefault { set; get; }

        /// <summary>
        /// Descrizione Sottocommessa Di default
        /// </summary>
        [DataMember(Name = "C11")]
        [Column(Name = "DescrizioneSottoCommessaDefault")]
        public string DescrizioneSottoCommessaDefault { set; get; }


        /// <summary>
        ///  Commessa chiusa
        /// </summary>

        [DataMember(Name = "C6")]
        [Column(Name = "Chiusa")]
        public bool Chiusa { set; get; }
        
        /// <summary>
        /// Data di inizio validita della commessa
        /// </summary>

        [DataMember(Name = "C7")]
        [Column(Name = "InizioValidita")]
        public System.DateTime  InizioValidita { set; get; }

        /// <summary>
        /// Data di fine validita della commessa
        /// </summary>

        [DataMember(Name = "C8")]
        [Column(Name = "FineValidita")]
        public System.DateTime FineValidita { set; get; }

        /// <summary>
        /// CODUNITABUSINESSCLIENTE: UNITABUSINESSIMPUTATA
        /// Unita business imputata al cliente
        /// </summary>
        [DataMember(Name = "C9")]
        [Column(Name = "UnitaBusinessCliente")]
        public string UnitaBusinessDaCliente { set; get; }


        /// <summary>
        /// The setters are protected, so outside code can read TipoRiparto and Responsabile, but
        /// only Commessa and its derived classes can assign them in C#.
        /// </summary>
        [DataMember(Name = "C10")]
        [Column(Name = "TipoRiparto")]
        public TipoRipartoCdcCom TipoRiparto { get; protected set; }

        [DataMember(Name = "C12")]
        [Column(Name = "ResponsabileComm")]
        public string Responsabile { get; protected set; }

    }

    /// <summary>
    /// Marked EDICachable with the card item name PianoDeiConti. GetContiModelloRiparto returns
    /// these records as a list filtered by ModelloDiRiparto.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]      
    [EDICachable(CardItemNames = new string[1] { "PianoDeiConti" })]
    public class ContiModelloDiRiparto: EntityDataInfoBase 
    {
        #region Constructors
        public ContiModelloDiRiparto(){}
        #endregion

        #region Property
        [DataMember(Name = "CMR1")]
        [Column(Name = "CodConto")]
        public string CodConto { set; get; }

        // The property names differ from their columns Descrizione and CodRipartoAna, so keep the
        // Column names when renaming.
        [DataMember(Name = "CMR2")]
        [Column(Name = "Descrizione")]
        public string DescrizioneConto { get; set; }

        [DataMember(Name = "CMR3")]
        [Column(Name = "CodRipartoAna")]
        public string CodRiparto { get; set; }

        #endregion
    }
}
