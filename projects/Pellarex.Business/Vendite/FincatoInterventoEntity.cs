/*
 * Form parameters for intervention reports. The constructor sets the document type to
 * RapportoIntervento, StatoMagazzino to 2 and StatoDocumento to Documento. StatoChiusuraArray
 * converts StatoDocumento into the closure states to select. Each DmsReportAttachment call returns
 * a new attachment under Interventi, keyed by IdDocumento.
 */
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Vendite;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class FincatoInterventoEntity : FincatoDocumentiVenditaEntity
	{
		private int mStatoMagazzino;

		public FincatoInterventoEntity()
			: base()
		{
			base.TipoDocumento = TipologiaDocumento.RapportoIntervento;
			// Assigned through the setter, so the change from the field's initial 0 raises
			// notifications during construction.
			this.StatoMagazzino = 2;
			StatoDocumento = StatoDocumentoDDT.Documento;
		}

		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "StatoMagazzino")]
		public int StatoMagazzino
		{
			get
			{
				return mStatoMagazzino;
			}
			set
			{
				if (mStatoMagazzino != value)
				{
					RaiseNotifyPropertyChanging("StatoMagazzino");
					mStatoMagazzino = value;
					RaiseNotifyPropertyChanged("StatoMagazzino");
				}
			}
		}

		public StatoChiusuraDocumento[] StatoChiusuraArray
		{
			get
			{
				// NonFatturato yields Aperto and ChiusuraForzata. Documento, the constructor
				// default, yields Chiuso alone. Any other state yields an empty array. A new array
				// is built on each read.
				var statoChiusuraArray = new List<StatoChiusuraDocumento>();

				switch (this.StatoDocumento)
				{
					case StatoDocumentoDDT.NonFatturato:
						statoChiusuraArray.Add(StatoChiusuraDocumento.Aperto);
						statoChiusuraArray.Add(StatoChiusuraDocumento.ChiusuraForzata);
						break;

					case StatoDocumentoDDT.Documento:
						statoChiusuraArray.Add(StatoChiusuraDocumento.Chiuso);
						break;
				}

				return statoChiusuraArray.ToArray();
			}
		}

		public override DmsReportAttachment DmsReportAttachment()
		{
			return new DmsReportAttachment()
			{
				ItemName = "Interventi",
				PkLink = base.IdDocumento.ToString()
			};
		}
	}
}
