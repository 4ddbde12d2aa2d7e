/*
 * Holds one header row of a temp table through four properties, three strings and one decimal.
 * Each is exposed for serialization by DataMember and bound to its column by Column, and each
 * setter notifies only when the value really changes.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Header row of the temp table (EsitoNegativo) of the articles whose production order could not be
    /// generated; its error rows (RigaEsitoNegativoGenerazioneOrdini) are tied to it by
    /// RelationInfoErrori.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaEsitoNegativoGenerazioneOrdini : AbstractTempTableItem
    {
        #region Membri privati

        /// <summary>
        /// Nothing here generates or checks this key string. Whatever code fills the error rows
        /// must write the identical string, compared ordinally and case-sensitively, for the
        /// relation to hold.
        /// </summary>
        string mRelationInfoErrori;

        string mCodArt;

        /// <summary>
        /// QtaDaProdurre defaults to 0m and its sign is never checked here.
        /// </summary>
        decimal mQtaDaProdurre;

        string mDescrizione;

        #endregion

        #region Proprietà

        [DataMember]
        [Column(Name = "RelationInfoErrori")]
        public string RelationInfoErrori
        {
            get { return this.mRelationInfoErrori; }
            set
            {
                if (this.mRelationInfoErrori != value)
                {
                    this.RaiseNotifyPropertyChanging("RelationInfoErrori");
                    this.mRelationInfoErrori = value;
                    this.RaiseNotifyPropertyChanged("RelationInfoErrori");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodArt")]
        public string CodArt
        {
            get { return this.mCodArt; }
            set
            {
                if (this.mCodArt != value)
                {
                    this.RaiseNotifyPropertyChanging("CodArt");
                    this.mCodArt = value;
                    this.RaiseNotifyPropertyChanged("CodArt");
                }
            }
        }

        [DataMember]
        [Column(Name = "QtaDaProdurre")]
        public decimal QtaDaProdurre
        {
            get { return this.mQtaDaProdurre; }
            set
            {
                if (this.mQtaDaProdurre != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaDaProdurre");
                    this.mQtaDaProdurre = value;
                    this.RaiseNotifyPropertyChanged("QtaDaProdurre");
                }
            }
        }

        /// <summary>
        /// Descrizione accepts null and empty text alike. The setter treats them as different
        /// values, so switching between them raises notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        #endregion
    }
}
