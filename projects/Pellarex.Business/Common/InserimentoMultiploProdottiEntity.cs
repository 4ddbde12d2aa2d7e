/*
 * Carries the input options and the resulting row parameters for a modal that inserts several
 * products at once into a document or movement. The products travel in the Prodotti temp table,
 * which notifies on replacement. The other options are plain auto-properties that raise no change
 * notifications. Validation adds no messages.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Vendite;
using Pellarex.Acquisti;
using Pellarex.Magazzino;

namespace Pellarex.Common
{
	/// <summary>
	/// The KnownType attributes let ParametriResultRigaDocumento carry a sales, purchase or
	/// warehouse parameter entity across serialization while it is declared as the shared base
	/// type.
	/// </summary>
	[DataContract(Namespace = "http://www.entities.example/entity")]
	[KnownType(typeof(RigaDocumentoVenditeParamEntity))]
	[KnownType(typeof(RigaDocumentoAcquistiParamEntity))]
	[KnownType(typeof(RigaMovimentoParamEntity))]
	public class InserimentoMultiploProdottiEntity : AbstractModalEntity
	{
		/// <summary>
		/// This override is empty and does not call the base, so validation of this entity never
		/// adds any message.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}

		/// <summary>
		/// The runtime instance must be one of the three known types listed on the class, or
		/// serialization of a derived type not declared there will fail.
		/// </summary>
		[DataMember()]
		public RigaDocumentoBaseParamEntity ParametriResultRigaDocumento { get; set; }

		/// <summary>
		/// Replacing the table instance raises notifications; changes to rows inside the same table
		/// do not pass through this setter.
		/// </summary>
		TempTable mProdotti;
		[DataMember()]
		public TempTable Prodotti
		{
			get
			{
				return mProdotti;
			}
			set
			{
				if (mProdotti != value)
				{
					RaiseNotifyPropertyChanging("Prodotti");
					mProdotti = value;
					RaiseNotifyPropertyChanged("Prodotti");
				}
			}
		}

		[DataMember()]
		public bool CalcolaIndiciMagazzino { get; set; }
		[DataMember()]
		public bool CalcolaIndiciMagazzinoDettagliato { get; set; }
		[DataMember()]
		public bool VisualizzaDisponibile { get; set; }
		[DataMember()]
		public bool VisualizzaPresuntoDisponibile { get; set; }
		[DataMember()]
		public bool VisualizzaVendibile { get; set; }
		[DataMember()]
		public TipoAnagrafica TipoAnagrafica { get; set; }
		[DataMember()]
		public int IdAnagrafica { get; set; }
		[DataMember()]
		public TipologiaDocumento TipoDocumento { get; set; }
		/// <summary>
		/// Nr. riga di dettaglio per i documenti che hanno sottodettagli
		/// </summary>
		[DataMember()]
		public int NrDettaglio { get; set; }
		/// <summary>
		/// Determina se associare una riga quantità 0 in caso di inserimento multiplo
		/// </summary>
		[DataMember()]
		public bool NuovaRigaQtaZero { get; set; }
	}
}
