/*
 * Holds the data of a modal entity: a document type, a TestaProduzione flag, variant category
 * codes, an observable list of LottiDettagliEntity.RigaDettaglioEvasione rows, a PrelievoWIP flag
 * and an article code. TipoDocumento, RigheDettaglioEvasione, PrelievoWIP and Articolo raise
 * changing and changed notifications only on a real change. TipoFamiglia, TestaProduzione and
 * CodiciCategorieVarianti are auto-properties that notify nobody.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Widgets
{
	/// <summary>
	/// No Namespace is given, so this contract uses the serializer's default namespace derived from
	/// the CLR namespace, unlike the widget entities beside it.
	/// </summary>
	[DataContract]
	public class DettagliEvasioneModalEntity : AbstractModalEntity
	{
        private const int LUNGHEZZA_CAMPO = 10;
		private TipologiaDocumento mTipoDocumento;
		private ObservableList<LottiDettagliEntity.RigaDettaglioEvasione> mRigheDettaglioEvasione;
        private bool mPrelievoWIP;
        private string mArticolo;

        /// <summary>
        /// Adds nothing to messageList, so this entity contributes no validation messages of its
        /// own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        [DataMember]
		public TipoFamigliaDocumento TipoFamiglia { set; get; }


        /// <summary>
        /// TipologiaDocumento Enum
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        [DataMember]
        public bool TestaProduzione { get; set; }

		[DataMember]
		public Common.CodiciVariantiArticolo CodiciCategorieVarianti { set; get; }

		[DataMember]
		public ObservableList<LottiDettagliEntity.RigaDettaglioEvasione> RigheDettaglioEvasione
		{
			get { return mRigheDettaglioEvasione; }
			set
			{
				if (mRigheDettaglioEvasione != value)
				{
					this.RaiseNotifyPropertyChanging("RigheDettaglioEvasione");
					mRigheDettaglioEvasione = value;
					this.RaiseNotifyPropertyChanged("RigheDettaglioEvasione");
				}
			}
		}

        /// <summary>
        /// The serialized name is OP33, independent of the property name. Changing it breaks
        /// exchange with peers that use the current contract.
        /// </summary>
        [DataMember(Name = "OP33")]
        [Column(Name = "PrelievoWIP")]
        public bool PrelievoWIP
        {
            get { return mPrelievoWIP; }
            set
            {
                if (mPrelievoWIP != value)
                {
                    this.RaiseNotifyPropertyChanging("PrelievoWIP");
                    mPrelievoWIP = value;
                    this.RaiseNotifyPropertyChanged("PrelievoWIP");
                }
            }
        }

		[DataMember]
		public string Articolo
		{
			get { return mArticolo; }
			set
			{
				if (mArticolo != value)
				{
					this.RaiseNotifyPropertyChanging("Articolo");
					mArticolo = value;
					this.RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}

		/// <summary>
		/// Assigns through the auto-property, so no change notification is raised. Being virtual,
		/// it lets derived classes add work around the assignment.
		/// </summary>
		public virtual void AssegnaCodiciCategorieVarianti(Common.CodiciVariantiArticolo codiciCategorieVarianti)
		{
			CodiciCategorieVarianti = codiciCategorieVarianti;
		}
	}
}
