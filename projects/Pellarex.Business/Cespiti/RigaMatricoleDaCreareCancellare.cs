/*
 * Describes one row of the matricole create/delete list: several text codes, a description and an
 * integer purchase quantity. It is a serializable AbstractTempTableItem in which most Column names
 * differ from the property names. Every setter skips unchanged values and otherwise stores the
 * field between a changing and a changed notification.
 */
using Pellarex.EstroAF;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using System.Windows.Markup;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Entità RigaMatricoleDaCreareCancellare: Generazione Matricole Cespiti
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaMatricoleDaCreareCancellare : AbstractTempTableItem
    {

        //****************************
        // Proprietà  
        //****************************

        #region CodCespite

        private string mCodCespite;

        /// <summary>
        /// The column name is Cespite, not CodCespite. The Column attribute carries the mapping,
        /// while the notification strings use the property name, so renaming either side must leave
        /// the other untouched.
        /// </summary>
        [DataMember]
        [Column(Name = "Cespite")]
        public string CodCespite
        {
            get { return mCodCespite; }
            set
            {
                if (mCodCespite != value)
                {
                    RaiseNotifyPropertyChanging("CodCespite");
                    mCodCespite = value;
                    RaiseNotifyPropertyChanged("CodCespite");
                }
            }
        }
        #endregion
        #region Descrizione

        private string mDescrizione;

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
        #endregion

        #region CespiteMatricola

        private string mCespiteMatricola;

        /// <summary>
        /// Tagged with the shortened column CespiteMatr; keep that literal as it is when renaming
        /// the property.
        /// </summary>
        [DataMember]
        [Column(Name = "CespiteMatr")]
        public string CespiteMatricola
        {
            get { return mCespiteMatricola; }
            set
            {
                if (mCespiteMatricola != value)
                {
                    RaiseNotifyPropertyChanging("CespiteMatricola");
                    mCespiteMatricola = value;
                    RaiseNotifyPropertyChanged("CespiteMatricola");
                }
            }
        }
        #endregion

        #region Classe

        private string mClasse;

        /// <summary>
        /// Property Classe maps to CodClasseCespite, the same pattern as SottoClasse to
        /// CodSottoClasseCespite below. The property names match the filter names of
        /// GenerazioneMatricoleEntity, while the columns keep their own names.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasseCespite")]
        public string Classe
        {
            get { return mClasse; }
            set
            {
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }
        #endregion

        #region AnagraficaCespite

        private string mAnagraficaCespite;

        /// <summary>
        /// AnagraficaCespite is tagged with column CodArt, a name sharing nothing with the property
        /// name, which makes this mapping easy to break in a rename.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string AnagraficaCespite
        {
            get { return mAnagraficaCespite; }
            set
            {
                if (mAnagraficaCespite != value)
                {
                    RaiseNotifyPropertyChanging("AnagraficaCespite");
                    mAnagraficaCespite = value;
                    RaiseNotifyPropertyChanged("AnagraficaCespite");
                }
            }
        }
        #endregion
        #region SottoClasse

        private string mSottoClasse;

        [DataMember]
        [Column(Name = "CodSottoClasseCespite")]
        public string SottoClasse
        {
            get { return mSottoClasse; }
            set
            {
                if (mSottoClasse != value)
                {
                    RaiseNotifyPropertyChanging("SottoClasse");
                    mSottoClasse = value;
                    RaiseNotifyPropertyChanged("SottoClasse");
                }
            }
        }
        #endregion
        #region QtaAcquisto

        private int mQtaAcquisto;

        /// <summary>
        /// An int with no range check: it starts at 0 on a new row and accepts negative values, and
        /// assigning 0 to a fresh row raises no notification.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaAcquisto")]
        public int QtaAcquisto
        {
            get { return mQtaAcquisto; }
            set
            {
                if (mQtaAcquisto != value)
                {
                    RaiseNotifyPropertyChanging("QtaAcquisto");
                    mQtaAcquisto = value;
                    RaiseNotifyPropertyChanged("QtaAcquisto");
                }
            }
        }
        #endregion


    }
}
