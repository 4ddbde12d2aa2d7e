/*
 * Validates the card's rows before update by checking that every VAT section they use has a
 * numbering for the application year. Each distinct pair of document type and section is looked up
 * once. Every pair with no matching numbering row adds a message naming the document type.
 */
using System;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using System.Data;
using Pellarex.Enum;
using System.Linq;

namespace Pellarex.Vendite
{
	/// <summary>
	/// Engine for managing Proprieta Documenti Resi entity
	/// </summary>
	public class ProprietaDocumentiResiEngine : CardEngineBase
	{
		/// <summary>
		/// Initializes a new instance
		/// </summary>
		/// <param name="item">Item name</param>
		protected ProprietaDocumentiResiEngine(string item) : base(item) { }

		/// <summary>
		/// Gets Entity casted
		/// </summary>
		protected ProprietaDocumentiResiEntity Entity { get { return (ProprietaDocumentiResiEntity)mBusinessEntity; } }
		/// <summary>
		/// Check standard of Update function
		/// </summary>
		/// <param name="messageList">message list</param>
		protected override void CheckUpdate(MessageList messageList)
		{
			// The base checks run first, and their messages share the same list.
			base.CheckUpdate(messageList);
			// Rows with a null or empty section are skipped, and grouping removes duplicates: rows
			// (A,"01"), (A,"01") and (A,"02") give two lookups.
			var sezionaliIvaPerTipoDocumento = from p in Entity.Righe
																		where string.IsNullOrEmpty(p.SezionaleIva) == false
																		group p by new { p.TipoDocumento, p.SezionaleIva } into p
																		select new { p.Key.TipoDocumento, p.Key.SezionaleIva };

			StringBuilder sb = new StringBuilder();
			foreach(var sezionalepertipo in sezionaliIvaPerTipoDocumento)
			{
				// The builder is reused for every pair, so clearing it keeps exactly one query per
				// lookup.
				sb.Clear();
				// Goods-receipt documents are checked against the extra numbering table, keyed on
				// year and section. All other types use the VAT numbering table, which also
				// filters on register type.
				if(sezionalepertipo.TipoDocumento != (short)TipologiaDocumento.DocCmi_IngressoMerci)
					sb.Append("select * from COGNumerazioniIva where TiporegIva = @TipoRegistro and Anno = @Anno and SezionaleIva = @SezionaleIva");
				else
					sb.Append("SELECT CodEsercizio, Sezionale, Descrizione, UltimaData, UltimoProtocollo,Prefisso,Suffisso,idNumerazione FROM COGNumerazioniExtra where CodEsercizio = @Anno and Sezionale = @SezionaleIva");
				
				TipoFamigliaDocumento famiglia = UtilityGestionale.TipoFamiglia((TipologiaDocumento)sezionalepertipo.TipoDocumento);
				DataParameters pars = new DataParameters();
				// Active-cycle documents use the sales register, and any other family uses the
				// purchase register.
				pars.Add(new DataParameter("TipoRegistro", DataType.Int, (famiglia == TipoFamigliaDocumento.CicloAttivo ? TipoRegistro.Vendite : TipoRegistro.Acquisti)));
			
				// The year comes from the application date, not from the document's own date.
				pars.Add(new DataParameter("Anno", DataType.Int, UserContext.Current.DataApplicazione.Year));
				pars.Add(new DataParameter("SezionaleIva", DataType.String, sezionalepertipo.SezionaleIva));
            
				DataTable dati = new DataTable();
				DataDBFactory.DBCreate().ExecuteRead(dati, sb.ToString(), pars);
				// No row found means the section has no numbering for that year (and register).
				if (dati.Rows.Count == 0)
				{
					messageList.Add(new MessageItem("Sezionale iva non corretto per TipoDocumento {0}", -1, new string[1] { sezionalepertipo.TipoDocumento.ToString() }));
				}
			}

		}

	}

}
