/*
 * Holds one set of prepaid-service parameters in five properties: two integer identifiers and
 * three strings. Each property is a serialized data member, and its Column attribute maps it to a
 * column with the same name. Every setter works the same way: it compares the new value with the
 * stored one and does nothing when they are equal. Otherwise it calls the inherited changing hook,
 * stores the value, then calls the changed hook.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// Entity ParametriPrepagati<br/>
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public sealed class ParametriPrepagati : AbstractUpdatableEntity
	{
        /// <summary>
        /// ParametriPrepagati
        /// </summary>
        private int mIdParametri;

        /// <summary>
        /// ParametriPrepagati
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
				// Int fields start at 0, so assigning 0 to a new instance stores nothing and calls
				// neither hook.
				if(mIdParametri != value)
				{
                    // The string passed here must match the property name exactly, or listeners
                    // keyed on names would be told about a property that does not exist.
                    RaiseNotifyPropertyChanging("IdParametri");
					mIdParametri = value;
                    RaiseNotifyPropertyChanged("IdParametri");
				}
            }
        }
        /// <summary>
        /// ParametriPrepagati
        /// </summary>
        private int mIdRiga;

        /// <summary>
        /// ParametriPrepagati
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
        /// ParametriPrepagati
        /// </summary>
        private string mServizioPrepagato;

        /// <summary>
        /// ParametriPrepagati
        /// </summary>
		[DataMember]
		[Column(Name = "ServizioPrepagato")]
		public string ServizioPrepagato
        {
            get
            {
				return mServizioPrepagato;
            }
            set
            {
				// For strings, != compares contents, so an equal string built elsewhere is
				// skipped; null and the empty string count as different and do trigger both calls.
				if(mServizioPrepagato != value)
				{
                    RaiseNotifyPropertyChanging("ServizioPrepagato");
					mServizioPrepagato = value;
                    RaiseNotifyPropertyChanged("ServizioPrepagato");
				}
            }
        }
        /// <summary>
        /// ParametriPrepagati
        /// </summary>
        private string mDescrizione;

        /// <summary>
        /// ParametriPrepagati
        /// </summary>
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
				if(mDescrizione != value)
				{
                    RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
				}
            }
        }
        /// <summary>
        /// ParametriPrepagati
        /// </summary>
        private string mCodDivisa;

        /// <summary>
        /// ParametriPrepagati
        /// </summary>
		[DataMember]
		[Column(Name = "CodDivisa")]
		public string CodDivisa
        {
            get
            {
				return mCodDivisa;
            }
            set
            {
				if(mCodDivisa != value)
				{
                    // The changing call runs while the field still holds the old code and the
                    // changed call runs only after the new one is stored; swapping the lines would
                    // show listeners the wrong value.
                    RaiseNotifyPropertyChanging("CodDivisa");
					mCodDivisa = value;
                    RaiseNotifyPropertyChanged("CodDivisa");
				}
            }
        }
	}
}
