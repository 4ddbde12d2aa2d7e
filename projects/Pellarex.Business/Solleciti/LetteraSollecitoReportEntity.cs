/*
 * Describes the reminder-letter print, with TipoStampa fixed to LetteraSollecito and four
 * properties feeding the report. Citta is sent as a formula named CittaDitta. IdAgente,
 * CategoriaCliente and Area become equality record selections on fields of STDAnagraficaClienti.
 * They sit beside the inherited IdAnagrafica selection, which targets COGSollecitiRighe instead.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Solleciti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class LetteraSollecitoReportEntity : StampeSollecitiReportEntity
    {
        #region IValidable

        protected override void OnIsValid(MessageList messageList) { }

        #endregion

        public override TipoStampaSolleciti TipoStampa => TipoStampaSolleciti.LetteraSollecito;

        private string mCitta;
        private int mIdAgente;
        private string mCategoriaCliente;
        private string mArea;

        /// <summary>
        /// The formula name CittaDitta differs from the property name. Renaming the property leaves
        /// the formula name as it is, while changing Name changes which formula receives the value.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "CittaDitta")]
        public string Citta
        {
            get { return this.mCitta; }
            set
            {
                if (mCitta == value) return;
                this.RaiseNotifyPropertyChanging("Citta");
                this.mCitta = value;
                this.RaiseNotifyPropertyChanged("Citta");
            }
        }
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "IdAgente", TableName = "STDAnagraficaClienti", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public int IdAgente
		{
			get
			{
				return this.mIdAgente;
			}
			set
			{
				if (this.mIdAgente != value)
				{
					this.RaiseNotifyPropertyChanging("IdAgente");
					this.mIdAgente = value;
					this.RaiseNotifyPropertyChanged("IdAgente");
				}
			}
		}

        /// <summary>
        /// Property and field names differ here: CategoriaCliente filters CodCatCliente, and Area
        /// below filters CodArea. Each carries IgnoreIfDefault; the default is null for these
        /// strings and 0 for IdAgente.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodCatCliente", TableName = "STDAnagraficaClienti", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string CategoriaCliente
		{
			get
			{
				return this.mCategoriaCliente;
			}
			set
			{
				if (this.mCategoriaCliente != value)
				{
					this.RaiseNotifyPropertyChanging("CategoriaCliente");
					this.mCategoriaCliente = value;
					this.RaiseNotifyPropertyChanged("CategoriaCliente");
				}
			}
		}

        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodArea", TableName = "STDAnagraficaClienti", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string Area
		{
			get
			{
				return this.mArea;
			}
			set
			{
				if (this.mArea != value)
				{
					this.RaiseNotifyPropertyChanging("Area");
					this.mArea = value;
					this.RaiseNotifyPropertyChanged("Area");
				}
			}
		}
    }

}
