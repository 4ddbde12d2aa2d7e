/*
 * Searches articles for the point-of-sale product lookup when the "LeggiProdotti" action runs.
 * LeggiProdotti starts from articles of TipoArticolo 0 or 1. It adds optional filters on code and
 * description, plus an end-of-validity filter when the company enables validity dates. It returns
 * the rows sorted by code under the key "RigheProdotti".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
    public class PuntoVenditaRicercaProdottoEngine : CodeWindowEngineBase
    {
        #region Constructor
        protected PuntoVenditaRicercaProdottoEngine(string itemName) : base(itemName) { }
        #endregion

        #region Properties
        public PuntoVenditaRicercaProdottoEntity Entity
        {
            get { return mEntity as PuntoVenditaRicercaProdottoEntity; }
        }
        #endregion

        #region Overrides
        protected override AbstractCodeWindowEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            return Entity;
        }
        
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            // Any other action name returns an empty result.
            if( actionName == "LeggiProdotti")
                return LeggiProdotti();

            return result;
        }
        #endregion

        #region Methods
        private ResultEntity LeggiProdotti()
        {
            var selectTestata = new StringBuilder();
            var parameters = new DataParameters();
            var db = DataDBFactory.DBCreate();
            var paramAzienda = Pellarex.Common.AlbeTorCommon.GetParametriAzienda(AlbeTor);
            ResultEntity result = new ResultEntity();

            selectTestata.Append("SELECT CodArt, Descrizione ");
            selectTestata.Append("FROM MAGAnagraficaArticoli ");
            selectTestata.Append("WHERE (TipoArticolo = 0 OR TipoArticolo = 1) ");


            // Each search field is optional, and filters that are both given are combined with
            // AND. With both blank, every article of the two types is listed.
            if (!string.IsNullOrWhiteSpace(Entity.CodiceRicerca) || !string.IsNullOrWhiteSpace(Entity.DescrizioneRicerca))
            {
                if (!string.IsNullOrWhiteSpace(Entity.CodiceRicerca))
                {
                    // The term is wrapped in % for a contains match, so "AB" becomes "%AB%" and
                    // matches "XAB1". A % or _ typed by the user also acts as a LIKE wildcard.
                    parameters.Add(new DataParameter("@CodiceRicerca", DataType.String, "%" + Entity.CodiceRicerca + "%"));
                    selectTestata.Append("AND CodArt like @CodiceRicerca ");
                }

                if (!string.IsNullOrWhiteSpace(Entity.DescrizioneRicerca))
                {
                    parameters.Add(new DataParameter("@DescrizioneRicerca", DataType.String, "%" + Entity.DescrizioneRicerca + "%"));
                    selectTestata.Append("AND Descrizione like @DescrizioneRicerca ");
                }
            }

            // Only with validity dates enabled are articles dropped whose FineValidita is earlier
            // than the application date. Articles with no end date are always kept.
            if (paramAzienda.AbilitaGestioneDateValidita)
            {
                parameters.Add(new DataParameter("@DataFineValidita", DataType.Date, UserContext.Current.DataApplicazione));
                selectTestata.Append("AND (FineValidita is null OR FineValidita >= @DataFineValidita)");
            }

            selectTestata.Append("ORDER BY CodArt ");

            var righeProdotti = db.ExecuteRead<List<RigaProdottoRicercaPV>>(selectTestata.ToString(), parameters);

            // The rows go back under the key "RigheProdotti" rather than onto the entity.
            result.Data.Add("RigheProdotti", righeProdotti);

            return result;
        }
        #endregion
    }
}
