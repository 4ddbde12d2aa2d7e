/*
 * Models one entry of a selectable list: a description, an object used as the value member, and
 * one typed copy of the value, chosen from the runtime type of the value passed to the
 * constructor. Every property setter raises changing and changed notifications through the
 * bindable base class, and only when the new value differs from the stored one. Clone builds a new
 * instance with the parameterless constructor and copies the state into it with EntityMapper.
 */
using System;
using Pellarex.EstroAF;
using System.Data.SqlTypes;


using System.Runtime.Serialization;


namespace Pellarex.Common
{
	/// <summary>
	/// RigaListaBase
	/// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaListaBase : AbstractBindableEntity, ICloneable
    {
        #region Private

        #region Variable
        /// <summary>
        /// Compared with != on object in its setter, which is reference equality, so a separately
        /// boxed but equal value still counts as a change.
        /// </summary>
        private object mValueMember;

        private string mDescrizione;

        private decimal mDecimalValue;

        private string mStringValue;

        private DateTime mDataValue;

        private bool mBoolValue;
        #endregion Variable
        #endregion Private

        #region constructor
        public RigaListaBase()
        {

        }

        /// <summary>
        /// The same value serves both as the typed value and as the value member.
        /// </summary>
        public RigaListaBase(string descrizione, object value)
        {
            InitRigaBase(descrizione, value, value);
        }

        public RigaListaBase(string descrizione, object value, object valueMember)
        {
            InitRigaBase(descrizione, value, valueMember);
        }

        /// <summary>
        /// value must not be null, since value.GetType() on null throws; a type not listed, such as
        /// long or double, fills no typed field, but ValueMember is still set.
        /// </summary>
        private void InitRigaBase(string descrizione, object value, object valueMember)
        {
            this.Descrizione= descrizione;
            if (value.GetType() == typeof(string)) { this.StringValue = Convert.ToString(value); }
            if (value.GetType() == typeof(bool)) { this.BoolValue = Convert.ToBoolean(value); }
            if (value.GetType() == typeof(DateTime)) { this.DataValue = Convert.ToDateTime(value); }
            // int, short and decimal all end up in DecimalValue, e.g. short 3 becomes 3m; the type
            // match is exact, so long is not caught here.
            if (value.GetType() == typeof(int) || value.GetType() == typeof(decimal) || value.GetType() == typeof(short))
            {
                this.DecimalValue = Convert.ToDecimal(value);
            }
            this.ValueMember = valueMember;
        }

        #endregion constructor

        #region Property

[DataMember][Column(Name ="ValueMember")]
		public object ValueMember
		{
			get { return this.mValueMember; }
			set
			{
				if (this.mValueMember != value)
				{
					// Changing is raised before the assignment and Changed after, so listeners can
					// see the old value first and then the new one.
					RaiseNotifyPropertyChanging("ValueMember");
					this.mValueMember = value;
					RaiseNotifyPropertyChanged("ValueMember");
				}
			}
		}
		
		[DataMember][Column(Name ="Descrizione")]
		public string Descrizione
		{
			get { return this.mDescrizione; }
			set
			{
				if (this.mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					this.mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		
		[DataMember][Column(Name ="DecimalValue")]
		public decimal DecimalValue
		{
			get { return this.mDecimalValue; }
			set
			{
				if (this.mDecimalValue != value)
				{
					RaiseNotifyPropertyChanging("DecimalValue");
					this.mDecimalValue = value;
					RaiseNotifyPropertyChanged("DecimalValue");
				}
			}
		}
		
		[DataMember][Column(Name ="StringValue")]
		public string StringValue
		{
			get { return this.mStringValue; }
			set
			{
				if (this.mStringValue != value)
				{
					RaiseNotifyPropertyChanging("StringValue");
					this.mStringValue = value;
					RaiseNotifyPropertyChanged("StringValue");
				}
			}
		}
		
		[DataMember][Column(Name ="DataValue")]
		public DateTime DataValue
		{
			get { return this.mDataValue; }
			set
			{
				if (this.mDataValue != value)
				{
					RaiseNotifyPropertyChanging("DataValue");
					this.mDataValue = value;
					RaiseNotifyPropertyChanged("DataValue");
				}
			}
		}
		
		[DataMember][Column(Name ="BoolValue")]
		public bool BoolValue
		{
			get { return this.mBoolValue; }
			set
			{
				if (this.mBoolValue != value)
				{
					RaiseNotifyPropertyChanging("BoolValue");
					this.mBoolValue = value;
					RaiseNotifyPropertyChanged("BoolValue");
				}
			}
		}
        #endregion Property

        /// <summary>
        /// Returns object, so callers cast to RigaListaBase; the copy of each value depends on
        /// EntityMapper.Copy.
        /// </summary>
        public object Clone()
        {

            RigaListaBase riga = new RigaListaBase();
            Pellarex.EstroAF.EntityMapper.Copy(this, riga);

            return riga;
        }
    }
}
