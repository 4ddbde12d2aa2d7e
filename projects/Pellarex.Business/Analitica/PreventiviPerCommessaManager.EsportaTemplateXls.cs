/*
 * Builds the description of an Excel template for estimate data and lets the user export it. The
 * method fills an EsportazioneTemplateXlsEntity taken from the server command with the header
 * columns, seventeen one-to-many slave grids (each named after a grid and listing its columns) and
 * a compiling note. It then shows the EsportazioneTemplateXls modal with those parameters and,
 * when a path comes back, passes it to Process.Start. The file also overrides
 * SetRigaRicavoGenerico so the entity's own revenue-row setup is applied when the row has no
 * allocation type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Tabelle;

namespace Pellarex.Analitica
{
	public partial class PreventiviPerCommessaManager : PreventivazioneManagerBase
	{
		#region Methods
		private void EsportaTemplateDistintaBaseDaXls()
		{
			// The entity is fetched from the server command rather than created here. Only its
			// column lists, slaves and notes are filled before it is handed to the modal.
			EsportazioneTemplateXlsEntity params_ = mServerCommand.GetEntity<EsportazioneTemplateXlsEntity>("EsportazioneTemplateXls");
			// The header list is replaced outright, while slaves and notes are appended to
			// whatever collections the fetched entity already holds.
			params_.ColonneDaEsportarePerTemplate.ColonneTesta = new List<string>()
																 {
																	 "IdAnagrafica"
																	 , "TipoAnagrafica"
																	 , "NumeroPreventivo"
																	 , "Commessa"
																	 , "ClassePreventivo"
																	 , "GeneraAnalitica"
																	 , "PreventivoIvato"
																	 , "DataRegistrazione"
																	 , "DataPrevistaConsegna"
																	 , "CodCausaleCommessaCosto"
																	 , "CodCausaleCommessaRicavo"
																	 , "CondizionePagamento"
																	 , "CodIvaDefault"
																	 , "ProprietaOrdineFatturazioneNonIvato"
																	 , "Note"																
																 };
			// RigheSAL is the parent grid: its IdRiga is the value the other sheets refer to
			// through their IdSAL column.
			SlaveTemplateExcel slave1 = new SlaveTemplateExcel();
			slave1.Name = "RigheSAL";
			slave1.Colonne = new List<string>()
							 {
								"IdRiga"
								, "CodSottocommessa"
								, "CodTipologiaPreventivo"
								, "Descrizione"
								, "PercentualeRicarico"
								, "Arrotondamento"
								, "DataPrevistaConsegna"
								, "Prodotto"
								, "CodIva"
								, "Quantita"
							 };
			// Every slave added below is flagged one-to-many in the same way.
			slave1.IsOneToMany = true;
			params_.ColonneDaEsportarePerTemplate.Slaves.Add(slave1);

			// From here the slaves come in cost and revenue twins named after their grids. Each
			// list starts with IdSAL to link its rows to a RigheSAL line, and the revenue twin
			// carries RicavoVB where the cost one carries CostoVB.
			SlaveTemplateExcel slave2 = new SlaveTemplateExcel();
			slave2.Name = "RighePreventivoGenericoCosto";
			slave2.Colonne = new List<string>()
							 {
								"IdSAL"
								, "CostoVB"
								, "CodContoAnalitico"
								, "CodSottocommessa"
								, "CodLineaProdotto"
								, "CodUnitaBusiness"
								, "Commento"
							 };
			slave2.IsOneToMany = true;
			params_.ColonneDaEsportarePerTemplate.Slaves.Add(slave2);

			SlaveTemplateExcel slave3 = new SlaveTemplateExcel();
			slave3.Name = "RighePreventivoGenericoRicavo";
			slave3.Colonne = new List<string>()
							 {
								"IdSAL"
								, "RicavoVB"
								, "CodContoAnalitico"
								, "CodSottocommessa"
								, "CodLineaProdotto"
								, "CodUnitaBusiness"
								, "Commento"
							 };
			slave3.IsOneToMany = true;
			params_.ColonneDaEsportarePerTemplate.Slaves.Add(slave3);

			SlaveTemplateExcel slave4 = new SlaveTemplateExcel();
			// The four RighePreventivoManod lists share one column set, including Operaio, Ruolo,
			// LavorazioneInterna, CentroLavoro and Ore, and differ only in CostoVB versus
			// RicavoVB.
			slave4.Name = "RighePreventivoManodopera";
			slave4.Colonne = new List<string>()
							 {
								  "IdSAL"
								 , "CostoVB"
								 , "Operaio"
								 , "Ruolo"
								 , "AnagraficaLavorazioni"
								 , "LavorazioneInterna"
								 , "CentroLavoro"
								 , "Ore"
								 , "CostoUnitario"
								 , "CodContoAnalitico"
								 , "CodSottocommessa"
								 , "CodLineaProdotto"
								 , "CodUnitaBusiness"								
								 , "Commento"
							 };
			slave4.IsOneToMany = true;
			params_.ColonneDaEsportarePerTemplate.Slaves.Add(slave4);

			SlaveTemplateExcel slave5 = new SlaveTemplateExcel();
			slave5.Name = "RighePreventivoManodoperaRic";
			slave5.Colonne = new List<string>()
							 {
								 "IdSAL"
								 , "RicavoVB"
								 , "Operaio"
								 , "Ruolo"
								 , "AnagraficaLavorazioni"
								 , "LavorazioneInterna"
								 , "CentroLavoro"
								 , "Ore"
								 , "CostoUnitario"
								 , "CodContoAnalitico"
								 , "CodSottocommessa"
								 , "CodLineaProdotto"
								 , "CodUnitaBusiness"								
								 , "Commento"
							 };
			slave5.IsOneToMany = true;
			params_.ColonneDaEsportarePerTemplate.Slaves.Add(slave5);

			SlaveTemplateExcel slave6 = new SlaveTemplateExcel();
			// RighePreventivoManodEsterna repeats the internal list column for column,
			// LavorazioneInterna included.
			slave6.Name = "RighePreventivoManodEsterna";
			slave6.Colonne = new List<string>()
							 {
								  "IdSAL"
								 , "CostoVB"
								 , "Operaio"
								 , "Ruolo"
								 , "AnagraficaLavorazioni"
								 , "LavorazioneInterna"
								 , "CentroLavoro"
								 , "Ore"
								 , "CostoUnitario"
								 , "CodContoAnalitico"
								 , "CodSottocommessa"
								 , "CodLineaProdotto"
								 , "CodUnitaBusiness"								
								 , "Commento"
							 };
			slave6.IsOneToMany = true;
			params_.ColonneDaEsportarePerTemplate.Slaves.Add(slave6);

			SlaveTemplateExcel slave7 = new SlaveTemplateExcel();
			slave7.Name = "RighePreventivoManodEsternaRic";
			slave7.Colonne = new List<string>()
							 {
								"IdSAL"
								, "RicavoVB"
								, "Operaio"
								, "Ruolo"
								, "AnagraficaLavorazioni"
								, "LavorazioneInterna"
								, "CentroLavoro"
								, "Ore"
								, "CostoUnitario"
								, "CodContoAnalitico"
								, "CodSottocommessa"
								, "CodLineaProdotto"
								, "CodUnitaBusiness"
								, "Commento"
							 };
			slave7.IsOneToMany = true;
			params_.ColonneDaEsportarePerTemplate.Slaves.Add(slave7);

			SlaveTemplateExcel slave8 = new SlaveTemplateExcel();
			// For the Materiali, MatRilev and Servizi pairs, only the cost list ends with
			// CriterioValorizzazione and RagioneSociale, and the revenue list stops at Commento.
			// None of these six lists carries CodLineaProdotto or CodUnitaBusiness.
			slave8.Name = "RighePreventivoMaterialiCosto";
			slave8.Colonne = new List<string>()
							 {
								 "IdSAL"
								 , "CostoVB"
								 , "Articolo"
								 , "CategoriaMerceologica"
								 , "CodUnitaMisura"
								 , "Quantita"
								 , "CostoUnitario"
								 , "CodContoAnalitico"
								 , "CodSottocommessa"
								 , "Commento"
								 , "CriterioValorizzazione"
								 , "RagioneSociale"
							 };
			slave8.IsOneToMany = true;
			params_.ColonneDaEsportarePerTemplate.Slaves.Add(slave8);

			SlaveTemplateExcel slave9 = new SlaveTemplateExcel();
			slave9.Name = "RighePreventivoMaterialiRicavo";
			slave9.Colonne = new List<string>()
							 {
								 "IdSAL"
								 , "RicavoVB"
								 , "Articolo"
								 , "CategoriaMerceologica"
								 , "CodUnitaMisura"
								 , "Quantita"
								 , "CostoUnitario"
								 , "CodContoAnalitico"
								 , "CodSottocommessa"
								 , "Commento"
							 };
			slave9.IsOneToMany = true;
			params_.ColonneDaEsportarePerTemplate.Slaves.Add(slave9);

			SlaveTemplateExcel slave10 = new SlaveTemplateExcel();
			// Same columns as the RighePreventivoMaterialiCosto list above.
			slave10.Name = "RighePreventivoMatRilevCosto";
			slave10.Colonne = new List<string>()
							 {
								 "IdSAL"
								 , "CostoVB"
								 , "Articolo"
								 , "CategoriaMerceologica"
								 , "CodUnitaMisura"
								 , "Quantita"
								 , "CostoUnitario"
								 , "CodContoAnalitico"
								 , "CodSottocommessa"
								 , "Commento"
								 , "CriterioValorizzazione"
								 , "RagioneSociale"
							 };
			slave10.IsOneToMany = true;
			params_.ColonneDaEsportarePerTemplate.Slaves.Add(slave10);

			SlaveTemplateExcel slave11 = new SlaveTemplateExcel();
			slave11.Name = "RighePreventivoMatRilevRicavo";
			slave11.Colonne = new List<string>()
							 {
								 "IdSAL"
								 , "RicavoVB"
								 , "Articolo"
								 , "CategoriaMerceologica"
								 , "CodUnitaMisura"
								 , "Quantita"
								 , "CostoUnitario"
								 , "CodContoAnalitico"
								 , "CodSottocommessa"
								 , "Commento"
							 };
			slave11.IsOneToMany = true;
			params_.ColonneDaEsportarePerTemplate.Slaves.Add(slave11);

			SlaveTemplateExcel slave12 = new SlaveTemplateExcel();
			// Services use the same columns as materials, Articolo included.
			slave12.Name = "RighePreventivoServiziCosto";
			slave12.Colonne = new List<string>()
							 {
								 "IdSAL"
								 , "CostoVB"
								 , "Articolo"
								 , "CategoriaMerceologica"
								 , "CodUnitaMisura"
								 , "Quantita"
								 , "CostoUnitario"
								 , "CodContoAnalitico"
								 , "CodSottocommessa"
								 , "Commento"
								 , "CriterioValorizzazione"
								 , "RagioneSociale"
							 };
			slave12.IsOneToMany = true;
			params_.ColonneDaEsportarePerTemplate.Slaves.Add(slave12);

			SlaveTemplateExcel slave13 = new SlaveTemplateExcel();
			slave13.Name = "RighePreventivoServiziRicavo";
			slave13.Colonne = new List<string>()
							 {
								 "IdSAL"
								 , "RicavoVB"
								 , "Articolo"
								 , "CategoriaMerceologica"
								 , "CodUnitaMisura"
								 , "Quantita"
								 , "CostoUnitario"
								 , "CodContoAnalitico"
								 , "CodSottocommessa"
								 , "Commento"
							 };
			slave13.IsOneToMany = true;
			params_.ColonneDaEsportarePerTemplate.Slaves.Add(slave13);

			SlaveTemplateExcel slave14 = new SlaveTemplateExcel();
			// The LavInt pair puts Macchina where the labour lists have Operaio and Ruolo, and
			// keeps Ore and CostoUnitario.
			slave14.Name = "RighePreventivoLavIntCosto";
			slave14.Colonne = new List<string>()
							 {
								 "IdSAL"
								 , "CostoVB"
								 , "Macchina"
								 , "AnagraficaLavorazioni"
								 , "LavorazioneInterna"
								 , "CentroLavoro"
								 , "Ore"
								 , "CostoUnitario"
								 , "CodContoAnalitico"
								 , "CodSottocommessa"
								 , "CodLineaProdotto"
								 , "CodUnitaBusiness"								
								 , "Commento"
							 };
			slave14.IsOneToMany = true;
			params_.ColonneDaEsportarePerTemplate.Slaves.Add(slave14);

			SlaveTemplateExcel slave15 = new SlaveTemplateExcel();
			slave15.Name = "RighePreventivoLavIntRicavo";
			slave15.Colonne = new List<string>()
							 {
								 "IdSAL"
								 , "RicavoVB"
								 , "Macchina"
								 , "AnagraficaLavorazioni"
								 , "LavorazioneInterna"
								 , "CentroLavoro"
								 , "Ore"
								 , "CostoUnitario"
								 , "CodContoAnalitico"
								 , "CodSottocommessa"
								 , "CodLineaProdotto"
								 , "CodUnitaBusiness"
								 , "Commento"
							 };
			slave15.IsOneToMany = true;
			params_.ColonneDaEsportarePerTemplate.Slaves.Add(slave15);

			SlaveTemplateExcel slave16 = new SlaveTemplateExcel();
			// The LavEst pair uses LavorazioneEsterna and Quantita instead of hours. Unlike the
			// Materiali, MatRilev and Servizi pairs, it exports CriterioValorizzazione and
			// RagioneSociale on both the cost and the revenue side.
			slave16.Name = "RighePreventivoLavEstCosto";
			slave16.Colonne = new List<string>()
							 {
								 "IdSAL"
								 , "CostoVB"
								 , "AnagraficaLavorazioni"
								 , "LavorazioneEsterna"
								 , "Quantita"
								 , "CostoUnitario"
								 , "CodContoAnalitico"
								 , "CodSottocommessa"
								 , "CodLineaProdotto"
								 , "CodUnitaBusiness"								
								 , "Commento"
								 , "CriterioValorizzazione"
								 , "RagioneSociale"
							 };
			slave16.IsOneToMany = true;
			params_.ColonneDaEsportarePerTemplate.Slaves.Add(slave16);

			SlaveTemplateExcel slave17 = new SlaveTemplateExcel();
			slave17.Name = "RighePreventivoLavEstRicavo";
			slave17.Colonne = new List<string>()
							 {
								 "IdSAL"
								 , "RicavoVB"
								 , "AnagraficaLavorazioni"
								 , "LavorazioneEsterna"
								 , "Quantita"
								 , "CostoUnitario"
								 , "CodContoAnalitico"
								 , "CodSottocommessa"
								 , "CodLineaProdotto"
								 , "CodUnitaBusiness"								
								 , "Commento"
								 , "CriterioValorizzazione"
								 , "RagioneSociale"
							 };
			slave17.IsOneToMany = true;
			params_.ColonneDaEsportarePerTemplate.Slaves.Add(slave17);

			// The appended note tells whoever fills the sheets that IdRiga in RigheSal must match
			// the IdSal values of the other sheets for rows to be linked.
			params_.NoteCompilazioneExcel.Add("La colonna IdRiga di RigheSal corrisponde alle colonne IdSal degli altri sheet, quindi queste colonne vanno valorizzate per collegare le righe.");

			// The modal returns a string. A null or blank result skips Process.Start, so nothing
			// is opened.
			var templatePath = ClientCommand.ShowModal<string>("EsportazioneTemplateXls", params_);
			if (!string.IsNullOrWhiteSpace(templatePath))
			{
				Process.Start(templatePath);
			}
		}

		/// <summary>
		/// The base setup runs first and the entity's version runs after it through
		/// RunWithoutNotification. Wherever both set a field, the entity's value is the one left on
		/// the row.
		/// </summary>
		protected override void SetRigaRicavoGenerico(RigaMovimentoAnaliticoPreventivo currentRow, Anagrafiche.Personale personale = null)
		{
			base.SetRigaRicavoGenerico(currentRow, personale);
			
			if (currentRow.TipoRipartizione == Enum.TipoRipartoAnalitico.Nessuno)
			{
				RunWithoutNotification(()=> Entity.SetRigaRicavoGenerico(currentRow, personale));
			}
		}

		#endregion
	}
}
