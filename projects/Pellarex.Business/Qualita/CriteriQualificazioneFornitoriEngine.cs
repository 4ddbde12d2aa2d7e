/*
 * Card engine that adds nothing beyond its constructor to CardEngineBase.
 */
using Pellarex.EstroAF.Engines;

namespace Pellarex.Qualita {

	public class CriteriQualificazioneFornitoriEngine : CardEngineBase {

		protected CriteriQualificazioneFornitoriEngine(string item)
			: base(item) {
		}
	}
}
