/*
 * Defines eight row classes that each derive from AbstractUpdatableEntity and carry no logic
 * beyond their properties. Every class has an IdCategoriaVettori, an IdRiga and an NrRiga, plus
 * its own codes, text or numbers. Every property has a private backing field, a getter that
 * returns it, and a setter that does nothing when the new value equals the stored one. Otherwise
 * the setter calls RaiseNotifyPropertyChanging, assigns the field, then calls
 * RaiseNotifyPropertyChanged. The classes share no state and need no call order. DataMember and
 * Column attributes tag each property for serialization and for the column it is mapped to.
 */
namespace Pellarex.Trasporti
{
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    /// <summary>
    /// In this file only this class carries DataContract. The Namespace given here becomes the XML
    /// namespace of the contract when a data contract serializer writes an instance of this class.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class VettoriAssociati_Riga : AbstractUpdatableEntity
    {
        /// <summary>
        /// Backing field, read and written only through IdCategoriaVettori. As an int it starts at
        /// 0, so a new row reads 0 here until a value is set.
        /// </summary>
        private int mIdCategoriaVettori;
        /// <summary>
        /// DataMember exposes the property to the serializer, and Column gives the column name,
        /// here the same as the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "IdCategoriaVettori")]
        public int IdCategoriaVettori
        {
            get { return mIdCategoriaVettori; }
            // The equality test keeps repeated assignments silent. If the field holds 5 and 5 is
            // assigned again, no event fires. If 7 is assigned, Changing is raised while the field
            // still reads 5, the field becomes 7, then Changed is raised. Changing listeners
            // therefore see the old value and Changed listeners the new one.
            set
            {
                if (mIdCategoriaVettori != value)
                {
                    // The property name is passed as a string literal. Renaming the property
                    // without editing both literals makes the events name a property that no
                    // longer exists.
                    RaiseNotifyPropertyChanging("IdCategoriaVettori");
                    mIdCategoriaVettori = value;
                    RaiseNotifyPropertyChanged("IdCategoriaVettori");
                }
            }
        }

        /// <summary>
        /// Backing field for IdRiga, 0 until set. The setter guards it like every other int
        /// property here.
        /// </summary>
        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Backing field for NrRiga. Nothing in this class checks its value against IdRiga or any
        /// other row, so duplicates and zero are accepted as they come.
        /// </summary>
        private int mNrRiga;
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }
        /// <summary>
        /// Backing field for IdAnagrafica, 0 on a new instance. The setter raises events only on an
        /// actual change.
        /// </summary>
        private int mIdAnagrafica;
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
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
        /// <summary>
        /// String backing field, null on a new instance until a value is assigned.
        /// </summary>
        private string mRagioneSociale;
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                // For strings, != compares contents ordinally, not references. Assigning an equal
                // string held in another instance raises nothing. Changing case, as from "ab" to
                // "AB", counts as a change. Null and the empty string also count as different, so
                // switching between them raises both events.
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
        /// <summary>
        /// Backing field for RagioneSociale2. It is independent of RagioneSociale, and neither
        /// setter reads or changes the other.
        /// </summary>
        private string mRagioneSociale2;
        [DataMember]
        [Column(Name = "RagioneSociale2")]
        public string RagioneSociale2
        {
            get { return mRagioneSociale2; }
            set
            {
                if (mRagioneSociale2 != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale2");
                    mRagioneSociale2 = value;
                    RaiseNotifyPropertyChanged("RagioneSociale2");
                }
            }
        }
        /// <summary>
        /// Backing field for Sigla, null until assigned. The setter accepts any string, including
        /// null or empty.
        /// </summary>
        private string mSigla;
        [DataMember]
        [Column(Name = "Sigla")]
        public string Sigla
        {
            get { return mSigla; }
            set
            {
                if (mSigla != value)
                {
                    RaiseNotifyPropertyChanging("Sigla");
                    mSigla = value;
                    RaiseNotifyPropertyChanged("Sigla");
                }
            }
        }
        /// <summary>
        /// Backing field for Provincia. No length or format rule is applied when it is set.
        /// </summary>
        private string mProvincia;
        [DataMember]
        [Column(Name = "Provincia")]
        public string Provincia
        {
            get { return mProvincia; }
            set
            {
                if (mProvincia != value)
                {
                    RaiseNotifyPropertyChanging("Provincia");
                    mProvincia = value;
                    RaiseNotifyPropertyChanged("Provincia");
                }
            }
        }
        /// <summary>
        /// Backing field for Regione. Unlike the earlier properties, its column name differs from
        /// the property name.
        /// </summary>
        private string mRegione;
        /// <summary>
        /// The property is called Regione but is mapped to the column CodRegione. Code that works
        /// by column name must use CodRegione, and code that works by property name must use
        /// Regione.
        /// </summary>
        [DataMember]
        [Column(Name = "CodRegione")]
        public string Regione
        {
            get { return mRegione; }
            set
            {
                if (mRegione != value)
                {
                    // The events carry the property name "Regione", not the column name, so change
                    // listeners must match on Regione.
                    RaiseNotifyPropertyChanging("Regione");
                    mRegione = value;
                    RaiseNotifyPropertyChanged("Regione");
                }
            }
        }

        /// <summary>
        /// Backing field for IdVettore, 0 until set.
        /// </summary>
        private int mIdVettore;
        [DataMember]
        [Column(Name = "IdVettore")]
        public int IdVettore
        {
            get { return mIdVettore; }
            set
            {
                if (mIdVettore != value)
                {
                    RaiseNotifyPropertyChanging("IdVettore");
                    mIdVettore = value;
                    RaiseNotifyPropertyChanged("IdVettore");
                }
            }
        }

        /// <summary>
        /// The field is spelled mTempiDiResa, while the property and its Column name are
        /// TempidiResa with a lower-case d. Both event literals below use the property spelling.
        /// </summary>
        private string mTempiDiResa;
        [DataMember]
        [Column(Name = "TempidiResa")]
        public string TempidiResa
        {
            get { return mTempiDiResa; }
            set
            {
                if (mTempiDiResa != value)
                {
                    // This literal must keep the exact casing of the property, TempidiResa. Any
                    // other spelling names a different property to listeners.
                    RaiseNotifyPropertyChanging("TempidiResa");
                    mTempiDiResa = value;
                    RaiseNotifyPropertyChanged("TempidiResa");
                }
            }
        }
        /// <summary>
        /// Backing field for TempoResaMin. It is set on its own; nothing in this class relates it
        /// to TempoResaMax or limits its range.
        /// </summary>
        private int mTempoResaMin;
        [DataMember]
        [Column(Name = "TempoResaMin")]
        public int TempoResaMin
        {
            get { return mTempoResaMin; }
            set
            {
                // Setting 3 when the field holds 3 raises nothing. Setting 4 raises Changing,
                // stores 4, then raises Changed, whatever TempoResaMax holds.
                if (mTempoResaMin != value)
                {
                    RaiseNotifyPropertyChanging("TempoResaMin");
                    mTempoResaMin = value;
                    RaiseNotifyPropertyChanged("TempoResaMin");
                }
            }
        }
        /// <summary>
        /// Backing field for TempoResaMax. Like TempoResaMin, it accepts any int, including
        /// negative values and zero.
        /// </summary>
        private int mTempoResaMax;
        [DataMember]
        [Column(Name = "TempoResaMax")]
        public int TempoResaMax
        {
            get { return mTempoResaMax; }
            set
            {
                if (mTempoResaMax != value)
                {
                    RaiseNotifyPropertyChanging("TempoResaMax");
                    mTempoResaMax = value;
                    RaiseNotifyPropertyChanged("TempoResaMax");
                }
            }
        }

        /// <summary>
        /// Backing field for VettoreDefault, false on a new instance. Setting it on one row does
        /// not read or change the flag on any other row.
        /// </summary>
        private bool mVettoreDefault;
        [DataMember]
        [Column(Name = "VettoreDefault")]
        public bool VettoreDefault
        {
            get { return mVettoreDefault; }
            set
            {
                // Because bool has only two values, assigning the same value is silent, and only a
                // real flip between true and false raises both events.
                if (mVettoreDefault != value)
                {
                    RaiseNotifyPropertyChanging("VettoreDefault");
                    mVettoreDefault = value;
                    RaiseNotifyPropertyChanged("VettoreDefault");
                }
            }
        }


    }
    /// <summary>
    /// Has the same IdCategoriaVettori, IdRiga and NrRiga properties, with the same column names,
    /// as VettoriAssociati_Riga. It adds a code string and a description string.
    /// </summary>
    public class CodiciBollaAssociati_Riga : AbstractUpdatableEntity
    {
        /// <summary>
        /// Backing field for this class's own IdCategoriaVettori. It is not shared with the
        /// same-named field of any other class here.
        /// </summary>
        private int mIdCategoriaVettori;
        [DataMember]
        [Column(Name = "IdCategoriaVettori")]
        public int IdCategoriaVettori
        {
            get { return mIdCategoriaVettori; }
            set
            {
                if (mIdCategoriaVettori != value)
                {
                    RaiseNotifyPropertyChanging("IdCategoriaVettori");
                    mIdCategoriaVettori = value;
                    RaiseNotifyPropertyChanged("IdCategoriaVettori");
                }
            }
        }

        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                // Same guard as every setter: no events when the value is unchanged.
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        private int mNrRiga;
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }
        /// <summary>
        /// Backing field for CodBolla, null until assigned. The setter stores any string without
        /// trimming or checking.
        /// </summary>
        private string mCodBolla;
        [DataMember]
        [Column(Name = "CodBolla")]
        public string CodBolla
        {
            get { return mCodBolla; }
            set
            {
                // Ordinal string comparison decides whether CodBolla has changed, so a case change
                // alone still raises both events.
                if (mCodBolla != value)
                {
                    RaiseNotifyPropertyChanging("CodBolla");
                    mCodBolla = value;
                    RaiseNotifyPropertyChanged("CodBolla");
                }
            }
        }
        /// <summary>
        /// Backing field for Descrizione, declared before the blank line that precedes the
        /// attributes of its property.
        /// </summary>
        private string mDescrizione;

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // Same change guard and event order as the other string setters. A null-to-empty
                // switch counts as a change.
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
    }

    /// <summary>
    /// Carries the shared IdCategoriaVettori, IdRiga and NrRiga trio, plus CodTipoServizioBolle and
    /// Descrizione.
    /// </summary>
    public class CodiciTipoServiziBolleAssociati_Riga : AbstractUpdatableEntity
    {
        private int mIdCategoriaVettori;
        [DataMember]
        [Column(Name = "IdCategoriaVettori")]
        public int IdCategoriaVettori
        {
            get { return mIdCategoriaVettori; }
            set
            {
                if (mIdCategoriaVettori != value)
                {
                    RaiseNotifyPropertyChanging("IdCategoriaVettori");
                    mIdCategoriaVettori = value;
                    RaiseNotifyPropertyChanged("IdCategoriaVettori");
                }
            }
        }

        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        private int mNrRiga;
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }
        /// <summary>
        /// Backing field for CodTipoServizioBolle. The property, the Column name and the event
        /// literals all use that same name.
        /// </summary>
        private string mCodTipoServizioBolle;
        [DataMember]
        [Column(Name = "CodTipoServizioBolle")]
        public string CodTipoServizioBolle
        {
            get { return mCodTipoServizioBolle; }
            set
            {
                // A new value raises events only when its contents differ ordinally from the
                // stored string.
                if (mCodTipoServizioBolle != value)
                {
                    RaiseNotifyPropertyChanging("CodTipoServizioBolle");
                    mCodTipoServizioBolle = value;
                    RaiseNotifyPropertyChanged("CodTipoServizioBolle");
                }
            }
        }
        /// <summary>
        /// Backing field for Descrizione in this class. It is independent of the same-named fields
        /// in the other classes.
        /// </summary>
        private string mDescrizione;

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
    }

    /// <summary>
    /// Same shape as CodiciBollaAssociati_Riga, with CodTariffa in place of CodBolla.
    /// </summary>
    public class TariffariVettoriAssociati_Riga : AbstractUpdatableEntity
    {
        private int mIdCategoriaVettori;
        [DataMember]
        [Column(Name = "IdCategoriaVettori")]
        public int IdCategoriaVettori
        {
            get { return mIdCategoriaVettori; }
            set
            {
                if (mIdCategoriaVettori != value)
                {
                    RaiseNotifyPropertyChanging("IdCategoriaVettori");
                    mIdCategoriaVettori = value;
                    RaiseNotifyPropertyChanged("IdCategoriaVettori");
                }
            }
        }

        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        private int mNrRiga;
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }
        /// <summary>
        /// Backing field for CodTariffa, null until set. No format is checked on assignment.
        /// </summary>
        private string mCodTariffa;
        [DataMember]
        [Column(Name = "CodTariffa")]
        public string CodTariffa
        {
            get { return mCodTariffa; }
            set
            {
                // Equal contents are silent. Otherwise the event order is Changing, then the
                // assignment, then Changed.
                if (mCodTariffa != value)
                {
                    RaiseNotifyPropertyChanging("CodTariffa");
                    mCodTariffa = value;
                    RaiseNotifyPropertyChanged("CodTariffa");
                }
            }
        }
        /// <summary>
        /// Backing field for this class's Descrizione.
        /// </summary>
        private string mDescrizione;

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
    }
    /// <summary>
    /// Carries the shared trio plus three strings: CodNetwork, Descrizione and CodiceTracciato.
    /// </summary>
    public class NetworkVettoriAssociati_Riga : AbstractUpdatableEntity
    {
        private int mIdCategoriaVettori;
        [DataMember]
        [Column(Name = "IdCategoriaVettori")]
        public int IdCategoriaVettori
        {
            get { return mIdCategoriaVettori; }
            set
            {
                if (mIdCategoriaVettori != value)
                {
                    RaiseNotifyPropertyChanging("IdCategoriaVettori");
                    mIdCategoriaVettori = value;
                    RaiseNotifyPropertyChanged("IdCategoriaVettori");
                }
            }
        }

        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        private int mNrRiga;
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }
        /// <summary>
        /// Backing field for CodNetwork, null until set.
        /// </summary>
        private string mCodNetwork;
        [DataMember]
        [Column(Name = "CodNetwork")]
        public string CodNetwork
        {
            get { return mCodNetwork; }
            set
            {
                if (mCodNetwork != value)
                {
                    RaiseNotifyPropertyChanging("CodNetwork");
                    mCodNetwork = value;
                    RaiseNotifyPropertyChanged("CodNetwork");
                }
            }
        }
        private string mDescrizione;

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        /// <summary>
        /// Backing field for CodiceTracciato. In this class the property is mapped to a column with
        /// the same name, CodiceTracciato.
        /// </summary>
        private string mCodiceTracciato;
        [DataMember]
        [Column(Name = "CodiceTracciato")]
        public string CodiceTracciato
        {
            get { return mCodiceTracciato; }
            set
            {
                // The events use "CodiceTracciato", the same name as the Column in this class.
                if (mCodiceTracciato != value)
                {
                    RaiseNotifyPropertyChanging("CodiceTracciato");
                    mCodiceTracciato = value;
                    RaiseNotifyPropertyChanged("CodiceTracciato");
                }
            }
        }
    }
    /// <summary>
    /// Carries the shared trio plus CodConsegneParticolari and Descrizione.
    /// </summary>
    public class CodiciConsegneParticolariAssociati_Riga : AbstractUpdatableEntity
    {
        private int mIdCategoriaVettori;
        [DataMember]
        [Column(Name = "IdCategoriaVettori")]
        public int IdCategoriaVettori
        {
            get { return mIdCategoriaVettori; }
            set
            {
                if (mIdCategoriaVettori != value)
                {
                    RaiseNotifyPropertyChanging("IdCategoriaVettori");
                    mIdCategoriaVettori = value;
                    RaiseNotifyPropertyChanged("IdCategoriaVettori");
                }
            }
        }

        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        private int mNrRiga;
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }
        /// <summary>
        /// Backing field for CodConsegneParticolari. The property, the Column and the event
        /// literals all use this name.
        /// </summary>
        private string mCodConsegneParticolari;
        [DataMember]
        [Column(Name = "CodConsegneParticolari")]
        public string CodConsegneParticolari
        {
            get { return mCodConsegneParticolari; }
            set
            {
                // Only a change in contents raises the two events, Changing first and Changed
                // last.
                if (mCodConsegneParticolari != value)
                {
                    RaiseNotifyPropertyChanging("CodConsegneParticolari");
                    mCodConsegneParticolari = value;
                    RaiseNotifyPropertyChanged("CodConsegneParticolari");
                }
            }
        }
        private string mDescrizione;

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
    }
    /// <summary>
    /// Carries the shared trio plus four strings: CodPagamento, CodIncasso, Descrizione and
    /// CodiceTracciato. CodPagamento and CodIncasso are separate properties, and neither setter
    /// touches the other.
    /// </summary>
    public class TipiIncassoVettori_Riga : AbstractUpdatableEntity
    {
        private int mIdCategoriaVettori;
        [DataMember]
        [Column(Name = "IdCategoriaVettori")]
        public int IdCategoriaVettori
        {
            get { return mIdCategoriaVettori; }
            set
            {
                if (mIdCategoriaVettori != value)
                {
                    RaiseNotifyPropertyChanging("IdCategoriaVettori");
                    mIdCategoriaVettori = value;
                    RaiseNotifyPropertyChanged("IdCategoriaVettori");
                }
            }
        }

        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        private int mNrRiga;
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }
        /// <summary>
        /// Backing field for CodPagamento, null until set.
        /// </summary>
        private string mCodPagamento;
        [DataMember]
        [Column(Name = "CodPagamento")]
        public string CodPagamento
        {
            get { return mCodPagamento; }
            set
            {
                if (mCodPagamento != value)
                {
                    RaiseNotifyPropertyChanging("CodPagamento");
                    mCodPagamento = value;
                    RaiseNotifyPropertyChanged("CodPagamento");
                }
            }
        }
        /// <summary>
        /// Backing field for CodIncasso. It is set independently of CodPagamento.
        /// </summary>
        private string mCodIncasso;
        [DataMember]
        [Column(Name = "CodIncasso")]
        public string CodIncasso
        {
            get { return mCodIncasso; }
            set
            {
                if (mCodIncasso != value)
                {
                    RaiseNotifyPropertyChanging("CodIncasso");
                    mCodIncasso = value;
                    RaiseNotifyPropertyChanged("CodIncasso");
                }
            }
        }
        private string mDescrizione;

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        /// <summary>
        /// Backing field for CodiceTracciato. The property name matches the one in
        /// NetworkVettoriAssociati_Riga, but the column name does not.
        /// </summary>
        private string mCodiceTracciato;
        /// <summary>
        /// Here the property CodiceTracciato is mapped to the column CodTracciato, while in
        /// NetworkVettoriAssociati_Riga the same-named property is mapped to CodiceTracciato. Work
        /// done by column name must use the name for each class.
        /// </summary>
        [DataMember]
        [Column(Name = "CodTracciato")]
        public string CodiceTracciato
        {
            get { return mCodiceTracciato; }
            set
            {
                if (mCodiceTracciato != value)
                {
                    // The events still carry the property name CodiceTracciato, not the column
                    // name CodTracciato.
                    RaiseNotifyPropertyChanging("CodiceTracciato");
                    mCodiceTracciato = value;
                    RaiseNotifyPropertyChanged("CodiceTracciato");
                }
            }
        }
    }
    /// <summary>
    /// Carries the shared trio plus an int IdServizio, a string CodServizio and Descrizione. It is
    /// the only class in this file besides VettoriAssociati_Riga with an extra int property.
    /// </summary>
    public class ServiziSpedizioneCatVettori_Riga : AbstractUpdatableEntity
    {
        private int mIdCategoriaVettori;
        [DataMember]
        [Column(Name = "IdCategoriaVettori")]
        public int IdCategoriaVettori
        {
            get { return mIdCategoriaVettori; }
            set
            {
                if (mIdCategoriaVettori != value)
                {
                    RaiseNotifyPropertyChanging("IdCategoriaVettori");
                    mIdCategoriaVettori = value;
                    RaiseNotifyPropertyChanged("IdCategoriaVettori");
                }
            }
        }

        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        private int mNrRiga;
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// Backing field for IdServizio, 0 until set. Nothing here links it to CodServizio.
        /// </summary>
        private int mIdServizio;
        [DataMember]
        [Column(Name = "IdServizio")]
        public int IdServizio
        {
            get { return mIdServizio; }
            set
            {
                // An int compare decides whether to notify. Reassigning the current id is silent.
                if (mIdServizio != value)
                {
                    RaiseNotifyPropertyChanging("IdServizio");
                    mIdServizio = value;
                    RaiseNotifyPropertyChanged("IdServizio");
                }
            }
        }
        /// <summary>
        /// Backing field for CodServizio. It is set on its own, with no check against IdServizio.
        /// </summary>
        private string mCodServizio;
        [DataMember]
        [Column(Name = "CodServizio")]
        public string CodServizio
        {
            get { return mCodServizio; }
            set
            {
                if (mCodServizio != value)
                {
                    RaiseNotifyPropertyChanging("CodServizio");
                    mCodServizio = value;
                    RaiseNotifyPropertyChanged("CodServizio");
                }
            }
        }
        /// <summary>
        /// Backing field for this class's Descrizione.
        /// </summary>
        private string mDescrizione;

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // Same ordinal string guard as the other Descrizione setters, so null and empty
                // count as different values.
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
    }
}
