/*
 * Holds the settings of one CausaliMagazzino record as a data contract that outside code reads but
 * cannot change: every property except TipoRipartizioneAnalitica has a protected setter. Each
 * property carries a Column attribute, and that column name often differs from the property name.
 * Searches by column must therefore use names such as CodCausale, CodDepDefault or IncDDT. The
 * settings fall into groups: a first and a second deposit, each with a locations flag and a
 * coordinate count; document-numbering and transport options; a long run of Segno-typed flags; and
 * two import-schema codes. The class has no methods of its own.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [EDICachable(CardItemNames = new String[] { "CausaliMagazzino" })]
    public class CausaliMagazzino : EntityDataInfoBase
    {
        #region Property

        // Causale is the key code and reads the CodCausale column. Causale2 and the
        // CausaleMagazzino2 field further down carry a second code and a second record of this
        // same type.
        [DataMember]
        [Column(Name = "CodCausale")]
        public String Causale { get; protected set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione { get; protected set; }

        // Deposito1 reads the CodDepDefault column. Its two companions carry the Deposito1_ prefix
        // and map to columns of the same name, and Deposito2 repeats that trio under the
        // Deposito2_ prefix.
        [DataMember]
        [Column(Name = "CodDepDefault")]
        public string Deposito1 { get; protected set; }

        [DataMember]
        [Column(Name = "Deposito1_GestisceUbicazioni")]
        public bool Deposito1_GestisceUbicazioni { get; protected set; }

        [DataMember]
        [Column(Name = "Deposito1_NumeroCoordinate")]
        public short Deposito1_NumeroCoordinate { get; protected set; }

        [DataMember]
        [Column(Name = "MostraCau")]
        public bool MostraCausale { get; protected set; }

        // This is a plain flag. Nothing in this class ties it to whether Deposito2 or Causale2
        // hold a value, so no such consistency is enforced here.
        [DataMember]
        [Column(Name = "MovDaDepADep")]
        public bool MovimentoDaDepositoADeposito { get; protected set; }

        [DataMember]
        [Column(Name = "CodCausale2")]
        public string Causale2 { get; protected set; }

        [DataMember]
        [Column(Name = "CodDep2")]
        public string Deposito2 { get; protected set; }

        [DataMember]
        [Column(Name = "Deposito2_GestisceUbicazioni")]
        public bool Deposito2_GestisceUbicazioni { get; protected set; }

        [DataMember]
        [Column(Name = "Deposito2_NumeroCoordinate")]
        public short Deposito2_NumeroCoordinate { get; protected set; }

        // IncrementaBollettario is an enum read from the IncDDT column, while Bollettario holds
        // the code from CodBollettario.
        [DataMember]
        [Column(Name = "IncDDT")]
        public TipoIncrementoBollettario IncrementaBollettario { get; protected set; }

        [DataMember]
        [Column(Name = "CodBollettario")]
        public String Bollettario { get; protected set; }

        [DataMember]
        [Column(Name = "Trasporto")]
        public String Trasporto { get; protected set; }

        [DataMember]
        [Column(Name = "SegueFattura")]
        public Boolean SegueFattura { get; protected set; }

        [DataMember]
        [Column(Name = "TipoControparte")]
        public TipoAnagraficaOperativa TipoControparte { get; protected set; }

        [DataMember]
        [Column(Name = "TipoValMovimento")]
        public TipoPrezzoProdotto TipoValoreMovimento { get; protected set; }

        [DataMember]
        [Column(Name = "CodCausIntra")]
        public String CausaleIntrastat { get; protected set; }

        [DataMember]
        [Column(Name = "CodCausaleAnaComDefault")]
        public String CausaleAnaliticaCommessa { get; protected set; }

        // From here to FlagValEntrata every property is of type Segno and reads the column of the
        // same name. SegnoCausale is the only one among them whose name lacks the Flag prefix.
        [DataMember]
        [Column(Name = "FlagQtaAcquistata")]
        public Segno FlagQtaAcquistata { get; protected set; }

        [DataMember]
        [Column(Name = "SegnoCausale")]
        public Segno SegnoCausale { get; protected set; }

        [DataMember]
        [Column(Name = "FlagQtaDisponibile")]
        public Segno FlagQtaDisponibile { get; protected set; }

        [DataMember]
        [Column(Name = "FlagQtaGiacenza")]
        public Segno FlagQtaGiacenza { get; protected set; }

        [DataMember]
        [Column(Name = "FlagQtaLavorazione")]
        public Segno FlagQtaLavorazione { get; protected set; }

        [DataMember]
        [Column(Name = "FlagQtaMatricole")]
        public Segno FlagQtaMatricole { get; protected set; }

        [DataMember]
        [Column(Name = "FlagQtaProduzione")]
        public Segno FlagQtaProduzione { get; protected set; }

        [DataMember]
        [Column(Name = "FlagQtaResaCliente")]
        public Segno FlagQtaResaCliente { get; protected set; }

        [DataMember]
        [Column(Name = "FlagQtaResaFornitore")]
        public Segno FlagQtaResaFornitore { get; protected set; }

        [DataMember]
        [Column(Name = "FlagQtaVenduta")]
        public Segno FlagQtaVenduta { get; protected set; }

        [DataMember]
        [Column(Name = "FlagQtaVisione")]
        public Segno FlagQtaVisione { get; protected set; }

        [DataMember]
        [Column(Name = "FlagValAcquistata")]
        public Segno FlagValAcquistata { get; protected set; }

        [DataMember]
        [Column(Name = "FlagValVenduta")]
        public Segno FlagValVenduta { get; protected set; }

        [DataMember]
        [Column(Name = "FlagQtaEntrata")]
        public Segno FlagQtaEntrata { get; protected set; }

        [DataMember]
        [Column(Name = "FlagValEntrata")]
        public Segno FlagValEntrata { get; protected set; }

        [DataMember]
        [Column(Name = "AggiornaCliFor")]
        public Boolean AggiornaDatiClienteFornitore { get; protected set; }

        [DataMember]
        [Column(Name = "AggiornaUltimoCosto")]
        public Boolean AggiornaUltimoCostoArticolo { get; protected set; }

        // These are two separate schema codes, read from CodSchema and CodSchemaXls, so each file
        // kind has its own setting.
        [DataMember]
        [Column(Name = "CodSchema")]
        public String SchemaImportazioneFile { get; protected set; }

        [DataMember]
        [Column(Name = "CodSchemaXls")]
        public String SchemaImportazioneFileXls { get; protected set; }

        [DataMember]
        [Column(Name = "TipoFornitoreAcquisto")]
        public TipoFornitoreAcquisto TipoFornitoreAcquisto { get; protected set; }

        [DataMember]
        [Column(Name = "ConsideraPromozioni")]
        public bool ConsideraPromozioni { get; protected set; }

        [DataMember]
        [Column(Name = "ScontoZeroSignificativo")]
        public bool ScontoZeroSignificativo { get; protected set; }

        [DataMember]
        [Column(Name = "MovimentoAValore")]
        public bool MovimentoAValore { get; protected set; }

        [DataMember]
        [Column(Name = "IgnoraQualita")]
        public bool IgnoraQualita { get; protected set; }

        // Unlike every other property here, this setter is public, so any code can change the
        // value after the record is built.
        [DataMember]
        [Column(Name = "TipoRipartizioneAnalitica")]
        public TipoRipartoCdcCom TipoRipartizioneAnalitica { get; set; }

        [DataMember]
        [Column(Name = "ResoCliente")]
        public bool ResoCliente { get; protected set; }

        // This is a public field rather than a property. It is serialized but has no Column
        // attribute, so it is not bound to a column the way the properties are. It holds a whole
        // CausaliMagazzino inside this one and stays null until something assigns it.
        [DataMember]
        public CausaliMagazzino CausaleMagazzino2;

        #endregion
    }
}
