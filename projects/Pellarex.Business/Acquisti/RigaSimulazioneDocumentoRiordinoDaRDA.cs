/*
 * Adds to RigaSimulazioneDocumento a confirmed presumed-delivery date, and raises Changing and
 * Changed around each actual change of that date.
 */
namespace Pellarex.Acquisti
{
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using System;
    using System.CodeDom.Compiler;
    using System.Runtime.Serialization;

    [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class RigaSimulazioneDocumentoRiordinoDaRDA : RigaSimulazioneDocumento
    {
        private System.DateTime mDataPresConsegnaConfermata;

        /// <summary>
        /// The Column name DataPresConsegna does not match the property name; until it is set the
        /// date is DateTime.MinValue.
        /// </summary>
        [DataMember, Column(Name="DataPresConsegna"), NoTemplate]
        public System.DateTime DataPresConsegnaConfermata
        {
            get => 
                this.mDataPresConsegnaConfermata;
            set
            {
                // DateTime equality compares ticks only, so a value that differs only in Kind
                // counts as equal and is not stored.
                if (this.mDataPresConsegnaConfermata != value)
                {
                    base.RaiseNotifyPropertyChanging("DataPresConsegnaConfermata");
                    this.mDataPresConsegnaConfermata = value;
                    base.RaiseNotifyPropertyChanged("DataPresConsegnaConfermata");
                }
            }
        }
    }
}
