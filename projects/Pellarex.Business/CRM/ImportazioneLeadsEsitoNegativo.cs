/*
 * Extends ImportazioneLeadsEsitoPositivo with one integer, IdErrore, so a row of this type carries
 * every inherited lead field plus that value. Its setter uses the same notify-on-change pattern as
 * the base class properties.
 */
#region Using Directives

using Pellarex.EstroAF;
using System.Runtime.Serialization;

#endregion

namespace Pellarex.CRM
{
    /// <summary>
    /// Rappresenta una Registrazione non eseguita durante l'importazione dei leads
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImportazioneLeadsEsitoNegativo : ImportazioneLeadsEsitoPositivo
    {
        #region Declarations
        /// <summary>
        /// Starts at 0 like any int field, so a row whose IdErrore is never assigned reads back as
        /// 0.
        /// </summary>
        private int mIdErrore;

        #endregion

        #region Constructors 

        #endregion

        #region Public Properties

        [DataMember()]
        [Column(Name = "IdErrore")]
        public int IdErrore
        {
            get { return this.mIdErrore; }
            set
            {
                // An equal value returns here without notifications, so assigning the current
                // number again is a no-op.
                if (mIdErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("IdErrore");
                    this.mIdErrore = value;
                    this.RaiseNotifyPropertyChanged("IdErrore");
                }
            }
        }

        #endregion
    }
}
