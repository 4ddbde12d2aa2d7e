/*
 * Navigation graph contract: Init takes an AbstractDocumentNavigationEntity, ShowResult and
 * ShowDetail receive result and detail lists, and SelectionChanged with the read-only properties
 * describe the current selection.
 */
using Pellarex.EstroAF.Core;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF.Interfaces {
	public interface IGraph {
		void Init(AbstractDocumentNavigationEntity entity);
		void ShowResult(List<RecordNavigazioneDocumenti> result);
		void ShowDetail(List<DettaglioDocumentoNavigazione> details);
		event SelectionChangedEventHandler SelectionChanged;

		int IdDoc { get; }
		string ItemName { get; }
		bool IsNavigationItemSelected { get; }
	}
}
