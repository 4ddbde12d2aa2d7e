/*
 * Defines a serializable detail row whose values are typed properties. Each property has a private
 * backing field, a DataMember attribute so a data contract serializer includes it under the
 * property's name, and a Column attribute naming the column it is tied to. Every setter works the
 * same way: it compares the incoming value with the stored one and does nothing when they are
 * equal. Otherwise it calls RaiseNotifyPropertyChanging, stores the value, then calls
 * RaiseNotifyPropertyChanged with the property name. No property is derived from another and no
 * setter validates or rounds, so the properties can be set in any order and each keeps exactly
 * what was assigned.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// The explicit contract namespace is part of the serialized shape, so changing it stops
    /// payloads written with the old namespace from matching this type.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CruscottoArticoliDettaglioMovimentazioni : AbstractTempTableItem
    {
        /// <summary>
        /// All properties below follow this setter. RaiseNotifyPropertyChanging runs before the
        /// field is written, so anything it does can still read the old value through the getter.
        /// RaiseNotifyPropertyChanged runs after, so it sees the new one. Assigning the value
        /// already held calls neither.
        /// </summary>
        private int mOrdinamento;
        [DataMember]
        [Column(Name ="Ordinamento")]
        public int Ordinamento
        {
            get
            {
                return mOrdinamento;
            }
            set
            {
                if (mOrdinamento != value)
                {
                    // The literal string is the only link between the notification and the
                    // property. A rename that misses it leaves both calls naming a property that
                    // no longer exists.
                    this.RaiseNotifyPropertyChanging("Ordinamento");
                    mOrdinamento = value;
                    this.RaiseNotifyPropertyChanged("Ordinamento");
                }
            }
        }

        /// <summary>
        /// Held as short, so only -32,768 to 32,767 fit. A wider int must be cast, and in an
        /// unchecked context a cast of 40,000 wraps to -25,536.
        /// </summary>
        private short mTRD;
        [DataMember]
        [Column(Name = "TRD")]
        public short TRD
        {
            get
            {
                return mTRD;
            }
            set
            {
                if (mTRD != value)
                {
                    this.RaiseNotifyPropertyChanging("TRD");
                    mTRD = value;
                    this.RaiseNotifyPropertyChanged("TRD");
                }
            }
        }

        /// <summary>
        /// Plain int with no range check. Its default of zero is what an instance holds until
        /// something assigns it, so zero cannot be told apart from never set.
        /// </summary>
        private int mIdDoc;
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get
            {
                return mIdDoc;
            }
            set
            {
                if (mIdDoc != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return mIdRiga;
            }
            set
            {
                if (mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// DateTime inequality compares ticks only and ignores Kind. Assigning a value with the
        /// same tick count but a different Kind counts as no change: the field keeps its old Kind
        /// and neither notification is called.
        /// </summary>
        private DateTime mDataProgressivo;
        [DataMember]
        [Column(Name = "DataProgressivo")]
        public DateTime DataProgressivo
        {
            get
            {
                return mDataProgressivo;
            }
            set
            {
                if (mDataProgressivo != value)
                {
                    this.RaiseNotifyPropertyChanging("DataProgressivo");
                    mDataProgressivo = value;
                    this.RaiseNotifyPropertyChanged("DataProgressivo");
                }
            }
        }

        /// <summary>
        /// Until assigned it holds DateTime.MinValue. Being non-nullable, nothing here can
        /// represent a missing date except that default.
        /// </summary>
        private DateTime mDataPresConsegna;
        [DataMember]
        [Column(Name = "DataPresConsegna")]
        public DateTime DataPresConsegna
        {
            get
            {
                return mDataPresConsegna;
            }
            set
            {
                if (mDataPresConsegna != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresConsegna");
                    mDataPresConsegna = value;
                    this.RaiseNotifyPropertyChanged("DataPresConsegna");
                }
            }
        }

        /// <summary>
        /// As a non-nullable value type it is always written by the serializer, even when it was
        /// never set, because DataMember emits default values unless told otherwise.
        /// </summary>
        private DateTime mDataRegistrazione;
        [DataMember]
        [Column(Name ="DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get
            {
                return mDataRegistrazione;
            }
            set
            {
                if (mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// String inequality compares characters, not references, so a new string with the same
        /// text is no change, while "A1" over "a1" is a change. Null and an empty string differ, so
        /// switching between them calls both notifications.
        /// </summary>
        private string mNumeroDocumento;
        [DataMember]
        [Column(Name ="NumeroDocumento")]
        public string NumeroDocumento
        {
            get
            {
                return mNumeroDocumento;
            }
            set
            {
                if (mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        private DateTime mDataDocumento;
        [DataMember]
        [Column(Name ="DataDocumento")]
        public DateTime DataDocumento
        {
            get
            {
                return mDataDocumento;
            }
            set
            {
                if (mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        private string mRagioneSociale;
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get
            {
                return mRagioneSociale;
            }
            set
            {
                if (mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Deposito and Deposito2 are separate columns with no link in code; setting one leaves the
        /// other as it was.
        /// </summary>
        private string mDeposito;
        [DataMember]
        [Column(Name ="Deposito")]
        public string Deposito
        {
            get
            {
                return mDeposito;
            }
            set
            {
                if (mDeposito != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    this.RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        /// <summary>
        /// Decimal inequality ignores scale. Assigning 2.50m when 2.5m is stored is no change, so
        /// the field keeps a single decimal place, which shows when it is formatted with ToString.
        /// </summary>
        private decimal mQtaMovimento;
        [DataMember]
        [Column(Name = "QtaMovimento")]
        public decimal QtaMovimento
        {
            get
            {
                return mQtaMovimento;
            }
            set
            {
                if (mQtaMovimento != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaMovimento");
                    mQtaMovimento = value;
                    this.RaiseNotifyPropertyChanged("QtaMovimento");
                }
            }
        }

        private decimal mQtaMovimentoPresDisp;
        [DataMember]
        [Column(Name = "QtaMovimentoPresDisp")]
        public decimal QtaMovimentoPresDisp
        {
            get
            {
                return mQtaMovimentoPresDisp;
            }
            set
            {
                if (mQtaMovimentoPresDisp != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaMovimentoPresDisp");
                    mQtaMovimentoPresDisp = value;
                    this.RaiseNotifyPropertyChanged("QtaMovimentoPresDisp");
                }
            }
        }

        /// <summary>
        /// None of the quantity properties is computed from another. QtaDisponibile and
        /// QtaPresuntoDisponibile are not updated when QtaMovimento or QtaMovimentoPresDisp change.
        /// </summary>
        private decimal mQtaDisponibile;
        [DataMember]
        [Column(Name ="QtaDisponibile")]
        public decimal QtaDisponibile
        {
            get
            {
                return mQtaDisponibile;
            }
            set
            {
                if (mQtaDisponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaDisponibile");
                    mQtaDisponibile = value;
                    this.RaiseNotifyPropertyChanged("QtaDisponibile");
                }
            }
        }

        private decimal mQtaPresuntoDisponibile;
        [DataMember]
        [Column(Name = "QtaPresuntoDisponibile")]
        public decimal QtaPresuntoDisponibile
        {
            get
            {
                return mQtaPresuntoDisponibile;
            }
            set
            {
                if (mQtaPresuntoDisponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaPresuntoDisponibile");
                    mQtaPresuntoDisponibile = value;
                    this.RaiseNotifyPropertyChanged("QtaPresuntoDisponibile");
                }
            }
        }

        private string mCommento;
        [DataMember]
        [Column(Name = "Commento")]
        public string Commento
        {
            get
            {
                return mCommento;
            }
            set
            {
                if (mCommento != value)
                {
                    this.RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    this.RaiseNotifyPropertyChanged("Commento");
                }
            }
        }

        /// <summary>
        /// Short like TRD and TipoDocLink, with the same range.
        /// </summary>
        private short mIdSO;
        [DataMember]
        [Column(Name = "IdSO")]
        public short IdSO
        {
            get
            {
                return mIdSO;
            }
            set
            {
                if (mIdSO != value)
                {
                    this.RaiseNotifyPropertyChanging("IdSO");
                    mIdSO = value;
                    this.RaiseNotifyPropertyChanged("IdSO");
                }
            }
        }

        /// <summary>
        /// IdDocLink and TipoDocLink are stored independently, and nothing checks that they are set
        /// together or that a non-zero one comes with the other.
        /// </summary>
        private int mIdDocLink;
        [DataMember]
        [Column(Name = "IdDocLink")]
        public int IdDocLink
        {
            get
            {
                return mIdDocLink;
            }
            set
            {
                if (mIdDocLink != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocLink");
                    mIdDocLink = value;
                    this.RaiseNotifyPropertyChanged("IdDocLink");
                }
            }
        }

        private short mTipoDocLink;
        [DataMember]
        [Column(Name = "TipoDocLink")]
        public short TipoDocLink
        {
            get
            {
                return mTipoDocLink;
            }
            set
            {
                if (mTipoDocLink != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocLink");
                    mTipoDocLink = value;
                    this.RaiseNotifyPropertyChanged("TipoDocLink");
                }
            }
        }

        private string mDescrizioneMovimento;
        [DataMember]
        [Column(Name = "DescrizioneMovimento")]
        public string DescrizioneMovimento
        {
            get
            {
                return mDescrizioneMovimento;
            }
            set
            {
                if (mDescrizioneMovimento != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneMovimento");
                    mDescrizioneMovimento = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneMovimento");
                }
            }
        }

        /// <summary>
        /// CodCausale and CodCausale2 are separate codes; setting one does not copy into or clear
        /// the other.
        /// </summary>
        private string mCodCausale;
        [DataMember]
        [Column(Name = "CodCausale")]
        public string CodCausale
        {
            get
            {
                return mCodCausale;
            }
            set
            {
                if (mCodCausale != value)
                {
                    this.RaiseNotifyPropertyChanging("CodCausale");
                    mCodCausale = value;
                    this.RaiseNotifyPropertyChanged("CodCausale");
                }
            }
        }

        private string mCodCausale2;
        [DataMember]
        [Column(Name = "CodCausale2")]
        public string CodCausale2
        {
            get
            {
                return mCodCausale2;
            }
            set
            {
                if (mCodCausale2 != value)
                {
                    this.RaiseNotifyPropertyChanging("CodCausale2");
                    mCodCausale2 = value;
                    this.RaiseNotifyPropertyChanged("CodCausale2");
                }
            }
        }


        private string mDeposito2;
        [DataMember]
        [Column(Name ="Deposito2")]
        public string Deposito2
        {
            get
            {
                return mDeposito2;
            }
            set
            {
                if (mDeposito2 != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito2");
                    mDeposito2 = value;
                    this.RaiseNotifyPropertyChanged("Deposito2");
                }
            }
        }

        /// <summary>
        /// The unit code is stored as text only. Qta and the other quantities are not converted
        /// when it changes.
        /// </summary>
        private string mCodUnMis;
        [DataMember]
        [Column(Name = "CodUnMis")]
        public string CodUnMis
        {
            get
            {
                return mCodUnMis;
            }
            set
            {
                if (mCodUnMis != value)
                {
                    this.RaiseNotifyPropertyChanging("CodUnMis");
                    mCodUnMis = value;
                    this.RaiseNotifyPropertyChanged("CodUnMis");
                }
            }
        }

        private decimal mQta;
        [DataMember]
        [Column(Name = "Qta")]
        public decimal Qta
        {
            get
            {
                return mQta;
            }
            set
            {
                if (mQta != value)
                {
                    this.RaiseNotifyPropertyChanging("Qta");
                    mQta = value;
                    this.RaiseNotifyPropertyChanged("Qta");
                }
            }
        }

        /// <summary>
        /// The Column name is QtaStorno, while the property, its DataMember name and its
        /// notification string are all QtaDaEvadere. A property rename leaves the column mapping
        /// unchanged, and searching for QtaStorno is what finds where the column is used.
        /// </summary>
        private decimal mQtaDaEvadere;
        [DataMember]
        [Column(Name = "QtaStorno")]
        public decimal QtaDaEvadere
        {
            get
            {
                return mQtaDaEvadere;
            }
            set
            {
                if (mQtaDaEvadere != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaDaEvadere");
                    mQtaDaEvadere = value;
                    this.RaiseNotifyPropertyChanged("QtaDaEvadere");
                }
            }
        }

        private decimal mValoreUnitario;
        [DataMember]
        [Column(Name = "ValoreUnitario")]
        public decimal ValoreUnitario
        {
            get
            {
                return mValoreUnitario;
            }
            set
            {
                if (mValoreUnitario != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoreUnitario");
                    mValoreUnitario = value;
                    this.RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }

        /// <summary>
        /// The four discount percentages are independent decimals with no bounds. A negative value
        /// or one above 100 is accepted as is, and none of them is applied to ValoreUnitario,
        /// ImportoSconto or Totale here.
        /// </summary>
        private decimal mPercSconto1;
        [DataMember]
        [Column(Name = "PercSconto1")]
        public decimal PercSconto1
        {
            get
            {
                return mPercSconto1;
            }
            set
            {
                if (mPercSconto1 != value)
                {
                    this.RaiseNotifyPropertyChanging("PercSconto1");
                    mPercSconto1 = value;
                    this.RaiseNotifyPropertyChanged("PercSconto1");
                }
            }
        }

        private decimal mPercSconto2;
        [DataMember]
        [Column(Name = "PercSconto2")]
        public decimal PercSconto2
        {
            get
            {
                return mPercSconto2;
            }
            set
            {
                if (mPercSconto2 != value)
                {
                    this.RaiseNotifyPropertyChanging("PercSconto2");
                    mPercSconto2 = value;
                    this.RaiseNotifyPropertyChanged("PercSconto2");
                }
            }
        }

        private decimal mPercSconto3;
        [DataMember]
        [Column(Name = "PercSconto3")]
        public decimal PercSconto3
        {
            get
            {
                return mPercSconto3;
            }
            set
            {
                if (mPercSconto3 != value)
                {
                    this.RaiseNotifyPropertyChanging("PercSconto3");
                    mPercSconto3 = value;
                    this.RaiseNotifyPropertyChanged("PercSconto3");
                }
            }
        }


        private decimal mPercSconto4;
        [DataMember]
        [Column(Name = "PercSconto4")]
        public decimal PercSconto4
        {
            get
            {
                return mPercSconto4;
            }
            set
            {
                if (mPercSconto4 != value)
                {
                    this.RaiseNotifyPropertyChanging("PercSconto4");
                    mPercSconto4 = value;
                    this.RaiseNotifyPropertyChanged("PercSconto4");
                }
            }
        }


        /// <summary>
        /// Stored as given, not recomputed from the percentages. With Qta 10, ValoreUnitario 5 and
        /// PercSconto1 10, it stays whatever was assigned rather than becoming 5.
        /// </summary>
        private decimal mImportoSconto;
        [DataMember]
        [Column(Name = "ImportoSconto")]
        public decimal ImportoSconto
        {
            get
            {
                return mImportoSconto;
            }
            set
            {
                if (mImportoSconto != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoSconto");
                    mImportoSconto = value;
                    this.RaiseNotifyPropertyChanged("ImportoSconto");
                }
            }
        }

        /// <summary>
        /// Also stored rather than computed. A row whose Qta moves from 2 to 3 keeps its previous
        /// Totale until Totale itself is assigned.
        /// </summary>
        private decimal mTotale;
        [DataMember]
        [Column(Name = "Totale")]
        public decimal Totale
        {
            get
            {
                return mTotale;
            }
            set
            {
                if (mTotale != value)
                {
                    this.RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    this.RaiseNotifyPropertyChanged("Totale");
                }
            }
        }

        /// <summary>
        /// The Column name CodCommessa differs from the property name, as CodSottoCommessa does for
        /// SottoCommessa below. The DataMember names stay Commessa and SottoCommessa because those
        /// attributes set no Name.
        /// </summary>
        private string mCommessa;
        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get
            {
                return mCommessa;
            }
            set
            {
                if (mCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        private string mSottoCommessa;
        [DataMember]
        [Column(Name = "CodSottoCommessa")]
        public string SottoCommessa
        {
            get
            {
                return mSottoCommessa;
            }
            set
            {
                if (mSottoCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("SottoCommessa");
                    mSottoCommessa = value;
                    this.RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }

        /// <summary>
        /// Enum inequality compares underlying values, so a number cast to the enum that matches no
        /// named member is still stored and notified. A data contract serializer rejects such an
        /// undefined value when writing it. The column here is named TipoDoc.
        /// </summary>
        private Enum.TipologiaDocumento mTipoDocumento;
        [DataMember]
        [Column(Name = "TipoDoc")]
        public Enum.TipologiaDocumento TipoDocumento
        {
            get
            {
                return mTipoDocumento;
            }
            set
            {
                if (mTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }
    }
}
