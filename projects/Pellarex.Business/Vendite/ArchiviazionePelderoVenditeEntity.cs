/*
 * Collects the filter parameters for an action view entity over documents: a document type, a
 * counterpart id, date and number ranges, Numerazione and Proprieta codes, several integer status
 * filters and an AllegaPDF switch. Most properties use the same notifying setter, which raises the
 * changing notification, stores the value and raises the changed notification only when the value
 * differs. The DataParameter attributes split the inputs into Refresh filters and
 * LocationParameters. StatoMagazzino, StatoDocumento, AllegaPDF and the two auto-properties carry
 * no group. OnIsValid runs the base validation and then adds one error when no document type is
 * chosen.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ArchiviazionePelderoVenditeEntity : AbstractActionViewEntity
    {
        /// <summary>
        /// These fields have no access modifier and are therefore private; the Stato fields and
        /// mIdAnagrafica are plain Int32 values that start at 0.
        /// </summary>
        Pellarex.Enum.TipologiaDocumento mTipoDocumento;
        Int32 mIdAnagrafica;
        DateTime mDataDocumentoDa;
        DateTime mDataDocumentoA;
        String mNumeroDocumentoDa;
        String mNumeroDocumentoA;
        String mNumerazione;
        String mProprieta;
        Int32 mStatoStampa;
        Int32 mStatoInvio;
        Int32 mStatoRegistrazione;
        Int32 mStatoEmissione;
        Int32 mStatoMagazzino;
        Int32 mStatoDocumento;
        Boolean mAllegaPDF;

        public ArchiviazionePelderoVenditeEntity() { }

        /// <summary>
        /// Calls the base checks first and then applies its own single rule, so both sets of
        /// messages end up in the same list passed by the caller.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // A TipoDocumento of Nessuno adds one Error item; any other value passes this check,
            // and nothing is thrown, so the caller must inspect the list.
            if (TipoDocumento == Pellarex.Enum.TipologiaDocumento.Nessuno)
            {
                messageList.Add(new MessageItem("Impostare un Tipo Documento", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// TipoDocumento is the value OnIsValid inspects, so leaving it at Nessuno makes validation
        /// report an error.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "")]
        public Pellarex.Enum.TipologiaDocumento TipoDocumento
        {
            get
            {
                return this.mTipoDocumento;
            }
            set
            {
                if (this.mTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// TipologiaControparte and TipologiaAnagrafica are auto-properties: setting them raises no
        /// notifications, and they belong to no DataParameter group.
        /// </summary>
        [DataMember()]
        public Pellarex.Enum.TipoAnagraficaOperativa TipologiaControparte { get; set; }

        [DataMember()]
        public Pellarex.Enum.TipoAnagrafica TipologiaAnagrafica { get; set; }

        /// <summary>
        /// IdAnagrafica stays 0 when no counterpart is chosen, and nothing here checks it against
        /// TipologiaAnagrafica or TipologiaControparte.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "")]
        public Int32 IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// DynamicDate names FirstDayOfYear as this bound's default, and DataDocumentoA uses
        /// LastDayOfYear; this class computes neither date, and its fields start at
        /// DateTime.MinValue until something sets them.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DataDocumentoDa
        {
            get
            {
                return this.mDataDocumentoDa;
            }
            set
            {
                if (this.mDataDocumentoDa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumentoDa");
                    this.mDataDocumentoDa = value;
                    this.RaiseNotifyPropertyChanged("DataDocumentoDa");
                }
            }
        }

        /// <summary>
        /// Nothing here checks that DataDocumentoA is not earlier than DataDocumentoDa; both bounds
        /// are stored exactly as given.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public DateTime DataDocumentoA
        {
            get
            {
                return this.mDataDocumentoA;
            }
            set
            {
                if (this.mDataDocumentoA != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumentoA");
                    this.mDataDocumentoA = value;
                    this.RaiseNotifyPropertyChanged("DataDocumentoA");
                }
            }
        }

        /// <summary>
        /// The number bounds are strings marked StringLen(20); the setter itself neither trims the
        /// value nor enforces the length.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "")]
        [StringLen(20)]
        public String NumeroDocumentoDa
        {
            get
            {
                return this.mNumeroDocumentoDa;
            }
            set
            {
                if (this.mNumeroDocumentoDa != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumentoDa");
                    this.mNumeroDocumentoDa = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumentoDa");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "")]
        [StringLen(20)]
        public String NumeroDocumentoA
        {
            get
            {
                return this.mNumeroDocumentoA;
            }
            set
            {
                if (this.mNumeroDocumentoA != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumentoA");
                    this.mNumeroDocumentoA = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumentoA");
                }
            }
        }

        /// <summary>
        /// Numerazione and Proprieta are marked StringLen(10) and are grouped as LocationParameters
        /// under their own names, like the four Stato filters that follow.
        /// </summary>
        [DataMember()]
        [StringLen(10)]
        [DataParameter(Group = "LocationParameters", Name = "Numerazione")]
        public String Numerazione
        {
            get
            {
                return this.mNumerazione;
            }
            set
            {
                if (this.mNumerazione != value)
                {
                    this.RaiseNotifyPropertyChanging("Numerazione");
                    this.mNumerazione = value;
                    this.RaiseNotifyPropertyChanged("Numerazione");
                }
            }
        }

        [DataMember()]
        [StringLen(10)]
        [DataParameter(Group = "LocationParameters", Name = "Proprieta")]
        public String Proprieta
        {
            get
            {
                return this.mProprieta;
            }
            set
            {
                if (this.mProprieta != value)
                {
                    this.RaiseNotifyPropertyChanging("Proprieta");
                    this.mProprieta = value;
                    this.RaiseNotifyPropertyChanged("Proprieta");
                }
            }
        }

        /// <summary>
        /// The Stato values are plain Int32 codes with no enum or range check here, and 0 is what
        /// an unset filter holds.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "LocationParameters", Name = "StatoStampa")]
        public Int32 StatoStampa
        {
            get
            {
                return this.mStatoStampa;
            }
            set
            {
                if (this.mStatoStampa != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoStampa");
                    this.mStatoStampa = value;
                    this.RaiseNotifyPropertyChanged("StatoStampa");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "LocationParameters", Name = "StatoInvio")]
        public Int32 StatoInvio
        {
            get
            {
                return this.mStatoInvio;
            }
            set
            {
                if (this.mStatoInvio != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoInvio");
                    this.mStatoInvio = value;
                    this.RaiseNotifyPropertyChanged("StatoInvio");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "LocationParameters", Name = "StatoRegistrazione")]
        public Int32 StatoRegistrazione
        {
            get
            {
                return this.mStatoRegistrazione;
            }
            set
            {
                if (this.mStatoRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoRegistrazione");
                    this.mStatoRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("StatoRegistrazione");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "LocationParameters", Name = "StatoEmissione")]
        public Int32 StatoEmissione
        {
            get
            {
                return this.mStatoEmissione;
            }
            set
            {
                if (this.mStatoEmissione != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoEmissione");
                    this.mStatoEmissione = value;
                    this.RaiseNotifyPropertyChanged("StatoEmissione");
                }
            }
        }

        /// <summary>
        /// StatoMagazzino and StatoDocumento have no DataParameter attribute, so unlike the four
        /// Stato filters before them they belong to no group.
        /// </summary>
        [DataMember()]
        public Int32 StatoMagazzino
        {
            get
            {
                return this.mStatoMagazzino;
            }
            set
            {
                if (this.mStatoMagazzino != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoMagazzino");
                    this.mStatoMagazzino = value;
                    this.RaiseNotifyPropertyChanged("StatoMagazzino");
                }
            }
        }

        [DataMember()]
        public Int32 StatoDocumento
        {
            get
            {
                return this.mStatoDocumento;
            }
            set
            {
                if (this.mStatoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoDocumento");
                    this.mStatoDocumento = value;
                    this.RaiseNotifyPropertyChanged("StatoDocumento");
                }
            }
        }

        /// <summary>
        /// AllegaPDF starts false and, like StatoMagazzino, is serialized but placed in no
        /// DataParameter group.
        /// </summary>
        [DataMember()]
        public Boolean AllegaPDF
        {
            get
            {
                return this.mAllegaPDF;
            }
            set
            {
                if (this.mAllegaPDF != value)
                {
                    this.RaiseNotifyPropertyChanging("AllegaPDF");
                    this.mAllegaPDF = value;
                    this.RaiseNotifyPropertyChanged("AllegaPDF");
                }
            }
        }
    }
}
