using System;

using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Classe utilizzata per stampa i documenti di tipo Lista di Prelievo per Produzione
    /// della distinta base passati in input dalla classe di elaborazione.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ListaPrelievoReportEntity : CategorieArticoliRptEntity
    {
        /// <summary>
        /// Sent as a report formula under this Name, which must match the one used in the layout.
        /// </summary>
        private Boolean mMostraTotali;
        /// <summary>
        /// Mostra o nasconde i totali del documento di Lista
        /// di Prelievo
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "MostraTotali")]
        public bool MostraTotali
        {
            get { return mMostraTotali; }
            set
            {
                if (mMostraTotali != value)
                {
                    this.RaiseNotifyPropertyChanging("MostraTotali");
                    mMostraTotali = value;
                    this.RaiseNotifyPropertyChanged("MostraTotali");
                }
            }
        }

        /// <summary>
        /// Has no DataParameter, so it is not passed to the report by attribute.
        /// </summary>
        private Boolean mSoloSelezione;
        /// <summary>
        /// Definisce se i record devono essere filtrati in base all'entità.
        /// </summary>
        [DataMember]
        public bool SoloSelezione
        {
            get { return mSoloSelezione; }
            set
            {
                if (mSoloSelezione != value)
                {
                    this.RaiseNotifyPropertyChanging("SoloSelezione");
                    mSoloSelezione = value;
                    this.RaiseNotifyPropertyChanged("SoloSelezione");
                }
            }
        }

        private bool mConsideraArticoliNoMagazzino;
        /// <summary>
        /// Considera gli articoli non a magazzino nel calcolo della lista di prelievo.
        /// </summary>
        [DataMember]
        public bool ConsideraArticoliNoMagazzino
        {
            get { return mConsideraArticoliNoMagazzino; }
            set
            {
                if (mConsideraArticoliNoMagazzino != value)
                {
                    this.RaiseNotifyPropertyChanging("ConsideraArticoliNoMagazzino");
                    mConsideraArticoliNoMagazzino = value; 
                    this.RaiseNotifyPropertyChanged("ConsideraArticoliNoMagazzino");
                }
            }
        }

        /// <summary>
        /// Holds the document rows for the list. It is a data member, so it travels with the
        /// entity.
        /// </summary>
        private TempTable mRigheDocumenti;
        [DataMember]
        public TempTable RigheDocumenti
        {
            get { return mRigheDocumenti; }
            set
            {
                if (mRigheDocumenti != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheDocumenti");
                    mRigheDocumenti = value;
                    this.RaiseNotifyPropertyChanged("RigheDocumenti");
                }
            }
        }

        /// <summary>
        /// Verifica se l'entità è valida.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {            
        }
    }

    /// <summary>
    /// Carries the same flag as ListaPrelievoReportEntity.ConsideraArticoliNoMagazzino, but as a
    /// plain auto-property with no change events.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ListaPrelievoParametri
    {
        [DataMember]
        public bool ConsideraArticoliNoMagazzino { get; set; }
    }

}
