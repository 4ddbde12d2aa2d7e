/*
 * Describes one row of a temp table of bonifici liberi. It holds bonifico, row, anagrafica and
 * bank ids, a ragione sociale, two amounts, and the text fields Descrizione, ContoAnalitico,
 * CentroDiCosto, SottocentroDiCosto and Commento. Each property is a data contract member and is
 * also tied by a Column attribute to a column name. Each setter raises changing and changed
 * notifications around the write, but only when the new value differs from the stored one.
 */
namespace Pellarex.Distinte
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    /// <summary>
    /// Rows derive from AbstractTempTableItem. The Column attribute on each property gives the
    /// column name it is bound to, and that name can differ from the property name.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RigaBonificiLiberi : AbstractTempTableItem
    {
        /// <summary>
        /// Fields keep their defaults until set: 0 for ids, 0m for amounts and null for strings.
        /// </summary>
        private Int32 mIdBonifico;
        private Int32 mIdRiga;
        private Int32 mIdAnagrafica;
        private String mRagioneSociale;
        private Decimal mImporto;
        private Decimal mImportoVB;
        private Int32 mIdBanca;
        private String mDescrizione;
        private String mContoAnalitico;
        private String mCentroDiCosto;
        private String mSottocentroDiCosto;
        private String mCommento;

        [DataMember]
        [Column(Name = Constants.Fields.IdBonifico)]
        public Int32 IdBonifico
        {
            get
            {
                return this.mIdBonifico;
            }
            set
            {
                if (this.mIdBonifico != value)
                {
                    // Changing fires while the field still holds the old id and Changed after the
                    // write, so handlers can compare the two values.
                    this.RaiseNotifyPropertyChanging(Constants.Fields.IdBonifico);
                    this.mIdBonifico = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.IdBonifico);
                }
            }
        }

        [DataMember]
        [Column(Name = Constants.Fields.IdRiga)]
        public Int32 IdRiga
        {
            get
            {
                return this.mIdRiga;
            }
            set
            {
                if (this.mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.IdRiga);
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.IdRiga);
                }
            }
        }

        /// <summary>
        /// The column name is the literal "IdAnagrafica", while the notification uses
        /// Constants.Fields.IdAnagrafica. Editing one leaves the other unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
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
                    this.RaiseNotifyPropertyChanging(Constants.Fields.IdAnagrafica);
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.IdAnagrafica);
                }
            }
        }

        [DataMember]
        [Column(Name = Constants.Fields.RagioneSociale)]
        public String RagioneSociale
        {
            get
            {
                return this.mRagioneSociale;
            }
            set
            {
                // String != compares by ordinal value, so null and the empty string are treated as
                // different values and trigger both notifications.
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.RagioneSociale);
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.RagioneSociale);
                }
            }
        }

        [DataMember]
        [Column(Name = Constants.Fields.Importo)]
        public Decimal Importo
        {
            get
            {
                return this.mImporto;
            }
            set
            {
                // Decimal equality ignores scale: 10.5m equals 10.50m. Assigning 10.50m over a
                // stored 10.5m raises nothing and keeps the stored scale of one digit, which can
                // show when the value is formatted.
                if (this.mImporto != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.Importo);
                    this.mImporto = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.Importo);
                }
            }
        }

        /// <summary>
        /// ImportoVB is stored separately. Nothing in this row derives it from Importo or keeps the
        /// two in step.
        /// </summary>
        [DataMember]
        [Column(Name = Constants.Fields.ImportoVB)]
        public Decimal ImportoVB
        {
            get
            {
                return this.mImportoVB;
            }
            set
            {
                if (this.mImportoVB != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.ImportoVB);
                    this.mImportoVB = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.ImportoVB);
                }
            }
        }

        /// <summary>
        /// The property is named IdBanca and its notifications use Constants.Fields.IdBanca, but
        /// the Column attribute binds it to the column IdBancaFornitore.
        /// </summary>
        [DataMember]
        [Column(Name = "IdBancaFornitore")]
        public Int32 IdBanca
        {
            get
            {
                return this.mIdBanca;
            }
            set
            {
                if (this.mIdBanca != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.IdBanca);
                    this.mIdBanca = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.IdBanca);
                }
            }
        }

        [DataMember]
        [Column(Name = Constants.Fields.Descrizione)]
        public String Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.Descrizione);
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.Descrizione);
                }
            }
        }

        [DataMember]
        [Column(Name = Constants.Fields.ContoAnalitico)]
        public String ContoAnalitico
        {
            get
            {
                return this.mContoAnalitico;
            }
            set
            {
                if (this.mContoAnalitico != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.ContoAnalitico);
                    this.mContoAnalitico = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.ContoAnalitico);
                }
            }
        }

        [DataMember]
        [Column(Name = Constants.Fields.CentroDiCosto)]
        public String CentroDiCosto
        {
            get
            {
                return this.mCentroDiCosto;
            }
            set
            {
                if (this.mCentroDiCosto != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.CentroDiCosto);
                    this.mCentroDiCosto = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.CentroDiCosto);
                }
            }
        }

        [DataMember]
        [Column(Name = Constants.Fields.SottocentroDiCosto)]
        public String SottocentroDiCosto
        {
            get
            {
                return this.mSottocentroDiCosto;
            }
            set
            {
                // Assigning the value already stored leaves the field untouched and raises no
                // events.
                if (this.mSottocentroDiCosto != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.SottocentroDiCosto);
                    this.mSottocentroDiCosto = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.SottocentroDiCosto);
                }
            }
        }

        [DataMember]
        [Column(Name = Constants.Fields.Commento)]
        public String Commento
        {
            get
            {
                return this.mCommento;
            }
            set
            {
                // Commento follows the same rule, so repeatedly assigning an equal comment is
                // silent, and only a real change reaches listeners.
                if (this.mCommento != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.Commento);
                    this.mCommento = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.Commento);
                }
            }
        }

    }
	
	
}
