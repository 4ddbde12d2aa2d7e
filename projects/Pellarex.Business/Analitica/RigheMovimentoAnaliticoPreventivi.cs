/*
 * Declares nine sealed row types for the estimated analytic movements of an estimate, covering
 * materials, internal labour, external labour and services on the cost or revenue side. All derive
 * from RigaMovimentoAnaliticoPreventivo and differ only in name. Each overrides
 * IdMovimentoAnalitico with its own field and maps it to the column IdPreventivo. No field records
 * the category, so the category of a row is carried by its runtime type alone.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Anagrafiche;
using Pellarex.Entity;
using Pellarex.EstroAF;
using Pellarex;
using Pellarex.Analitica;
using Enum = Pellarex.Enum;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Riga della tabella Preventivi/MovimentiAnaliticiStimatiPreventivi :
    /// Materiali a Ricavo
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaMovimentoAnaliticoPreventivoMaterialiRicavo : RigaMovimentoAnaliticoPreventivo
    {
        #region ITable implementation

        /// <summary>
        /// Backing field owned by this override. This field, not any storage in the base class,
        /// holds the value read and written through the property.
        /// </summary>
        int mIdMovimentoAnalitico;
        /// <summary>
        /// The property named IdMovimentoAnalitico is stored in the column IdPreventivo, so
        /// whatever is assigned here is written to and read from IdPreventivo.
        /// </summary>
        [Column(Name = "IdPreventivo")]
        [DataMember]
        public override int IdMovimentoAnalitico
        {
            get { return mIdMovimentoAnalitico; }
            set
            {
                // Ints compare by value, so setting 42 twice in a row raises only one
                // Changing/Changed pair.
                if (mIdMovimentoAnalitico != value)
                {
                    // The event carries the property name "IdMovimentoAnalitico", not the column
                    // name IdPreventivo, so listeners must filter on the property name.
                    RaiseNotifyPropertyChanging("IdMovimentoAnalitico");
                    mIdMovimentoAnalitico = value;
                    RaiseNotifyPropertyChanged("IdMovimentoAnalitico");
                }
            }
        }

        #endregion //ITable implementation
    }


    /// <summary>
    /// Riga della tabella Preventivi/MovimentiAnaliticiStimatiPreventivi :
    /// Materiali a Costo rilevati
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaMovimentoAnaliticoPreventivoMaterialiRilevatiCosto : RigaMovimentoAnaliticoPreventivo
    {
        #region ITable implementation

        /// <summary>
        /// Same override as the revenue materials row: a separate field mapped to IdPreventivo,
        /// here for recorded materials on the cost side.
        /// </summary>
        int mIdMovimentoAnalitico;
        [Column(Name = "IdPreventivo")]
        [DataMember]
        public override int IdMovimentoAnalitico
        {
            get { return mIdMovimentoAnalitico; }
            set
            {
                if (mIdMovimentoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("IdMovimentoAnalitico");
                    mIdMovimentoAnalitico = value;
                    RaiseNotifyPropertyChanged("IdMovimentoAnalitico");
                }
            }
        }

        #endregion //ITable implementation
    }

    /// <summary>
    /// Riga della tabella Preventivi/MovimentiAnaliticiStimatiPreventivi :
    /// Materiali a Ricavo rilevati
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaMovimentoAnaliticoPreventivoMaterialiRilevatiRicavo : RigaMovimentoAnaliticoPreventivo
    {
        #region ITable implementation

        /// <summary>
        /// Separate field for recorded materials on the revenue side. The column mapping and
        /// notification pattern are unchanged.
        /// </summary>
        int mIdMovimentoAnalitico;
        [Column(Name = "IdPreventivo")]
        [DataMember]
        public override int IdMovimentoAnalitico
        {
            get { return mIdMovimentoAnalitico; }
            set
            {
                if (mIdMovimentoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("IdMovimentoAnalitico");
                    mIdMovimentoAnalitico = value;
                    RaiseNotifyPropertyChanged("IdMovimentoAnalitico");
                }
            }
        }

        #endregion //ITable implementation

    }

    /// <summary>
    /// Riga della tabella Preventivi/MovimentiAnaliticiStimatiPreventivi :
    /// Manodopera interna a costo
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaMovimentoAnaliticoPreventivoLavInterneCosto : RigaMovimentoAnaliticoPreventivo
    {
        #region ITable implementation

        /// <summary>
        /// Field for internal labour on the cost side. Like its siblings, it maps to IdPreventivo
        /// and notifies only on a real change.
        /// </summary>
        int mIdMovimentoAnalitico;
        [Column(Name = "IdPreventivo")]
        [DataMember]
        public override int IdMovimentoAnalitico
        {
            get { return mIdMovimentoAnalitico; }
            set
            {
                if (mIdMovimentoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("IdMovimentoAnalitico");
                    mIdMovimentoAnalitico = value;
                    RaiseNotifyPropertyChanged("IdMovimentoAnalitico");
                }
            }
        }

        #endregion //ITable implementation
    }

    /// <summary>
    /// Riga della tabella Preventivi/MovimentiAnaliticiStimatiPreventivi :
    /// Manodopera interna a ricavo
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaMovimentoAnaliticoPreventivoLavInterneRicavo : RigaMovimentoAnaliticoPreventivo
    {
        #region ITable implementation

        /// <summary>
        /// Field for internal labour on the revenue side, with the same mapping and notification
        /// rules as the cost-side row.
        /// </summary>
        int mIdMovimentoAnalitico;
        [Column(Name = "IdPreventivo")]
        [DataMember]
        public override int IdMovimentoAnalitico
        {
            get { return mIdMovimentoAnalitico; }
            set
            {
                if (mIdMovimentoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("IdMovimentoAnalitico");
                    mIdMovimentoAnalitico = value;
                    RaiseNotifyPropertyChanged("IdMovimentoAnalitico");
                }
            }
        }

        #endregion //ITable implementation
    }

    /// <summary>
    /// Riga della tabella Preventivi/MovimentiAnaliticiStimatiPreventivi:
    /// Manodopera esterna a costo
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaMovimentoAnaliticoPreventivoLavEsterneCosto : RigaMovimentoAnaliticoPreventivo
    {
        #region ITable implementation

        /// <summary>
        /// Field for external labour on the cost side. The property name reported in events is
        /// still IdMovimentoAnalitico.
        /// </summary>
        int mIdMovimentoAnalitico;
        [Column(Name = "IdPreventivo")]
        [DataMember]
        public override int IdMovimentoAnalitico
        {
            get { return mIdMovimentoAnalitico; }
            set
            {
                if (mIdMovimentoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("IdMovimentoAnalitico");
                    mIdMovimentoAnalitico = value;
                    RaiseNotifyPropertyChanged("IdMovimentoAnalitico");
                }
            }
        }

        #endregion //ITable implementation
    }

    /// <summary>
    /// Riga della tabella Preventivi/MovimentiAnaliticiStimatiPreventivi:
    /// Manodopera esterna a ricavo
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaMovimentoAnaliticoPreventivoLavEsterneRicavo : RigaMovimentoAnaliticoPreventivo
    {
        #region ITable implementation

        /// <summary>
        /// Field for external labour on the revenue side, stored in IdPreventivo like the other
        /// eight types.
        /// </summary>
        int mIdMovimentoAnalitico;
        [Column(Name = "IdPreventivo")]
        [DataMember]
        public override int IdMovimentoAnalitico
        {
            get { return mIdMovimentoAnalitico; }
            set
            {
                if (mIdMovimentoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("IdMovimentoAnalitico");
                    mIdMovimentoAnalitico = value;
                    RaiseNotifyPropertyChanged("IdMovimentoAnalitico");
                }
            }
        }

        #endregion //ITable implementation
    }

    /// <summary>
    /// Riga della tabella Preventivi/MovimentiAnaliticiStimatiPreventivi:
    /// Servizi a costo
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaMovimentoAnaliticoPreventivoServiziCosto : RigaMovimentoAnaliticoPreventivo
    {
        #region ITable implementation

        /// <summary>
        /// Field for services on the cost side. A new row reads 0 until an id is assigned.
        /// </summary>
        int mIdMovimentoAnalitico;
        [Column(Name = "IdPreventivo")]
        [DataMember]
        public override int IdMovimentoAnalitico
        {
            get { return mIdMovimentoAnalitico; }
            set
            {
                if (mIdMovimentoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("IdMovimentoAnalitico");
                    mIdMovimentoAnalitico = value;
                    RaiseNotifyPropertyChanged("IdMovimentoAnalitico");
                }
            }
        }

        #endregion //ITable implementation
    }

    /// <summary>
    /// Riga della tabella Preventivi/MovimentiAnaliticiStimatiPreventivi:
    /// Servizi a ricavo
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaMovimentoAnaliticoPreventivoServiziRicavo : RigaMovimentoAnaliticoPreventivo
    {
        #region ITable implementation

        /// <summary>
        /// Field for services on the revenue side. It is the last of the nine types and is
        /// identical to the others apart from the class name.
        /// </summary>
        int mIdMovimentoAnalitico;
        [Column(Name = "IdPreventivo")]
        [DataMember]
        public override int IdMovimentoAnalitico
        {
            get { return mIdMovimentoAnalitico; }
            set
            {
                if (mIdMovimentoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("IdMovimentoAnalitico");
                    mIdMovimentoAnalitico = value;
                    RaiseNotifyPropertyChanged("IdMovimentoAnalitico");
                }
            }
        }

        #endregion //ITable implementation
    }
}
