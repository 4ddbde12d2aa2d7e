using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Acquisti
{
    /// <summary>    
    /// Classe di Tipo Entity per la suddivisione dei Campi di una Riga di Tipo Documento di Acquisti.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RigaDocumentoAcquistoResult : Common.RigaDocumentoOperativoResult
    {
        #region Proprietà
        /// <summary>
        /// Parametri Cespiti
        /// </summary>
        [DataMember(Name = "RA01")]
        public ProdottiCespiti DatiCespiti { get; set; }
        /// <summary>
        /// Permette di determinare se la riga è di tipo Materia Prima, Semilavorato o OLT da adoperare nel caso della logica parcellazione.
        /// </summary>
        [DataMember(Name = "RA02")]
        public TipoRigaParcella TipoRigaParcella { get; set; }
        /// <summary>
        /// Permette di determinare se è abilitabile l'ammortamento civilistico
        /// </summary>
        [DataMember(Name = "RA03")]
        public bool AbilitaAmmCivilistico { get; set; }
        /// <summary>
        /// Determina se la Riga è da Fatturare
        /// </summary>
        [DataMember(Name = "RA04")]
        public bool DaFatturare { get; set; }

        /// <summary>
        /// Tipo Valorizzazione Costo Materia Prima o Semilavorati
        /// </summary>
        [DataMember(Name = "RA05")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneCosto { get; set; }
        /// <summary>
        /// Id Revisione DB
        /// </summary>
        [DataMember(Name = "RA06")]
        public int IdRevisioneDistintaBase { get; set; }

        /// <summary>
        /// IdRiga del documento esterno che ha generato la riga
        /// </summary>
        [DataMember(Name = "RA07")]
        public int IdRigaParcella { get; set; }

        /// <summary>
        /// Provenienza riga documento
        /// </summary>
        [DataMember(Name = "RA08")]
        public TipoProvenienza Provenienza { get; set; }


        /// <summary>
        /// IdRiga del documento esterno utilizzato per l'aggiornamento del link tra riga documento parcella e righe OLT generate da Familiare e da Materia Prima
        /// </summary>
        [DataMember(Name = "RA09")]
        public int LinkIdRigaParcellaIdRigaDocumento { get; set; }

        #endregion Proprietà

        #region Costruttori

        /// <summary>
        /// Standard Entity constructor.
        /// </summary> 
        public RigaDocumentoAcquistoResult()
        {
            // Members travel under the short names RA01 to RA09. Properties can be renamed freely,
            // but changing a Name value breaks exchange with peers using the old contract.
            this.IsValid = true;
            // Pre-created so new rows can read asset data without a null check. Deserialization
            // skips the constructor, so a payload without RA01 leaves it null.
            this.DatiCespiti = new ProdottiCespiti();
        }

        #endregion Costruttori
    }
}
