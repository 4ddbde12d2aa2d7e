/*
 * Holds one row of price-deviation parameters: two integer identifiers, a deviation percentage, a
 * coefficient and a note. Each is a serialized data member mapped by its Column attribute to a
 * column of the same name. A setter stores a value and calls the inherited changing and changed
 * hooks around the store only when the value differs from the current one. Assigning the same
 * value again therefore changes nothing and calls neither hook.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// Entity ParametriPrezzi<br/>
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public sealed class ParametriPrezzi : AbstractUpdatableEntity
	{
        /// <summary>
        /// ParametriScostamentoPrezzi
        /// </summary>
        private int mIdParametri;

        /// <summary>
        /// ParametriScostamentoPrezzi
        /// </summary>
		[DataMember]
		[Column(Name = "IdParametri")]
		public int IdParametri
        {
            get
            {
				return mIdParametri;
            }
            set
            {
				// A new instance starts at 0, so the first assignment that reaches the hooks must
				// be nonzero.
				if(mIdParametri != value)
				{
                    RaiseNotifyPropertyChanging("IdParametri");
					mIdParametri = value;
                    RaiseNotifyPropertyChanged("IdParametri");
				}
            }
        }
        /// <summary>
        /// ParametriScostamentoPrezzi
        /// </summary>
        private int mIdRiga;

        /// <summary>
        /// ParametriScostamentoPrezzi
        /// </summary>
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
				if(mIdRiga != value)
				{
                    RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
				}
            }
        }
        /// <summary>
        /// ParametriScostamentoPrezzi
        /// </summary>
        private decimal mPercScostamento;

        /// <summary>
        /// ParametriScostamentoPrezzi
        /// </summary>
		[DataMember]
		[Column(Name = "PercScostamento")]
		public decimal PercScostamento
        {
            get
            {
				return mPercScostamento;
            }
            set
            {
				// Decimal != compares numeric value, not scale: with 5.0 stored, assigning 5.00
				// counts as equal, so the field keeps 5.0 and neither hook is called.
				if(mPercScostamento != value)
				{
                    // This runs before the store, so anything triggered here can still read the
                    // previous percentage.
                    RaiseNotifyPropertyChanging("PercScostamento");
					mPercScostamento = value;
                    RaiseNotifyPropertyChanged("PercScostamento");
				}
            }
        }
        /// <summary>
        /// ParametriScostamentoPrezzi
        /// </summary>
        private decimal mCoefficiente;

        /// <summary>
        /// ParametriScostamentoPrezzi
        /// </summary>
		[DataMember]
		[Column(Name = "Coefficiente")]
		public decimal Coefficiente
        {
            get
            {
				return mCoefficiente;
            }
            set
            {
				// No range is checked: zero, negative or very large coefficients are all stored
				// when they differ from the current value.
				if(mCoefficiente != value)
				{
                    RaiseNotifyPropertyChanging("Coefficiente");
					mCoefficiente = value;
                    RaiseNotifyPropertyChanged("Coefficiente");
				}
            }
        }
        /// <summary>
        /// ParametriScostamentoPrezzi
        /// </summary>
        private string mNote;

        /// <summary>
        /// ParametriScostamentoPrezzi
        /// </summary>
		[DataMember]
		[Column(Name = "Note")]
		public string Note
        {
            get
            {
				return mNote;
            }
            set
            {
				// A null note and an empty note differ under !=, so clearing a null note to the
				// empty string still calls both hooks.
				if(mNote != value)
				{
                    RaiseNotifyPropertyChanging("Note");
					mNote = value;
                    RaiseNotifyPropertyChanged("Note");
				}
            }
        }
	}
}
