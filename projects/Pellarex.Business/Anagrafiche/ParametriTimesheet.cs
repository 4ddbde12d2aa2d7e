/*
 * Holds a timesheet parameters record with a single serialized integer identifier mapped to the
 * IdParametri column. Its setter calls the inherited changing and changed hooks only when the
 * value actually differs, and stores the value between the two calls.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// Entity ParametriTimesheet<br/>
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public sealed class ParametriTimesheet : AbstractUpdatableEntity
	{
        /// <summary>
        /// ParametriTimesheet
        /// </summary>
        private int mIdParametri;

        /// <summary>
        /// ParametriTimesheet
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
				if(mIdParametri != value)
				{
                    RaiseNotifyPropertyChanging("IdParametri");
					mIdParametri = value;
                    RaiseNotifyPropertyChanged("IdParametri");
				}
            }
        }
	}
}
