namespace Pellarex.EstroAF.WPF.Core {
	/// <summary>
	/// Crea il contenitore del dettaglio di una riga di griglia dal nome del dettaglio: senza nome
	/// è il dettaglio degli elenchi dati (DatalistDetailUC, che legge dal pager source della
	/// finestra), "DMSMetadataPanel" è il pannello dei metadati del documentale, ogni altro nome è
	/// l'item modale da ospitare (ModalDetailContainerUC).
	/// </summary>
	public static class DetailContainerFactory {
		public static IDetailContainer Create(string detailItemName) {
			if (string.IsNullOrEmpty(detailItemName))
				return new DatalistDetailUC();
			if (detailItemName == nameof(DMSMetadataPanel))
				return new DMSMetadataPanel();
			return new ModalDetailContainerUC() { ItemName = detailItemName };
		}
	}
}
