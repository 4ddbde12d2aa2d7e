/*
 * Defines the carrier record, which always reports its TipoAnagrafica as Vettore and sets
 * IsVettore when constructed. ImportAnagrafica first lets the base class copy the common data,
 * then copies the extra-data block from a client, supplier, lead or agent source. OnIsValid
 * extends the base validation with checks on the shipping-service rows: a missing service code and
 * a service code repeated across rows.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
	[KnownType(typeof(AltriDatiVettore))]
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class AnagraficaVettoriEntity : AnagraficaEntity
	{
		public AnagraficaVettoriEntity()
		{
			// Set in the constructor, so every instance carries the carrier flag before any data
			// is loaded or imported.
			IsVettore = true;
		}

		public override TipoAnagrafica TipoAnagrafica => TipoAnagrafica.Vettore;

		[DataMember()]
		public AltriDatiVettore AltriDati { get; set; }

		[DataMember()]
		public bool IdAnagraficaManuale { get; set; }

		[DataMember()]
		public ObservableSlave1N<CategorieCostiTrasportoVettore> CategorieCostiTrasportiVettore { get; set; }

		[DataMember()]
		public ObservableSlave1N<RigaServiziSpedizioneVettori> RigheServiziSpedizioneVettori { get; set; }

		public override void ImportAnagrafica(AnagraficaEntity anagraficaSelezionata, bool FromVerifica)
		{
			// Base data is copied first; the switch then handles only the extra-data block, and
			// source types not listed copy nothing more.
			base.ImportAnagrafica(anagraficaSelezionata, FromVerifica);

			switch (anagraficaSelezionata.TipoAnagrafica)
			{
				case TipoAnagrafica.Cliente:
				case TipoAnagrafica.Fornitore:
					if (anagraficaSelezionata is AnagraficaOperativaEntity operativa)
					{
						EntityMapper.Copy(operativa.AltriDati, AltriDati);
						// Whatever state the copy left, the copied block is marked Added, so it is
						// treated as a new row of this carrier.
						AltriDati.State = EstroAF.EntityState.Added;
					}
					break;
				case TipoAnagrafica.Lead:
					if (anagraficaSelezionata is AnagraficaLeadsEntity leads)
					{
						EntityMapper.Copy(leads.AltriDati, AltriDati);
						AltriDati.State = EstroAF.EntityState.Added;
					}
					break;
				case TipoAnagrafica.Agente:
					if (anagraficaSelezionata is AnagraficaAgentiEntity agente)
					{
						EntityMapper.Copy(agente.AltriDati, AltriDati);
						AltriDati.State = EstroAF.EntityState.Added;
					}
					break;
			}
		}
		protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);

			var rules = new RowValidations();

			// Flags each row whose CodServizio is null, empty or whitespace, and passes the row
			// position into the message.
			rules.Add(new RowValidation<RigaServiziSpedizioneVettori>()
			{
				Predicate = a =>
					string.IsNullOrWhiteSpace(a.CodServizio) &&
					!(a.State == EstroAF.EntityState.Added && a.State == EstroAF.EntityState.Deleted),
				Message = (row, pos) => new MessageItem("Riga: {0} - inserire il servizio", -1, MessageType.Error, pos)
			});

			RigheServiziSpedizioneVettori.CheckValidationRules(rules, messageList);

			// Groups every row's service code and reports each code that appears more than once,
			// once. For example, codes A, B, A give one message, for A. Blank codes group together
			// too, so two rows without a code also produce a duplicate message.
			foreach (var h in (from a in RigheServiziSpedizioneVettori select a.CodServizio into g
							   group g by g into d
							   where d.Count() > 1
							   select d.Key).ToList())
			{
				messageList.Add(new MessageItem("Servizio {0} duplicato.", -1, MessageType.Error, h));
			}
		}
		protected override List<string> ProprietaDaIgnorare()
		{
			List<string> list = base.ProprietaDaIgnorare();
			// Adds IsVettore to the names returned by the base class, leaving that list otherwise
			// unchanged.
			list.Add("IsVettore");
			return list;
		}
	}
}
