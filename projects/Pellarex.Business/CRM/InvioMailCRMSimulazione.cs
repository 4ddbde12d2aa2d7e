/*
 * Represents one row of a mail simulation with a registry type and id, a description and an Entita
 * text, stored as a temp-table item whose Column names match the property names. Each property
 * raises changing and changed notifications around its store.
 */
namespace Pellarex.CRM
{
    using Pellarex.EstroAF;
    using Pellarex.Enum;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class InvioMailCRMSimulazione : AbstractTempTableItem
    {
        #region Field Members

        private TipoAnagrafica mTipoAnagrafica;
        private int mIdAnagrafica;
        private string mDescrizione;
        private string mEntita;

        #endregion Field Members

        #region Present Members

        /// <summary>
        /// TipoAnagrafica together with IdAnagrafica is the same pair of values that
        /// KeyMailCRMModificate carries.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "TipoAnagrafica")]
        public TipoAnagrafica TipoAnagrafica
        {
            get { return mTipoAnagrafica; }

            set
            {
                if (mTipoAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }
        [System.Runtime.Serialization.DataMember, Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                // int comparison is by value, so setting the same id twice raises the
                // notifications only the first time.
                if (mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        [System.Runtime.Serialization.DataMember, Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    // String != compares content, not reference, so an equal string from another
                    // source raises nothing; null and empty count as different.
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        [System.Runtime.Serialization.DataMember, Column(Name = "Entita")]
        public string Entita
        {
            get { return mEntita; }
            set
            {
                if (mEntita != value)
                {
                    // Changing is raised before the store and Changed after, as in every setter of
                    // this type.
                    this.RaiseNotifyPropertyChanging("Entita");
                    mEntita = value;
                    this.RaiseNotifyPropertyChanged("Entita");
                }
            }
        }

        #endregion
    }
}
