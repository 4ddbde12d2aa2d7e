namespace Pellarex.Magazzino
{
    using System;
    using System.Text;
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;

    public partial class ArticoloMagazzinoDataLayer : DataLayerBase
    {
        /// <summary>
        /// Fills _MAGIndiciMagazzino with the detailed availability of one article, for the current
        /// user and document type, and leaves the rows there for the caller's own queries (the
        /// same parameters as GetIndiciMagazzinoDettagli, without the final read and delete).
        /// </summary>
        /// <param name="svuotaTabella">Clears this user's rows for the document type before the procedure runs.</param>
        public void GetIndiciMagazzinoDettagliTemporaneo(string articolo, string deposito, DateTime dataCalcolo, TipologiaDocumento tipoDocumento, int idDocumento, DateTime dataPresuntaConsegna, bool calcolaPresunto, bool calcolaVendibile, bool includiDisponibileQtaNonFatturata, bool svuotaTabella)
        {
            var dataBase = DataDBFactory.DBCreate();
            var dataParameters = new DataParameters();

            dataParameters.Add(new DataParameter("@ArticoloDa", DataType.String, articolo));
            dataParameters.Add(new DataParameter("@ArticoloA", DataType.String, articolo));
            dataParameters.Add(new DataParameter("@Descrizione", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, (int)TipoArticoloProduzione.NoProduzione));
            dataParameters.Add(new DataParameter("@Deposito", DataType.String, deposito));
            dataParameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Famiglia", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Classe", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Natura", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Marca", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Modello", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@Reparto", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
            dataParameters.Add(new DataParameter("@DataPresuntaConsegna", DataType.Date, dataPresuntaConsegna));
            dataParameters.Add(new DataParameter("@CalcolaPresunto", DataType.Boolean, calcolaPresunto));
            dataParameters.Add(new DataParameter("@CalcolaVendibile", DataType.Boolean, calcolaVendibile));
            dataParameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
            dataParameters.Add(new DataParameter("@TipoDocumento", DataType.Int, (int)tipoDocumento));
            dataParameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            dataParameters.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));
            dataParameters.Add(new DataParameter("@IncludiDisponibileQtaNonFatturata", DataType.Boolean, includiDisponibileQtaNonFatturata));
            dataParameters.Add(new DataParameter("@InternalCall", DataType.Boolean, false));

            if (svuotaTabella)
            {
                StringBuilder sqlStatement = new StringBuilder();
                sqlStatement.Append("DELETE _MAGIndiciMagazzino ");
                sqlStatement.Append("WHERE Utente = @Utente AND TipoDoc = @TipoDocumento ");
                dataBase.ExecuteCommand(sqlStatement.ToString(), dataParameters);
            }

            dataBase.ExecuteStoredProc("MAGIndiciMagazzino", dataParameters);
        }
    }
}
