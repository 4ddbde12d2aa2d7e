/*
 * Search entity in which RigheUnitaMisura holds RigaUnitaMisuraPV rows and UnitaMisuraSelezionata
 * holds the selection. Each row's UnitaMisura and Descrizione map to the columns CodUnMis and
 * Descrizione. Setters notify only when the value actually changes.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://schemas.retail.example/entity")]
	public class PuntoVenditaRicercaUnitaMisuraEntity : AbstractCodeWindowEntity
	{

		#region Constructor

		public PuntoVenditaRicercaUnitaMisuraEntity()
		{
			// Assigned through the setter, which fires both notification calls here. A
			// deserialized instance skips this constructor and keeps whatever list came in the
			// data, possibly null.
			RigheUnitaMisura = new System.Collections.Generic.List<RigaUnitaMisuraPV>();
		}
		#endregion //Constructor
		
		#region Properties

		private string mUnitaMisuraSelezionata;
		[DataMember]
		public string UnitaMisuraSelezionata { get { return mUnitaMisuraSelezionata; } set { if (mUnitaMisuraSelezionata != value) { RaiseNotifyPropertyChanging("UnitaMisuraSelezionata"); mUnitaMisuraSelezionata = value; RaiseNotifyPropertyChanged("UnitaMisuraSelezionata"); } } }

		/// <summary>
		/// Reference comparison: changing the contents of the current list notifies nothing; only
		/// replacing the list does.
		/// </summary>
		private System.Collections.Generic.List<RigaUnitaMisuraPV> mRigheUnitaMisura;
		[DataMember]
		public System.Collections.Generic.List<RigaUnitaMisuraPV> RigheUnitaMisura { get { return mRigheUnitaMisura; } set { if (mRigheUnitaMisura != value) { RaiseNotifyPropertyChanging("RigheUnitaMisura"); mRigheUnitaMisura = value; RaiseNotifyPropertyChanged("RigheUnitaMisura"); } } }

		#endregion //Properties
	}

    /// <summary>
    /// No contract namespace is given, so this type serializes under the default one derived from
    /// Pellarex.Magazzino, not the parent's namespace.
    /// </summary>
    [DataContract]
    public class RigaUnitaMisuraPV : AbstractBindableEntity
	{

		private string mUnitaMisura;
		/// <summary>
		/// The property UnitaMisura reads from the column CodUnMis, not from a column of the same
		/// name.
		/// </summary>
		[DataMember, Column(Name = "CodUnMis")]
		public string UnitaMisura { get { return mUnitaMisura; } set { if (mUnitaMisura != value) { RaiseNotifyPropertyChanging("UnitaMisura"); mUnitaMisura = value; RaiseNotifyPropertyChanged("UnitaMisura"); } } }

		private string mDescrizione;
		[DataMember, Column(Name = "Descrizione")]
		public string Descrizione { get { return mDescrizione; } set { if (mDescrizione != value) { RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; RaiseNotifyPropertyChanged("Descrizione"); } } }

	}
}
