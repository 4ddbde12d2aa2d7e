/*
 * Packing-list form parameters. The constructor sets the document type. StatoDocumentoPackingList
 * decides which closure states StatoChiusuraArray returns. SetParametriAzienda copies the
 * company's VisualizzaCastellettoIva setting into OrdiniConCastellettoIVA, which is exposed as the
 * CastellettoIva formula parameter.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class FincatoPackingListEntity : FincatoDocumentiVenditaEntity
	{
		private StatoChiusuraDocumento mStatoDocumentoPackingList;
		private bool mOrdiniConCastellettoIVA;

		public FincatoPackingListEntity() : base()
		{ 
            base.TipoDocumento = TipologiaDocumento.PackingList;
		}

		[DataMember(Name = "StatoDocumentoPackingList")]
		public StatoChiusuraDocumento StatoDocumentoPackingList
		{
			get
			{
				return mStatoDocumentoPackingList;
			}	
			set
			{
				if (mStatoDocumentoPackingList != value)
				{
					RaiseNotifyPropertyChanging("StatoDocumentoPackingList");
					mStatoDocumentoPackingList = value;
					RaiseNotifyPropertyChanged("StatoDocumentoPackingList");
				}
			}	
		}

		public StatoChiusuraDocumento[] StatoChiusuraArray
		{
			get
			{
				// Aperto yields Aperto and ChiusuraForzata. ChiusuraForzata yields Chiuso. Chiuso,
				// or any other value, yields an empty array. A new array is built on each read.
				var statoChiusuraArray = new List<StatoChiusuraDocumento>();

				switch (StatoDocumentoPackingList)
				{
					case StatoChiusuraDocumento.Aperto:
						statoChiusuraArray.Add(StatoChiusuraDocumento.Aperto);
						statoChiusuraArray.Add(StatoChiusuraDocumento.ChiusuraForzata);
						break;

					case StatoChiusuraDocumento.ChiusuraForzata:
						statoChiusuraArray.Add(StatoChiusuraDocumento.Chiuso);
						break;
				}

				return statoChiusuraArray.ToArray();
			}
		}

		/// <summary>
		/// Auto-implemented override, so unlike the other properties here, setting it raises no
		/// change notifications.
		/// </summary>
		[DataMember]
		[MapInputProperty(SourcePropertyName = "TipologiaAnagrafica")]
		public override TipoAnagrafica TipologiaAnagrafica
		{
			get;
			set;
		}

		/// <summary>
		/// Exposed in the Formulas group as CastellettoIva rather than as a record selection.
		/// </summary>
		[DataMember]
		[DataParameter(Name = "CastellettoIva", Group = "Formulas")]
		public bool OrdiniConCastellettoIVA
		{
			get
			{
				return mOrdiniConCastellettoIVA;
			}
			set
			{
				if (mOrdiniConCastellettoIVA != value)
				{
					RaiseNotifyPropertyChanging("OrdiniConCastellettoIVA");
					mOrdiniConCastellettoIVA = value;
					RaiseNotifyPropertyChanged("OrdiniConCastellettoIVA");
				}
			}
		}
		/// <summary>
		/// A null argument throws NullReferenceException. The assignment goes through the setter,
		/// so notifications fire only when the flag actually changes.
		/// </summary>
		public void SetParametriAzienda(ParametriAziendaVendite parametriAzienda)
		{
			this.OrdiniConCastellettoIVA = parametriAzienda.VisualizzaCastellettoIva;
		}
	}
}
