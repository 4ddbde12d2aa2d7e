/*
 * Carries the parameters for printing the agent commission matrix, on top of the mail-sending
 * report base entity. Each of the four category codes is copied from an input property of the same
 * name. Each then becomes an equality filter on a field of STDProvvigioniPerCategorie in the
 * RecordSelections group. All four are marked IgnoreIfDefault and limited to ten characters by
 * StringLen.
 */
namespace Pellarex.Agenti
{
    using System.Runtime.Serialization;
    using Pellarex.Agenti;
    using Pellarex.Common;
    using Pellarex.EstroAF;

    ///<summary>
    /// Parametri per la stampa della matrice provvigioni agenti
    ///</summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class MatriceProvvigioneAgenteReportEntity : InvioMailBaseReportEntity
    {
        private string mCategoriaAgente;
   private string mCategoriaCliente;
   private string mCategoriaProvvigione;
   private string mCategoriaProvvigioneArticolo;
   	/// <summary>
   	/// The parameter names match the property names, but the filtered fields differ. In property
   	/// order they are CodCatAgente, CodCatCliente, CodCatProvv and CodCatProvvArt.
   	/// </summary>
   	[DataMember]
	[MapInputProperty(SourcePropertyName="CategoriaAgente")]
		[DataParameter(Group="RecordSelections", Name="CategoriaAgente", IgnoreIfDefault=true, TableName="STDProvvigioniPerCategorie", FieldName="CodCatAgente", Operator=Operator.Equal)]
		[StringLen(10)]
		public string CategoriaAgente
		{
			get { return mCategoriaAgente; }
			set
			{
				// String inequality compares content, so reassigning an equal code raises no
				// notification; the other three setters behave the same way.
				if (mCategoriaAgente != value)
				{
					RaiseNotifyPropertyChanging("CategoriaAgente");
					mCategoriaAgente = value;
					RaiseNotifyPropertyChanged("CategoriaAgente");
				}
			}
		}
	
	[DataMember]
	[MapInputProperty(SourcePropertyName="CategoriaCliente")]
		[DataParameter(Group="RecordSelections", Name="CategoriaCliente", IgnoreIfDefault=true, TableName="STDProvvigioniPerCategorie", FieldName="CodCatCliente", Operator=Operator.Equal)]
		[StringLen(10)]
		public string CategoriaCliente
		{
			get { return mCategoriaCliente; }
			set
			{
				if (mCategoriaCliente != value)
				{
					RaiseNotifyPropertyChanging("CategoriaCliente");
					mCategoriaCliente = value;
					RaiseNotifyPropertyChanged("CategoriaCliente");
				}
			}
		}
	
	[DataMember]
	[MapInputProperty(SourcePropertyName="CategoriaProvvigione")]
		[DataParameter(Group="RecordSelections", Name="CategoriaProvvigione", IgnoreIfDefault=true, TableName="STDProvvigioniPerCategorie", FieldName="CodCatProvv", Operator=Operator.Equal)]
		[StringLen(10)]
		public string CategoriaProvvigione
		{
			get { return mCategoriaProvvigione; }
			set
			{
				if (mCategoriaProvvigione != value)
				{
					RaiseNotifyPropertyChanging("CategoriaProvvigione");
					mCategoriaProvvigione = value;
					RaiseNotifyPropertyChanged("CategoriaProvvigione");
				}
			}
		}
	
	[DataMember]
	[MapInputProperty(SourcePropertyName="CategoriaProvvigioneArticolo")]
		[DataParameter(Group="RecordSelections", Name="CategoriaProvvigioneArticolo", IgnoreIfDefault=true, TableName="STDProvvigioniPerCategorie", FieldName="CodCatProvvArt", Operator=Operator.Equal)]
		[StringLen(10)]
		public string CategoriaProvvigioneArticolo
		{
			get { return mCategoriaProvvigioneArticolo; }
			set
			{
				if (mCategoriaProvvigioneArticolo != value)
				{
					RaiseNotifyPropertyChanging("CategoriaProvvigioneArticolo");
					mCategoriaProvvigioneArticolo = value;
					RaiseNotifyPropertyChanged("CategoriaProvvigioneArticolo");
				}
			}
		}
	
 

        /// <summary>
        /// Only defers to the base report entity. The ten-character limits come from the StringLen
        /// attributes, not from code here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
