/*
 * Drives the product configuration card. OnInit creates the server command and sets up the lookups
 * for the article, the base-variant article, the customer and the row grid columns. The
 * "CMConfiguratoreProdotto" action copies the card's header and, for unsaved cards, its rows into
 * a parameter entity. It loads the configurator entity from the server and opens it modally. If
 * the dialog returns a result, the header and prices are overwritten and every configuration row
 * is rebuilt from the selected variant values. The action is refused once the configuration has
 * been moved (ConfigurazioneMovimentata).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using Pellarex.EstroAF;
using System.ServiceModel;
using Pellarex.Magazzino;

namespace Pellarex.Vendite
{
    #region UIManager


    public class ConfigurazioneProdottoManager
                                : UIManagerBase
    {

        #region Proprieta'

        public ConfigurazioneProdottoEntity Entity
        {
            get { return (ConfigurazioneProdottoEntity)mEntity; }
        }
        /// <summary>
        /// Created in OnInit and used by ApriConfiguratoreProdotto to load the configurator entity,
        /// so OnInit must have run before the action is handled.
        /// </summary>
        private EstroAF.CardCommand mServerCommand = null;
        #endregion

        #region ControlDescriptor
        public CodeControlDescriptor Articolo { get; set; }
        public CodeControlDescriptor ArticoloBaseVariante { get; set; }
        public CodeControlDescriptor IdAnagrafica { get; set; }

        // griglie
        public ListViewControlDescriptor RigheConfigurazioniProdotto { get; set; }
        public CodeControlDescriptor RigheConfigurazioniProdotto_CategoriaVariante { get; set; }
        public CodeControlDescriptor RigheConfigurazioniProdotto_Variante { get; set; }

        #endregion

        #region Metodi


        #region from UIManagerBase

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<EstroAF.CardCommand>();

            // The three header lookups are read-only, so these codes are meant to be set by the
            // configurator dialog rather than typed directly.
            Articolo.ViewName = "AnagraficaArticoli";
            Articolo.BrowserFilter = Articolo_BrowserFilter;
            Articolo.IsReadOnly = true;
            ArticoloBaseVariante.ViewName = "AnagraficaArticoli";
            ArticoloBaseVariante.BrowserFilter = ArticoloBaseVariante_BrowserFilter;
            ArticoloBaseVariante.IsReadOnly = true;
            IdAnagrafica.ViewName = "AnagraficaClienti";
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;
            IdAnagrafica.IsReadOnly = true;

            RigheConfigurazioniProdotto_CategoriaVariante.ViewName = "CategorieVarianti";
            RigheConfigurazioniProdotto_Variante.ViewName = "AnagraficaVarianti2";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

        }

        private void IdAnagrafica_BrowserFilter(EstroAF.BrowserFilterArg arg)
        {
            
        }

        private void Articolo_BrowserFilter(EstroAF.BrowserFilterArg arg)
        {
            // When a base-variant article is set, the browser lists only articles whose
            // CodArtBaseVariante equals it. Otherwise it applies a "%" Like pattern to that same
            // column.
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloBaseVariante))
                arg.Filters.Add(new EstroAF.DataParameter("CodArtBaseVariante", "CodArtBaseVariante", "MAGArticoliDefinizioneVariante", EstroAF.DataType.String, EstroAF.Operator.Equal, Entity.ArticoloBaseVariante));
            else
                arg.Filters.Add(new EstroAF.DataParameter("ArticoloGeneratoDaBaseVariante", "CodArtBaseVariante", "MAGArticoliDefinizioneVariante", EstroAF.DataType.String, EstroAF.Operator.Like, "%"));
        }

        private void ArticoloBaseVariante_BrowserFilter(EstroAF.BrowserFilterArg arg)
        {
            // Only articles flagged BaseVariante = true can be picked as the base variant.
            arg.Filters.Add(new EstroAF.DataParameter("BaseVariante", "BaseVariante", "MAGAnagraficaArticoli", EstroAF.DataType.Boolean, EstroAF.Operator.Equal, true));
        }

        protected override bool OnAllowAction(string action)
        {
            base.OnAllowAction(action);

            // Only the configurator action is ever refused here, and only when the configuration
            // is already moved. Every other action returns true.
            if (action == "CMConfiguratoreProdotto")
            {
                if (Entity.ConfigurazioneMovimentata)
                    return false;
            }

            return true;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            if (action == "CMConfiguratoreProdotto")
            {
                ApriConfiguratoreProdotto();
            }
        }

        protected virtual void ApriConfiguratoreProdotto()
        {
            ConfiguratoreProdottoParamEntity newConfigurazioneProdottoParamEntity = new ConfiguratoreProdottoParamEntity();
            newConfigurazioneProdottoParamEntity.IdConfigurazione = Entity.IdConfigurazione;
            newConfigurazioneProdottoParamEntity.Descrizione = Entity.Descrizione;
            newConfigurazioneProdottoParamEntity.DataRegistrazione = Entity.DataRegistrazione;
            newConfigurazioneProdottoParamEntity.Articolo = Entity.Articolo;
            newConfigurazioneProdottoParamEntity.ArticoloBaseVariante = Entity.ArticoloBaseVariante;
            newConfigurazioneProdottoParamEntity.IdAnagrafica = Entity.IdAnagrafica;
            // Rows go to the configurator only when the card has pending changes (Added or
            // Modified). ToList hands over a separate list, and an unchanged card passes null.
            newConfigurazioneProdottoParamEntity.RigheConfigurazioniProdotto = Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified ?
                                                                               Entity.RigheConfigurazioniProdotto.ToList() :
                                                                               null;

            ConfiguratoreProdottoEntity configuratoreProdottoEntity = mServerCommand.GetEntity<ConfiguratoreProdottoEntity>("ConfiguratoreProdotto", newConfigurazioneProdottoParamEntity);

            // The final argument is true only when the card is in state None, meaning it has no
            // pending changes. A null result means the dialog produced nothing, and the card is
            // left untouched.
            ConfiguratoreProdottoResult result = (ConfiguratoreProdottoResult)ClientCommand.ShowModal<ConfiguratoreProdottoResult>("ConfiguratoreProdotto", configuratoreProdottoEntity, newConfigurazioneProdottoParamEntity,null,Entity.EntityState == CardEntityState.None);
            if (result != null)
            {
                // Header fields are copied before the rows are rebuilt because each new row takes
                // IdConfigurazione from the updated entity.
                Entity.IdConfigurazione = result.IdConfigurazione;
                Entity.Descrizione = result.Descrizione;
                Entity.DataRegistrazione = result.DataRegistrazione;
                Entity.Articolo = result.Articolo;
                Entity.ArticoloBaseVariante = result.ArticoloBaseVariante;
                Entity.IdAnagrafica = result.IdAnagrafica;
                Entity.PrezzoVendita = result.PrezzoVendita;
                Entity.PrezzoMaggiorazioneTotale = result.PrezzoMaggiorazioneTotale;
                Entity.PrezzoVenditaTotale = result.PrezzoVenditaTotale;


                // elimino le righe
                foreach (RigaConfigurazioneProdotto r in Entity.RigheConfigurazioniProdotto.ToList())
                {
                    // Removal iterates over a ToList copy so that the collection being enumerated
                    // is not modified during the loop.
                    Entity.RigheConfigurazioniProdotto.Remove(r);
                }

                // aggiunta nuove righe

                foreach (RigaRiepilogoValoriVarianteOpzione r in result.RigheValoriVariantiSelezionateList)
                {
                    RigaConfigurazioneProdotto nuovaRiga = new RigaConfigurazioneProdotto();

                    nuovaRiga.IdConfigurazione = Entity.IdConfigurazione;
                    nuovaRiga.TipoVarianteOpzione = r.TipoVarianteOpzione;
                    nuovaRiga.NrVarianteOpzione = r.NrVarianteOpzione;
                    nuovaRiga.Obbligatoria = r.Obbligatoria;
                    nuovaRiga.IsSelected = r.IsSelected;
                    nuovaRiga.IdRiga = r.IdRiga;
                    nuovaRiga.CategoriaVariante = r.CategoriaVariante;
                    nuovaRiga.DescrizioneCategoriaVariante = r.DescrizioneCategoriaVariante;
                    nuovaRiga.IdVariante = r.IdVariante;
                    nuovaRiga.Variante = r.Variante;
                    nuovaRiga.DescrizioneVariante = r.DescrizioneVariante;
                    nuovaRiga.MaggiorazionePrezzoVendita = r.MaggiorazionePrezzoVendita;
                    nuovaRiga.MaggiorazionePrezzoVenditaPercentuale = r.MaggiorazionePrezzoVenditaPercentuale;
                    nuovaRiga.OpzioneBase = r.OpzioneBase;

                    Entity.RigheConfigurazioniProdotto.Add(nuovaRiga);
                }
            }
        }

        #endregion



        #endregion
    }


    #endregion UIManager
}
