/*
 * Holds the parameters for returns in nine properties: one integer id, four strings, and four
 * integer states that form creation and closure pairs for pickups and anomalies. Each is a
 * serialized data member mapped by its Column attribute to a column of the same name. Every setter
 * compares first and does nothing on an equal value. On a change it calls the inherited changing
 * hook, stores the value, and then calls the changed hook. Unlike the sealed parameter classes
 * beside it, this one can be subclassed, though its properties are not virtual.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
	/// <summary>
	///  Entity ParametriResi<br/>
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public class ParametriResi : AbstractUpdatableEntity
	{
        /// <summary>
        /// Id dei parametri di parametriResi
        /// </summary>
        private int mIdParametriReso;
        /// <summary>
        /// Get e Set di IdParametriReso
        /// </summary>
		[DataMember]
		[Column(Name = "IdParametriReso")]
		public int IdParametriReso
        {
            get
            {
				return mIdParametriReso;
            }
            set
            {
				// The id defaults to 0, so setting 0 on a new instance calls neither hook.
				if(mIdParametriReso != value)
				{
                    // This call happens while the old id is still stored, so anything it triggers
                    // can read the previous value.
                    RaiseNotifyPropertyChanging("IdParametriReso");
					mIdParametriReso = value;
                    RaiseNotifyPropertyChanged("IdParametriReso");
				}
            }
        }

        /// <summary>
        /// ProprietaDocumentoReso di parametriResi
        /// </summary>
        private string mProprietaDocumentoReso;
        /// <summary>
        /// Get e Set di ProprietaDocumentoReso
        /// </summary>
		[DataMember]
		[Column(Name = "ProprietaDocumentoReso")]
		public string ProprietaDocumentoReso
        {
            get
            {
				return mProprietaDocumentoReso;
            }
            set
            {
				// String != compares contents, so an identical string from another source is
				// skipped, while null and the empty string are different values.
				if(mProprietaDocumentoReso != value)
				{
                    RaiseNotifyPropertyChanging("ProprietaDocumentoReso");
					mProprietaDocumentoReso = value;
                    RaiseNotifyPropertyChanged("ProprietaDocumentoReso");
				}
            }
        }

        /// <summary>
        /// ProprietaRitiroMerciFornitori di parametriResi
        /// </summary>
        private string mProprietaRitiroMerciFornitori;
        /// <summary>
        /// Get e Set di ProprietaRitiroMerciFornitori
        /// </summary>
		[DataMember]
		[Column(Name = "ProprietaRitiroMerciFornitori")]
		public string ProprietaRitiroMerciFornitori
        {
            get
            {
				return mProprietaRitiroMerciFornitori;
            }
            set
            {
				if(mProprietaRitiroMerciFornitori != value)
				{
                    // The name string must match the property name exactly; renaming the property
                    // without updating it would report a name that no longer exists.
                    RaiseNotifyPropertyChanging("ProprietaRitiroMerciFornitori");
					mProprietaRitiroMerciFornitori = value;
                    RaiseNotifyPropertyChanged("ProprietaRitiroMerciFornitori");
				}
            }
        }

		/// <summary>
		/// CausaleDocumentoReso di parametriResi
		/// </summary>
		private string mCausaleDocumentoReso;


        /// <summary>
        /// Get e Set di CausaleDocumentoReso
        /// </summary>
		[DataMember]
		[Column(Name = "CausaleDocumentoReso")]
		public string CausaleDocumentoReso
        {
            get
            {
				return mCausaleDocumentoReso;
            }
            set
            {
				// Setting a null reason to the empty string, or the reverse, counts as a change
				// and calls both hooks.
				if(mCausaleDocumentoReso != value)
				{
                    RaiseNotifyPropertyChanging("CausaleDocumentoReso");
					mCausaleDocumentoReso = value;
                    RaiseNotifyPropertyChanged("CausaleDocumentoReso");
				}
            }
        }

        /// <summary>
        /// StatoRitiroCreazione di parametriResi
        /// </summary>
        private int mStatoRitiroCreazione;
        /// <summary>
        /// Get e Set di StatoRitiroCreazione
        /// </summary>
		[DataMember]
		[Column(Name = "StatoRitiroCreazione")]
		public int StatoRitiroCreazione
        {
            get
            {
				return mStatoRitiroCreazione;
            }
            set
            {
				// The state values are plain ints with no enum or range check, so any number,
				// negative included, is stored when it differs.
				if(mStatoRitiroCreazione != value)
				{
                    RaiseNotifyPropertyChanging("StatoRitiroCreazione");
					mStatoRitiroCreazione = value;
                    RaiseNotifyPropertyChanged("StatoRitiroCreazione");
				}
            }
        }

        /// <summary>
        /// StatoRitiroChiusura di parametriResi
        /// </summary>
        private int mStatoRitiroChiusura;
        /// <summary>
        /// Get e Set di StatoRitiroChiusura
        /// </summary>
		[DataMember]
		[Column(Name = "StatoRitiroChiusura")]
		public int StatoRitiroChiusura
        {
            get
            {
				return mStatoRitiroChiusura;
            }
            set
            {
				// Each state setter stands alone: nothing here keeps the closure state consistent
				// with the creation state, so any pair of numbers can be stored.
				if(mStatoRitiroChiusura != value)
				{
                    RaiseNotifyPropertyChanging("StatoRitiroChiusura");
					mStatoRitiroChiusura = value;
                    RaiseNotifyPropertyChanged("StatoRitiroChiusura");
				}
            }
        }

        /// <summary>
        /// StatoAnomaliaCreazione di parametriResi
        /// </summary>
        private int mStatoAnomaliaCreazione;
        /// <summary>
        /// Get e Set di StatoAnomaliaCreazione
        /// </summary>
		[DataMember]
		[Column(Name = "StatoAnomaliaCreazione")]
		public int StatoAnomaliaCreazione
        {
            get
            {
				return mStatoAnomaliaCreazione;
            }
            set
            {
				// Same compare-then-notify rule: the anomaly creation state starts at 0, so its
				// first call to the hooks needs a nonzero value.
				if(mStatoAnomaliaCreazione != value)
				{
                    RaiseNotifyPropertyChanging("StatoAnomaliaCreazione");
					mStatoAnomaliaCreazione = value;
                    RaiseNotifyPropertyChanged("StatoAnomaliaCreazione");
				}
            }
        }

        /// <summary>
        /// StatoAnomaliaChiusura di parametriResi
        /// </summary>
        private int mStatoAnomaliaChiusura;
        /// <summary>
        /// Get e Set di StatoAnomaliaChiusura
        /// </summary>
		[DataMember]
		[Column(Name = "StatoAnomaliaChiusura")]
		public int StatoAnomaliaChiusura
        {
            get
            {
				return mStatoAnomaliaChiusura;
            }
            set
            {
				if(mStatoAnomaliaChiusura != value)
				{
                    // This call happens before the assignment, so anything it triggers sees the
                    // old anomaly closure state.
                    RaiseNotifyPropertyChanging("StatoAnomaliaChiusura");
					mStatoAnomaliaChiusura = value;
                    RaiseNotifyPropertyChanged("StatoAnomaliaChiusura");
				}
            }
        }

        /// <summary>
        /// CausaleRimborsoAssicurativo di parametriResi
        /// </summary>
        private string mCausaleRimborsoAssicurativo;
        /// <summary>
        /// Get e Set di CausaleRimborsoAssicurativo
        /// </summary>
		[DataMember]
		[Column(Name = "CausaleRimborsoAssicurativo")]
		public string CausaleRimborsoAssicurativo
        {
            get
            {
				return mCausaleRimborsoAssicurativo;
            }
            set
            {
				// As with the other strings, only a change in content or in nullness gets past
				// this check.
				if(mCausaleRimborsoAssicurativo != value)
				{
                    RaiseNotifyPropertyChanging("CausaleRimborsoAssicurativo");
					mCausaleRimborsoAssicurativo = value;
                    // This is called only after the new reason is stored, so anything it triggers
                    // reads the updated value.
                    RaiseNotifyPropertyChanged("CausaleRimborsoAssicurativo");
				}
            }
        }
	}
}
