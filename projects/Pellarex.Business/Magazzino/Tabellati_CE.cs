/*
 * Reads warehouse lookup entities by code with parameterised SQL, binding the base class
 * Parameters collection. The packaging provider runs two queries on @Articolo: one reads the
 * article's unit and default packaging fields, and the other reads its packaging rows joined with
 * packaging types into DatiConfezione. The product-type and family providers each run a single
 * query keyed on @CodTipologiaProdotto or @CodFamiglia. Each GetGenericParameterType returns null,
 * so no typed parameter entity is declared.
 */
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Builds an article's packaging profile: header fields from the article record plus the list
    /// of packaging rows configured for it.
    /// </summary>
    [EDI(typeof(TipologiaConfezioneArticolo))]
    public class TipologiaConfezioneArticoloDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(TipologiaConfezioneArticolo);
        }

        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            var p = Parameters;
            var db = DataDBFactory.DBCreate();

            var sb = new StringBuilder();
            sb.Append("SELECT CodArt, CodUnMisBase, Descrizione, CodTipologiaConfezioneCollo, VolumeConfezioneCollo, AddebitaArticolo FROM MAGAnagraficaArticoli WHERE CodArt = @Articolo");

            // The header is read first because the packaging rows are attached to this object
            // below.
            TipologiaConfezioneArticolo tco = db.ExecuteRead<TipologiaConfezioneArticolo>(sb.ToString(), p);

            sb.Clear();
            // The packaging type's Volume column is returned under the name VolumeConfezione,
            // alongside every column of MAGArticoliConfezioni.
            sb.Append("SELECT MAGArticoliConfezioni.*, Descrizione, VolumeConfezione = Volume  FROM MAGArticoliConfezioni ");
            sb.Append("INNER JOIN STDTipologieConfezioni ON CodTipologiaConfezione = CodTipologia ");
            sb.Append("WHERE MAGArticoliConfezioni.CodArt = @Articolo ");

            // The same Parameters set is reused, so @Articolo binds to the same article code as in
            // the header query.
            tco.DatiConfezione = db.ExecuteRead<List<RigaConfezioneArticolo>>(sb.ToString(), p);

            return tco;
        }


    }

    [EDI(typeof(TipologiaProdotto))]
    public class TipologiaProdottoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(TipologiaProdotto);
        }

        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            var p = Parameters;

            var sb = new StringBuilder();
            sb.Append("SELECT CodTipologiaProdotto, Descrizione ");
            sb.Append("FROM MAGTipologieProdotti ");
            sb.Append("WHERE CodTipologiaProdotto = @CodTipologiaProdotto ");

            return DataDBFactory.DBCreate().ExecuteRead<TipologiaProdotto>(sb.ToString(), p);
        }
    }

    [EDI(typeof(Famiglia))]
    public class FamigliaDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(Famiglia);
        }

        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            var p = Parameters;

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT CodFamiglia, Descrizione, CodTipologiaProdotto, TipoConfigurazione, FineValidita, AbilitaGestioneQuantitaNonFatturata ");
            sb.Append("FROM MAGFamiglie ");
            sb.Append("WHERE CodFamiglia = @CodFamiglia ");

            return DataDBFactory.DBCreate().ExecuteRead<Famiglia>(sb.ToString(), p);
        }
    }
}
