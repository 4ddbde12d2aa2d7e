/*
 * Holds one row of goods-quality parameters: two integer identifiers, a defect percentage, a
 * coefficient and a note. Each is a serialized data member mapped to a column named like the
 * property. Every setter compares first and leaves the entity untouched when the value is equal.
 * On a real change it calls the inherited changing hook before storing and the changed hook after.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// Entity ParametriQualitaMerce<br/>
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public sealed class ParametriQualitaMerce : AbstractUpdatableEntity
	{
        /// <summary>
        /// ParametriQualitaMerce
        /// </summary>
        private int mIdParametri;

        /// <summary>
        /// ParametriQualitaMerce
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
				// Both ids start at 0 in a new instance, so only a nonzero assignment reaches the
				// hooks the first time.
				if(mIdParametri != value)
				{
                    RaiseNotifyPropertyChanging("IdParametri");
					mIdParametri = value;
                    RaiseNotifyPropertyChanged("IdParametri");
				}
            }
        }
        /// <summary>
        /// ParametriQualitaMerce
        /// </summary>
        private int mIdRiga;

        /// <summary>
        /// ParametriQualitaMerce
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
        /// ParametriQualitaMerce
        /// </summary>
        private decimal mPercDifetti;

        /// <summary>
        /// ParametriQualitaMerce
        /// </summary>
		[DataMember]
		[Column(Name = "PercDifetti")]
		public decimal PercDifetti
        {
            get
            {
				return mPercDifetti;
            }
            set
            {
				// No bounds are enforced on PercDifetti: any decimal, negative values included, is
				// stored when it differs from the current one.
				if(mPercDifetti != value)
				{
                    // The field still holds the previous percentage during this call.
                    RaiseNotifyPropertyChanging("PercDifetti");
					mPercDifetti = value;
                    RaiseNotifyPropertyChanged("PercDifetti");
				}
            }
        }
        /// <summary>
        /// ParametriQualitaMerce
        /// </summary>
        private decimal mCoefficiente;

        /// <summary>
        /// ParametriQualitaMerce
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
				// Decimal != compares value, not scale, so replacing 2.0 with 2.00 is treated as
				// no change.
				if(mCoefficiente != value)
				{
                    RaiseNotifyPropertyChanging("Coefficiente");
					mCoefficiente = value;
                    RaiseNotifyPropertyChanged("Coefficiente");
				}
            }
        }
        /// <summary>
        /// ParametriQualitaMerce
        /// </summary>
        private string mNote;

        /// <summary>
        /// ParametriQualitaMerce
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
				if(mNote != value)
				{
                    // The name string must match the property exactly, or listeners keyed on names
                    // would miss this change.
                    RaiseNotifyPropertyChanging("Note");
					mNote = value;
                    RaiseNotifyPropertyChanged("Note");
				}
            }
        }
	}
}
