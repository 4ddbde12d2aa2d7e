/*
 * Card manager that, when a row's IdAnagrafica changes in a slave list, fetches the matching
 * result through the card command's AlbeTor and passes both the row and the result to
 * Entity.SetRigaTrattamento.
 */
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
	public class RegistroTrattamentiManager: UIManagerBase
	{
		protected CardCommand mServerCommand;

		public RegistroTrattamentiEntity Entity { get => (RegistroTrattamentiEntity)mEntity; }

		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<CardCommand>();
		}
		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);

			if (e.Property == "IdAnagrafica")
			{
				// CurrentItem must be a RigaAnagraficaRuoli; otherwise riga is null and reading
				// IdAnagrafica throws.
				var riga = e.CurrentItem as RigaAnagraficaRuoli;

				var r = AlbeTorAnagrafica.GetRigaAnagraficaRuoliResult(mServerCommand.AlbeTor, riga.IdAnagrafica);


				Entity.SetRigaTrattamento(riga, r);

			}
		}
	}
}
