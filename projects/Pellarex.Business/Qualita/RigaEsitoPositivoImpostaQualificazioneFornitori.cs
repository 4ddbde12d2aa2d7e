/*
 * Describes one row of a temp table that links a registry entry to a qualification class and an
 * article, for use as an AbstractTempTableItem. Column attributes map each property to a column
 * name, and every setter raises changing and changed notifications only when the value actually
 * differs.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Qualita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaEsitoPositivoImpostaQualificazioneFornitori : AbstractTempTableItem
    {
        /// <summary>
        /// Fields start at 0 or null until the row is filled from its columns or set directly.
        /// </summary>
        private int mIdAnagrafica;
        private string mRagioneSociale;
        private string mClasseQualificazione;
        private string mArticolo;
        private string mDescrizione;

        /// <summary>
        /// Column names must match the source columns exactly; this one uses the property name
        /// unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    // The changing notification is raised before the write so handlers still see
                    // the old id.
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }

            }
        }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
        /// <summary>
        /// The property name differs from its column: it maps to CodClasseQualificazione, so
        /// renaming either side breaks the mapping.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasseQualificazione")]
        public string ClasseQualificazione
        {
            get { return mClasseQualificazione; }
            set
            {
                if (mClasseQualificazione != value)
                {
                    RaiseNotifyPropertyChanging("ClasseQualificazione");
                    mClasseQualificazione = value;
                    RaiseNotifyPropertyChanged("ClasseQualificazione");
                }
            }
        }

        /// <summary>
        /// Maps to column CodArt, not Articolo.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }
        /// <summary>
        /// String comparison is by value, so assigning an equal string with a different reference
        /// raises no notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

    }
}
