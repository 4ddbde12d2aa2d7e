/*
 * Holds one CriteriTrasformazione rule: a source and a destination TipologiaDocumento, a set of
 * Boolean options, and a list of CriteriTrasformazioneRighe field rows. The constructor starts
 * Righe as an empty list, and SetRighe is the only public way shown to replace it. SetRighe also
 * recomputes the inherited IsValid flag from the new rows and both document types, so those types
 * must already be set before it is called.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [EDICachable(CardItemNames = new String[] { "CriteriTrasformazione" })]
    public class CriteriTrasformazione : EntityDataInfoBase
    {
        #region Constructor

        // Righe starts empty so it is not null before SetRighe runs. DataContractSerializer does
        // not run constructors, so a deserialized object holds whatever list was transmitted.
        public CriteriTrasformazione()
        {
            Righe = new List<CriteriTrasformazioneRighe>();
        }

        #endregion

        #region Properties

        // The key column is IdParametri, not IdCriterio.
        [DataMember]
        [Column(Name = "IdParametri")]
        public Int32 IdCriterio { get; protected set; }
        
        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione { get; protected set; }
        
        [DataMember]
        [Column(Name = "TipoDocumentoOrigine")]
        public TipologiaDocumento TipoDocumentoOrigine { get; protected set; }
        
        [DataMember]
        [Column(Name = "TipoDocumentoDestinazione")]
        public TipologiaDocumento TipoDocumentoDestinazione { get; protected set; }
        
        [DataMember]
        [Column(Name = "ProprietaOrigine")]
        public String ProprietaOrigine { get; protected set; }
        
        [DataMember]
        [Column(Name = "ProprietaDestinazione")]
        public String ProprietaDestinazione { get; protected set; }
        
        [DataMember]
        [Column(Name = "NumeraDocumenti")]
        public Boolean NumeraDocumento { get; protected set; }
        
        [DataMember]
        [Column(Name = "RegistraMagazzino")]
        public Boolean RegistraMagazzino { get; protected set; }
        
        [DataMember]
        [Column(Name = "WarningBloccanti")]
        public Boolean WarningBloccanti { get; protected set; }
        
        [DataMember]
        [Column(Name = "RegistraDocumento")]
        public Boolean RegistraDocumento { get; protected set; }
        
        [DataMember]
        [Column(Name = "StampaDocumento")]
        public Boolean StampaDocumento { get; protected set; }
        
        [DataMember]
        [Column(Name = "StampaSchedaTrasporto")]
        public Boolean StampaSchedaTrasporto { get; protected set; }
        
        [DataMember]
        [Column(Name = "ImportaCampiNCPCrossArea")]
        public Boolean ImportaCampiNCPCrossArea { get; protected set; }
        
        // This property has no Column attribute and a public setter, unlike the mapped flags
        // above, so it is not bound to a column and any code can set it.
        [DataMember]
        public Boolean GeneraCommentoAutomatico { get; set; }
        
        [DataMember]
        public List<CriteriTrasformazioneRighe> Righe { get; protected set; }

        #endregion

        #region Method

        // Stores the given list reference, not a copy, then sets IsValid. Because && binds tighter
        // than ||, the rule is valid when it has at least one row, or the two document types fall
        // in different families, or the source is Ordine, or the pair is DDTEmesso to
        // FatturaEmessa. Example: an empty list, both types in one family and source FatturaEmessa
        // fail all four tests, so IsValid becomes false.
        public void SetRighe(List<CriteriTrasformazioneRighe> righe)
        {
            Righe = righe;
            // righe must not be null: Count is read after the assignment, so a null list leaves
            // Righe null and throws before IsValid changes.
            base.IsValid = righe.Count != 0 || UtilityGestionale.TipoFamiglia(TipoDocumentoOrigine) != UtilityGestionale.TipoFamiglia(TipoDocumentoDestinazione) || TipoDocumentoOrigine == TipologiaDocumento.Ordine || TipoDocumentoOrigine == TipologiaDocumento.DDTEmesso && TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa;
        }

        #endregion
    }

    /// <summary>
    /// Describes one field of a rule: its name, description, table and type, all strings read from
    /// same-named columns and settable only within the class hierarchy.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class CriteriTrasformazioneRighe : EntityDataInfoBase
    {
        [DataMember]
        [Column(Name = "NomeCampo")]
        public string NomeCampo { get; protected set; }

        [DataMember]
        [Column(Name = "DescrizioneCampo")]
        public string DescrizioneCampo { get; protected set; }

        [DataMember]
        [Column(Name = "NomeTabella")]
        public string NomeTabella { get; protected set; }

        [DataMember]
        [Column(Name = "TipoCampo")]
        public string TipoCampo { get; protected set; }
    }
}
