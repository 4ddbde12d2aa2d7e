using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex
{
	namespace Vendite
	{
		[DataContract(Namespace="http://www.pellarex.it/entity")]
		public abstract partial class FatturaEmessaBaseEntity : DocumentoVenditaEntity
		{
			private int mProtocollo;

			[NoTemplate()]
			[Column(Name="Protocollo")]
			public override int Protocollo {
				get { return mProtocollo; }
				set {
					if (mProtocollo != value) {
						RaiseNotifyPropertyChanging("Protocollo");
						mProtocollo = value;
						RaiseNotifyPropertyChanged("Protocollo");
					}
				}
			}

			public override string CodiceNumerazione {
				// The numbering code is the VAT section, so changing SezionaleIva changes the
				// numbering the protocol belongs to.
				get { return SezionaleIva; }
			}

			/// <summary>
			/// Restituisce il tipo di famiglia di documenti di questa entità.
			/// </summary>
			public override Enum.TipoFamigliaDocumento TipoFamiglia {
				get { return Enum.TipoFamigliaDocumento.CicloAttivo; }
			}

			/// <summary>
			/// Restituisce la tipologia di anagrafica della tre entità (fornitore, cliente, altro).
			/// </summary>
			[Column(Name="TipoAnagrafica")]
            public override Enum.TipoAnagrafica TipologiaAnagrafica { get { return Enum.TipoAnagrafica.Cliente; } }

			/// <summary>
			/// Restituisce <c>true</c> se il documento prevede la scrittura di una prima nota.
			/// </summary>
			/// <remarks>
			/// La registrazione avviene se l'apposita opzione è selezionata
			/// e la licenza prevede la contabilità avanzata.
			/// </remarks>
			public override bool GeneraPrimaNota {
				get {
                    // Both the document option and the ContabilitaAdvanced module are required.
                    // The licence is not checked when the option is off.
                    if (OpzioniDocumento.RegistraDocumento) {
                        return
						    LicenseHelper.IsEnabled(Enum.ModuliGestionali.ContabilitaPlus);
					}
					else {
						return false;
					}
				}
			}

			/// <summary>
			/// Restituisce <c>true</c> se il documento prevede la scrittura di scadenze rateo.
			/// </summary>
			/// <remarks>
			/// Le entità specializzate di emessa devono restituire sempre true.
			/// </remarks>
			public override bool GeneraScadenze {
				get { return true; }
			}

			/// <summary>
			/// Restituisce <c>true</c> se il documento prevede l'intrastat.
			/// </summary>
			public override bool GeneraIntrastat {
				get {
					// True only when Intrastat is set, the document has a VAT register, and at
					// least one of NoIntraBis or NoIntraQuater is false. With NoIntraBis true and
					// NoIntraQuater false it is true; with both true it is false.
					if (Intrastat && (!NoIntraBis || !NoIntraQuater) && TipoRegistro != Enum.TipoRegistro.Nessuno) {
						return true;
					}
					return false;
				}
			}

			/// <summary>
			/// Restituisce <c>true</c> se il documento prevede la fiscalità agevolata.
			/// </summary>
			public override bool GeneraFiscalitaAgevolata {
				get {
					// Documents with no VAT register never report reduced taxation, even when
					// FiscalitaAgevolata is set.
					return FiscalitaAgevolata && TipoRegistro != Enum.TipoRegistro.Nessuno;
				}
			}

            public override void SetProprieta(Common.ProprietaDocumentoOperativo proprietaDocumento, bool applicaDefault)
			{
				base.SetProprieta(proprietaDocumento, applicaDefault);
				// These defaults are set after the base call, so they replace whatever the base
				// set for these fields.
				if(applicaDefault) {
					Partita = "Da Assegnare";
					TipoDocumentoPrepagati = ProprietaVenditaEDI.TipoDocumentoPrepagati;
				}
			}

			protected override void OnIsValid(EstroAF.MessageList messageList) 
			{
				base.OnIsValid(messageList);
				switch (EntityState) {
                    case EstroAF.CardEntityState.Added:
                    case EstroAF.CardEntityState.Modified:
						// Only new or modified entities are checked, and a section made only of
						// whitespace counts as missing.
						if (String.IsNullOrWhiteSpace(SezionaleIva)) {
							messageList.Add(new EstroAF.MessageItem("Impostare il sezionale IVA", -1, "SezionaleIva", EstroAF.MessageType.Error));
						}
						break;
				}
			}
		}
	}
}
