/*
 * Sets up the lookup views for the three code fields of a supplier-qualification criteria card,
 * then keeps the class fields in line with their flags as the user edits. When a score flag is
 * switched on, the matching class field is emptied. The typed Entity is mEntity cast with as, so
 * it is null if mEntity holds another type.
 */
#region Using directives


using Pellarex.Qualita;
using Pellarex.Enum;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.Qualita
{
	/// <summary>
	/// Summary description for CriteriQualificazioneFornitoriEntity.
	/// </summary>
	public class CriteriQualificazioneFornitoriManager : UIManagerBase
	{
		#region Property

		protected CardCommand mServerCommand;

		public CodeControlDescriptor ClasseQualificata { get; protected set; }

		public CodeControlDescriptor ClasseNonQualificata { get; protected set; }

		public CodeControlDescriptor CategoriaFornitori { get; protected set; }

		/// <summary>
		/// Giving This you can manage ToolBar and handle Event Relativa
		/// </summary>
		public CriteriQualificazioneFornitoriEntity Entity { get { return mEntity as CriteriQualificazioneFornitoriEntity; } }		
		#endregion
		
		#region OnInit Event Handler
		/// <summary>
		/// This method will be called immediatly after This component has been constructed
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();

			mServerCommand = CreateCommand<CardCommand>();

			//descriptor initialization
			ClasseQualificata.ViewName = "QualificazioneFornitori";
			// Both the qualified and the not-qualified class are chosen from the same
			// QualificazioneFornitori view.
			ClasseNonQualificata.ViewName = "QualificazioneFornitori";
			CategoriaFornitori.ViewName = "CategorieFornitori";
		}
		#endregion
		
		#region Manager Override
		
		protected override void OnDataLoaded() {
			base.OnDataLoaded();
		}
		#endregion Manager Override
		#region Property Event Handlers
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property) {
				case "PunteggioAnagraficoQual":
					// When the flag is true the class becomes an empty string; when false the
					// current value is written back unchanged, so clearing the flag does not bring
					// back an earlier class.
					Entity.ClasseQualificata = Entity.PunteggioAnagraficoQual ? string.Empty : Entity.ClasseQualificata;
					break;
				case "PunteggioAnagraficoNonQual":
					Entity.ClasseNonQualificata = Entity.PunteggioAnagraficoNonQual ? string.Empty : Entity.ClasseNonQualificata;
					break;
			}
		}
		#endregion Property Event Handlers
	}
}
