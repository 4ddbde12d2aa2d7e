/*
 * Describes a reclassified balance-sheet layout as a data contract. Every setter is protected, so
 * outside code can read the values but only this class or a subclass can assign them.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// The attribute lists two card item names; the first matches the class's own name.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    [EDICachable( CardItemNames = new string[] { "RiclassificazioneBilancio", "StrutturaBilanciBudget" } )]
    public class RiclassificazioneBilancio : EntityDataInfoBase
    {
        public RiclassificazioneBilancio() : base() { }

        #region DBColumns
        // IdBilancio is an Int16 with a protected setter; a new instance keeps 0 because nothing
        // in the class sets it.
        [DataMember]
        [Column(Name = "IdBilancio")]
        public Int16 IdBilancio { get; protected set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione { get; protected set; }

        [DataMember]
        [Column(Name = "Tipo")]
        public TipoBilancioRiclassificato Tipo { get; protected set; }

        [DataMember]
        [Column(Name = "Comparato")]
        public Boolean Comparato { get; protected set; }
        
        [DataMember]
        [Column(Name = "TipoConti")]
        public TipoBilancioConto TipoConti { get; protected set; }

        [DataMember]
        [Column(Name = "CellaTitolo1")]
        public string CellaTitolo1 { get; protected set; }

        [DataMember]
        [Column(Name = "CellaTitolo2")]
        public string CellaTitolo2 { get; protected set; }

        // The columns CellaTitolo1Destra and CellaTitolo2Destra are exposed as CellaTitolo3 and
        // CellaTitolo4, so the numbering in the property names does not match the column names.
        [DataMember]
        [Column(Name = "CellaTitolo1Destra")]
        public string CellaTitolo3 { get; protected set; }

        [DataMember]
        [Column(Name = "CellaTitolo2Destra")]
        public string CellaTitolo4 { get; protected set; }

        // The workbook and sheet names bind to the NomeXLS and NomePagXLS columns and are stored
        // as plain strings.
        [DataMember]
        [Column(Name = "NomeXLS")]
        public string XLSWorkBook { get; protected set; }

        [DataMember]
        [Column(Name = "NomePagXLS")]
        public string XLSWorkSheet{ get; protected set; }

        [DataMember]
        [Column(Name = "CODTreeBilancio")]
        public string CodiceTree { get; protected set; }

        [DataMember]
        [Column(Name = "Predefinito")]
        public Boolean Predefinito { get; protected set; }
		
	    // A non-nullable Int32, so an unset memo reference reads as 0.
	    [DataMember]
		[Column(Name = "IdMemoNote")]
		public Int32 IdMemoNote { get; protected set; }
		
        [DataMember]
        [Column(Name = "Utente")]
        public string Utente { get; protected set; }

        [DataMember]
        [Column(Name = "UltimaModifica")]
        public DateTime UltimaModifica { get; protected set; }

        // The property Esercizio binds to the CodEsercizio column and is held in an Int16.
        [DataMember]
        [Column(Name = "CodEsercizio")]
        public Int16 Esercizio { get; protected set; }

        [DataMember]
        [Column(Name = "TipoSchemaRiclassificato")]
        public TipoBilancioRiclassificatoSchema TipoSchemaRiclassificato { get; protected set; }
        #endregion DBColumns
    }
}
