/*
 * Represents one record, identified by the CodCauTrasporto column, built on AbstractCardEntity
 * with change-checked notifying properties mapped through EstroAF.Column and serialized through
 * DataMember; OnIsValid rejects a blank description.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CausaliTrasportoEntity : AbstractCardEntity
    {
        #region Attributi
        private string mCausaleTrasporto;
        private string mDescrizione;
        private bool mNoCanc;
        private bool mPredefinito;
        #endregion

        /// <summary>
        /// Treats null, empty and whitespace-only text alike, so "   " is rejected; this
        /// MessageItem passes the property name where the sibling entities pass a MessageType.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (string.IsNullOrWhiteSpace(Descrizione))
                messageList.Add(new MessageItem("Impostare la descrizione", -1, nameof(Descrizione)));
        }

        #region Proprietà
        [EstroAF.Column(Name = "CodCauTrasporto")]
        [DataMember()]
        public string CausaleTrasporto { get { return this.mCausaleTrasporto; } set { if (this.mCausaleTrasporto != value) { this.RaiseNotifyPropertyChanging("CausaleTrasporto"); this.mCausaleTrasporto = value; this.RaiseNotifyPropertyChanged("CausaleTrasporto"); } } }

        /// <summary>
        /// Carries both Required and its own OnIsValid check.
        /// </summary>
        [EstroAF.Column(Name = "Descrizione")]
        [DataMember()]
        [EstroAF.Required(Title = "Descrizione")]
        public string Descrizione { get { return this.mDescrizione; } set { if (this.mDescrizione != value) { this.RaiseNotifyPropertyChanging("Descrizione"); this.mDescrizione = value; this.RaiseNotifyPropertyChanged("Descrizione"); } } }

        [EstroAF.Column(Name = "NoCanc")]
        [DataMember()]
        public Boolean NoCanc { get { return this.mNoCanc; } set { if (this.mNoCanc != value) { this.RaiseNotifyPropertyChanging("NoCanc"); this.mNoCanc = value; this.RaiseNotifyPropertyChanged("NoCanc"); } } }

        /// <summary>
        /// Boolean stored in the Predefinito column; this class does not check it.
        /// </summary>
        [EstroAF.Column(Name = "Predefinito")]
        [DataMember()]
        public Boolean Predefinito { get { return this.mPredefinito; } set { if (this.mPredefinito != value) { this.RaiseNotifyPropertyChanging("Predefinito"); this.mPredefinito = value; this.RaiseNotifyPropertyChanged("Predefinito"); } } }

        #endregion
    }
}
