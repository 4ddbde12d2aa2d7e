/*
 * Extends RigaSimulazioneDocumento with DataPresConsegnaConfermata, Cubaggio, NumeroColli,
 * PesoLordo and PesoNetto, each bound to a named column and raising change notifications only when
 * the value actually differs. It has the same fields and column mappings as
 * RigaSimulazioneDocumentoPicking, but the two classes are declared separately, so an edit to one
 * is not reflected in the other.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Vendite
{
    [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class RigaSimulazioneTrasformazioneOfferteVendita : RigaSimulazioneDocumento
    {
        #region Campi Privati
        private DateTime mDataPresConsegnaConfermata;
        private decimal mCubaggio;
        private int mNumeroColli;
        private decimal mPesoLordo;
        private decimal mPesoNetto;
        #endregion

        #region Proprietą Pubbliche
        /// <summary>
        /// Maps to the DataPresConsegna column rather than a column named after the property; it is
        /// the only property here marked NoTemplate.
        /// </summary>
        [DataMember]
        [NoTemplate]
        [Column(Name="DataPresConsegna")]
        public DateTime DataPresConsegnaConfermata
        {
            get { return mDataPresConsegnaConfermata; }
            set { if (mDataPresConsegnaConfermata != value) {  RaiseNotifyPropertyChanging("DataPresConsegnaConfermata"); mDataPresConsegnaConfermata = value; RaiseNotifyPropertyChanged("DataPresConsegnaConfermata"); } }
        }

        [DataMember()]
        [Column(Name="Cubaggio")]
        public decimal Cubaggio
        {
            get { return mCubaggio; }
            set { if (mCubaggio != value) {  RaiseNotifyPropertyChanging("Cubaggio"); mCubaggio = value; RaiseNotifyPropertyChanged("Cubaggio"); } }
        }

        /// <summary>
        /// Bound to the column NrColli even though the property is NumeroColli. The other three
        /// numeric properties use their own names as column names.
        /// </summary>
        [DataMember()]
        [Column(Name="NrColli")]
        public int NumeroColli 
        {
            get { return mNumeroColli; }
            set { if (mNumeroColli != value) {  RaiseNotifyPropertyChanging("NumeroColli"); mNumeroColli = value; RaiseNotifyPropertyChanged("NumeroColli"); } }
        }

        [DataMember()]
        [Column(Name="PesoLordo")]
        public decimal PesoLordo 
        {
            get { return mPesoLordo; }
            set { if (mPesoLordo != value) {  RaiseNotifyPropertyChanging("PesoLordo"); mPesoLordo = value; RaiseNotifyPropertyChanged("PesoLordo"); } }
        }

        [DataMember()]
        [Column(Name="PesoNetto")]
        public decimal PesoNetto 
        {
            get { return mPesoNetto; }
            set { if (mPesoNetto != value) {  RaiseNotifyPropertyChanging("PesoNetto"); mPesoNetto = value; RaiseNotifyPropertyChanged("PesoNetto"); } }
        }
        #endregion
    }
}
