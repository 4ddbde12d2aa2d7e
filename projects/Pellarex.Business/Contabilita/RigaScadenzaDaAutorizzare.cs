/*
 * Describes one temp-table row for an instalment, identified by IdScadenza and NumeroRata. Each
 * property is bound by a Column attribute to a column whose name may differ from the property's.
 * Properties with backing fields raise a changing and a changed notification around the assignment
 * and skip both when the value is unchanged. The identifier and enum properties are
 * auto-properties that raise nothing.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// The RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged helpers used below come from
    /// AbstractTempTableItem or its bases.
    /// </summary>
    public class RigaScadenzaDaAutorizzare : AbstractTempTableItem
    {
        /// <summary>
        /// These are backing fields only for the properties that notify; IdScadenza, IdDoc,
        /// TipoDocumento, TipoRegistro, IdPrimaNota and StatoAutorizzScad store their values
        /// directly.
        /// </summary>
        private int mNumeroRata;
        private string mRagioneSociale;
        private string mNumeroDocumento;
        private DateTime mDataDocumento;
        private DateTime mDataScadenza;
        private decimal mImportoDare;
        private decimal mImportoAvere;
        private string mPartita;

        /// <summary>
        /// This auto-property raises no notification when IdScadenza changes, unlike NumeroRata
        /// below.
        /// </summary>
        [DataMember]
        [Column(Name = "IdScadenza")]
        public int IdScadenza { get; set; }

        /// <summary>
        /// Maps to column NrRata; the Column string, not the property name, decides which column is
        /// read.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRata")]
        public int NumeroRata
		{
            get { return this.mNumeroRata; }
            set
            {
                if (this.mNumeroRata != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroRata");
                    this.mNumeroRata = value;
                    this.RaiseNotifyPropertyChanged("NumeroRata");
                }
            }
        }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                // Strings compare by value with !=, so assigning an equal but separate string
                // raises no notifications, while a change from null to empty or back does raise
                // them.
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
		{
            get { return this.mNumeroDocumento; }
            set
            {
                if (this.mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataDoc")]
        public DateTime DataDocumento
		{
            get { return this.mDataDocumento; }
            set
            {
                if (this.mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataScadenza")]
        public DateTime DataScadenza
		{
            get { return this.mDataScadenza; }
            set
            {
                if (this.mDataScadenza != value)
                {
                    this.RaiseNotifyPropertyChanging("DataScadenza");
                    this.mDataScadenza = value;
                    this.RaiseNotifyPropertyChanged("DataScadenza");
                }
            }
        }

        /// <summary>
        /// ImportoDare and ImportoAvere map to ImportoDareVB and ImportoAvereVB; each is stored as
        /// given, and no sign or balance is computed here.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDareVB")]
        public decimal ImportoDare
		{
            get { return this.mImportoDare; }
            set
            {
                if (this.mImportoDare != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoDare");
                    this.mImportoDare = value;
                    this.RaiseNotifyPropertyChanged("ImportoDare");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoAvereVB")]
        public decimal ImportoAvere
		{
            get { return this.mImportoAvere; }
            set
            {
                if (this.mImportoAvere != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoAvere");
                    this.mImportoAvere = value;
                    this.RaiseNotifyPropertyChanged("ImportoAvere");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc { get; set; }

        /// <summary>
        /// TipoDocumento uses the TipologiaDocumento enum here, whereas RigaDatiAnalisiFinanziaria
        /// stores its TipoDocumento column as an int.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento { get; set; }

        /// <summary>
        /// The property name TipoRegistro maps to column TipoRegIva.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRegIva")]
        public TipoRegistro TipoRegistro { get; set; }

        [DataMember]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota { get; set; }

        [DataMember]
        [Column(Name = "Partita")]
        public string Partita
		{
            get { return this.mPartita; }
            set
            {
                if (this.mPartita != value)
                {
                    this.RaiseNotifyPropertyChanging("Partita");
                    this.mPartita = value;
                    this.RaiseNotifyPropertyChanged("Partita");
                }
            }
        }

        /// <summary>
        /// An auto-property of enum type StatoAutorizzazioneScadenze. Changing it raises no
        /// notification, so bound views are not told of a new state through this setter.
        /// </summary>
        [DataMember]
        [Column(Name = "StatoAutorizzScad")]
        public StatoAutorizzazioneScadenze StatoAutorizzScad { get; set; }
    }
}
