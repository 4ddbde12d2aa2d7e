/*
 * Entity for a row edit. Descrizione, IdRiga, ValoreUnitario, the four Sconto fields,
 * ImportoSconto, ScontoAValore and TipoRiga use the compare-then-notify setter. NumeroSconti,
 * ScontrinoIvato and CambioDocumentoEDI are plain auto-properties that notify nothing. From
 * outside the class, CambioDocumentoEDI can only be set through SetCambioDocumento.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Magazzino;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://schemas.retail.example/entity")]
	public class PuntoVenditaModificaRigaEntity : AbstractCodeWindowEntity
	{
		/// <summary>
		/// Stored apart from the Sconto1 to Sconto4 fields and never checked against them, so
		/// nothing here limits it to 0 through 4.
		/// </summary>
		[DataMember]
		public short NumeroSconti { get; set; }

		private string mDescrizione;
		[DataMember]
		public string Descrizione { get { return mDescrizione; } set { if (mDescrizione != value) { RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; RaiseNotifyPropertyChanged("Descrizione"); } } }

		private int mIdRiga;
		[DataMember]
		public int IdRiga { get { return mIdRiga; } set { if (mIdRiga != value) { RaiseNotifyPropertyChanging("IdRiga"); mIdRiga = value; RaiseNotifyPropertyChanged("IdRiga"); } } }

		/// <summary>
		/// Prices and discounts are held as text, so this class does no parsing or rounding of
		/// them.
		/// </summary>
		private string mValoreUnitario;
		[DataMember]
		public string ValoreUnitario { get { return mValoreUnitario; } set { if (mValoreUnitario != value) { RaiseNotifyPropertyChanging("ValoreUnitario"); mValoreUnitario = value; RaiseNotifyPropertyChanged("ValoreUnitario"); } } }

		private string mSconto1;
		[DataMember]
		public string Sconto1 { get { return mSconto1; } set { if (mSconto1 != value) { RaiseNotifyPropertyChanging("Sconto1"); mSconto1 = value; RaiseNotifyPropertyChanged("Sconto1"); } } }

		private string mSconto2;
		[DataMember]
		public string Sconto2 { get { return mSconto2; } set { if (mSconto2 != value) { RaiseNotifyPropertyChanging("Sconto2"); mSconto2 = value; RaiseNotifyPropertyChanged("Sconto2"); } } }

		private string mSconto3;
		[DataMember]
		public string Sconto3 { get { return mSconto3; } set { if (mSconto3 != value) { RaiseNotifyPropertyChanging("Sconto3"); mSconto3 = value; RaiseNotifyPropertyChanged("Sconto3"); } } }

		private string mSconto4;
		[DataMember]
		public string Sconto4 { get { return mSconto4; } set { if (mSconto4 != value) { RaiseNotifyPropertyChanging("Sconto4"); mSconto4 = value; RaiseNotifyPropertyChanged("Sconto4"); } } }

		private string mImportoSconto;
		[DataMember]
		public string ImportoSconto { get { return mImportoSconto; } set { if (mImportoSconto != value) { RaiseNotifyPropertyChanging("ImportoSconto"); mImportoSconto = value; RaiseNotifyPropertyChanged("ImportoSconto"); } } }

		private string mScontoAValore;
		[DataMember]
		public string ScontoAValore { get { return mScontoAValore; } set { if (mScontoAValore != value) { RaiseNotifyPropertyChanging("ScontoAValore"); mScontoAValore = value; RaiseNotifyPropertyChanged("ScontoAValore"); } } }

		/// <summary>
		/// Enum comparison is by underlying value, so assigning the same TipoRiga member again
		/// raises nothing.
		/// </summary>
		private Pellarex.Enum.TipoRigaDocumento mTipoRiga;
		[DataMember]
		public Pellarex.Enum.TipoRigaDocumento TipoRiga { get { return mTipoRiga; } set { if (mTipoRiga != value) { RaiseNotifyPropertyChanging("TipoRiga"); mTipoRiga = value; RaiseNotifyPropertyChanged("TipoRiga"); } } }

		[DataMember]
		public bool ScontrinoIvato { get; set; }

		/// <summary>
		/// Public route to CambioDocumentoEDI, whose setter is protected. It assigns directly, so
		/// no changing or changed call is made.
		/// </summary>
		public void SetCambioDocumento(Pellarex.Common.Cambio cambio)
		{
			CambioDocumentoEDI = cambio;
		}

		/// <summary>
		/// DataContractSerializer can fill this protected setter during deserialization, so the
		/// value survives a round trip.
		/// </summary>
		[DataMember]
		public Pellarex.Common.Cambio CambioDocumentoEDI { get; protected set; }
	}
}
