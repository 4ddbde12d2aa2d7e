/*
 * Builds the filters and header texts for the offer status report on top of
 * CategorieArticoliRptEngine. Read enables all four row kinds and Leads and sets StatoRighe to 0.
 * GetRecordSelections adds filters for the chosen row types, the document closing state and an
 * article code list. Where it names tables by placeholder, ImpostaNomiTabelle maps them to the
 * entity's real tables. GetHeaderSelection lists each non-empty selection as a text line. The
 * class keeps no state of its own beyond the entity held in mEntity.
 */
namespace Pellarex.Operativi
{
    using System.Collections.Generic;
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    /// <summary>
    /// Engine di stampa per la Situazione Stato offerte
    /// </summary>
    public class SituazioneStatoOfferteOperativiEngine : CategorieArticoliRptEngine
    {
        /// <summary>
        /// Initializes a new instance of the SituazioneStatoOfferteOperativiEngine class.
        /// </summary>
        /// <param name="itemName">Nome della pagina.</param>
        protected SituazioneStatoOfferteOperativiEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Gets l'Entity 
        /// </summary>
        protected SituazioneStatoOfferteOperativiEntity Entity
        {
            get
            {
                // The as cast gives null when mEntity holds another type, and then every Entity
                // member access here throws.
                return this.mEntity as SituazioneStatoOfferteOperativiEntity;
            }
        }

        /// <summary>
        /// Eseguire la lettura dei parametri eventualmente passati nel titolo del report.
        /// </summary>
        /// <param name="param">parametri iniziali che verrano eventualmente passati.</param>
        /// <returns>risultato dell'operazione.</returns>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The base reads the parameters first; the defaults below overwrite whatever it set
            // for these fields.
            this.mEntity = base.Read(param);
            // The chained assignment sets all four row-type flags to true, so by default
            // GetRecordSelections filters on Articolo, Omaggio, Servizio and Lavorazione.
            this.Entity.TipoRigaArticolo = this.Entity.TipoRigaOmaggio = this.Entity.TipoRigaServizio = this.Entity.TipoRigaLavorazione = true;
            this.Entity.Leads = true;
            this.Entity.StatoRighe = 0;
            return this.Entity;
        }

        /// <summary>
        ///	Prendi l'array di parametri dal'entity
        /// </summary>
        /// <returns>Dati dell'entity</returns>
        protected override DataParameters GetRecordSelections()
        {
            DataParameters param = base.GetRecordSelections();
            // Each flag adds exactly its own type. With no flag set the list stays empty, but the
            // TipoRiga filter is still added.
            var tipoRigaOr = new List<TipoRigaDocumento>();
            if (this.Entity.TipoRigaArticolo)
            {
                tipoRigaOr.Add(TipoRigaDocumento.Articolo);
            }

            if (this.Entity.TipoRigaOmaggio)
            {
                tipoRigaOr.Add(TipoRigaDocumento.Omaggio);
            }

            if (this.Entity.TipoRigaServizio)
            {
                tipoRigaOr.Add(TipoRigaDocumento.Servizio);
            }

            if (this.Entity.TipoRigaLavorazione)
            {
                tipoRigaOr.Add(TipoRigaDocumento.Lavorazione);
            }

            // RIGHE is a placeholder that ImpostaNomiTabelle later replaces with the entity's
            // TabellaRighe.
            param.Add(new DataParameter(
                "TipoRiga",
                "TipoRiga",
                "RIGHE",
                DataType.Int,
                Operator.Equal,
                tipoRigaOr));
            // 0 excludes closed documents and closed rows, 1 keeps only closed documents, and 2 or
            // any other value adds no closing filter. Read does not set StatoDocumento, so its
            // value comes from the entity as read.
            switch (this.Entity.StatoDocumento)
            {
                case 0:
                    param.Add(new DataParameter(
                        "StatoChiusura",
                        "StatoChiusura",
                        "TESTA",
                        DataType.Int,
                        Operator.NotEqual,
                        (int)StatoChiusuraDocumento.Chiuso));
                    param.Add(new DataParameter(
                        "Chiusa",
                        "Chiusa",
                        "RIGHE",
                        DataType.Boolean,
                        Operator.Equal,
                        false));
                    break;
                case 1:
                    param.Add(new DataParameter(
                        "StatoChiusura",
                        "StatoChiusura",
                        "TESTA",
                        DataType.Int,
                        Operator.Equal,
                        (int)StatoChiusuraDocumento.Chiuso));
                    break;
                case 2:
                    break;
            }
            
            // CodBetween returns the CodArt values for the DaArticolo/AArticolo bounds, using the
            // declared length of DaArticolo and the CodArt column of MAGAnagraficaArticoli.
            UtilityGestionaleDataLayer topic = this.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            List<string> codArtBetween = topic.CodBetween(
                                    this.Entity.DaArticolo,
                                    this.Entity.AArticolo,
                                    this.Entity.GetStringLenFromAttribute("DaArticolo"),
                                    false,
                                    "MAGAnagraficaArticoli",
                                    "CodArt");
            // An empty result adds no article filter, so the report is then not restricted by
            // article code.
            if (codArtBetween.Count > 0)
            {
                // MAGAnagraficaArticoli is not one of the four placeholders, so ImpostaNomiTabelle
                // leaves this table name unchanged.
                param.Add(new DataParameter(
                            "CodArt",
                            "CodArt",
                            "MAGAnagraficaArticoli",
                            DataType.String,
                            Operator.In,
                            codArtBetween));
            }
            
            // The placeholders TESTA and RIGHE used above become the entity's real table names
            // here.
            return this.ImpostaNomiTabelle(param);
        }

        /// <summary>
        /// Imposta le selezioni per l'header
        /// </summary>
        /// <returns>Lista dei valori delle selezioni</returns>
        protected override List<TextItem> GetHeaderSelection()
        {
            // Appends to the list returned by the base and returns that same list.
            List<TextItem> selezioni = base.GetHeaderSelection();

            #region SELEZIONI
            // The two article bounds are shown on separate lines, each only when it is non-blank.
            if (!string.IsNullOrWhiteSpace(this.Entity.DaArticolo))
            {
                selezioni.Add(new TextItem("Da Articolo: {0}", -1, this.Entity.DaArticolo));
            }

           if (!string.IsNullOrWhiteSpace(this.Entity.AArticolo))
            {
                selezioni.Add(new TextItem("A Articolo: {0}", -1, this.Entity.AArticolo));
            }

            // ClasseOfferta and StatoOfferta appear in the header only; GetRecordSelections adds
            // no filter for them.
            if (!string.IsNullOrWhiteSpace(this.Entity.ClasseOfferta))
            {
                selezioni.Add(new TextItem("Classe Offerta: {0}", -1, this.Entity.ClasseOfferta));
            }

            // A non-zero StatoOfferta is shown as its ToString text; 0 adds nothing.
            if (this.Entity.StatoOfferta != 0)
            {
                selezioni.Add(new TextItem("Stato Offerta: {0}", -1, this.Entity.StatoOfferta.ToString()));
            }

            // Each descriptive field adds a labelled line only when it holds non-whitespace text.
            if (!string.IsNullOrWhiteSpace(this.Entity.CategoriaMerceologica))
            {
                selezioni.Add(new TextItem("Cat. Merc: {0}", -1, this.Entity.CategoriaMerceologica));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.CategoriaStatistica))
            {
                selezioni.Add(new TextItem("Cat. Sta: {0}", -1, this.Entity.CategoriaStatistica));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Famiglia))
            {
                selezioni.Add(new TextItem("Famiglia: {0}", -1, this.Entity.Famiglia));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Classe))
            {
                selezioni.Add(new TextItem("Classe: {0}", -1, this.Entity.Classe));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Natura))
            {
                selezioni.Add(new TextItem("Natura: {0}", -1, this.Entity.Natura));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Marca))
            {
                selezioni.Add(new TextItem("Marca: {0}", -1, this.Entity.Marca));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Modello))
            {
                selezioni.Add(new TextItem("Modello: {0}", -1, this.Entity.Modello));
            }

            FormatInfo format = CurrentUserContext.Data(UserContext.Current);
            // Example: with both dates set, this adds the "dal … al" line, skips the else branch,
            // and the independent check below also adds the "al" line, giving two items. With only
            // the end date set, only that "al" line appears.
            if (!DBHelper.IsNullDate(this.Entity.DaDataDocumento) && !DBHelper.IsNullDate(this.Entity.ADataDocumento))
            {
                selezioni.Add(new TextItem("Data Documento dal: {0} al: {1}", -1, this.Entity.DaDataDocumento.ToString(format), this.Entity.ADataDocumento.ToString(format)));
            }
            else if (!DBHelper.IsNullDate(this.Entity.DaDataDocumento))
            {
                selezioni.Add(new TextItem("Data Documento dal: {0}", -1, this.Entity.DaDataDocumento.ToString(format)));
            }

            if (!DBHelper.IsNullDate(this.Entity.ADataDocumento))
            {
                selezioni.Add(new TextItem("A Data Documento al: {0}", -1, this.Entity.ADataDocumento.ToString(format)));
            }

            // Values 0 to 2 each add one fixed text; any other value adds none.
            switch (this.Entity.StatoDocumento)
            {
                case 0:
                    selezioni.Add(new TextItem("Stato Documento: Aperti"));
                    break;
                case 1:
                    selezioni.Add(new TextItem("Stato Documento: Parzialmente Chiusi"));
                    break;
                case 2:
                    selezioni.Add(new TextItem("Stato Documento: Chiusi"));
                    break;
            }
            #endregion

            return selezioni;
        }

        /// <summary>
        /// Metodo che converte il nomi standard delle tabelle col nome dell'azienda
        /// </summary>
        /// <param name="param">Lista dei parametri</param>
        /// <returns>La lista dei parametri con i nomi delle tabelle ben assestati</returns>
        protected DataParameters ImpostaNomiTabelle(DataParameters param)
        {
            // Changes the items of the passed list in place and returns the same reference.
            DataParameters result = param;
            foreach (DataParameter item in result)
            {
                // Upper-casing makes the match case-insensitive. Names outside the four
                // placeholders are left unchanged, and a null TableName makes ToUpper throw.
                switch (item.TableName.ToUpper())
                {
                    case "TESTA":
                        item.TableName = this.Entity.TabellaTeste;
                        break;
                    case "RIGHE":
                        item.TableName = this.Entity.TabellaRighe;
                        break;
                    case "CODA":
                        item.TableName = this.Entity.TabellaCoda;
                        break;
                    case "ANAGRAFICA":
                        item.TableName = this.Entity.TabellaAnagrafiche;
                        break;
                }
            }

            return result;
        }
    }
}
