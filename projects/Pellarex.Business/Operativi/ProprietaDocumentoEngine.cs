/*
 * Card engine for document property records. Each read path loads the entity through the base
 * engine and then sets derived values on it. A keyless read derives TipoDocumento from the item
 * name, and a keyed read checks whether the property code already appears in document headers.
 * Template reads and copies mark the card as unused. CheckUpdate adds warnings and errors only for
 * added or duplicated cards, PrepareUpdate stamps the explosion parameter queue, and Delete
 * removes related STDParametriEsplosioneDistinta rows before the base delete.
 */
using System;
using System.Text;
using System.Data;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Operativi
{
	public class ProprietaDocumentoEngine : CardEngineBase
	{
		#region Constructors

		protected ProprietaDocumentoEngine(string item)
			: base(item)
		{
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Direct cast, so a business entity of another type throws InvalidCastException rather
		/// than yielding null.
		/// </summary>
		protected ProprietaDocumentoOperativoEntity Entity
		{
			get { return (ProprietaDocumentoOperativoEntity)mBusinessEntity; }
		}

		#endregion Properties

		#region Read and Duplicate actions

		protected override AbstractCardEntity Read()
		{
			base.Read();

			// ProprietaInterventi reads analytic defaults only when GestioneAnaliticaInterventi is
			// on. ProprietaContratti and ProprietaPackingList read none, and any other item name
			// reads them, subject to the license check in ReadParametriAnalitica.
			if (mItemName == "ProprietaInterventi")
			{
				Entity.TipoDocumento = Enum.TipologiaDocumento.RapportoIntervento;
				Entity.GestioneAnaliticaInterventi = LeggiGestioneAnaliticaInterventi();

				if (Entity.GestioneAnaliticaInterventi)
				{
					ReadParametriAnalitica();
				}
			}
			else if (mItemName == "ProprietaContratti")
			{
				Entity.TipoDocumento = Enum.TipologiaDocumento.Contratto;
			}
			else if (mItemName == "ProprietaPackingList")
			{
				Entity.TipoDocumento = Enum.TipologiaDocumento.PackingList;
			}
			else
			{
				ReadParametriAnalitica();
			}

			return this.mBusinessEntity;
		}

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);

			// Loads the causale record for the stored code into the entity. For Vendita,
			// TipoPrimaNota is then forced to PrimaNotaDocGenerale, overwriting the loaded value.
			Entity.SetCausaleContabile(AlbeTorCommon.GetCausaliContabili(AlbeTor, Entity.CausaleContabile));

            if (Entity.TipoDocumento == Enum.TipologiaDocumento.Vendita)
            {
                Entity.TipoPrimaNota = Enum.TipoPrimaNotaContabileDoc.PrimaNotaDocGenerale;
            }

			// True when at least one document header already carries this property code.
			Entity.ProprietaUtilizzata = ProprietaUtilizzata();
			Entity.GestioneAnaliticaInterventi = LeggiGestioneAnaliticaInterventi();

			return this.mBusinessEntity;
		}

		protected override AbstractCardEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);

			// A card built from a template starts as unused, so the flag is set to false rather
			// than queried.
			Entity.ProprietaUtilizzata = false;
			Entity.GestioneAnaliticaInterventi = LeggiGestioneAnaliticaInterventi();

			return this.mBusinessEntity;
		}

		protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
		{
			base.ReadFromEntity(entity);

			// A copied card is likewise treated as unused and is not queried.
			Entity.ProprietaUtilizzata = false;
			Entity.GestioneAnaliticaInterventi = LeggiGestioneAnaliticaInterventi();

			return this.mBusinessEntity;
		}
		#endregion Read and Duplicate actions

		#region Update/Delete Actions

		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);

			// Both checks run only for Added or Duplicate cards, so editing an existing card skips
			// them. The causale warning applies to FatturaRicevuta and NotaDiCreditoRicevuta whose
			// causale has NonAggiornaIva. It is a warning, so saving can go on.
			if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Duplicate)
			{
				if (!String.IsNullOrWhiteSpace(Entity.CausaleContabile))
				{
					if (Entity.TipoDocumento == Enum.TipologiaDocumento.FatturaRicevuta ||
						Entity.TipoDocumento == Enum.TipologiaDocumento.NotaDiCreditoRicevuta)
					{
						CausaliContabili causale = AlbeTorCommon.GetCausaliContabili(AlbeTor, Entity.CausaleContabile);
						if (causale.IsValid && causale.Operazione == Enum.OperazioneContabile.NonAggiornaIva)
						{
							messageList.Add(new MessageItem("Verrà generata una Prima Nota Contabile invece di una Prima Nota Documenti. In tal caso verranno perse le informazioni del castelletto iva nella contabilità generale.",
																		 -1, MessageType.Warning));
						}
					}
				}

				if (Entity.TipoDocumento == Enum.TipologiaDocumento.SalaCassa)
				{
					// The sezionale is looked up for the register type of the EDI causale and the
					// year of the application date. A ventilato sezionale gives an error tied to
					// the SezionaleIva field.
					SezionaliIVA sezionale = AlbeTorCommon.GetSezionaleIva(AlbeTor, Entity.CausaleContabileEDI.TipoRegistro,
					                                                          (short)UserContext.Current.DataApplicazione.Year, Entity.SezionaleIva);
					if (sezionale.IsValid && sezionale.TipoVentilazione == Enum.TipoCorrispettivo.Ventilato)
					{
						messageList.Add(new MessageItem("Non è possibile impostare un sezionale con tipo corrispettivo ventilato.",
																	 -1, "SezionaleIva", MessageType.Error));
					}
				}
			}
		}

		protected override void PrepareUpdate()
		{
			base.PrepareUpdate();

			// Runs after the base preparation. It copies the card's family to the explosion
			// parameter queue and clears Predefinito.
			Entity.CodaParametriEsplosioneDB.Famiglia = Entity.TipoFamiglia;
			Entity.CodaParametriEsplosioneDB.Predefinito = false;
		}

		protected override void Delete(DataDB db)
		{
			// Related explosion rows are deleted first through the same DataDB passed in, then the
			// base delete runs.
			DeleteParametriEsplosioneDistinta(db, Entity.TipoFamiglia, Entity.Proprieta);

			base.Delete(db);
		}

		protected void DeleteParametriEsplosioneDistinta(DataDB db, Enum.TipoFamigliaDocumento famiglia, string codProprieta)
		{
			StringBuilder sb = new StringBuilder();
			DataParameters parameters = new DataParameters();

			parameters.Add(new DataParameter("@CodProprieta", DataType.String, codProprieta));
			// The family enum is sent as a String-typed parameter. Rows are removed only when both
			// the property code and the family match.
			parameters.Add(new DataParameter("@Famiglia", DataType.String, famiglia));

			sb.Append("DELETE FROM STDParametriEsplosioneDistinta ");
			sb.Append("WHERE CodProprieta = @CodProprieta AND Famiglia = @Famiglia ");

			db.ExecuteCommand(sb.ToString(), parameters);
		}

		#endregion Update/Delete Actions

		#region Lettura

		private bool LeggiGestioneAnaliticaInterventi()
		{
			return AlbeTorCommon.GetParametriCRM(AlbeTor).GestioneAnaliticaInterventi;
		}

		private bool ProprietaUtilizzata()
		{
            StringBuilder sb = new StringBuilder();
            string table = "";

            // CicloAttivo and GestioneLibera look in ATTDocTeste, and every other family looks in
            // PASDocTeste. The table name comes only from these literals, while the property value
            // is passed as a parameter.
            if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloAttivo ||
                Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.GestioneLibera)
            {
                table = "ATTDocTeste";
            }
            else
            {
                table = "PASDocTeste";
            }

            // TOP 1 is enough because only existence matters, and any returned row gives true.
            sb.Append("SELECT TOP 1 CodProprieta FROM " + table + " WHERE ISNULL(CodProprieta, '') = @CodProprieta ");

			DataParameter param = new DataParameter("@CodProprieta", DataType.String, Entity.Proprieta);

			DataTable data = new DataTable();
			DataDBFactory.DBCreate().ExecuteRead(data, sb.ToString(), param);

			if (data.Rows.Count == 0)
			{
				return false;
			}

			return true;
		}

		private void ReadParametriAnalitica()
		{
			// Copies the three analytic defaults only when ContabilitaPlus or CRM is licensed.
			// Otherwise the entity's fields are left as they are.
			if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.ContabilitaPlus) ||
				LicenseHelper.IsEnabled(Enum.ModuliGestionali.CRM))
			{
				ParametriAziendaAnalitica parametriAnalitica = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);
				Entity.ClasseDefaultMovimentiCDC = parametriAnalitica.ClasseDefaultMovimentiCDC;
				Entity.ClasseDefaultMovimentiCom = parametriAnalitica.ClasseDefaultMovimentiCom;
				Entity.CausaleAnaliticaCommesseDefault = parametriAnalitica.CodCausaleComDefault;
			}
		}

		#endregion Lettura
	}
}
