/*
 * Extends the real distinta base card with Excel import, template export and a revision
 * confirmation on save. Import clones the current entity without rows and lets a modal produce the
 * imported data as JSON. It then copies the listed header properties and appends legame and phase
 * rows, relinking each legame's phase id to the id its phase holds after being added. Export lists
 * header, legame and phase column names, asks a modal for a file path and starts it. Saving an
 * existing distinta with revisions enabled first asks for confirmation through a modal.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using System;
using System.Diagnostics;
using System.Linq;

namespace Pellarex.DistintaBase
{
    public class GestioneDistintaBaseRealeManager : GestioneDistintaBaseManager
    {
        #region Properties

        public GestioneDistintaBaseRealeEntity Entity
        {
            get
            {
                // Uses as, so an entity of another type yields null and the first member access on
                // it throws NullReferenceException.
                return mEntity as GestioneDistintaBaseRealeEntity;
            }
        }

        #endregion

        #region Protected data members

        /// <summary>
        /// Holds the last import dialog result, set by ImportaDistintaBaseDaXls; it is null when
        /// the dialog returned nothing.
        /// </summary>
        protected ImportazioneXlsModalResult resultImportazione;

        #endregion

        #region Constructors

        public GestioneDistintaBaseRealeManager()
        {

        }

        #endregion

        #region Protected methods

        protected override void OnAction(string action)
        {
            // Base handling runs first for every action, and the two Excel actions are handled
            // afterwards.
            base.OnAction(action);
            switch (action)
            {
                case "CMImportXls":
                    ImportaDistintaBaseDaXls();
                    break;
                case "CMExportTemplateXls":
                    EsportaTemplateDistintaBaseDaXls();
                    break;
            }
        }

        protected override bool OnAllowAction(string action)
        {
            // Import writes into the current entity, so it is allowed only while the card is being
            // added or modified. Other actions keep the base rule.
            if(action == "CMImportXls")
            {
                return Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified;
            }

            return base.OnAllowAction(action);
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList msg = base.OnBeforeAction(action);
            // Confirmation is asked only when saving a distinta already stored (IdDistinta not 0)
            // with revision management on; new distinte skip it.
            if (action == "Save" &&
                Entity.IdDistinta != 0 &&
                Entity.ParametriDistintaBase.GestioneRevisioni)
            {
                var result = base.ClientCommand.ShowModal<ConfermaDistintaEntity>("ConfermaDistinta");
                // A null result is taken as cancellation: the message is added and the list
                // returned at once, leaving NuovaRevisione untouched.
                if (result == null)
                {
                    msg.Add(new MessageItem("Salvataggio Annullato", -1));
                    return msg;
                }
                Entity.NuovaRevisione = result.NuovaRevisione;
            }
            return msg;
        }

        protected override void Codice_BrowserFilter(BrowserFilterArg arg)
        {
            //Gli articoli restituiti devono avere il tipo di produzione a DistintaBaseReale e non essere di Base Variante
            if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
            {
                arg.Filters.ForceWherePattern += " AND ";
            }
            // Each name in the pattern is a DataParameter name. Starting from an empty pattern
            // this builds "TipoArticoloProduzione  AND BaseVariante ", and with Produzione
            // licensed it appends " AND (CodArtBaseVarianteVuoto OR CodArtBaseVarianteNulla) ".
            arg.Filters.ForceWherePattern += "TipoArticoloProduzione ";
            // The pattern is never blank here, so " AND " is always inserted before BaseVariante.
            if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
            {
                arg.Filters.ForceWherePattern += " AND ";
            }
            arg.Filters.ForceWherePattern += "BaseVariante ";
            if (LicenseHelper.IsEnabled(ModuliGestionali.Produzione))
            {
                if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                {
                    arg.Filters.ForceWherePattern += " AND ";
                }
                arg.Filters.ForceWherePattern += "(CodArtBaseVarianteVuoto OR CodArtBaseVarianteNulla) ";
                arg.Filters.Add(new DataParameter("CodArtBaseVarianteVuoto", "CodArtBaseVariante", "MAGArticoliDefinizioneVariante", DataType.String, Operator.Equal, string.Empty));
                arg.Filters.Add(new DataParameter("CodArtBaseVarianteNulla", "CodArtBaseVariante", "MAGArticoliDefinizioneVariante", DataType.String, Operator.Equal, null));
            }
            // The base filter runs on the same arg before the TipoArticoloProduzione and
            // BaseVariante parameters are added.
            base.Codice_BrowserFilter(arg);

            arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, TipoArticoloProduzione.DistintaBaseReale));
            arg.Filters.Add(new DataParameter("BaseVariante", "BaseVariante", "MAGAnagraficaArticoli", DataType.Boolean, Operator.Equal, false));
        }

        protected virtual void ImportaDistintaBaseDaXls()
        {
            var importaParams = cardCommand.GetEntity<ImportazioneXlsDistintaBaseEntity>("ImportazioneXlsDistintaBase");
            // The dialog gets a clone of the header with empty legame and phase collections, so
            // the current rows are neither shown nor altered by it.
            importaParams.CardEntity = Entity.Clone() as GestioneDistintaBaseRealeEntity;
            ((GestioneDistintaBaseRealeEntity)importaParams.CardEntity).RigheLegami = new ObservableSlave1N<RigaLegameDistintaBaseReale>();
            ((GestioneDistintaBaseRealeEntity)importaParams.CardEntity).RigheFasi = new ObservableSlave1N<RigaFaseDistintaBaseReale>();
            resultImportazione = base.ClientCommand.ShowModal<ImportazioneXlsModalResult>("ImportazioneXlsDistintaBase", importaParams);
            // With no result the entity stays exactly as it was.
            if (resultImportazione != null && resultImportazione != null)
            {
                GestioneDistintaBaseRealeEntity EntityImportata = JsonHelper.Deserialize<GestioneDistintaBaseRealeEntity>(resultImportazione.JsonResult);
                // Only header properties listed under the "Testa" key are copied; all other header
                // fields keep their current values.
                UtilityGestionale.CopyProperties(EntityImportata, Entity, resultImportazione.ProprietaValorizzateExcel["Testa"]);
                foreach (RigaLegameDistintaBaseReale r in EntityImportata.GetRigheLegami<RigaLegameDistintaBaseReale>())
                {
                    // Sequenza is read before Add and written back when positive, so a positive
                    // imported sequence survives whatever Add assigns.
                    int indiceOriginale = r.Sequenza;
                    Entity.RigheLegami.Add(r);
                    if (indiceOriginale > 0)
                    {
                        r.Sequenza = indiceOriginale;
                    }
                    ImpostaRigaLegame(r);
                }
                // For each phase, newIdRigaFase takes the imported IdRiga before Add, and
                // oldIdRigaFase takes the IdRiga after Add when the imported one is positive.
                // Otherwise oldIdRigaFase keeps the previous row's value, or 0 for the first row.
                int oldIdRigaFase = 0;
                int newIdRigaFase = 0;
                foreach (RigaFaseDistintaBaseReale r in EntityImportata.GetRigheFasi<RigaFaseDistintaBaseReale>())
                {
                    newIdRigaFase = r.IdRiga;
                    int sequenzaOriginale = r.Sequenza;
                    Entity.RigheFasi.Add(r);
                    if (newIdRigaFase > 0)
                    {
                        oldIdRigaFase = r.IdRiga;
                    }
                    if (sequenzaOriginale > 0)
                    {
                        r.Sequenza = sequenzaOriginale;
                    }
                    ImpostaRigaFase(r);
                    // Legami whose IdRigaFase equals the second argument are set to the first. For
                    // example, a phase imported with IdRiga 3 that reads 12 after Add moves links
                    // from 3 to 12.
                    RinumerazioneLinkIdRigaFase(oldIdRigaFase, newIdRigaFase, Entity.RigheLegami);
                }
            }
        }
        /// <summary>
        /// Sets IdRigaFase to the first argument on every legame row whose IdRigaFase equals the
        /// second; with no match nothing changes.
        /// </summary>
        private void RinumerazioneLinkIdRigaFase(int newIdRigaFase, int oldIdRiga, ObservableSlave1N<RigaLegameDistintaBaseReale> slave)
        {
            var righe = slave.Where(a => a.IdRigaFase == oldIdRiga).ToList();
            if (righe != null && righe.Count() > 0)
            {
                righe.ForEach(a => a.IdRigaFase = newIdRigaFase);
            }
        }

        private void EsportaTemplateDistintaBaseDaXls()
        {
            // Builds the template description: header columns, then one 1:N slave each for
            // RigheLegami and RigheFasi.
            var entity = cardCommand.GetEntity<EsportazioneTemplateXlsEntity>("EsportazioneTemplateXls");
            entity.ColonneDaEsportarePerTemplate.ColonneTesta = new System.Collections.Generic.List<string>()
            {
                "CodiceDistinta",
                "Descrizione",
                "QuantitaRapportoDistinta",
                "TipoValorizzazione",
                "Provenienza",
                "DepositoProvenienza",
                "DataInizioLegame",
                "DataFineLegame"
            };
            var slave = new SlaveTemplateExcel();
            slave.Name = "RigheLegami";
            slave.Colonne = new System.Collections.Generic.List<string>()
            {
                "TipoFiglio",
                "Sequenza",
                "CodiceFiglio",
                "Descrizione",
                "IdRevisioneSemilavorato",
                "DepositoProvenienza",
                "UnitaMisura",
                "TipoQuantita",
                "Quantita",
                "CostoUnitario",
                "TipoValorizzazione",
                "TipoProvenienza",
                "IdRigaFase",
                "StopEsplosione",
                "DataInizioValidita",
                "DataFineValidita"
            };
            slave.IsOneToMany = true;
            entity.ColonneDaEsportarePerTemplate.Slaves.Add(slave);

            slave = new SlaveTemplateExcel();
            slave.Name = "RigheFasi";
            slave.Colonne = new System.Collections.Generic.List<string>()
            {
                "TipoFase",
                "Sequenza",
                "CodiceFase",
                "Descrizione",
                "UnitaMisura",
                "Quantita",
                "CostoUnitario",
                "CentroLavoro",
                "Macchina",
                "Personale",
                "TempoManodopera",
                "TempoLavorazione",
                "CostoManodopera",
                "CostoLavorazione",
                "DataInizioValidita",
                "DataFineValidita"
            };
            slave.IsOneToMany = true;
            entity.ColonneDaEsportarePerTemplate.Slaves.Add(slave);

            // The modal returns the path of the produced template. A blank path means nothing is
            // opened; otherwise Process.Start is called on it.
            var path = base.ClientCommand.ShowModal<string>("EsportazioneTemplateXls", entity);

            if (!string.IsNullOrWhiteSpace(path))
            {
                Process.Start(path);
            }
        }

        #endregion
    }
}
