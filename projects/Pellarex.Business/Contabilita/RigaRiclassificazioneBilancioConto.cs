/*
 * A serializable row entity for a temporary table that links a numbered row of a balance to two
 * account codes with their descriptions, plus a sign, a value type, a summing mode, a tree code
 * and an inactive flag. Each of the twelve fields is exposed by a property that is both a data
 * member and mapped to a named column. Every setter does nothing when the value is unchanged;
 * otherwise it raises a changing notification, writes the field, then raises a changed
 * notification. Only the two account-code setters transform their input: they left-pad it with
 * zeros to twelve characters.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// The contract namespace becomes part of the serialized element names, so a client must use
    /// the same namespace to read or write these rows.
    /// </summary>
    [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class RigaRiclassificazioneBilancioConto : AbstractTempTableItem
    {
        #region Private

        /// <summary>
        /// Backing fields start at their type defaults (0, null, false, or the enum's zero value)
        /// until a setter or the deserializer assigns them.
        /// </summary>
        private Int16 mIdBilancio;
        private Int16 mIdRigaBilancio;
        private Int16 mNumeroRiga;
        private String mContoEsercizioCorrente;
        private String mDescrizioneContoEsercizioCorrente;
        private String mContoEsercizioPrecedente;
        private String mDescrizioneContoEsercizioPrecedente;
        private Segno mSegno;
        private SezioneBilancio mTipoValore;
        private TipoBilancioRiclassificatoSommaConto mSommaConti;
        private String mCodiceTree;
        private Boolean mRigaNonPiuAttiva;
        #endregion
        
        #region Public

        [DataMember]
        [Column(Name = "IdBilancio")]
        public Int16 IdBilancio
        {
            get { return mIdBilancio; }
            set
            {
                // This early return keeps notifications silent when the same value is assigned
                // again; the same guard appears in every setter below.
                if (mIdBilancio == value)
                    return;
                // The name passed to both notifications must match the property name exactly, so
                // renaming a property means updating these strings too.
                RaiseNotifyPropertyChanging("IdBilancio");
                mIdBilancio = value;
                RaiseNotifyPropertyChanged("IdBilancio");
            }
        }

        [DataMember]
        [Column(Name = "IdRigaBilancio")]
        public Int16 IdRigaBilancio
        {
            get { return mIdRigaBilancio; }
            set
            {
                if (mIdRigaBilancio == value)
                    return;
                RaiseNotifyPropertyChanging("IdRigaBilancio");
                mIdRigaBilancio = value;
                RaiseNotifyPropertyChanged("IdRigaBilancio");
            }
        }

        /// <summary>
        /// The property name and the column name differ here ("NumeroRiga" against "NrRiga"), so
        /// only the attribute value ties it to the table.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public Int16 NumeroRiga
        {
            get { return mNumeroRiga; }
            set
            {
                if (mNumeroRiga == value)
                    return;
                RaiseNotifyPropertyChanging("NumeroRiga");
                mNumeroRiga = value;
                RaiseNotifyPropertyChanged("NumeroRiga");
            }
        }

        /// <summary>
        /// The column is "Conto1" while the serialized member keeps the property name
        /// "ContoEsercizioCorrente".
        /// </summary>
        [DataMember]
        [Column(Name = "Conto1")]
        public String ContoEsercizioCorrente
        {
            get { return mContoEsercizioCorrente; }
            set
            {
                // This check compares the incoming unpadded string with the stored padded one.
                // Assigning "1234" twice therefore raises notifications both times, while
                // assigning "000000001234" after it returns early.
                if (mContoEsercizioCorrente == value)
                    return;
                RaiseNotifyPropertyChanging("ContoEsercizioCorrente");
                // PadLeft turns "1234" into "000000001234" and leaves strings of twelve or more
                // characters unchanged. A null value throws NullReferenceException here, after the
                // changing notification has already been raised, unless the field was already
                // null.
                mContoEsercizioCorrente = value.PadLeft(12, '0');
                RaiseNotifyPropertyChanged("ContoEsercizioCorrente");
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneConto1")]
        public String DescrizioneContoEsercizioCorrente
        {
            get { return mDescrizioneContoEsercizioCorrente; }
            set
            {
                if (mDescrizioneContoEsercizioCorrente == value)
                    return;
                RaiseNotifyPropertyChanging("DescrizioneContoEsercizioCorrente");
                mDescrizioneContoEsercizioCorrente = value;
                RaiseNotifyPropertyChanged("DescrizioneContoEsercizioCorrente");
            }
        }


        /// <summary>
        /// The column is "Conto2" and the setter behaves exactly like ContoEsercizioCorrente,
        /// including the padding.
        /// </summary>
        [DataMember]
        [Column(Name = "Conto2")]
        public String ContoEsercizioPrecedente
        {
            get { return mContoEsercizioPrecedente; }
            set
            {
                if (mContoEsercizioPrecedente == value)
                    return;
                RaiseNotifyPropertyChanging("ContoEsercizioPrecedente");
                // The same twelve-character zero padding applies, so codes for both years are
                // stored in the same fixed width.
                mContoEsercizioPrecedente = value.PadLeft(12, '0');
                RaiseNotifyPropertyChanged("ContoEsercizioPrecedente");
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneConto2")]
        public String DescrizioneContoEsercizioPrecedente
        {
            get { return mDescrizioneContoEsercizioPrecedente; }
            set
            {
                if (mDescrizioneContoEsercizioPrecedente == value)
                    return;
                RaiseNotifyPropertyChanging("DescrizioneContoEsercizioPrecedente");
                mDescrizioneContoEsercizioPrecedente = value;
                RaiseNotifyPropertyChanged("DescrizioneContoEsercizioPrecedente");
            }
        }

        [DataMember]
        [Column(Name = "Segno")]
        public Segno Segno
        {
            get { return mSegno; }
            set
            {
                // Enum values are compared by their underlying value, so the guard works the same
                // as for the numeric fields.
                if (mSegno == value)
                    return;
                RaiseNotifyPropertyChanging("Segno");
                mSegno = value;
                RaiseNotifyPropertyChanged("Segno");
            }
        }

        [DataMember]
        [Column(Name = "TipoValore")]
        public SezioneBilancio TipoValore
        {
            get { return mTipoValore; }
            set
            {
                if (mTipoValore == value)
                    return;
                RaiseNotifyPropertyChanging("TipoValore");
                mTipoValore = value;
                RaiseNotifyPropertyChanged("TipoValore");
            }
        }
        
        /// <summary>
        /// The column is "SommaConti" while the property type is the enum
        /// TipoBilancioRiclassificatoSommaConto.
        /// </summary>
        [DataMember]
        [Column(Name = "SommaConti")]
        public TipoBilancioRiclassificatoSommaConto SommaConti
        {
            get { return mSommaConti; }
            set
            {
                if (mSommaConti == value)
                    return;
                RaiseNotifyPropertyChanging("SommaConti");
                mSommaConti = value;
                RaiseNotifyPropertyChanged("SommaConti");
            }
        }

        [DataMember]
        [Column(Name = "CodiceTree")]
        public String CodiceTree
        {
            get { return mCodiceTree; }
            set
            {
                if (mCodiceTree == value)
                    return;
                RaiseNotifyPropertyChanging("CodiceTree");
                mCodiceTree = value;
                RaiseNotifyPropertyChanged("CodiceTree");
            }
        }

        /// <summary>
        /// Defaults to false, so a newly created row counts as active until this is set.
        /// </summary>
        [DataMember]
        [Column(Name = "RigaNonPiuAttiva")]
        public Boolean RigaNonPiuAttiva
        {
            get { return mRigaNonPiuAttiva; }
            set
            {
                if (mRigaNonPiuAttiva == value)
                    return;
                RaiseNotifyPropertyChanging("RigaNonPiuAttiva");
                mRigaNonPiuAttiva = value;
                RaiseNotifyPropertyChanged("RigaNonPiuAttiva");
            }
        }
        #endregion
    }
}
