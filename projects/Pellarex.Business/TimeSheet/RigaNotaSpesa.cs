/*
 * Carries one expense-note row as an updatable entity: integer keys (IdNotaSpese, IdRiga, NrRiga,
 * IdTrasferta, IdAnagrafica), a date, three decimals, three flags, and a set of code fields, most
 * paired with a description field. Every property follows one pattern. The getter returns a
 * private field. The setter writes it only when the value differs, calling
 * RaiseNotifyPropertyChanging before the write and RaiseNotifyPropertyChanged after it, with the
 * property's own name as a literal string. Nothing in the class computes one value from another or
 * validates a value.
 */
using System;

using System.Runtime.Serialization;

using Pellarex.EstroAF;



namespace Pellarex.TimeSheet
{
    /// <summary>
    /// No DataMember sets a Name or Order, so the serializer uses property names and its default
    /// ordering rather than the Column names.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public sealed class RigaNotaSpesa : AbstractUpdatableEntity
    {
        #region Private Members

        /// <summary>
        /// Until a setter writes them, the fields hold type defaults: 0 for integers and decimals,
        /// false for flags, null for strings and DateTime.MinValue for mDataSpesa.
        /// </summary>
        private int mIdNotaSpese;
        private int mIdRiga;
        private int mNrRiga;
        private int mIdTrasferta;
        private int mIdAnagrafica;
        private string mRagioneSociale;
        private decimal mKm;
        private DateTime mDataSpesa;
        private bool mRimborso;
        private bool mAddebito;
        private bool mGeneraAnalitica;
        private decimal mValUnitarioKm;
        private decimal mImportoVB;
        private string mDescrizioneTrasferta;
        private string mArticolo;
        private string mDescrizione;
        private string mCommessa;
        private string mDescrizioneCommessa;
        private string mSottoCommessa;
        private string mDescrizioneSottoCommessa;
        private string mCentroDiCosto;
        private string mDescrizioneCentroDiCosto;
        private string mSottoCentroDiCosto;
        private string mDescrizioneSottoCentroDiCosto;
        private string mContoAnaliticoCommessa;
        private string mDescrizioneContoAnaliticoCommessa;
        private string mContoAnaliticoCentroDiCosto;
        private string mDescrizioneContoCentroDiCosto;
        private string mLineaProdotto;
        private string mDescrizioneLineaProdotto;
        private string mUnitaBusiness;
        private string mDescrizioneUnitaBusiness;

        #endregion

        #region Public Properties

        [DataMember]
        [Column(Name = "IdNotaSpese")]
        public int IdNotaSpese
        {
            get
            {
                return this.mIdNotaSpese;
            }
            set
            {
                // A setter called with the stored value, such as 5 over 5, returns at once without
                // any notification.
                if (mIdNotaSpese != value)
                {
                    // The changing call runs while mIdNotaSpese still holds the old value, so a
                    // handler reading the property then sees the value before the change. The
                    // changed call runs after the write.
                    RaiseNotifyPropertyChanging("IdNotaSpese");
                    this.mIdNotaSpese = value;
                    RaiseNotifyPropertyChanged("IdNotaSpese");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return this.mIdRiga;
            }
            set
            {
                // IdRiga and NrRiga are independent: changing one never updates the other, and no
                // rule between them is enforced in this class.
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get
            {
                return this.mNrRiga;
            }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    this.mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// IdTrasferta and DescrizioneTrasferta are stored separately: setting the id does not
        /// refresh the description, nor the reverse.
        /// </summary>
        [DataMember]
        [Column(Name = "IdTrasferta")]
        public int IdTrasferta
        {
            get
            {
                return this.mIdTrasferta;
            }
            set
            {
                if (mIdTrasferta != value)
                {
                    RaiseNotifyPropertyChanging("IdTrasferta");
                    this.mIdTrasferta = value;
                    RaiseNotifyPropertyChanged("IdTrasferta");
                }
            }
        }

        /// <summary>
        /// IdAnagrafica and RagioneSociale are kept apart: a new id leaves the stored
        /// RagioneSociale in place until it is assigned too.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// String inequality compares text, so assigning a different string instance with the same
        /// characters counts as no change and raises nothing.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get
            {
                return this.mRagioneSociale;
            }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Km, ValUnitarioKm and ImportoVB are plain stored decimals. With ValUnitarioKm at 0.5,
        /// changing Km from 10 to 12 leaves ImportoVB as it was; it is not recomputed to 6.
        /// </summary>
        [DataMember]
        [Column(Name = "Km")]
        public decimal Km
        {
            get
            {
                return this.mKm;
            }
            set
            {
                // Decimal comparison ignores scale: 12.0 over a stored 12 is equal, so no
                // notification fires and the stored value keeps its old form.
                if (mKm != value)
                {
                    RaiseNotifyPropertyChanging("Km");
                    this.mKm = value;
                    RaiseNotifyPropertyChanged("Km");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataSpesa")]
        public DateTime DataSpesa
        {
            get
            {
                return this.mDataSpesa;
            }
            set
            {
                // DateTime inequality compares ticks only, so a value with the same ticks but a
                // different Kind counts as unchanged and is not stored. The time of day is part of
                // the ticks, so two values on one day at different times do notify.
                if (mDataSpesa != value)
                {
                    RaiseNotifyPropertyChanging("DataSpesa");
                    this.mDataSpesa = value;
                    RaiseNotifyPropertyChanged("DataSpesa");
                }
            }
        }

        /// <summary>
        /// Each flag setter notifies only when its flag actually flips. None of the three flag
        /// setters reads or changes the other flags.
        /// </summary>
        [DataMember]
        [Column(Name = "Rimborso")]
        public bool Rimborso
        {
            get
            {
                return this.mRimborso;
            }
            set
            {
                if (mRimborso != value)
                {
                    RaiseNotifyPropertyChanging("Rimborso");
                    this.mRimborso = value;
                    RaiseNotifyPropertyChanged("Rimborso");
                }
            }
        }

        [DataMember]
        [Column(Name = "Addebito")]
        public bool Addebito
        {
            get
            {
                return this.mAddebito;
            }
            set
            {
                if (mAddebito != value)
                {
                    RaiseNotifyPropertyChanging("Addebito");
                    this.mAddebito = value;
                    RaiseNotifyPropertyChanged("Addebito");
                }
            }
        }

        /// <summary>
        /// Setting GeneraAnalitica to false leaves the analytic code and description fields below
        /// exactly as they are.
        /// </summary>
        [DataMember]
        [Column(Name = "GeneraAnalitica")]
        public bool GeneraAnalitica
        {
            get
            {
                return this.mGeneraAnalitica;
            }
            set
            {
                if (mGeneraAnalitica != value)
                {
                    RaiseNotifyPropertyChanging("GeneraAnalitica");
                    this.mGeneraAnalitica = value;
                    RaiseNotifyPropertyChanged("GeneraAnalitica");
                }
            }
        }

        /// <summary>
        /// Any decimal is accepted here, including zero or a negative value; no bound is checked.
        /// </summary>
        [DataMember]
        [Column(Name = "ValUnitarioKm")]
        public decimal ValUnitarioKm
        {
            get
            {
                return this.mValUnitarioKm;
            }
            set
            {
                if (mValUnitarioKm != value)
                {
                    RaiseNotifyPropertyChanging("ValUnitarioKm");
                    this.mValUnitarioKm = value;
                    RaiseNotifyPropertyChanged("ValUnitarioKm");
                }
            }
        }

        /// <summary>
        /// ImportoVB is stored as given, with no sign or range check and no link to Km or
        /// ValUnitarioKm.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoVB")]
        public decimal ImportoVB
        {
            get
            {
                return this.mImportoVB;
            }
            set
            {
                if (mImportoVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoVB");
                    this.mImportoVB = value;
                    RaiseNotifyPropertyChanged("ImportoVB");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneTrasferta")]
        public string DescrizioneTrasferta
        {
            get
            {
                return this.mDescrizioneTrasferta;
            }
            set
            {
                if (mDescrizioneTrasferta != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneTrasferta");
                    this.mDescrizioneTrasferta = value;
                    RaiseNotifyPropertyChanged("DescrizioneTrasferta");
                }
            }
        }

        /// <summary>
        /// The property is Articolo but the column is CodArt. The notification strings use
        /// Articolo, so listeners match on the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get
            {
                return this.mArticolo;
            }
            set
            {
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    this.mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        /// <summary>
        /// This Descrizione column is separate from every other Descrizione field, and none of them
        /// is filled by a code setter.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Like each code and description pair that follows, Commessa and DescrizioneCommessa are
        /// independent: a new code keeps the old description until that is set as well.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get
            {
                return this.mCommessa;
            }
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    this.mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneCommessa")]
        public string DescrizioneCommessa
        {
            get
            {
                return this.mDescrizioneCommessa;
            }
            set
            {
                if (mDescrizioneCommessa != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCommessa");
                    this.mDescrizioneCommessa = value;
                    RaiseNotifyPropertyChanged("DescrizioneCommessa");
                }
            }
        }

        /// <summary>
        /// SottoCommessa is not checked against Commessa, so it can be set while Commessa is still
        /// null.
        /// </summary>
        [DataMember]
        [Column(Name = "CodSottoCommessa")]
        public string SottoCommessa
        {
            get
            {
                return this.mSottoCommessa;
            }
            set
            {
                if (mSottoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("SottoCommessa");
                    this.mSottoCommessa = value;
                    RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }

        /// <summary>
        /// DescrizioneSottoCommessa is stored text only; it is not looked up from SottoCommessa.
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneSottoCommessa")]
        public string DescrizioneSottoCommessa
        {
            get
            {
                return this.mDescrizioneSottoCommessa;
            }
            set
            {
                if (mDescrizioneSottoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneSottoCommessa");
                    this.mDescrizioneSottoCommessa = value;
                    RaiseNotifyPropertyChanged("DescrizioneSottoCommessa");
                }
            }
        }

        /// <summary>
        /// The columns shorten CentroDiCosto to CodCdC and SottoCentroDiCosto to CodSottoCdC, so
        /// column-based mapping needs these spellings.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCdC")]
        public string CentroDiCosto
        {
            get
            {
                return this.mCentroDiCosto;
            }
            set
            {
                if (mCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("CentroDiCosto");
                    this.mCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("CentroDiCosto");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneCentroDiCosto")]
        public string DescrizioneCentroDiCosto
        {
            get
            {
                return this.mDescrizioneCentroDiCosto;
            }
            set
            {
                if (mDescrizioneCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCentroDiCosto");
                    this.mDescrizioneCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("DescrizioneCentroDiCosto");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodSottoCdC")]
        public string SottoCentroDiCosto
        {
            get
            {
                return this.mSottoCentroDiCosto;
            }
            // Changing from null to an empty string counts as a change and notifies, because
            // string inequality treats null and empty as different.
            set
            {
                if (mSottoCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("SottoCentroDiCosto");
                    this.mSottoCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("SottoCentroDiCosto");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneSottoCentroDiCosto")]
        public string DescrizioneSottoCentroDiCosto
        {
            get
            {
                return this.mDescrizioneSottoCentroDiCosto;
            }
            set
            {
                if (mDescrizioneSottoCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneSottoCentroDiCosto");
                    this.mDescrizioneSottoCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("DescrizioneSottoCentroDiCosto");
                }
            }
        }

        /// <summary>
        /// The column drops the end of the property name: ContoAnaliticoCommessa maps to
        /// CodContoAnaliticoCom.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoAnaliticoCom")]
        public string ContoAnaliticoCommessa
        {
            get
            {
                return this.mContoAnaliticoCommessa;
            }
            set
            {
                if (mContoAnaliticoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticoCommessa");
                    this.mContoAnaliticoCommessa = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticoCommessa");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneContoAnaliticoCommessa")]
        public string DescrizioneContoAnaliticoCommessa
        {
            get
            {
                return this.mDescrizioneContoAnaliticoCommessa;
            }
            set
            {
                if (mDescrizioneContoAnaliticoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneContoAnaliticoCommessa");
                    this.mDescrizioneContoAnaliticoCommessa = value;
                    RaiseNotifyPropertyChanged("DescrizioneContoAnaliticoCommessa");
                }
            }
        }

        /// <summary>
        /// The column is spelled CodContoAnaliticoCdc with a lowercase dc, unlike CodCdC above. A
        /// case-sensitive lookup must use this exact form.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoAnaliticoCdc")]
        public string ContoAnaliticoCentroDiCosto
        {
            get
            {
                return this.mContoAnaliticoCentroDiCosto;
            }
            set
            {
                if (mContoAnaliticoCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticoCentroDiCosto");
                    this.mContoAnaliticoCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticoCentroDiCosto");
                }
            }
        }

        /// <summary>
        /// Field, property and column all read DescrizioneContoCentroDiCosto, without the Analitico
        /// that its code property ContoAnaliticoCentroDiCosto carries. Binding or mapping must use
        /// this spelling.
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneContoCentroDiCosto")]
        public string DescrizioneContoCentroDiCosto
        {
            get
            {
                return this.mDescrizioneContoCentroDiCosto;
            }
            set
            {
                if (mDescrizioneContoCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneContoCentroDiCosto");
                    this.mDescrizioneContoCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("DescrizioneContoCentroDiCosto");
                }
            }
        }

        /// <summary>
        /// LineaProdotto maps to column CodLineaProdotto, while its description keeps the same name
        /// in property and column.
        /// </summary>
        [DataMember]
        [Column(Name = "CodLineaProdotto")]
        public string LineaProdotto
        {
            get
            {
                return this.mLineaProdotto;
            }
            set
            {
                if (mLineaProdotto != value)
                {
                    RaiseNotifyPropertyChanging("LineaProdotto");
                    this.mLineaProdotto = value;
                    RaiseNotifyPropertyChanged("LineaProdotto");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneLineaProdotto")]
        public string DescrizioneLineaProdotto
        {
            get
            {
                return this.mDescrizioneLineaProdotto;
            }
            set
            {
                if (mDescrizioneLineaProdotto != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneLineaProdotto");
                    this.mDescrizioneLineaProdotto = value;
                    RaiseNotifyPropertyChanged("DescrizioneLineaProdotto");
                }
            }
        }

        /// <summary>
        /// UnitaBusiness maps to column CodUnitaBusiness, so the stored code column and the
        /// notified name differ.
        /// </summary>
        [DataMember]
        [Column(Name = "CodUnitaBusiness")]
        public string UnitaBusiness
        {
            get
            {
                return this.mUnitaBusiness;
            }
            set
            {
                if (mUnitaBusiness != value)
                {
                    RaiseNotifyPropertyChanging("UnitaBusiness");
                    this.mUnitaBusiness = value;
                    RaiseNotifyPropertyChanged("UnitaBusiness");
                }
            }
        }

        /// <summary>
        /// The class declares no constructor, so instances come from the implicit parameterless
        /// one.
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneUnitaBusiness")]
        public string DescrizioneUnitaBusiness
        {
            get
            {
                return this.mDescrizioneUnitaBusiness;
            }
            set
            {
                // As in every setter, the notification name is a literal string. A property rename
                // must change both strings, or listeners keep hearing the old name.
                if (mDescrizioneUnitaBusiness != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneUnitaBusiness");
                    this.mDescrizioneUnitaBusiness = value;
                    RaiseNotifyPropertyChanged("DescrizioneUnitaBusiness");
                }
            }
        }

        #endregion
    }
}
