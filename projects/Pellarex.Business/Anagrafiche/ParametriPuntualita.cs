/*
 * Holds one row of punctuality parameters: two integer identifiers, a day count, a coefficient and
 * a note. Each is serialized as a data member and mapped by its Column attribute to a column of
 * the same name. Each setter checks for a real change first. Only then does it call the inherited
 * changing hook, assign the field, and call the changed hook, in that order.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// Entity ParametriPuntualita<br/>
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public sealed class ParametriPuntualita : AbstractUpdatableEntity
	{
        /// <summary>
        /// ParametriPuntualita
        /// </summary>
        private int mIdParametri;

        /// <summary>
        /// ParametriPuntualita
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
        /// <summary>
        /// ParametriPuntualita
        /// </summary>
        private int mIdRiga;

        /// <summary>
        /// ParametriPuntualita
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
				// IdRiga defaults to 0, so setting it to 0 on a fresh instance calls neither hook.
				if(mIdRiga != value)
				{
                    RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
				}
            }
        }
        /// <summary>
        /// ParametriPuntualita
        /// </summary>
        private int mGiorni;

        /// <summary>
        /// ParametriPuntualita
        /// </summary>
		[DataMember]
		[Column(Name = "Giorni")]
		public int Giorni
        {
            get
            {
				return mGiorni;
            }
            set
            {
				// Giorni is a plain int with no range check, so zero or negative day counts are
				// stored as given when they differ from the current value.
				if(mGiorni != value)
				{
                    RaiseNotifyPropertyChanging("Giorni");
					mGiorni = value;
                    RaiseNotifyPropertyChanged("Giorni");
				}
            }
        }
        /// <summary>
        /// ParametriPuntualita
        /// </summary>
        private decimal mCoefficiente;

        /// <summary>
        /// ParametriPuntualita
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
				// Decimal equality ignores trailing zeros: with 1.5 stored, setting 1.50 is
				// skipped and the field keeps its old scale.
				if(mCoefficiente != value)
				{
                    RaiseNotifyPropertyChanging("Coefficiente");
					mCoefficiente = value;
                    RaiseNotifyPropertyChanged("Coefficiente");
				}
            }
        }

        /// <summary>
        /// ParametriPuntualita
        /// </summary>
        private string mNote;

        /// <summary>
        /// ParametriPuntualita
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
				// Null and empty are different strings here, so moving between them calls both
				// hooks.
				if(mNote != value)
				{
                    RaiseNotifyPropertyChanging("Note");
					mNote = value;
                    // This is called after the store, so anything it triggers reads the new note.
                    RaiseNotifyPropertyChanged("Note");
				}
            }
        }
	}
}
