/*
 * Extends TestaSimulazioneDocumento with a Bollettario code and the totals TotaleNumeroColli,
 * TotalePesoNetto, TotalePesoLordo and TotaleCubaggio, each bound to a named column. It has the
 * same members and mappings as TestaSimulazioneDocumentoPicking but is declared separately.
 * Setters notify only when the value really changes.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Vendite
{
    [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class TestaSimulazioneTrasformazioneOfferteVendita : TestaSimulazioneDocumento
    {
        #region Campi Privati
        private string mBollettario;
        private int mTotaleNumeroColli;
        private decimal mTotalePesoNetto;
        private decimal mTotalePesoLordo;
        private decimal mTotaleCubaggio;
        #endregion

        #region Proprietą Pubbliche

        /// <summary>
        /// Bound to the CodBollettario column; StringLen caps it at 10 characters.
        /// </summary>
        [DataMember()]
        [StringLen(10)]
        [Column(Name="CodBollettario")]
        public string Bollettario {
            get {
                return mBollettario; }
            set {
                if (mBollettario != value) {
                    RaiseNotifyPropertyChanging("Bollettario");
                    mBollettario = value;
                    RaiseNotifyPropertyChanged("Bollettario"); }
            }
        }

        /// <summary>
        /// The int total maps to TotaleNrColli, not to a column named after the property.
        /// </summary>
        [DataMember]
        [Column(Name="TotaleNrColli")]
        public int TotaleNumeroColli {
            get {
                return mTotaleNumeroColli; }
            set {
                if (mTotaleNumeroColli != value) {
                    RaiseNotifyPropertyChanging("TotaleNumeroColli");
                    mTotaleNumeroColli = value;
                    RaiseNotifyPropertyChanged("TotaleNumeroColli"); }
            }
        }

        /// <summary>
        /// Because decimal comparison ignores scale, writing 2.50 over a stored 2.5 is treated as
        /// equal: no notification is raised and the old value is kept.
        /// </summary>
        [DataMember()]
        [Column(Name="TotalePesoNetto")]
        public decimal TotalePesoNetto {
            get {
                return mTotalePesoNetto; }
            set {
                if (mTotalePesoNetto != value) {
                    RaiseNotifyPropertyChanging("TotalePesoNetto");
                    mTotalePesoNetto = value;
                    RaiseNotifyPropertyChanged("TotalePesoNetto"); }
            }
        }

        [DataMember()]
        [Column(Name="TotalePesoLordo")]
        public decimal TotalePesoLordo {
            get {
                return mTotalePesoLordo; }
            set {
                if (mTotalePesoLordo != value) {
                    RaiseNotifyPropertyChanging("TotalePesoLordo");
                    mTotalePesoLordo = value;
                    RaiseNotifyPropertyChanged("TotalePesoLordo"); }
            }
        }

        [DataMember()]
        [Column(Name="TotaleCubaggio")]
        public decimal TotaleCubaggio {
            get {
                return mTotaleCubaggio; }
            set {
                if (mTotaleCubaggio != value) {
                    RaiseNotifyPropertyChanging("TotaleCubaggio");
                    mTotaleCubaggio = value;
                    RaiseNotifyPropertyChanged("TotaleCubaggio"); }
            }
        }
        #endregion
    }
}
