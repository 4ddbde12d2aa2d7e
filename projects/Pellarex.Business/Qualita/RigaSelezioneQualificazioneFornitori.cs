/*
 * Describes one row of a temp table of suppliers to be qualified, as an AbstractTempTableItem.
 * Each row carries a relation key, a registry id, the company name, the current qualification
 * class, and an article with its description. Column attributes tie each property to a column
 * name. Setters compare first and raise changing then changed notifications only on a real change,
 * so assigning the same value again stays silent.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Qualita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaSelezioneQualificazioneFornitori : AbstractTempTableItem
    {
        /// <summary>
        /// All fields start at their defaults: 0 for the two int keys and null for the strings.
        /// </summary>
        private int mChiaveRelazione;
        private int mIdAnagrafica;
        private string mRagioneSociale;
        private string mClasseQualificazioneAttuale;
        private string mArticolo;
        private string mDescrizione;

        /// <summary>
        /// This row's key column; unlike the positive-outcome row, which has no such column, rows
        /// here carry it alongside IdAnagrafica.
        /// </summary>
        [DataMember]
        [Column(Name = "ChiaveRelazione")]
        public int ChiaveRelazione
        {
            get { return mChiaveRelazione; }
            set
            {
                if (mChiaveRelazione != value)
                {
                    RaiseNotifyPropertyChanging("ChiaveRelazione");
                    mChiaveRelazione = value;
                    RaiseNotifyPropertyChanged("ChiaveRelazione");
                }

            }
        }

        /// <summary>
        /// The same column name, IdAnagrafica, is used by the positive-outcome row.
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
        /// Holds the class as it currently stands, mapped to a column of the same name, not to
        /// CodClasseQualificazione like the positive-outcome row.
        /// </summary>
        [DataMember]
        [Column(Name = "ClasseQualificazioneAttuale")]
        public string ClasseQualificazioneAttuale
        {
            get { return mClasseQualificazioneAttuale; }
            set
            {
                if (mClasseQualificazioneAttuale != value)
                {
                    RaiseNotifyPropertyChanging("ClasseQualificazioneAttuale");
                    mClasseQualificazioneAttuale = value;
                    RaiseNotifyPropertyChanged("ClasseQualificazioneAttuale");
                }
            }
        }

        /// <summary>
        /// The property name differs from its column: it maps to CodArt, as in the positive-outcome
        /// row, so the column name must stay in step across both row types.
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
        /// Setter order matters to listeners: the changing notification sees the old description,
        /// and the changed notification sees the new one.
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
