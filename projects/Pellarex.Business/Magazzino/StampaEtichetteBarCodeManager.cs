/*
 * Drives a label-printing screen: it sets up lookup browsers for the label type, article, lot and
 * serial fields, checks and runs the server "Refresh" that fills the barcode rows grid, and sends
 * the printed output to a raw printer. Choosing a label type stores the import schema in
 * schemaImportazioneEDI, which ImpostaVisibilitaColonne later reads together with TipoBarCode to
 * choose the hidden grid columns. Changing either article bound recomputes whether the lot and
 * serial fields are editable. Printing asks the client for a printer id, gets base64 text from the
 * server, decodes it and sends it through a temporary file.
 */
using System;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using System.IO;
using System.Windows.Forms;

namespace Pellarex.Magazzino
{
	public partial class StampaEtichetteBarCodeManager : CategorieArticoliActionViewManager
	{

		/// <summary>
		/// Created in OnInit and used both to run server actions and to supply the AlbeTor handle
		/// for lookups, so OnInit must run before any data change or action handler.
		/// </summary>
		protected ActionViewCommand mServerCommand;
        /// <summary>
        /// Stays null until the TipoEtichetteBarCode field changes; for the types that do not use a
        /// standard barcode, ImpostaVisibilitaColonne treats null or invalid as "hide every lot,
        /// serial and quantity column".
        /// </summary>
        private SchemaImportazioneFile schemaImportazioneEDI;

        /// <summary>
        /// Casts the base entity, so an entity of any other type throws InvalidCastException on
        /// first access.
        /// </summary>
        public new StampaEtichetteBarCodeEntity Entity
		{
			get { return (StampaEtichetteBarCodeEntity)mEntity; }
		}	
		
		public CodeControlDescriptor TipoEtichetteBarCode { get; protected set; }
		
		public CodeControlDescriptor Articolo { get; protected set; }

        public CodeControlDescriptor Lotto { get; protected set; }

        public DateControlDescriptor DateLotto { get; protected set; }
		
		public CodeControlDescriptor Matricola { get; protected set; }

        public DateControlDescriptor DateMatricola { get; protected set; }

        public GridControlDescriptor RigheEtichetteBarCode { get; protected set; }

        public CodeControlDescriptor RigheEtichetteBarCode_Lotto { get; protected set; }

        public CodeControlDescriptor RigheEtichetteBarCode_Matricola { get; protected set; }

        public override void OnInit()
		{
			base.OnInit();

			mServerCommand = CreateCommand<ActionViewCommand>();

			TipoEtichetteBarCode.ViewName="TipoEtichetteBarCode";
			TipoEtichetteBarCode.BrowserFilter=new Action<BrowserFilterArg>(TipoEtichetteBarCode_BrowserFilter);
	
			Articolo.ViewName="AnagraficaArticoli";
			Articolo.BrowserFilter=new Action<BrowserFilterArg>(CodiceArticolo_BrowserFilter);

            Lotto.ViewName = "AnagraficaLotti";
            Lotto.BrowserFilter = new Action<BrowserFilterArg>(Lotto_BrowserFilter);
            // Lot and serial fields start read-only; only the ArticoloDa and ArticoloA change
            // handlers can unlock them.
            Lotto.IsReadOnly = true;
            DateLotto.IsReadOnly = true;

            Matricola.ViewName = "AnagraficaMatricole";
            Matricola.BrowserFilter = new Action<BrowserFilterArg>(Matricola_BrowserFilter);
            Matricola.IsReadOnly = true;                        
            DateMatricola.IsReadOnly = true;

            RigheEtichetteBarCode_Lotto.ViewName = "AnagraficaLotti";
            RigheEtichetteBarCode_Lotto.BrowserFilter = new Action<BrowserFilterArg>(RigheEtichetteBarCode_Lotto_BrowserFilter);
                        
            RigheEtichetteBarCode_Matricola.ViewName = "AnagraficaMatricole";
            RigheEtichetteBarCode_Matricola.BrowserFilter = new Action<BrowserFilterArg>(RigheEtichetteBarCode_Matricola_BrowserFilter);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // The schema field may still be null right after loading, so this first pass uses the
            // no-schema branch of the visibility rules.
            ImpostaVisibilitaColonne();
        }

        private void TipoEtichetteBarCode_BrowserFilter(BrowserFilterArg arg)
		{
            // Outside document printing, label types whose SchemaBarCodeSoloDocumenti flag is true
            // are excluded from the lookup; for document printing no filter is added.
            if (Entity.TipoStampaEtichetteBarCode != TipoStampaEtichetteBarCode.StampaEtichetteBarCodeDocumenti)
            {
                arg.Filters.Add(new DataParameter("SchemaBarCodeSoloDocumenti", "SchemaBarCodeSoloDocumenti", null, DataType.Boolean, Operator.Equal, false));
            }
        }

        private void CodiceArticolo_BrowserFilter(BrowserFilterArg arg)
		{
            // Limits the article lookup to records whose NoMagazzino flag is false, and the forced
            // where pattern uses the same parameter name.
            arg.Filters.ForceWherePattern = "NoMagazzino";
            arg.Filters.Add(new DataParameter("NoMagazzino", "NoMagazzino", null, DataType.Boolean, Operator.Equal, false));
        }

        protected void Lotto_BrowserFilter(BrowserFilterArg arg)
        {
            // The lot lookup is narrowed to one article only when the range is a single article,
            // e.g. ArticoloDa = ArticoloA = "X" adds CodArt = "X"; any other range asks the filter
            // list to remove a parameter built the same way.
            if (!String.IsNullOrEmpty(Entity.ArticoloDa) && !String.IsNullOrEmpty(Entity.ArticoloA) && Entity.ArticoloDa == Entity.ArticoloA)
            {
                arg.Filters.Add(new DataParameter("Articolo", "CodArt", null, DataType.String, Operator.Equal, Entity.ArticoloDa));
            }
            else 
            { 
                arg.Filters.Remove(new DataParameter("Articolo", "CodArt", null, DataType.String, Operator.Equal, Entity.ArticoloDa));
            }
        }

        protected void Matricola_BrowserFilter(BrowserFilterArg arg)
        {
            // Same single-article rule as the lot lookup, applied to the serial number lookup.
            if (!String.IsNullOrEmpty(Entity.ArticoloDa) && !String.IsNullOrEmpty(Entity.ArticoloA) && Entity.ArticoloDa == Entity.ArticoloA)
            {
                arg.Filters.Add(new DataParameter("Articolo", "CodArt", null, DataType.String, Operator.Equal, Entity.ArticoloDa));
            }
            else
            {
                arg.Filters.Remove(new DataParameter("Articolo", "CodArt", null, DataType.String, Operator.Equal, Entity.ArticoloDa));
            }
        }

        protected void RigheEtichetteBarCode_Lotto_BrowserFilter(BrowserFilterArg arg)
        {
            // Row lookups are filtered by the article of the grid row currently selected, not by
            // the header range.
            RigaEtichetteBarCode riga = RigheEtichetteBarCode.CurrentItem as RigaEtichetteBarCode;

            arg.Filters.Add(new DataParameter("Articolo", "CodArt", null, DataType.String, Operator.Equal, riga.Articolo));
        }

        protected void RigheEtichetteBarCode_Matricola_BrowserFilter(BrowserFilterArg arg)
        {
            RigaEtichetteBarCode riga = RigheEtichetteBarCode.CurrentItem as RigaEtichetteBarCode;

            arg.Filters.Add(new DataParameter("Articolo", "CodArt", null, DataType.String, Operator.Equal, riga.Articolo));
        }

        protected override bool OnAllowAction(string action)
        {
            if (action == "CMStampaEtichette")
            { 
                // Printing is enabled only when the grid holds at least one record; a null row
                // collection counts as none.
                return Entity.RigheEtichetteBarCode != null && Entity.RigheEtichetteBarCode.Records > 0;
            }
            return true;
        }

        protected override MessageList OnBeforeAction(string action)
        {
            // Collects one message per failed check for the "Refresh" and print actions; every
            // other action is handed to the base class.
            MessageList messageList = new MessageList();
            switch (action)
            {
                case "Refresh":
                    if (String.IsNullOrWhiteSpace(Entity.TipoEtichetteBarCode)) 
                    {
                        messageList.Add(new MessageItem("Impostare il Tipo Etichette BarCode", -1, "TipoEtichetteBarCode"));
                    }
                    // A schema and a label are required only for the custom and EAN-13 barcode
                    // types; the label check is also skipped when the label comes from the file
                    // system.
                    if (String.IsNullOrWhiteSpace(Entity.SchemaImportazioneBarCode))
                    {
                        if (Entity.TipoBarCode == TipoBarCode.BarCodeCustom || Entity.TipoBarCode == TipoBarCode.Ean13)
                        {
                            messageList.Add(new MessageItem("Impostare lo Schema Importazione BarCode nel Tipo Etichette BarCode", -1, "TipoEtichetteBarCode"));
                        }
                    }
                    if (!Entity.UsaEtichettaDaFileSystem && String.IsNullOrWhiteSpace(Entity.Etichetta) && (Entity.TipoBarCode == TipoBarCode.BarCodeCustom || Entity.TipoBarCode == TipoBarCode.Ean13))
                    {
                        messageList.Add(new MessageItem("Impostare l'Etichetta nel Tipo Etichette BarCode", -1, "TipoEtichetteBarCode"));
                    }
                    break;
                case "CMStampaEtichette":
                    if (Entity.RigheEtichetteBarCode.Records == 0)
                    { 
                        messageList.Add(new MessageItem("Non sono presenti BarCode da stampare", -1));
                    }
                    // Both print checks are evaluated, so an empty grid and a missing printer
                    // language can produce two messages together.
                    if (Entity.TipoLinguaggioStampante == TipoLinguaggioStampante.Nessuno)
                    {
                        messageList.Add(new MessageItem("Impostare il linguaggio stampante desiderato.", -1));
                    }
                    break;
                default:
                    return base.OnBeforeAction(action);
            }
            return messageList;
        }

        protected override void OnAction(string action)
		{
			switch (action)
			{
				case "Cancel":
                    {
                        // Clearing the rows also turns off printing, because OnAllowAction needs a
                        // non-null collection with records.
                        Entity.RigheEtichetteBarCode = null;
                        break;
                    }
                case "Refresh":
                    {
                        // The server fills the entity's rows first; visibility is then recomputed
                        // with the current barcode type and schema before the results container is
                        // shown.
                        mServerCommand.ExecuteAction("Refresh", Entity);
                        ImpostaVisibilitaColonne();
                        base.DynamicContainers.Show("Risultati");
                        break;
                    }
                case "CMStampaEtichette":
                    {
                        StampaEtichette();
                        break;
                    }
            }
		}

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "TipoEtichetteBarCode":
                    {
                        // An empty label type is the default, so a blank code resets the entity
                        // through the else branch below.
                        TipoEtichettaBarCode tipoEtichetteBarCode = new TipoEtichettaBarCode();
                        if (!String.IsNullOrWhiteSpace(Entity.TipoEtichetteBarCode))
                        {
                            // If the lookup returns null or an invalid type, nothing further
                            // happens: the article view and the stored schema keep their previous
                            // values.
                            tipoEtichetteBarCode = AlbeTorCommon.GetTipoEtichetteBarCode(this.mServerCommand.AlbeTor, Entity.TipoEtichetteBarCode);
                            if (tipoEtichetteBarCode != null && tipoEtichetteBarCode.IsValid)
                            {
                                // Resets the article view before a schema may switch it, so a
                                // previous lot or serial view does not persist.
                                Articolo.ViewName = "AnagraficaArticoli";
                                // The schema field is passed as out so this call replaces it;
                                // ImpostaVisibilitaColonne reads the field afterwards to decide
                                // which columns to show.
                                Entity.SetTipoEtichettaBarCode(tipoEtichetteBarCode, out schemaImportazioneEDI);
                                // The article lookup view follows the schema; when it manages both
                                // lots and serials the second assignment wins and the view becomes
                                // AnagraficaArticoliMatricole.
                                if(schemaImportazioneEDI != null && schemaImportazioneEDI.IsValid && (schemaImportazioneEDI.GestisceLotti || schemaImportazioneEDI.GestisceMatricole)) 
                                {
                                    if (schemaImportazioneEDI.GestisceLotti)
                                    {
                                        Articolo.ViewName = "AnagraficaArticoliLotti";
                                    }
                                    if (schemaImportazioneEDI.GestisceMatricole)
                                    {
                                        Articolo.ViewName = "AnagraficaArticoliMatricole";
                                    }
                                }
                            }
                        }
                        else 
                        {
                            // A blank label type hands the entity an empty type and puts the
                            // article lookup back on the plain article view.
                            schemaImportazioneEDI = new SchemaImportazioneFile();
                            Entity.SetTipoEtichettaBarCode(tipoEtichetteBarCode, out schemaImportazioneEDI);
                            Articolo.ViewName = "AnagraficaArticoli";
                        }
                        break;
                    }
                case "ArticoloDa":
                    {
                        // Changing the start article clears both the lot and the serial id bounds.
                        Entity.IdLottoDa = 0;
                        Entity.IdLottoA = 0;
                        Entity.IdMatricolaDa = 0;
                        Entity.IdMatricolaA = 0;
                        ProdottiArticoli articolo = new ProdottiArticoli();
                        if (!String.IsNullOrWhiteSpace(Entity.ArticoloDa))
                        {
                            // The article is looked up only for a non-blank code; otherwise the
                            // default instance's flags are used, though an empty code already
                            // makes every field read-only.
                            articolo = Pellarex.Common.AlbeTorCommon.GetProdottiArticoli(this.mServerCommand.AlbeTor, Entity.ArticoloDa);
                        }
                        // A field is editable only when both bounds are non-empty, equal, and the
                        // article manages lots (or serials below); e.g. Da = A = "X" with
                        // GestitoLotti true unlocks the lot fields, while Da = "X", A = "Y" keeps
                        // them read-only.
                        Lotto.IsReadOnly = String.IsNullOrEmpty(Entity.ArticoloDa) || String.IsNullOrEmpty(Entity.ArticoloA) || Entity.ArticoloDa != Entity.ArticoloA || articolo.GestitoLotti == false;
                        DateLotto.IsReadOnly = String.IsNullOrEmpty(Entity.ArticoloDa) || String.IsNullOrEmpty(Entity.ArticoloA) || Entity.ArticoloDa != Entity.ArticoloA || articolo.GestitoLotti == false;
                        Matricola.IsReadOnly = String.IsNullOrEmpty(Entity.ArticoloDa) || String.IsNullOrEmpty(Entity.ArticoloA) || Entity.ArticoloDa != Entity.ArticoloA || articolo.GestitoMatricole == false;
                        DateMatricola.IsReadOnly = String.IsNullOrEmpty(Entity.ArticoloDa) || String.IsNullOrEmpty(Entity.ArticoloA) || Entity.ArticoloDa != Entity.ArticoloA || articolo.GestitoMatricole == false;
                        break;
                    }
                case "ArticoloA":
                    {
                        ProdottiArticoli articolo = new ProdottiArticoli();
                        if (!String.IsNullOrWhiteSpace(Entity.ArticoloA))
                        {
                            // When both bounds are equal this is the same article ArticoloDa would
                            // return, so both handlers reach the same result for that case.
                            articolo = Pellarex.Common.AlbeTorCommon.GetProdottiArticoli(this.mServerCommand.AlbeTor, Entity.ArticoloA);
                        }
                        Lotto.IsReadOnly = String.IsNullOrEmpty(Entity.ArticoloDa) || String.IsNullOrEmpty(Entity.ArticoloA) || Entity.ArticoloDa != Entity.ArticoloA || articolo.GestitoLotti == false;
                        DateLotto.IsReadOnly = String.IsNullOrEmpty(Entity.ArticoloDa) || String.IsNullOrEmpty(Entity.ArticoloA) || Entity.ArticoloDa != Entity.ArticoloA || articolo.GestitoLotti == false;
                        Matricola.IsReadOnly = String.IsNullOrEmpty(Entity.ArticoloDa) || String.IsNullOrEmpty(Entity.ArticoloA) || Entity.ArticoloDa != Entity.ArticoloA || articolo.GestitoMatricole == false;
                        DateMatricola.IsReadOnly = String.IsNullOrEmpty(Entity.ArticoloDa) || String.IsNullOrEmpty(Entity.ArticoloA) || Entity.ArticoloDa != Entity.ArticoloA || articolo.GestitoMatricole == false;
                        break;
                    }
            }
        }


        protected virtual void ImpostaVisibilitaColonne()
        {
            // The hidden list is cleared and rebuilt on every call, so repeated calls give the
            // same result for the same entity and schema.
            RigheEtichetteBarCode.HiddenColumns.Clear();
            RigheEtichetteBarCode.HiddenColumns.Add("TipoDocumento");
            RigheEtichetteBarCode.HiddenColumns.Add("IdDocumento");
            RigheEtichetteBarCode.HiddenColumns.Add("DataRegistrazione");
            // Document date and number stay visible only for document printing; document type, id
            // and registration date are always hidden.
            if (Entity.TipoStampaEtichetteBarCode != TipoStampaEtichetteBarCode.StampaEtichetteBarCodeDocumenti)
            { 
                RigheEtichetteBarCode.HiddenColumns.Add("DataDocumento");
                RigheEtichetteBarCode.HiddenColumns.Add("NumeroDocumento");
            }
            // With no barcode type every barcode and detail column is hidden; the Code128, EAN-128
            // and QR types show the barcode but hide the details; any other type hides the barcode
            // and lets the schema decide the detail columns.
            if (Entity.TipoBarCode == TipoBarCode.Nessuno)
            {
                RigheEtichetteBarCode.HiddenColumns.Add("BarCode");
                RigheEtichetteBarCode.HiddenColumns.Add("Lotto");
                RigheEtichetteBarCode.HiddenColumns.Add("DataProduzioneLotto");
                RigheEtichetteBarCode.HiddenColumns.Add("DataScadenzaLotto");
                RigheEtichetteBarCode.HiddenColumns.Add("Matricola");
                RigheEtichetteBarCode.HiddenColumns.Add("DataProduzioneMatricola");
                RigheEtichetteBarCode.HiddenColumns.Add("DataScadenzaMatricola");
                RigheEtichetteBarCode.HiddenColumns.Add("UnitaMisura");
                RigheEtichetteBarCode.HiddenColumns.Add("Quantita");
                RigheEtichetteBarCode.HiddenColumns.Add("ValoreUnitario");
            }
            else if (Entity.TipoBarCode == TipoBarCode.Code128 || Entity.TipoBarCode == TipoBarCode.BarCodeEan128 || Entity.TipoBarCode == TipoBarCode.QrCodeEan128 || Entity.TipoBarCode == TipoBarCode.QrCodeUpca)
            {
                RigheEtichetteBarCode.HiddenColumns.Add("Lotto");
                RigheEtichetteBarCode.HiddenColumns.Add("DataProduzioneLotto");
                RigheEtichetteBarCode.HiddenColumns.Add("DataScadenzaLotto");
                RigheEtichetteBarCode.HiddenColumns.Add("Matricola");
                RigheEtichetteBarCode.HiddenColumns.Add("DataProduzioneMatricola");
                RigheEtichetteBarCode.HiddenColumns.Add("DataScadenzaMatricola");
                RigheEtichetteBarCode.HiddenColumns.Add("UnitaMisura");
                RigheEtichetteBarCode.HiddenColumns.Add("Quantita");
                RigheEtichetteBarCode.HiddenColumns.Add("ValoreUnitario");
            }
            else
            {
                RigheEtichetteBarCode.HiddenColumns.Add("BarCode");

                if (schemaImportazioneEDI != null && schemaImportazioneEDI.IsValid)
                {
                    // A schema that manages neither lots nor serials hides both groups; one that
                    // manages only lots hides the serial group, and the reverse also holds.
                    if (!schemaImportazioneEDI.GestisceLotti && !schemaImportazioneEDI.GestisceMatricole)
                    {
                        RigheEtichetteBarCode.HiddenColumns.Add("Matricola");
                        RigheEtichetteBarCode.HiddenColumns.Add("DataProduzioneMatricola");
                        RigheEtichetteBarCode.HiddenColumns.Add("DataScadenzaMatricola");
                        RigheEtichetteBarCode.HiddenColumns.Add("Lotto");
                        RigheEtichetteBarCode.HiddenColumns.Add("DataProduzioneLotto");
                        RigheEtichetteBarCode.HiddenColumns.Add("DataScadenzaLotto");
                    }
                    else
                    {
                        if (schemaImportazioneEDI.GestisceLotti)
                        {
                            RigheEtichetteBarCode.HiddenColumns.Add("Matricola");
                            RigheEtichetteBarCode.HiddenColumns.Add("DataProduzioneMatricola");
                            RigheEtichetteBarCode.HiddenColumns.Add("DataScadenzaMatricola");
                        }
                        if (schemaImportazioneEDI.GestisceMatricole)
                        {
                            RigheEtichetteBarCode.HiddenColumns.Add("Lotto");
                            RigheEtichetteBarCode.HiddenColumns.Add("DataProduzioneLotto");
                            RigheEtichetteBarCode.HiddenColumns.Add("DataScadenzaLotto");
                        }
                    }
                    // Unit, quantity and unit value columns stay visible only if the schema has a
                    // row with the matching Codice; the unit column is keyed by "CodUnMis". E.g. a
                    // lot-managing schema with only a "Quantita" row shows Lotto, its dates and
                    // Quantita, and hides the rest.
                    if (schemaImportazioneEDI.Righe.Where(a => a.Codice == "CodUnMis").FirstOrDefault() == null)
                    {
                        RigheEtichetteBarCode.HiddenColumns.Add("UnitaMisura");
                    }
                    if (schemaImportazioneEDI.Righe.Where(a => a.Codice == "Quantita").FirstOrDefault() == null)
                    {
                        RigheEtichetteBarCode.HiddenColumns.Add("Quantita");
                    }
                    if (schemaImportazioneEDI.Righe.Where(a => a.Codice == "ValoreUnitario").FirstOrDefault() == null)
                    {
                        RigheEtichetteBarCode.HiddenColumns.Add("ValoreUnitario");
                    }
                }
                else 
                {
                    // Without a valid schema every detail column is hidden, as in the no-barcode
                    // case.
                    RigheEtichetteBarCode.HiddenColumns.Add("Lotto");
                    RigheEtichetteBarCode.HiddenColumns.Add("DataProduzioneLotto");
                    RigheEtichetteBarCode.HiddenColumns.Add("DataScadenzaLotto");
                    RigheEtichetteBarCode.HiddenColumns.Add("Matricola");
                    RigheEtichetteBarCode.HiddenColumns.Add("DataProduzioneMatricola");
                    RigheEtichetteBarCode.HiddenColumns.Add("DataScadenzaMatricola");
                    RigheEtichetteBarCode.HiddenColumns.Add("UnitaMisura");
                    RigheEtichetteBarCode.HiddenColumns.Add("Quantita");
                    RigheEtichetteBarCode.HiddenColumns.Add("ValoreUnitario");
                }
            }

        }

        protected virtual void StampaEtichette()
        {
            // A blank or null printer id from the client means nothing is sent to the server and
            // nothing is printed.
            string idStampante = ClientCommand.CustomCommand<string>("StampaEtichette");

            if (!String.IsNullOrWhiteSpace(idStampante))
            {
                var action = mServerCommand.ExecuteAction("CMStampaEtichette", Entity);
                // The server returns the printer text base64-encoded under "newFileText"; the
                // entity decodes it before it is written.
                string stampa = action.Data.Get<string>("newFileText");
                stampa = Entity.Base64Decode(stampa);

                string fileNameTemp = TempFileHelper.GetTempFileName(".txt");

                // File.WriteAllText writes UTF-8 without a byte order mark, so those are the bytes
                // the raw printer receives.
                File.WriteAllText(fileNameTemp, stampa);

                // The file is sent as raw data to the printer id from the client, so the text must
                // already be in the chosen printer language.
                RawPrinterHelper.SendFileToPrinter(idStampante, fileNameTemp);

                File.Delete(fileNameTemp);
            }
        }
    }
}
