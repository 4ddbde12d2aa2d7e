/*
 * One row of a reclassified balance view, stored as a temp-table item: row id, description, a
 * current and a previous amount, a row format, a Cella string for each amount, a display mode and
 * a NomePagXLS text. Each property maps to a named column through its Column attribute, and
 * several column names differ from the property names: EsercizioCorrente maps to Saldo1,
 * EsercizioPrecedente to Saldo2, CellaEsercizioCorrente to Cella1 and CellaEsercizioPrecedente to
 * Cella2. Every setter raises changing and changed notifications only when the value differs.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaBilancioRiclassificatoVideoEntity : AbstractTempTableItem
    {
        #region protected internal member
        /// <summary>
        /// Row id, mapped to the IdRiga column.
        /// </summary>
        private short mIdRiga;
        private string mDescrizione;
        /// <summary>
        /// The two amounts map to Saldo1 and Saldo2. The numbering pairs them with the Cella1 and
        /// Cella2 strings below.
        /// </summary>
        private decimal mEsercizioCorrente;
        private decimal mEsercizioPrecedente;
        /// <summary>
        /// Row format type, mapped to the Formato column.
        /// </summary>
        private TipoBilancioRiclassificatoFormatoRiga mFormato;
        /// <summary>
        /// Cella strings paired with the current and previous amounts by the 1 and 2 suffixes of
        /// their columns.
        /// </summary>
        private string mCellaEsercizioCorrente;
        private string mCellaEsercizioPrecedente;
        /// <summary>
        /// Display mode type, mapped to the Visualizza column.
        /// </summary>
        private TipoBilancioRiclassificatoVisualizza mVisualizza;
        /// <summary>
        /// Text mapped to the NomePagXLS column under the same name.
        /// </summary>
        private string mNomePagXLS;
        #endregion

        #region Public Properties
        [DataMember]
        [Column(Name="IdRiga")]
        public short IdRiga
        {
            get
            {
                return mIdRiga;
            }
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

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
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
        /// The mapped column comes from the attribute, not the property name. Renaming the property
        /// keeps Saldo1, while changing the attribute changes which column is read.
        /// </summary>
        [DataMember]
        [Column(Name = "Saldo1")]
        public decimal EsercizioCorrente
        {
            get
            {
                return mEsercizioCorrente;
            }
            set
            {
                if (mEsercizioCorrente != value)
                {
                    RaiseNotifyPropertyChanging("EsercizioCorrente");
                    mEsercizioCorrente = value;
                    RaiseNotifyPropertyChanged("EsercizioCorrente");
                }
            }
        }

        /// <summary>
        /// Maps to Saldo2, the same column name the account-line entity uses for SaldoEP.
        /// </summary>
        [DataMember]
        [Column(Name = "Saldo2")]
        public decimal EsercizioPrecedente
        {
            get
            {
                return mEsercizioPrecedente;
            }
            set
            {
                if (mEsercizioPrecedente != value)
                {
                    RaiseNotifyPropertyChanging("EsercizioPrecedente");
                    mEsercizioPrecedente = value;
                    RaiseNotifyPropertyChanged("EsercizioPrecedente");
                }
            }
        }

        [DataMember]
        [Column(Name = "Formato")]
        public TipoBilancioRiclassificatoFormatoRiga Formato
        {
            get
            {
                return mFormato;
            }
            set
            {
                if (mFormato != value)
                {
                    RaiseNotifyPropertyChanging("Formato");
                    mFormato = value;
                    RaiseNotifyPropertyChanged("Formato");
                }
            }
        }

        [DataMember]
        [Column(Name = "Cella1")]
        public string CellaEsercizioCorrente
        {
            get
            {
                return mCellaEsercizioCorrente;
            }
            set
            {
                if (mCellaEsercizioCorrente != value)
                {
                    RaiseNotifyPropertyChanging("CellaEsercizioCorrente");
                    mCellaEsercizioCorrente = value;
                    RaiseNotifyPropertyChanged("CellaEsercizioCorrente");
                }
            }
        }

        [DataMember]
        [Column(Name = "Cella2")]
        public string CellaEsercizioPrecedente
        {
            get
            {
                return mCellaEsercizioPrecedente;
            }
            set
            {
                if (mCellaEsercizioPrecedente != value)
                {
                    RaiseNotifyPropertyChanging("CellaEsercizioPrecedente");
                    mCellaEsercizioPrecedente = value;
                    RaiseNotifyPropertyChanged("CellaEsercizioPrecedente");
                }
            }
        }

        [DataMember]
        [Column(Name = "Visualizza")]
        public TipoBilancioRiclassificatoVisualizza Visualizza
        {
            get
            {
                return mVisualizza;
            }
            set
            {
                if (mVisualizza != value)
                {
                    RaiseNotifyPropertyChanging("Visualizza");
                    mVisualizza = value;
                    RaiseNotifyPropertyChanged("Visualizza");
                }
            }
        }

        [DataMember]
        [Column(Name = "NomePagXLS")]
        public string NomePagXLS
        {
            get
            {
                return mNomePagXLS;
            }
            set
            {
                if (mNomePagXLS != value)
                {
                    RaiseNotifyPropertyChanging("NomePagXLS");
                    mNomePagXLS = value;
                    RaiseNotifyPropertyChanged("NomePagXLS");
                }
            }
        }
        #endregion

        #region costructor
        /// <summary>
        /// Adds nothing to the base constructor. Strings start null and amounts start at 0.
        /// </summary>
        public RigaBilancioRiclassificatoVideoEntity() : base() { }
        #endregion
    }
}
