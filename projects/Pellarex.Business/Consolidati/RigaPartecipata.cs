/*
 * Represents one company row offered for preselection as a temp-table item. Its four properties
 * are filled from the columns named in their Column attributes. Each setter notifies through the
 * base class only when the value actually changes, raising changing before the store and changed
 * after it. Unlike the other three properties, TipoAzienda also carries a DataMember attribute.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// Riga partecipata (azienda) dal controllo EDI_ElencoAziendeController per la preselezione
    /// </summary>
    public class RigaPartecipata
        : AbstractTempTableItem
    {
		#region Entity properties

		#region Azienda
		/// <summary>
		/// Codice dell'azienda
		/// </summary>
		[Column(Name = ("CodAzienda"))]
        public string Azienda
        {
            // The code comes from the CodAzienda column. This is the same column name that
            // TestaPartecipazione.Azienda reads, so both row types take the company code from
            // identically named columns.
            get { return mAzienda; }
            set
            {
                if (mAzienda != value)
                {
                    RaiseNotifyPropertyChanging("Azienda");
                    mAzienda = value;
                    RaiseNotifyPropertyChanged("Azienda");
                }
            }
        }
        private string mAzienda;

		#endregion
		#region Descrizione
		/// <summary>
		/// Descrizione dell'azienda
		/// </summary>
		[Column(Name = ("Descrizione"))]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // String != is ordinal value equality: "abc" and "ABC" differ, so a change of case
                // alone raises both events.
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        private string mDescrizione;
        #endregion
        #region TipoAzienda
        /// <summary>
        /// Tipologia azienda dell'azienda
        /// </summary>
        [DataMember]
        [Column(Name = ("TipoAzienda"))]
        public TipologiaAzienda TipoAzienda
        {
            get { return mTipoAzienda; }
            set
            {
                // Enum values compare by their underlying number, and nothing checks range, so a
                // numeric value with no declared TipologiaAzienda member is stored like any other.
                if (mTipoAzienda != value)
                {
                    RaiseNotifyPropertyChanging("TipoAzienda");
                    mTipoAzienda = value;
                    RaiseNotifyPropertyChanged("TipoAzienda");
                }
            }
        }
        private TipologiaAzienda mTipoAzienda;
        #endregion
        #region NomeSocieta
        /// <summary>
        /// Societa appartenenza azienda
        /// </summary>
        [Column(Name = ("NomeSocieta"))]
        public string NomeSocieta
        {
            // The column name NomeSocieta is shared with TestaPartecipazione.NomeSocieta.
            get { return mNomeSocieta; }
            set
            {
                if (mNomeSocieta != value)
                {
                    RaiseNotifyPropertyChanging("NomeSocieta");
                    mNomeSocieta = value;
                    RaiseNotifyPropertyChanged("NomeSocieta");
                }
            }
        }
        private string mNomeSocieta;

		#endregion




		#endregion
    }
}
