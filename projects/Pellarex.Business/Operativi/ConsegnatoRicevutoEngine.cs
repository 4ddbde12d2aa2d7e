/*
 * Builds the record filters and header texts for a report on delivery/receipt progress, over a
 * report entity read by the CategorieArticoliRptEngine base. Read stores the base entity and
 * defaults StatoEmissione and StatoRegistrazione to 2. GetRecordSelections extends the base
 * filters with a registration state, an article code list and the to-be-invoiced options. It names
 * tables by placeholders such as TESTA and RIGHE, which ImpostaNomiTabelle then swaps for the
 * entity's real table names. GetRecordSelections and GetHeaderSelection both append to the shared
 * mSelezione list, so the order in which the caller runs them sets the order of the header texts.
 */
namespace Pellarex.Operativi
{
    using System.Collections.Generic;
    using Pellarex.Common;
    using Pellarex.EstroAF;

    /// <summary>
    /// Engine di stampa del Stato di avanzamento Consegne/Ricezioni
    /// </summary>
    public class ConsegnatoRicevutoEngine : CategorieArticoliRptEngine
    {
        /// <summary>
        /// Header texts shared by GetRecordSelections and GetHeaderSelection. The list is created
        /// once per instance and nothing in this class clears it, so each call of either method
        /// appends more items to the same list.
        /// </summary>
        private List<TextItem> mSelezione = new List<TextItem>();

        /// <summary>
        /// Initializes a new instance of the ConsegnatoRicevutoEngine class.
        /// </summary>
        /// <param name="itemName">Nome della pagina.</param>
        protected ConsegnatoRicevutoEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Gets l'Entity 
        /// </summary>
        protected ConsegnatoRicevutoEntity Entity
        {
            get
            {
                // The as cast gives null when mEntity holds another type, and then every member
                // access through Entity throws NullReferenceException. Read must therefore have
                // stored a ConsegnatoRicevutoEntity first.
                return this.mEntity as ConsegnatoRicevutoEntity;
            }
        }

        /// <summary>
        /// Eseguire la lettura dei parametri eventualmente passati nel titolo del report.
        /// </summary>
        /// <param name="param">parametri iniziali che verrano eventualmente passati.</param>
        /// <returns>risultato dell'operazione.</returns>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The result must be stored in mEntity before the defaults below, because the Entity
            // property reads from that field.
            this.mEntity = base.Read(param);
            
            // Both states default to 2. For StatoRegistrazione, 2 makes GetRecordSelections add no
            // Registrato filter and label the selection as both registered and unregistered.
            this.Entity.StatoEmissione = 2;
            this.Entity.StatoRegistrazione = 2;
            return this.Entity;
        }

        /// <summary>
        ///	Prendi l'array di parametri dal'entity
        /// </summary>
        /// <returns>Dati dell'entity</returns>
        protected override DataParameters GetRecordSelections()
        {
            // Starts from the base filters and appends to them. Filters created here name their
            // tables by placeholder (TESTA, RIGHE) until ImpostaNomiTabelle rewrites them at the
            // end.
            DataParameters param = base.GetRecordSelections();
            // 0 keeps only headers with Registrato false and 1 only those with Registrato true. 2
            // leaves Registrato unfiltered, and any other value adds neither a filter nor a header
            // text.
            switch (this.Entity.StatoRegistrazione)
            {
                case 0:
                    param.Add(new DataParameter(
                        "Registrato",
                        "Registrato",
                        "TESTA",
                        DataType.Boolean,
                        Operator.Equal,
                        false));
                    this.mSelezione.Add(new TextItem("Non Registrati."));
                    break;
                case 1:
                    param.Add(new DataParameter(
                        "Registrato",
                        "Registrato",
                        "TESTA",
                        DataType.Boolean,
                        Operator.Equal,
                        true));
                    this.mSelezione.Add(new TextItem("Registrati."));
                    break;
                case 2:
                    this.mSelezione.Add(new TextItem("Registrati/Non Registrati."));
                    break;
            }

            // CodBetween turns the DalProdotto/AlProdotto bounds into an explicit list of CodArt
            // values, using the declared string length of DalProdotto and the CodArt column of
            // MAGAnagraficaArticoli.
            UtilityGestionaleDataLayer topic = this.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            List<string> codArtBetween = topic.CodBetween(
                this.Entity.DalProdotto,
                this.Entity.AlProdotto,
                this.Entity.GetStringLenFromAttribute("DalProdotto"),
                false,
                "MAGAnagraficaArticoli",
                "CodArt");
            // An empty list adds no CodArt filter, so the report is then not restricted by article
            // code on the RIGHE table.
            if (codArtBetween.Count > 0)
            {
                param.Add(new DataParameter(
                            "CodArt",
                            "CodArt",
                            "RIGHE",
                            DataType.String,
                            Operator.In,
                            codArtBetween));
            }

            // Restricting to documents still to be invoiced takes two header filters: SegueFattura
            // must be true and StatoChiusura must be among the listed values.
            if (this.Entity.SoloDDTdaFatturare)
            {
                param.Add(new DataParameter(
                                    "SegueFattura",
                                    "SegueFattura",
                                    "TESTA",
                                    DataType.Boolean,
                                    Operator.Equal,
                                    true));
                // The list holds the open and partly fulfilled closing states as int values; it is
                // passed with Operator.Equal.
                var chiusuraLook = new List<int>();
                chiusuraLook.Add((int)Enum.StatoChiusuraDocumento.Aperto);
                chiusuraLook.Add((int)Enum.StatoChiusuraDocumento.ParzialmenteEvaso);
                param.Add(new DataParameter(
                                    "StatoChiusura",
                                    "StatoChiusura",
                                    "TESTA",
                                    DataType.Int,
                                    Operator.Equal,
                                    chiusuraLook));
                this.mSelezione.Add(new TextItem("Da Fatturare."));
            }
            // Placeholders are replaced in place, and the same DataParameters object is returned.
            return this.ImpostaNomiTabelle(param);
        }

        /// <summary>
        /// Imposta le selezioni per l'header
        /// </summary>
        /// <returns>Lista dei valori delle selezioni</returns>
        protected override List<TextItem> GetHeaderSelection()
        {
            // Base header items go after any texts GetRecordSelections has already put in
            // mSelezione. The method returns that shared list rather than a new one.
            this.mSelezione.AddRange(base.GetHeaderSelection());

            FormatInfo format = CurrentUserContext.Data(UserContext.Current);

            // Only the start date is tested. Once it is set, the end date is formatted too,
            // whatever its value.
            if (!DBHelper.IsNullDate(this.Entity.DaDataRegistrazione))
            {
                this.mSelezione.Add(new TextItem("Registrazione Dal: {0} Al: {1}", -1, this.Entity.DaDataRegistrazione.ToString(format), this.Entity.ADataRegistrazione.ToString(format)));
            }

            #region SELEZIONI
            // Each descriptive field adds a labelled line only when it holds non-whitespace text.
            if (!string.IsNullOrWhiteSpace(this.Entity.CategoriaMerceologica))
            {
                this.mSelezione.Add(new TextItem("Cat. Merceologica:{0}", -1, this.Entity.CategoriaMerceologica));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.CategoriaStatistica))
            {
                this.mSelezione.Add(new TextItem("Cat. Statistica:{0}", -1, this.Entity.CategoriaStatistica));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Famiglia))
            {
                this.mSelezione.Add(new TextItem("Famiglia:{0}", -1, this.Entity.Famiglia));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Classe))
            {
                this.mSelezione.Add(new TextItem("Classe:{0}", -1, this.Entity.Classe));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Natura))
            {
                this.mSelezione.Add(new TextItem("Natura:{0}", -1, this.Entity.Natura));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Marca))
            {
                this.mSelezione.Add(new TextItem("Marca:{0}", -1, this.Entity.Marca));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Modello))
            {
                this.mSelezione.Add(new TextItem("Modello:{0}", -1, this.Entity.Modello));
            }
            #endregion SELEZIONI

            // The product range line is always added, even when both bounds are empty.
            this.mSelezione.Add(new TextItem("Dal Prodotto: {0} Al Prodotto: {1}", -1, this.Entity.DalProdotto, this.Entity.AlProdotto));

            return this.mSelezione;
        }

        /// <summary>
        /// Metodo che converte il nomi standard delle tabelle col nome dell'azienda
        /// </summary>
        /// <param name="param">Lista dei parametri</param>
        /// <returns>La lista dei parametri con i nomi delle tabelle ben assestati</returns>
        protected DataParameters ImpostaNomiTabelle(DataParameters param)
        {
            DataParameters result = param;
            foreach (DataParameter item in result)
            {
                // Matching is case-insensitive because the name is upper-cased, so "righe" also
                // becomes TabellaRighe. Names outside the four cases stay as they are, and a null
                // TableName makes ToUpper throw.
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
