/*
 * Carries one serializable row of Int32 identifiers and codes, Decimal amounts with matching
 * Precedente counterparts, four dates, two flags and four strings. Nothing here computes, derives
 * or checks a value: each property wraps one backing field and has a Column name equal to its own
 * name. Each setter follows the same sequence of guard, changing notification, assignment and
 * changed notification, using methods inherited from AbstractTempTableItem. The DataDistinta
 * column name is the same one RigaEsitoNegativoEnasarcoMaster uses.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
    /// <summary>
    /// Neither DataContract nor any DataMember sets a Name, so the class and property names are the
    /// serialized names, and renaming them breaks data already serialized in the old shape.
    /// </summary>
    [DataContract]
    public class RigaTempEnasarco : AbstractTempTableItem
    {
        /// <summary>
        /// Backing fields start at CLR defaults: 0 for Int32 and Decimal, DateTime.MinValue for
        /// dates, false for flags and null for strings. Because each setter skips equal values,
        /// assigning a default to a fresh instance raises no notification.
        /// </summary>
        private Int32 mIdRiga;
        private Int32 mIdAnagrafica;
        private Int32 mAnno;
        private Int32 mTrimestre;
        private Int32 mIdValidita;
        private Int32 mTipoMandato;
        private Int32 mTipoAgente;
        private Int32 mPeriodicita;
        /// <summary>
        /// The Decimal setters compare with !=, which ignores scale. With 12.5m stored, assigning
        /// 12.50m is judged equal, so the field keeps 12.5m and no notification fires, even though
        /// the two values format differently.
        /// </summary>
        private Decimal mProvvigione;
        private Decimal mAltreCompetenze;
        private Decimal mBaseDiCalcolo;
        private Decimal mContributo;
        private Decimal mContributoMandante;
        private Decimal mContributoAgente;
        private Decimal mContributoIntegrazioneUtilizzato;
        private Decimal mAliquotaAgente;
        private Decimal mContributoIntegrazione;
        /// <summary>
        /// Each Precedente field mirrors one of Provvigione, AltreCompetenze, Contributo,
        /// ContributoIntegrazione or ContributoIntegrazioneUtilizzato with its own property and
        /// column. Nothing in this class links a pair, so writing one never touches its
        /// counterpart.
        /// </summary>
        private Decimal mProvvigionePrecedente;
        private Decimal mAltreCompetenzePrecedente;
        private Decimal mContributoPrecedente;
        private Decimal mContributoIntegrazionePrecedente;
        private Decimal mContributoIntegrazioneUtilizzatoPrecedente;
        /// <summary>
        /// DateTime equality compares ticks only. In these setters, a value that differs from the
        /// stored one only in Kind, such as Local versus Utc with the same tick count, counts as
        /// unchanged, and the stored Kind is kept.
        /// </summary>
        private DateTime mDataInizio;
        private DateTime mDataFine;
        private DateTime mDataDistinta;
        /// <summary>
        /// The two flags are independent fields. No code here ties MassimaleRaggiuntoAdesso to
        /// MassimaleRaggiunto, so any combination of true and false can be stored.
        /// </summary>
        private Boolean mMassimaleRaggiunto;
        private Boolean mMassimaleRaggiuntoAdesso;

        /// <summary>
        /// String setters use the string != operator, which compares by content and accepts null on
        /// either side. Replacing null with an empty string counts as a change, while assigning an
        /// equal string from another instance does not.
        /// </summary>
        private String mMatricola;
        private String mRagioneSociale;
        private String mPartitaIva;
        private String mCodiceFiscale;

        /// <summary>
        /// Every property below follows this pattern. DataMember exposes it to serialization, and
        /// Column gives a name equal to the property name. The setter passes that same name as a
        /// string literal to both notification calls, so renaming a property also means updating
        /// those literals, or listeners hear about a name that no longer exists.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public Int32 IdRiga
        {
            get { return mIdRiga; }
            set
            {
                // This inequality guard keeps repeated writes of the same value silent. Without
                // it, every write, including those made during deserialization, would raise a
                // changing and changed pair.
                if (mIdRiga != value)
                {
                    // Changing is raised before the field is written, so a handler at that moment
                    // still reads the old IdRiga through the getter. Changed comes after, when the
                    // getter already returns the new value.
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public Int32 IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMember]
        [Column(Name = "Anno")]
        public Int32 Anno
        {
            get { return mAnno; }
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// Anno and Trimestre accept any Int32. No range is enforced here, so 0, negative or
        /// out-of-range numbers are stored and serialized as given.
        /// </summary>
        [DataMember]
        [Column(Name = "Trimestre")]
        public Int32 Trimestre
        {
            get { return mTrimestre; }
            set
            {
                if (mTrimestre != value)
                {
                    RaiseNotifyPropertyChanging("Trimestre");
                    mTrimestre = value;
                    RaiseNotifyPropertyChanged("Trimestre");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdValidita")]
        public Int32 IdValidita
        {
            get { return mIdValidita; }
            set
            {
                if (mIdValidita != value)
                {
                    RaiseNotifyPropertyChanging("IdValidita");
                    mIdValidita = value;
                    RaiseNotifyPropertyChanged("IdValidita");
                }
            }
        }

        /// <summary>
        /// The class attaches no enumeration or meaning to TipoMandato, TipoAgente or Periodicita;
        /// they are stored and serialized as raw integers.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoMandato")]
        public Int32 TipoMandato
        {
            get { return mTipoMandato; }
            set
            {
                if (mTipoMandato != value)
                {
                    RaiseNotifyPropertyChanging("TipoMandato");
                    mTipoMandato = value;
                    RaiseNotifyPropertyChanged("TipoMandato");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoAgente")]
        public Int32 TipoAgente
        {
            get { return mTipoAgente; }
            set
            {
                if (mTipoAgente != value)
                {
                    RaiseNotifyPropertyChanging("TipoAgente");
                    mTipoAgente = value;
                    RaiseNotifyPropertyChanged("TipoAgente");
                }
            }
        }

        [DataMember]
        [Column(Name = "Periodicita")]
        public Int32 Periodicita
        {
            get { return mPeriodicita; }
            set
            {
                if (mPeriodicita != value)
                {
                    RaiseNotifyPropertyChanging("Periodicita");
                    mPeriodicita = value;
                    RaiseNotifyPropertyChanged("Periodicita");
                }
            }
        }

        [DataMember]
        [Column(Name = "Provvigione")]
        public Decimal Provvigione
        {
            get { return mProvvigione; }
            set
            {
                if (mProvvigione != value)
                {
                    RaiseNotifyPropertyChanging("Provvigione");
                    mProvvigione = value;
                    RaiseNotifyPropertyChanged("Provvigione");
                }
            }
        }

        [DataMember]
        [Column(Name = "AltreCompetenze")]
        public Decimal AltreCompetenze
        {
            get { return mAltreCompetenze; }
            set
            {
                if (mAltreCompetenze != value)
                {
                    RaiseNotifyPropertyChanging("AltreCompetenze");
                    mAltreCompetenze = value;
                    RaiseNotifyPropertyChanged("AltreCompetenze");
                }
            }
        }

        /// <summary>
        /// BaseDiCalcolo is stored independently of Provvigione and AltreCompetenze. The class
        /// derives neither it nor Contributo from other fields, so each must be assigned explicitly
        /// to be anything but 0.
        /// </summary>
        [DataMember]
        [Column(Name = "BaseDiCalcolo")]
        public Decimal BaseDiCalcolo
        {
            get { return mBaseDiCalcolo; }
            set
            {
                if (mBaseDiCalcolo != value)
                {
                    RaiseNotifyPropertyChanging("BaseDiCalcolo");
                    mBaseDiCalcolo = value;
                    RaiseNotifyPropertyChanged("BaseDiCalcolo");
                }
            }
        }

        [DataMember]
        [Column(Name = "Contributo")]
        public Decimal Contributo
        {
            get { return mContributo; }
            set
            {
                if (mContributo != value)
                {
                    RaiseNotifyPropertyChanging("Contributo");
                    mContributo = value;
                    RaiseNotifyPropertyChanged("Contributo");
                }
            }
        }

        [DataMember]
        [Column(Name = "ContributoMandante")]
        public Decimal ContributoMandante
        {
            get { return mContributoMandante; }
            set
            {
                if (mContributoMandante != value)
                {
                    RaiseNotifyPropertyChanging("ContributoMandante");
                    mContributoMandante = value;
                    RaiseNotifyPropertyChanged("ContributoMandante");
                }
            }
        }

        [DataMember]
        [Column(Name = "ContributoAgente")]
        public Decimal ContributoAgente
        {
            get { return mContributoAgente; }
            set
            {
                if (mContributoAgente != value)
                {
                    RaiseNotifyPropertyChanging("ContributoAgente");
                    mContributoAgente = value;
                    RaiseNotifyPropertyChanged("ContributoAgente");
                }
            }
        }

        [DataMember]
        [Column(Name = "ContributoIntegrazioneUtilizzato")]
        public Decimal ContributoIntegrazioneUtilizzato
        {
            get { return mContributoIntegrazioneUtilizzato; }
            set
            {
                if (mContributoIntegrazioneUtilizzato != value)
                {
                    RaiseNotifyPropertyChanging("ContributoIntegrazioneUtilizzato");
                    mContributoIntegrazioneUtilizzato = value;
                    RaiseNotifyPropertyChanged("ContributoIntegrazioneUtilizzato");
                }
            }
        }

        /// <summary>
        /// AliquotaAgente is a plain Decimal like the amounts. No scale, sign or range is imposed,
        /// so the rate is kept in whatever form it is supplied.
        /// </summary>
        [DataMember]
        [Column(Name = "AliquotaAgente")]
        public Decimal AliquotaAgente
        {
            get { return mAliquotaAgente; }
            set
            {
                if (mAliquotaAgente != value)
                {
                    RaiseNotifyPropertyChanging("AliquotaAgente");
                    mAliquotaAgente = value;
                    RaiseNotifyPropertyChanged("AliquotaAgente");
                }
            }
        }

        [DataMember]
        [Column(Name = "ContributoIntegrazione")]
        public Decimal ContributoIntegrazione
        {
            get { return mContributoIntegrazione; }
            set
            {
                if (mContributoIntegrazione != value)
                {
                    RaiseNotifyPropertyChanging("ContributoIntegrazione");
                    mContributoIntegrazione = value;
                    RaiseNotifyPropertyChanged("ContributoIntegrazione");
                }
            }
        }
        /// <summary>
        /// The Precedente properties repeat the same guarded-setter pattern on their own fields. A
        /// change to a current amount above raises notifications only for that amount, never for
        /// its Precedente twin.
        /// </summary>
        [DataMember]
        [Column(Name = "ProvvigionePrecedente")]
        public Decimal ProvvigionePrecedente
        {
            get { return mProvvigionePrecedente; }
            set
            {
                if (mProvvigionePrecedente != value)
                {
                    RaiseNotifyPropertyChanging("ProvvigionePrecedente");
                    mProvvigionePrecedente = value;
                    RaiseNotifyPropertyChanged("ProvvigionePrecedente");
                }
            }
        }

        [DataMember]
        [Column(Name = "AltreCompetenzePrecedente")]
        public Decimal AltreCompetenzePrecedente
        {
            get { return mAltreCompetenzePrecedente; }
            set
            {
                if (mAltreCompetenzePrecedente != value)
                {
                    RaiseNotifyPropertyChanging("AltreCompetenzePrecedente");
                    mAltreCompetenzePrecedente = value;
                    RaiseNotifyPropertyChanged("AltreCompetenzePrecedente");
                }
            }
        }

        [DataMember]
        [Column(Name = "ContributoPrecedente")]
        public Decimal ContributoPrecedente
        {
            get { return mContributoPrecedente; }
            set
            {
                if (mContributoPrecedente != value)
                {
                    RaiseNotifyPropertyChanging("ContributoPrecedente");
                    mContributoPrecedente = value;
                    RaiseNotifyPropertyChanged("ContributoPrecedente");
                }
            }
        }

        [DataMember]
        [Column(Name = "ContributoIntegrazionePrecedente")]
        public Decimal ContributoIntegrazionePrecedente
        {
            get { return mContributoIntegrazionePrecedente; }
            set
            {
                if (mContributoIntegrazionePrecedente != value)
                {
                    RaiseNotifyPropertyChanging("ContributoIntegrazionePrecedente");
                    mContributoIntegrazionePrecedente = value;
                    RaiseNotifyPropertyChanged("ContributoIntegrazionePrecedente");
                }
            }
        }

        [DataMember]
        [Column(Name = "ContributoIntegrazioneUtilizzatoPrecedente")]
        public Decimal ContributoIntegrazioneUtilizzatoPrecedente
        {
            get { return mContributoIntegrazioneUtilizzatoPrecedente; }
            set
            {
                if (mContributoIntegrazioneUtilizzatoPrecedente != value)
                {
                    RaiseNotifyPropertyChanging("ContributoIntegrazioneUtilizzatoPrecedente");
                    mContributoIntegrazioneUtilizzatoPrecedente = value;
                    RaiseNotifyPropertyChanged("ContributoIntegrazioneUtilizzatoPrecedente");
                }
            }
        }

        /// <summary>
        /// DataInizio and DataFine are not checked against each other. A DataFine earlier than
        /// DataInizio is accepted, as is either date left at DateTime.MinValue.
        /// </summary>
        [DataMember]
        [Column(Name = "DataInizio")]
        public DateTime DataInizio
        {
            get { return mDataInizio; }
            set
            {
                if (mDataInizio != value)
                {
                    RaiseNotifyPropertyChanging("DataInizio");
                    mDataInizio = value;
                    RaiseNotifyPropertyChanged("DataInizio");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataFine")]
        public DateTime DataFine
        {
            get { return mDataFine; }
            set
            {
                if (mDataFine != value)
                {
                    RaiseNotifyPropertyChanging("DataFine");
                    mDataFine = value;
                    RaiseNotifyPropertyChanged("DataFine");
                }
            }
        }

        /// <summary>
        /// This DataDistinta has the same column name as the one in
        /// RigaEsitoNegativoEnasarcoMaster. The two classes keep separate fields, and the only
        /// thing they share is that both derive from AbstractTempTableItem.
        /// </summary>
        [DataMember]
        [Column(Name = "DataDistinta")]
        public DateTime DataDistinta
        {
            get { return mDataDistinta; }
            set
            {
                if (mDataDistinta != value)
                {
                    RaiseNotifyPropertyChanging("DataDistinta");
                    mDataDistinta = value;
                    RaiseNotifyPropertyChanged("DataDistinta");
                }
            }
        }

        /// <summary>
        /// The flag setters use the same guard. Writing false to a fresh instance is silent, and
        /// only a real flip between true and false raises notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "MassimaleRaggiunto")]
        public Boolean MassimaleRaggiunto
        {
            get { return mMassimaleRaggiunto; }
            set
            {
                if (mMassimaleRaggiunto != value)
                {
                    RaiseNotifyPropertyChanging("MassimaleRaggiunto");
                    mMassimaleRaggiunto = value;
                    RaiseNotifyPropertyChanged("MassimaleRaggiunto");
                }
            }
        }

        [DataMember]
        [Column(Name = "MassimaleRaggiuntoAdesso")]
        public Boolean MassimaleRaggiuntoAdesso
        {
            get { return mMassimaleRaggiuntoAdesso; }
            set
            {
                if (mMassimaleRaggiuntoAdesso != value)
                {
                    RaiseNotifyPropertyChanging("MassimaleRaggiuntoAdesso");
                    mMassimaleRaggiuntoAdesso = value;
                    RaiseNotifyPropertyChanged("MassimaleRaggiuntoAdesso");
                }
            }
        }

        /// <summary>
        /// Unlike the value-type properties, the four strings can hold null, which is also their
        /// starting value, and the getters return that null unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "Matricola")]
        public String Matricola
        {
            get { return mMatricola; }
            set
            {
                if (mMatricola != value)
                {
                    RaiseNotifyPropertyChanging("Matricola");
                    mMatricola = value;
                    RaiseNotifyPropertyChanged("Matricola");
                }
            }
        }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public String RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember]
        [Column(Name = "PartitaIva")]
        public String PartitaIva
        {
            get { return mPartitaIva; }
            set
            {
                if (mPartitaIva != value)
                {
                    RaiseNotifyPropertyChanging("PartitaIva");
                    mPartitaIva = value;
                    RaiseNotifyPropertyChanged("PartitaIva");
                }
            }
        }

        /// <summary>
        /// CodiceFiscale, like the other strings, is stored exactly as given. It gets no trimming,
        /// case change or format check before the comparison or the assignment.
        /// </summary>
        [DataMember]
        [Column(Name = "CodiceFiscale")]
        public String CodiceFiscale
        {
            get { return mCodiceFiscale; }
            set
            {
                if (mCodiceFiscale != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFiscale");
                    mCodiceFiscale = value;
                    RaiseNotifyPropertyChanged("CodiceFiscale");
                }
            }
        }
    }
}
