/*
 * Carries the result of a declaration modal back to its caller: header and row lists, a second row
 * list, a score, an Esito and a Semplificato flag.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Qualita
{
	public class DichiarazioneModalOutput
	{

		public DichiarazioneModalOutput()
		{
			// Only these two lists start empty; RigheDichiarazionePerCalcoloPercentuale is not
			// created here and stays null until a caller assigns it.
			TesteDichiarazione = new List<TestaDichiarazione>();
			RigheDichiarazione = new List<RigaDichiarazione>();
		}

		[DataMember]
		public List<TestaDichiarazione> TesteDichiarazione { get; set; }

		[DataMember]
		public List<RigaDichiarazione> RigheDichiarazione { get; set; }

		[DataMember]
		public List<RigaDichiarazione> RigheDichiarazionePerCalcoloPercentuale { get; set; }

		[DataMember]
		public int Punteggio { get; set; }

		[DataMember]
		public Esito Esito { get; set; }

		[DataMember]
		public bool Semplificato { get; set; }
	}
}
