/*
 * Builds the movement-detail list for needs analysis as a master/slave observable list. Master
 * rows come from the detail parameters, the slave list starts empty, and the two are linked
 * through an integer key.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(ParametriDettagliAnalisiFabbisogni))]
	public class DettagliMovimentazioneAnalisiFabbisogniModalEntity : DettagliMovimentazioneModalEntity 
	{
		public override void AssegnaListeDettagli()
		{
			// The master rows are the list already held in
			// ParametriDettagli.DettagliMovimentazione.
			List<RigaDettaglioMovimentazioneBase> listMaster = ParametriDettagli.DettagliMovimentazione;
			List<RigaDettaglioMovimentazioneBase> listSlave = new List<RigaDettaglioMovimentazioneBase>();

			// Links each slave row's NrDettaglioMovimentazioneLink to a master row's
			// NrDettaglioMovimentazione, compared as integers.
			DettagliMovimentazione = new ObservableList1N<RigaDettaglioMovimentazioneBase, RigaDettaglioMovimentazioneBase>(listMaster, listSlave,
				new PropertyRelation("NrDettaglioMovimentazione", "NrDettaglioMovimentazioneLink", DataType.Int));
		}



	}
}
