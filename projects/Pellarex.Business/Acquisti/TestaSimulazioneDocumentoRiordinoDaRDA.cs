/*
 * Adds a supplier name and a document type to TestaSimulazioneDocumento. Values enter only through
 * the setters, which compare with the stored field. Only on a real change do they raise Changing,
 * assign, then raise Changed. Neither property depends on the other.
 */
namespace Pellarex.Acquisti
{
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using System;
    using System.CodeDom.Compiler;
    using System.Runtime.Serialization;

    [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class TestaSimulazioneDocumentoRiordinoDaRDA : TestaSimulazioneDocumento
    {
        private string mRagioneSocialeFornitore;
        private Pellarex.Enum.TipologiaDocumento mTipoDocumento;

        [Column(Name="RagioneSocialeFornitore"), DataMember]
        public string RagioneSocialeFornitore
        {
            get => 
                this.mRagioneSocialeFornitore;
            set
            {
                if (this.mRagioneSocialeFornitore != value)
                {
                    base.RaiseNotifyPropertyChanging("RagioneSocialeFornitore");
                    this.mRagioneSocialeFornitore = value;
                    base.RaiseNotifyPropertyChanged("RagioneSocialeFornitore");
                }
            }
        }

        /// <summary>
        /// Until assigned, this holds the zero value of TipologiaDocumento, and assigning that
        /// value to a new instance raises no notification.
        /// </summary>
        [DataMember, Column(Name="TipoDocumento")]
        public Pellarex.Enum.TipologiaDocumento TipoDocumento
        {
            get => 
                this.mTipoDocumento;
            set
            {
                // Enum values are compared by their underlying numbers, so two names that share a
                // number count as the same value.
                if (this.mTipoDocumento != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    base.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }
    }
}
