/*
 * Represents a sales return document: a return document that keeps its rows in `RigheDocumento`
 * and adds its own persisted fields. The constructor marks the document as active-cycle.
 * Validation first runs the base checks, then requires at least one row that is not a note, then
 * applies a set of row rules through `CheckValidationRules`. Every error is added to the same
 * `MessageList`. Each property setter raises the changing and changed notifications only when the
 * new value differs from the stored one.
 */
using System;
using System.Collections;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex
{
	namespace Vendite
	{
		/// <summary>
		/// `KnownType` lets the data contract serializer handle the `RigaDocumentoReso` items held
		/// in `RigheDocumento`.
		/// </summary>
		[DataContract(Namespace = "http://www.pellarex.it/entity")]
		[KnownType(typeof(RigaDocumentoReso))]
		public class DocumentoResoVenditeEntity : Operativi.DocumentoResoOperativoEntity
		{
			private bool mIndirizzoManuale;
			private string mCodCausaleRitiro;
			private int mIdAnagraficaRiferimento;
			private int mIdAnagraficaSpedizione;
			private string mCodMotivazione;
			private int mIdAgente;
			private bool mArchiviata;

			[DataMember]
			[NoTemplate()]
			public EstroAF.ObservableSlave1N<RigaDocumentoReso> RigheDocumento { get; set; }

			/// <summary>
			/// Returns the same collection instance as `RigheDocumento`, typed as non-generic
			/// `IList`, so edits made through the result change the document's rows.
			/// </summary>
			public override IList GetRigheDocumento()
			{
				return RigheDocumento;
			}

			public DocumentoResoVenditeEntity() : base()
			{
				// This runs after the base constructor, so every new instance starts in the
				// `CicloAttivo` family.
				FamigliaDocumento = Enum.TipoFamigliaDocumento.CicloAttivo;
			}

			protected override void OnIsValid(EstroAF.MessageList messageList)
			{
				// The base checks run first, and their messages stay in the list ahead of the ones
				// added here.
				base.OnIsValid(messageList);

				// The error is raised when the rows are empty or every row is a `Nota`. For
				// example, a document with only two note rows cannot be saved.
				if (RigheDocumento.Where(a => a.TipoRiga != Enum.TipoRigaDocumento.Nota).FirstOrDefault() == null) {
					messageList.Add(new EstroAF.MessageItem("Non è possibile salvare il documento in quanto non sono presenti righe di tipo Articolo. Aggiungere almeno una riga che non sia una nota.", -1, EstroAF.MessageType.Error));
				}

				// Every rule below flags a row only when it is of type `Variabile`,
				// `RigaOrdinePadre` or `RigaOrdineFiglio`, so note rows and other row types are
				// never checked. Each message puts the row position into its `{0}` placeholder.
				var rules = new EstroAF.RowValidations();
				rules.Add(new EstroAF.RowValidation<RigaDocumentoReso>() {
					Predicate = a => string.IsNullOrWhiteSpace(a.CodArt) && (a.TipoRiga == Enum.TipoRigaDocumento.Variabile || a.TipoRiga == Enum.TipoRigaDocumento.RigaOrdinePadre || a.TipoRiga == Enum.TipoRigaDocumento.RigaOrdineFiglio),
					Message = (row, pos) => new EstroAF.MessageItem("Riga: {0} - Impostare una Codice Articolo o Servizio", -1, EstroAF.MessageType.Error, pos.ToString())
				});
				// The return quantity is required only when the row asks for a customer-received
				// DDT. With that flag off, a zero `QtaReso` passes.
				rules.Add(new EstroAF.RowValidation<RigaDocumentoReso> {
					Predicate = a => a.GeneraDDTRicevutoCliente && a.QtaReso == decimal.Zero && (a.TipoRiga == Enum.TipoRigaDocumento.Variabile || a.TipoRiga == Enum.TipoRigaDocumento.RigaOrdinePadre || a.TipoRiga == Enum.TipoRigaDocumento.RigaOrdineFiglio),
					Message = (row, pos) => new EstroAF.MessageItem("Riga: {0} - Indicare la Qta Reso", -1, EstroAF.MessageType.Error, pos.ToString())
				});
				// Mirrors the previous rule for replacement orders: `GeneraOrdineSostituzione`
				// with a zero `QtaDaRispedire` is an error.
				rules.Add(new EstroAF.RowValidation<RigaDocumentoReso> {
					Predicate = a => a.GeneraOrdineSostituzione && a.QtaDaRispedire == decimal.Zero && (a.TipoRiga == Enum.TipoRigaDocumento.Variabile || a.TipoRiga == Enum.TipoRigaDocumento.RigaOrdinePadre || a.TipoRiga == Enum.TipoRigaDocumento.RigaOrdineFiglio),
					Message = (row, pos) => new EstroAF.MessageItem("Riga: {0} - Indicare la Qta Da Risp.", -1, EstroAF.MessageType.Error, pos.ToString())
				});
				// Either credit-note flag is enough to trigger the check. For example,
				// `GeneraNCProvvisoria` set, `QtaNC` 0 and type `Variabile` gives an error.
				rules.Add(new EstroAF.RowValidation<RigaDocumentoReso> {
					Predicate = a => (a.GeneraNC || a.GeneraNCProvvisoria) && (a.QtaNC == decimal.Zero && (a.TipoRiga == Enum.TipoRigaDocumento.Variabile || a.TipoRiga == Enum.TipoRigaDocumento.RigaOrdinePadre || a.TipoRiga == Enum.TipoRigaDocumento.RigaOrdineFiglio)),
					Message = (row, pos) => new EstroAF.MessageItem("Riga: {0} - Indicare la Qta Nota Accr.", -1, EstroAF.MessageType.Error, pos.ToString())
				});
				// These three upper-bound rules use a strict greater-than, so equal quantities are
				// allowed: with `Qta` 5, a `QtaReso` of 5 passes and 6 fails. The rules are
				// checked independently, so one row can produce several messages.
				rules.Add(new EstroAF.RowValidation<RigaDocumentoReso> {
					Predicate = a => a.QtaReso > a.Qta && (a.TipoRiga == Enum.TipoRigaDocumento.Variabile || a.TipoRiga == Enum.TipoRigaDocumento.RigaOrdinePadre || a.TipoRiga == Enum.TipoRigaDocumento.RigaOrdineFiglio),
					Message = (row, pos) => new EstroAF.MessageItem("Riga: {0} - La Qta Reso non può superare la Qta", -1, EstroAF.MessageType.Error, pos.ToString())
				});
				rules.Add(new EstroAF.RowValidation<RigaDocumentoReso> {
					Predicate = a => a.QtaDaRispedire > a.Qta && (a.TipoRiga == Enum.TipoRigaDocumento.Variabile || a.TipoRiga == Enum.TipoRigaDocumento.RigaOrdinePadre || a.TipoRiga == Enum.TipoRigaDocumento.RigaOrdineFiglio),
					Message = (row, pos) => new EstroAF.MessageItem("Riga: {0} - La Qta Da Rispedire non può superare la Qta", -1, EstroAF.MessageType.Error, pos.ToString())
				});
				rules.Add(new EstroAF.RowValidation<RigaDocumentoReso> {
					Predicate = a => a.QtaNC > a.Qta && (a.TipoRiga == Enum.TipoRigaDocumento.Variabile || a.TipoRiga == Enum.TipoRigaDocumento.RigaOrdinePadre || a.TipoRiga == Enum.TipoRigaDocumento.RigaOrdineFiglio),
					Message = (row, pos) => new EstroAF.MessageItem("Riga: {0} - La Qta Nota Accredito non può superare la Qta", -1, EstroAF.MessageType.Error, pos.ToString())
				});

				// Applies all the collected rules to the current rows and appends any failures to
				// the same message list.
				this.RigheDocumento.CheckValidationRules(rules, messageList);
			}

			/// <summary>
			/// Recupera o imposta il campo mIndirizzoManuale.
			/// </summary>
			[DataMember]
			[Column(Name = "IndirizzoManuale")]
			public bool IndirizzoManuale
			{
				get { return mIndirizzoManuale; }
				set
				{
					// The equality guard stops an unchanged value from raising notifications. The
					// changing event fires before the field is written, and the changed event
					// fires after it. The other setters follow the same pattern.
					if (mIndirizzoManuale != value)
					{
						RaiseNotifyPropertyChanging("IndirizzoManuale");
						mIndirizzoManuale = value;
						RaiseNotifyPropertyChanged("IndirizzoManuale");
					}
				}
			}

			/// <summary>
			/// Recupera o imposta il campo mCodCausaleRitiro.
			/// </summary>
			[DataMember]
			[Column(Name = "CodCausaleRitiro")]
			[Required]
			public string CodCausaleRitiro
			{
				get { return mCodCausaleRitiro; }
				set
				{
					// String inequality compares values here, so null and an empty string count as
					// different and a switch between them raises both notifications.
					if (mCodCausaleRitiro != value)
					{
						RaiseNotifyPropertyChanging("CodCausaleRitiro");
						mCodCausaleRitiro = value;
						RaiseNotifyPropertyChanged("CodCausaleRitiro");
					}
				}
			}

			/// <summary>
			/// Recupera o imposta il campo mIdAnagraficaRiferimento.
			/// </summary>
			[DataMember]
			[Column(Name = "IdAnagraficaRiferimento")]
			public int IdAnagraficaRiferimento
			{
				get { return mIdAnagraficaRiferimento; }
				set
				{
					if (mIdAnagraficaRiferimento != value)
					{
						RaiseNotifyPropertyChanging("IdAnagraficaRiferimento");
						mIdAnagraficaRiferimento = value;
						RaiseNotifyPropertyChanged("IdAnagraficaRiferimento");
					}
				}
			}

			/// <summary>
			/// Recupera o imposta il campo mIdAnagraficaSpedizione.
			/// </summary>
			[DataMember]
			[Column(Name = "IdAnagraficaSpedizione")]
			public int IdAnagraficaSpedizione
			{
				get { return mIdAnagraficaSpedizione; }
				set
				{
					if (mIdAnagraficaSpedizione != value)
					{
						RaiseNotifyPropertyChanging("IdAnagraficaSpedizione");
						mIdAnagraficaSpedizione = value;
						RaiseNotifyPropertyChanged("IdAnagraficaSpedizione");
					}
				}
			}

			/// <summary>
			/// Recupera o imposta il campo mCodMotivazione.
			/// </summary>
			[DataMember]
			[Column(Name = "CodMotivazione")]
			public string CodMotivazione
			{
				get { return mCodMotivazione; }
				set
				{
					if (mCodMotivazione != value)
					{
						RaiseNotifyPropertyChanging("CodMotivazione");
						mCodMotivazione = value;
						RaiseNotifyPropertyChanged("CodMotivazione");
					}
				}
			}

			/// <summary>
			/// Recupera o imposta il campo mIdAgente.
			/// </summary>
			[DataMember]
			[Column(Name = "IdAgente")]
			public int IdAgente
			{
				get { return mIdAgente; }
				set
				{
					if (mIdAgente != value)
					{
						RaiseNotifyPropertyChanging("IdAgente");
						mIdAgente = value;
						RaiseNotifyPropertyChanged("IdAgente");
					}
				}
			}

			/// <summary>
			/// Recupera o imposta il campo mArchiviata.
			/// </summary>
			[DataMember]
			[Column(Name = "Archiviata")]
			public bool Archiviata
			{
				get { return mArchiviata; }
				set
				{
					if (mArchiviata != value)
					{
						RaiseNotifyPropertyChanging("Archiviata");
						mArchiviata = value;
						RaiseNotifyPropertyChanged("Archiviata");
					}
				}
			}
		}
	}
}
