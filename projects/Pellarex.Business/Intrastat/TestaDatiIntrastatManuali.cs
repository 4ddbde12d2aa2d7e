/*
 * Extends TestaDatiIntrastat with extra header fields: reference document date and number, a
 * company name, destination and new-destination country and code pairs, an operation type, and a
 * Modificato flag. Each property keeps a backing field and, only when the new value differs,
 * raises the changing notification, assigns, then raises the changed notification. Every property
 * except Modificato carries a Column attribute, so Modificato is serialized but has no column
 * mapping of its own.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Intrastat
{
    [DataContract(Namespace = "http://www.softwarehouse.example/entity")]
    public class TestaDatiIntrastatManuali : TestaDatiIntrastat
    {
        /// <summary>
        /// Empty constructor: the strings declared here start null, the date starts at
        /// default(DateTime) and the enum at its zero value.
        /// </summary>
        public TestaDatiIntrastatManuali()
        {}

        /// <summary>
        /// None of the setters in this class touch this flag when another property changes, so it
        /// changes only when it is assigned directly.
        /// </summary>
        private bool mModificato;
        [DataMember]
        public bool Modificato
        {
            get { return mModificato; }
            set
            {
                if(mModificato != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(Modificato));
                    mModificato = value;
                    this.RaiseNotifyPropertyChanged(nameof(Modificato));
                }
            }
        }

        private DateTime mDataDocumentoRiferimento;
        [DataMember]
        [Column(Name = "DataDocumentoRiferimento")]
        public DateTime DataDocumentoRiferimento
        {
            get { return mDataDocumentoRiferimento; }
            set
            {
                // DateTime != compares ticks only and ignores Kind. Assigning the same instant
                // with a different Kind therefore raises no notification and keeps the old Kind.
                if(mDataDocumentoRiferimento != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DataDocumentoRiferimento));
                    mDataDocumentoRiferimento = value;
                    this.RaiseNotifyPropertyChanged(nameof(DataDocumentoRiferimento));
                }
            }
        }

        /// <summary>
        /// Held as a string, so any formatting of the number is kept exactly as assigned.
        /// </summary>
        private string mNumeroDocumentoRiferimento;
        [DataMember]
        [Column(Name = "NumeroDocumentoRiferimento")]
        public string NumeroDocumentoRiferimento
        {
            get { return mNumeroDocumentoRiferimento; }
            set
            {
                if (mNumeroDocumentoRiferimento != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(NumeroDocumentoRiferimento));
                    mNumeroDocumentoRiferimento = value;
                    this.RaiseNotifyPropertyChanged(nameof(NumeroDocumentoRiferimento));
                }
            }
        }

        private string mRagioneSociale;
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if(mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(RagioneSociale));
                    mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged(nameof(RagioneSociale));
                }
            }
        }

        /// <summary>
        /// StringLen(12) is a declared limit that the setter does not check. The column is named
        /// CodiceIvaDestinatario, while the property uses CodIvaDestinatario.
        /// </summary>
        private string mCodIvaDestinatario;
        [DataMember]
        [StringLen(12)]
        [Column(Name = "CodiceIvaDestinatario")]
        public string CodIvaDestinatario
        {
            get { return mCodIvaDestinatario; }
            set
            {
                if(mCodIvaDestinatario != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(CodIvaDestinatario));
                    mCodIvaDestinatario = value;
                    this.RaiseNotifyPropertyChanged(nameof(CodIvaDestinatario));
                }
            }
        }

        private string mCodPaeseDestinatario;
        [DataMember]
        [Column(Name = "CodPaeseDestinatario")]
        public string CodPaeseDestinatario
        {
            get { return mCodPaeseDestinatario; }
            set
            {
                if (mCodPaeseDestinatario != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(CodPaeseDestinatario));
                    mCodPaeseDestinatario = value;
                    this.RaiseNotifyPropertyChanged(nameof(CodPaeseDestinatario));
                }
            }
        }

        /// <summary>
        /// Typed as TipoOperazioneCallOffStock; a new entity starts with the enum's zero value.
        /// </summary>
        private TipoOperazioneCallOffStock mTipoOperazione;
        [DataMember]
        [Column(Name = "TipoOperazione")]
        public TipoOperazioneCallOffStock TipoOperazione
        {
            get { return mTipoOperazione; }
            set
            {
                if (mTipoOperazione != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(TipoOperazione));
                    mTipoOperazione = value;
                    this.RaiseNotifyPropertyChanged(nameof(TipoOperazione));
                }
            }
        }

        /// <summary>
        /// This pair mirrors CodPaeseDestinatario and CodIvaDestinatario. The class sets no rule
        /// linking the two pairs or tying them to TipoOperazione.
        /// </summary>
        private string mCodPaeseNuovoDestinatario;
        [DataMember]
        [Column(Name = "CodPaeseNuovoDestinatario")]
        public string CodPaeseNuovoDestinatario
        {
            get { return mCodPaeseNuovoDestinatario; }
            set
            {
                if (mCodPaeseNuovoDestinatario != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(CodPaeseNuovoDestinatario));
                    mCodPaeseNuovoDestinatario = value;
                    this.RaiseNotifyPropertyChanged(nameof(CodPaeseNuovoDestinatario));
                }
            }
        }

        /// <summary>
        /// Has the same 12-character declared limit as CodIvaDestinatario, and the setter does not
        /// check it here either.
        /// </summary>
        private string mCodIvaNuovoDestinatario;
        [DataMember]
        [StringLen(12)]
        [Column(Name = "CodiceIvaNuovoDestinatario")]
        public string CodIvaNuovoDestinatario
        {
            get { return mCodIvaNuovoDestinatario; }
            set
            {
                if(mCodIvaNuovoDestinatario != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(CodIvaNuovoDestinatario));
                    mCodIvaNuovoDestinatario = value;
                    this.RaiseNotifyPropertyChanged(nameof(CodIvaNuovoDestinatario));
                }
            }
        }
    }
}
