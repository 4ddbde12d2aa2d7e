/*
 * Defines serializable widget entities: a set of preventivo/consuntivo totals, a
 * description-and-value row, and a set of VB totals, plus a two-value enum. Every property setter
 * follows one pattern: it compares the new value with the field and, only on a difference, raises
 * the changing notification, assigns, then raises the changed notification. RigaWidget's value
 * constructors both route through InitWidget, which stores the value in the typed slot that
 * matches its runtime type. No property derives its value from another; each total is stored as
 * given.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Widgets
{
    #region ScostamentoLavorazioniEntity

    /// <summary>
    /// Holds two cost totals as decimal and two time totals as int, each pair split into preventivo
    /// and consuntivo.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ScostamentoLavorazioniEntity : AbstractWidgetEntity
    {
        #region Dichiarazioni

        /// <summary>
        /// Fields start at zero, so an unset total reads as 0 and is serialized as 0.
        /// </summary>
        decimal mTotaleCostiPreventivo;
        int mTotaleTempoPreventivo;
        decimal mTotaleCostiConsuntivo;
        int mTotaleTempoConsuntivo;

        #endregion

        #region Costruttori

        public ScostamentoLavorazioniEntity()
            : base()
        { }
        #endregion

        #region Proprietà

        [DataMember]
        public decimal TotaleCostiPreventivo
        {
            get { return mTotaleCostiPreventivo; }
            set
            {
                // The inequality guard means assigning the current value raises no notifications;
                // raising the changing event before the assignment lets listeners still read the
                // old value.
                if (mTotaleCostiPreventivo != value)
                {
                    RaiseNotifyPropertyChanging("TotaleCostiPreventivo");
                    mTotaleCostiPreventivo = value;
                    RaiseNotifyPropertyChanged("TotaleCostiPreventivo");
                }
            }
        }

        [DataMember]
        public int TotaleTempoPreventivo
        {
            get { return mTotaleTempoPreventivo; }
            set
            {
                if (mTotaleTempoPreventivo != value)
                {
                    RaiseNotifyPropertyChanging("TotaleTempoPreventivo");
                    mTotaleTempoPreventivo = value;
                    RaiseNotifyPropertyChanged("TotaleTempoPreventivo");
                }
            }
        }

        [DataMember]
        public decimal TotaleCostiConsuntivo
        {
            get { return mTotaleCostiConsuntivo; }
            set
            {
                if (mTotaleCostiConsuntivo != value)
                {
                    RaiseNotifyPropertyChanging("TotaleCostiConsuntivo");
                    mTotaleCostiConsuntivo = value;
                    RaiseNotifyPropertyChanged("TotaleCostiConsuntivo");
                }
            }
        }

        [DataMember]
        public int TotaleTempoConsuntivo
        {
            get { return mTotaleTempoConsuntivo; }
            set
            {
                if (mTotaleTempoConsuntivo != value)
                {
                    RaiseNotifyPropertyChanging("TotaleTempoConsuntivo");
                    mTotaleTempoConsuntivo = value;
                    RaiseNotifyPropertyChanged("TotaleTempoConsuntivo");
                }
            }
        }

        #endregion
    }
    #endregion

    #region RigaWidget
    /// <summary>
    /// Pairs a description with one value stored in a typed slot (decimal, string, date or bool)
    /// and a separate ValueMember object.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaWidget : AbstractBindableEntity, ICloneable
    {
        #region Dichiarazioni

        /// <summary>
        /// Because this field is typed object, the setter's != compares references, so two
        /// separately boxed equal numbers count as a change and raise notifications.
        /// </summary>
        object mValueMember;

        string mDescrizione;

        decimal mDecimalValue;

        string mStringValue;

        DateTime mDataValue;

        bool mBoolValue;

        #endregion

        #region Costruttori

        /// <summary>
        /// Leaves every slot at its default; Clone relies on this constructor.
        /// </summary>
        public RigaWidget() { }

        /// <summary>
        /// Uses the value as its own ValueMember, so a row built from 7 gets DecimalValue 7 and
        /// ValueMember 7.
        /// </summary>
        public RigaWidget(string descrizione, object value)
        {
            this.InitWidget(descrizione, value, value);
        }

        public RigaWidget(string descrizione, object value, object valueMember)
        {
            this.InitWidget(descrizione, value, valueMember);

        }

        /// <summary>
        /// The value must be non-null, since GetType is called on it. Types are matched exactly, so
        /// at most one slot is filled and the others keep their defaults. For example, an int 5
        /// sets DecimalValue to 5, while a long 5 or a double 5.0 matches no branch and leaves only
        /// Descrizione and ValueMember set.
        /// </summary>
        private void InitWidget(string descrizione, object value, object valueMember)
        {
            Descrizione = descrizione;

            if (value.GetType() == typeof(string))
            {
                StringValue = Convert.ToString(value);
            }
            if (value.GetType() == typeof(bool))
            {
                BoolValue = Convert.ToBoolean(value);
            }
            if (value.GetType() == typeof(DateTime))
            {
                DataValue = Convert.ToDateTime(value);
            }
            // Int32, Int16 and decimal are the only numeric types widened into DecimalValue; byte,
            // long, float and double are not.
            if ((value.GetType() == typeof(int)) || (value.GetType() == typeof(decimal)) || (value.GetType() == typeof(Int16)))
            {
                DecimalValue = Convert.ToDecimal(value);
            }

            // ValueMember is assigned whatever the value's type, including types that filled no
            // slot.
            ValueMember = valueMember;
        }
        #endregion

        #region Proprietà

        /// <summary>
        /// Each Column name matches its property name, and every property is also a DataMember, so
        /// all six slots are serialized.
        /// </summary>
        [DataMember] [Column(Name = "ValueMember")]
        public object ValueMember { get { return mValueMember; } set { if (mValueMember != value) { RaiseNotifyPropertyChanging("ValueMember"); mValueMember = value; RaiseNotifyPropertyChanged("ValueMember"); } } }

        [DataMember] [Column(Name = "Descrizione")]
        public string Descrizione { get { return mDescrizione; } set { if (mDescrizione != value) { RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; RaiseNotifyPropertyChanged("Descrizione"); } } }

        [DataMember] [Column(Name = "DecimalValue")]
        public decimal DecimalValue { get { return mDecimalValue; } set { if (mDecimalValue != value) { RaiseNotifyPropertyChanging("DecimalValue"); mDecimalValue = value; RaiseNotifyPropertyChanged("DecimalValue"); } } }

        [DataMember] [Column(Name = "StringValue")]
        public string StringValue { get { return mStringValue; } set { if (mStringValue != value) { RaiseNotifyPropertyChanging("StringValue"); mStringValue = value; RaiseNotifyPropertyChanged("StringValue"); } } }

        [DataMember] [Column(Name = "DataValue")]
        public DateTime DataValue { get { return mDataValue; } set { if (mDataValue != value) { RaiseNotifyPropertyChanging("DataValue"); mDataValue = value; RaiseNotifyPropertyChanged("DataValue"); } } }

        [DataMember] [Column(Name = "BoolValue")]
        public bool BoolValue { get { return mBoolValue; } set { if (mBoolValue != value) { RaiseNotifyPropertyChanging("BoolValue"); mBoolValue = value; RaiseNotifyPropertyChanged("BoolValue"); } } }
        #endregion

        /// <summary>
        /// Starts from the parameterless constructor, which skips InitWidget, so the clone's
        /// contents come only from what EntityMapper.Copy transfers from this instance.
        /// </summary>
        public object Clone()
        {
            RigaWidget cloned = new RigaWidget();
            Pellarex.EstroAF.EntityMapper.Copy(this, cloned);
            return cloned;
        }
    }

    #endregion

    #region TotaliPNDValutaBaseEntity

    /// <summary>
    /// Unlike the other two entities, this DataContract sets no Namespace, so it uses the default
    /// contract namespace.
    /// </summary>
    [DataContract]
    public class TotaliPNDValutaBaseEntity : AbstractWidgetEntity
    {
        #region Dichiarazioni

        /// <summary>
        /// Backs RefreshWidget, which has no DataMember attribute and so is not part of the
        /// serialized contract.
        /// </summary>
        bool mRefreshWidget;

        decimal mImponibileVB;

        decimal mImpostaVB;

        decimal mTotaleVB;

        decimal mDareVB;

        decimal mAvereVB;

        decimal mScostamentoVB;


        #endregion

        /// <summary>
        /// Adds no checks of its own; validation is whatever the base class does with the message
        /// list.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }

        /// <summary>
        /// Has no DataMember attribute, so a serialized copy carries false here whatever the sender
        /// had set, although changes on a live instance still raise notifications.
        /// </summary>
        public bool RefreshWidget
        {
            get { return mRefreshWidget; }
            set
            {
                if (mRefreshWidget != value)
                {
                    RaiseNotifyPropertyChanging("RefreshWidget");
                    mRefreshWidget = value;
                    RaiseNotifyPropertyChanged("RefreshWidget");
                }
            }
        }

        [DataMember]
        public decimal ImponibileVB
        {
            get { return mImponibileVB; }
            set
            {
                if (mImponibileVB != value)
                {
                    RaiseNotifyPropertyChanging("ImponibileVB");
                    mImponibileVB = value;
                    RaiseNotifyPropertyChanged("ImponibileVB");
                }
            }
        }

        [DataMember]
        public decimal ImpostaVB
        {
            get { return mImpostaVB; }
            set
            {
                if (mImpostaVB != value)
                {
                    RaiseNotifyPropertyChanging("ImpostaVB");
                    mImpostaVB = value;
                    RaiseNotifyPropertyChanged("ImpostaVB");
                }
            }
        }

        [DataMember]
        public decimal TotaleVB
        {
            get { return mTotaleVB; }
            set
            {
                if (mTotaleVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleVB");
                    mTotaleVB = value;
                    RaiseNotifyPropertyChanged("TotaleVB");
                }
            }
        }

        [DataMember]
        public decimal DareVB
        {
            get { return mDareVB; }
            set
            {
                if (mDareVB != value)
                {
                    RaiseNotifyPropertyChanging("DareVB");
                    mDareVB = value;
                    RaiseNotifyPropertyChanged("DareVB");
                }
            }
        }

        [DataMember]
        public decimal AvereVB
        {
            get { return mAvereVB; }
            set
            {
                if (mAvereVB != value)
                {
                    RaiseNotifyPropertyChanging("AvereVB");
                    mAvereVB = value;
                    RaiseNotifyPropertyChanged("AvereVB");
                }
            }
        }

        /// <summary>
        /// Stored like the other totals; nothing here computes it from DareVB and AvereVB, so the
        /// caller must keep it consistent.
        /// </summary>
        [DataMember]
        public decimal ScostamentoVB
        {
            get { return mScostamentoVB; }
            set
            {
                if (mScostamentoVB != value)
                {
                    RaiseNotifyPropertyChanging("ScostamentoVB");
                    mScostamentoVB = value;
                    RaiseNotifyPropertyChanged("ScostamentoVB");
                }
            }
        }

        /// <summary>
        /// Adds nothing to construction, so every total starts at 0 and RefreshWidget starts false.
        /// </summary>
        public TotaliPNDValutaBaseEntity()
        {
        }
    }
    #endregion

    #region Enum

    /// <summary>
    /// The members take the implicit values 0 and 1, so an unset field of this type reads as
    /// Quantita.
    /// </summary>
    public enum TipoRigaProgressivo
    {
        Quantita,
        Valore
    }
    #endregion
}
