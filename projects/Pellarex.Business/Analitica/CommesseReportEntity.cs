/*
 * Report parameters for the job list. Every property except SoloAperte is declared as a
 * RecordSelections parameter on ANACommesse with IgnoreIfDefault, so the selection comes from the
 * attributes, not from code here. The code and status match with Equal, the validity dates form a
 * window with GreatEqual on the start and LessEqual on the end, and the customer matches by id.
 * OnIsValid adds no checks, so any field may stay at its default.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class CommesseReportEntity : InvioMailBaseReportEntity
    {
		
		/// <summary>
		/// Defaults are null for the strings, DateTime.MinValue for the dates, 0 for the customer
		/// id and false for SoloAperte.
		/// </summary>
		private string mCodCommessa;
        private DateTime mInizioValidita;
        private DateTime mFineValidita;
        private int mIdCliente;
        private bool mSoloAperte;
        private string mCodStato;

		protected override void OnIsValid(MessageList messageList)
        {
            
        }
		
		/// <summary>
		/// Mapped from a source property with the same name, CodCommessa, and limited to 20
		/// characters.
		/// </summary>
		[DataMember, MapInputProperty(SourcePropertyName = "CodCommessa"), StringLen(20)]
        [DataParameter(Group = "RecordSelections", FieldName = "CodCommessa", TableName = "ANACommesse", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string CodCommessa
        {
            get
            {
                return mCodCommessa;
            }
            set
            {
                if (mCodCommessa != value)
                {
                	RaiseNotifyPropertyChanging("CodCommessa");
                	mCodCommessa = value;
                    RaiseNotifyPropertyChanged("CodCommessa");
                }
            }
        }
		
		/// <summary>
		/// Keeps jobs whose InizioValidita falls on or after this value.
		/// </summary>
		[DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "InizioValidita", TableName = "ANACommesse", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public DateTime InizioValidita
        {
            get
            {
                return mInizioValidita;
            }
            set
            {
                if (mInizioValidita != value)
                {
                	RaiseNotifyPropertyChanging("InizioValidita");
                	mInizioValidita = value;
                    RaiseNotifyPropertyChanged("InizioValidita");
                }
            }
        }
		
		/// <summary>
		/// Keeps jobs whose FineValidita falls on or before this value; with InizioValidita it
		/// selects jobs lying wholly inside the window.
		/// </summary>
		[DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "FineValidita", TableName = "ANACommesse", Operator= Operator.LessEqual , IgnoreIfDefault = true) ]
        public DateTime FineValidita
        {
            get
            {
                return mFineValidita;
            }
            set
            {
                if (mFineValidita != value)
                {
                	RaiseNotifyPropertyChanging("FineValidita");
                	mFineValidita = value;
                    RaiseNotifyPropertyChanged("FineValidita");
                }
            }
        }
		
		/// <summary>
		/// Matched with Equal; as an int, its default value is 0.
		/// </summary>
		[DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "IdCliente", TableName = "ANACommesse", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public int IdCliente
        {
            get
            {
                return mIdCliente;
            }
            set
            {
                if (mIdCliente != value)
                {
                	RaiseNotifyPropertyChanging("IdCliente");
                	mIdCliente = value;
                    RaiseNotifyPropertyChanged("IdCliente");
                }
            }
        }
		
		/// <summary>
		/// Has no DataParameter attribute, so it is not part of the selection declared by the
		/// attributes and is only serialized.
		/// </summary>
		[DataMember]
        public bool SoloAperte
        {
            get
            {
                return mSoloAperte;
            }
            set
            {
                if (mSoloAperte != value)
                {
                	RaiseNotifyPropertyChanging("SoloAperte");
                	mSoloAperte = value;
                    RaiseNotifyPropertyChanged("SoloAperte");
                }
            }
        }
		
		/// <summary>
		/// Status code matched with Equal on CodStato; unlike CodCommessa, it declares no StringLen
		/// limit.
		/// </summary>
		[DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodStato", TableName = "ANACommesse", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string CodStato
        {
            get
            {
                return mCodStato;
            }
            set
            {
                if (mCodStato != value)
                {
                	RaiseNotifyPropertyChanging("CodStato");
                	mCodStato = value;
                    RaiseNotifyPropertyChanged("CodStato");
                }
            }
        }
		
		public CommesseReportEntity()
        {
			
        }
    }
}
