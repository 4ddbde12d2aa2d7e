/*
 * Card engine that adds only a typed Entity accessor over mBusinessEntity to the base card
 * behaviour.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Qualita {
	public class QualificazioneFornitoriEngine : CardEngineBase {

		protected QualificazioneFornitoriEntity Entity { get { return ( QualificazioneFornitoriEntity )mBusinessEntity; } }

		protected QualificazioneFornitoriEngine ( string item )
			: base ( item ) {
			}
	}
}
