/*
 * Holds one row of a reclassified balance-sheet layout, linked by an IdBilancio column with the
 * same name as the one on RiclassificazioneBilancio. Every setter is protected, so callers outside
 * the class hierarchy can only read the values. Rows carry both string codes and Int16 ids that
 * refer to other rows, and nothing here keeps them consistent or checks that they exist.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    [EDICachable( CardItemNames = new string[] { "RiclassificazioneBilancio" } )]
    public class RiclassificazioneBilancioRiga : EntityDataInfoBase
    {
        public RiclassificazioneBilancioRiga() : base() { }

        #region DBColumns
        // IdBilancio and IdRiga are both Int16, so each is limited to -32768 through 32767.
        [DataMember]
        [Column(Name = "IdBilancio")]
        public Int16 IdBilancio { get; protected set; }

        [DataMember]
        [Column(Name = "IdRiga")]
        public Int16 IdRiga { get; protected set; }

        [DataMember]
        [Column(Name = "CodiceTree")]
        public String CodiceTree { get; protected set; }

        // CodicePadre is a string code, while IdRigaPadre further down is an Int16; both are
        // stored independently of each other.
        [DataMember]
        [Column(Name = "CodicePadre")]
        public String CodicePadre { get; protected set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione { get; protected set; }

        [DataMember]
        [Column(Name = "Sezione")]
        public SezioneBilancio Sezione { get; protected set; }

        [DataMember]
        [Column(Name = "Visualizza")]
        public TipoBilancioRiclassificatoVisualizza Visualizza { get; protected set; }

        [DataMember]
        [Column(Name = "Formato")]
        public TipoBilancioRiclassificatoFormatoRiga Formato { get; protected set; }

        // The columns Cella1 and Cella2 are exposed as CellaEsercizioCorrente and
        // CellaEsercizioPrecedente, so the schema and the code use different names for the same
        // values.
        [DataMember]
        [Column(Name = "Cella1")]
        public string CellaEsercizioCorrente { get; protected set; }

        [DataMember]
        [Column(Name = "Cella2")]
        public string CellaEsercizioPrecedente { get; protected set; }

        [DataMember]
        [Column(Name = "SommaConti")]
        public TipoBilancioRiclassificatoSommaConto SommaConti { get; protected set; }

        [DataMember]
        [Column(Name = "Predefinito")]
        public Boolean Predefinito { get; protected set; }

        [DataMember]
        [Column(Name = "VoceCodiceCivile")]
        public String VoceCodiceCivile { get; protected set; }

        [DataMember]
        [Column(Name = "CodTassonomiaXBRL")]
        public String TassonomiaXBRL { get; protected set; }

        // As a non-nullable Int16, an unset parent id reads as 0, the same value a real id of 0
        // would have.
        [DataMember]
        [Column(Name = "IdRigaPadre")]
        public Int16 IdRigaPadre { get; protected set; }

        [DataMember]
        [Column(Name = "TreeLevel")]
        public Int16 TreeLevel { get; protected set; }

        // Ordinamento is stored as a number only; this class does no sorting.
        [DataMember]
        [Column(Name = "Ordinamento")]
        public Int16 Ordinamento { get; protected set; }

        [DataMember]
        [Column(Name = "TipoOperazione")]
        public Segno TipoOperazione { get; protected set; }

        [DataMember]
        [Column(Name = "NomePagXLS")]
        public string NomePagXLS { get; protected set; }

        // The bool defaults to false, so a row reads as active unless the column says otherwise.
        [DataMember]
        [Column(Name = "RigaNonPiuAttiva")]
        public Boolean RigaNonPiuAttiva { get; protected set; }

        [DataMember]
        [Column(Name = "IdRigaTotale")]
        public Int16 IdRigaTotale { get; protected set; }

        [DataMember]
        [Column(Name = "CodConto")]
        public String CodConto { get; protected set; }

        // MaxNrRiga is an Int32 even though IdRiga is an Int16, so it can hold values above 32767
        // that IdRiga cannot.
        [DataMember]
        [Column(Name = "MaxNrRiga")]
        public Int32 MaxNrRiga { get; protected set; }
        #endregion DBColumns
    }
}
