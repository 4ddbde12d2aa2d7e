/*
 * A wizard entity whose states are Filtri, Selezione and Esito. It holds TipoAzioneConservazione,
 * Anno and TipoMacroClasse along with several TempTable and TempTable1N result sets. The first six
 * properties raise changing and changed notifications around the field write, and only when the
 * value differs. The four DataLayer result properties are auto-properties and raise no
 * notifications. All ten properties are data members.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ConservazioneSostitutivaEntity : AbstractWizardEntity
	{
		private TipoAzioneConservazione mTipoAzioneConservazione;
        [DataMember]
        public TipoAzioneConservazione TipoAzioneConservazione
        {
            get { return mTipoAzioneConservazione; }
            set
            {
                // Enum comparison is by underlying value. A freshly created entity holds the
                // enum's zero value, so assigning that value raises nothing.
                if (mTipoAzioneConservazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoAzioneConservazione");
                    mTipoAzioneConservazione = value;
                    this.RaiseNotifyPropertyChanged("TipoAzioneConservazione");
                }
            }
        }
        private int mAnno;
        [DataMember]
        public int Anno
        {
            get { return mAnno; }
            set
            {
                // A plain int with no range check here; it is 0 on a new instance, and assigning 0
                // again is a no-op.
                if (mAnno != value)
                {
                    this.RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }
        private TipoMacroClasse mTipoMacroClasse;
        [DataMember]
        public TipoMacroClasse TipoMacroClasse
        {
            get { return mTipoMacroClasse; }
            set
            {
                if (mTipoMacroClasse != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoMacroClasse");
                    mTipoMacroClasse = value;
                    this.RaiseNotifyPropertyChanged("TipoMacroClasse");
                }
            }
        }

        private TempTable mRigheDocumentiConservazioneSostitutiva;
        [DataMember]
        public TempTable RigheDocumentiConservazioneSostitutiva
        {
            get { return mRigheDocumentiConservazioneSostitutiva; }
            set
            {
                // Tables compare with !=, which is a reference check unless TempTable overloads
                // it. Replacing a table notifies, but edits made inside the current table do not
                // pass through this setter.
                if (mRigheDocumentiConservazioneSostitutiva != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheDocumentiConservazioneSostitutiva");
                    mRigheDocumentiConservazioneSostitutiva = value;
                    this.RaiseNotifyPropertyChanged("RigheDocumentiConservazioneSostitutiva");
                }
            }
        }

        private TempTable mEsitoPositivo;
        [DataMember]
        public TempTable EsitoPositivo
        {
            get { return mEsitoPositivo; }
            set
            {
                if (mEsitoPositivo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoPositivo");
                    mEsitoPositivo = value;
                    this.RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }

        private TempTable1N mEsitoNegativo;
        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get { return mEsitoNegativo; }
            set
            {
                if (mEsitoNegativo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo = value;
                    this.RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }

        /// <summary>
        /// These four are auto-properties, so assigning them raises no property notifications and
        /// listeners for changes will not see them.
        /// </summary>
        [DataMember]
        public TempTable EsitoPositivoInvioDataLayer { get; set; }
        [DataMember]
        public TempTable1N EsitoNegativoInvioDataLayer { get; set; }
        [DataMember]
        public TempTable EsitoPositivoAggiornamentoStatoDataLayer { get; set; }
        [DataMember]
        public TempTable1N EsitoNegativoAggiornamentoStatoDataLayer { get; set; }

		/// <summary>
		/// Returns a new list on each call, so a caller that edits it cannot alter the state names
		/// seen by later calls.
		/// </summary>
		protected override System.Collections.Generic.List<string> GetEntityStates()
        {
            return new List<string> { "Filtri", "Selezione", "Esito" };
        }
    }
}
