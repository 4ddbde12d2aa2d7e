/*
 * Report parameters for the analytic processing list: a code range on CodArt of
 * MAGAnagraficaArticoli, with GreatEqual for the lower bound and LessEqual for the upper, plus a
 * TipoLavorazione value. Validation adds nothing.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
	[DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class LavorazioniAnaliticheReportEntity : InvioMailBaseReportEntity
    {
		private string mCodLavorazioneDa;
		private string mCodLavorazioneA;

		protected override void OnIsValid(MessageList messageList)
        {
            
        }
		
		/// <summary>
		/// Lower bound, limited to 10 characters; null is its default value.
		/// </summary>
		[DataMember]
        [StringLen(10)]
        [DataParameter(Group = "RecordSelections", FieldName = "CodArt", TableName = "MAGAnagraficaArticoli", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public string CodLavorazioneDa
        {
            get
            {
                return mCodLavorazioneDa;
            }
            set
            {
                if (mCodLavorazioneDa != value)
                {
                	RaiseNotifyPropertyChanging("CodLavorazioneDa");
                	mCodLavorazioneDa = value;
                    RaiseNotifyPropertyChanged("CodLavorazioneDa");
                }
            }
        }
		
		/// <summary>
		/// Upper bound, inclusive through LessEqual; nothing checks it against CodLavorazioneDa.
		/// </summary>
		[DataMember]
        [StringLen(10)]
        [DataParameter(Group = "RecordSelections", FieldName = "CodArt", TableName = "MAGAnagraficaArticoli", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public string CodLavorazioneA
        {
            get
            {
                return mCodLavorazioneA;
            }
            set
            {
                if (mCodLavorazioneA != value)
                {
                	RaiseNotifyPropertyChanging("CodLavorazioneA");
                	mCodLavorazioneA = value;
                    RaiseNotifyPropertyChanged("CodLavorazioneA");
                }
            }
        }
		
		/// <summary>
		/// A plain auto-property, so unlike the others it raises no change notifications and has no
		/// DataParameter; its default is the enum's zero value.
		/// </summary>
		[DataMember]
        public TipoFaseProduzione TipoLavorazione
        {
            get;
			set;
        }
		
		public LavorazioniAnaliticheReportEntity()
        {
			
        }
    }
}
