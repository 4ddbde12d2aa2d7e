/*
 * Drives the asset-category form, keeping the fiscal, civil and first-year depreciation
 * percentages consistent with the asset type and the useful-life option. OnInit binds the lookups,
 * including two ledger-account lookups and the analytic cost-center and job lookups with their
 * dependent sub-lookups. OnDataChanged cascades each edited property into derived values and
 * read-only states, and CalcolaPercentualePrimoEsercizio is shared by several of its branches. On
 * save, OnBeforeAction may ask whether the category should become the default for its fixed-asset
 * account. After insert or modify, GestisciAbilitazioni recomputes every read-only state from the
 * entity.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Cespiti
{
    public class CategorieCespitiManager : UIManagerBase
    {
        public CategorieCespitiEntity Entity { get { return (CategorieCespitiEntity)mEntity; } }

        public ComboControlDescriptor TipologiaCespite { get; protected set; }

        public ControlDescriptor GestioneVitaUtile { get; protected set; }

        public ControlDescriptor PercAmmtoCivilistico { get; protected set; }

        public ControlDescriptor Materiali { get; protected set; }

        public ControlDescriptor PrimoEsercizioCivilistico { get; protected set; }

        public CodeControlDescriptor ContoImmobilizzazioni { get; protected set; }

        public CodeControlDescriptor Conti { get; protected set; }

        public CodeControlDescriptor ModelloRipartoAnalitico { get; protected set; }

        public CodeControlDescriptor CentroDiCosto { get; protected set; }

        public CodeControlDescriptor SottocentroDiCosto { get; protected set; }

        public CodeControlDescriptor ContoAnaliticoCDC { get; protected set; }

        public CodeControlDescriptor ContoAnaliticoCommessa { get; protected set; }

        public CodeControlDescriptor Sottocommessa { get; protected set; }

        /// <summary>
        /// Created in OnInit and used by every server lookup below (account, cost center, job,
        /// exchange data), so it must exist before any data change is handled.
        /// </summary>
        protected CardCommand mServerCommand;

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();

            // Both account lookups share the mask, start point and view. Only
            // ContoImmobilizzazioni also narrows the list to accounts with the Immobilizzazioni
            // characteristic.
            Conti.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            Conti.BrowserStart = UIUtility.BrowserStartPDC;
            Conti.ViewName = "PianoDeiContiSoloSottoconti";

            ContoImmobilizzazioni.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            ContoImmobilizzazioni.BrowserStart = UIUtility.BrowserStartPDC;
            ContoImmobilizzazioni.ViewName = "PianoDeiContiSoloSottoconti";
            ContoImmobilizzazioni.BrowserFilter = ContoImmobilizzazioni_BrowserFilter;

            ModelloRipartoAnalitico.ViewName = "ModelliRiparto";

            CentroDiCosto.ViewName = "CentriCosto";

            SottocentroDiCosto.ViewName = "SottoCentriDiCosto";
            SottocentroDiCosto.BrowserFilter = SottocentroDiCosto_BrowserFilter;

            ContoAnaliticoCDC.ViewName = "PianoContiAnaliticoSottCDC";
            ContoAnaliticoCDC.BrowserStart = UIUtility.BrowserStartPDCA;
            ContoAnaliticoCDC.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            // Both analytic-account lookups share one filter, so the validity-date rule is the
            // same for the cost-center and the job variant.
            ContoAnaliticoCDC.BrowserFilter = ContoAnaliticoDefault_BrowserFilter;

            ContoAnaliticoCommessa.ViewName = "PianoContiAnaliticoSottCom";
            ContoAnaliticoCommessa.BrowserStart = UIUtility.BrowserStartPDCA;
            ContoAnaliticoCommessa.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            ContoAnaliticoCommessa.BrowserFilter = ContoAnaliticoDefault_BrowserFilter;

            Sottocommessa.ViewName = "SottoCommesse";
            Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            // The sub-lookups are locked while their parent code is blank. The same rule is
            // reapplied by OnDataChanged_CentroDiCosto and OnDataChanged_Commessa.
            SottocentroDiCosto.IsReadOnly = String.IsNullOrWhiteSpace(Entity.CentroDiCosto);
            Sottocommessa.IsReadOnly = String.IsNullOrWhiteSpace(Entity.Commessa);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case Constants.PropertyNames.GESTIONE_VITA_UTILE:
                    // Useful-life management and civil percentages exclude each other. Turning it
                    // on zeroes and locks both civil percentages and unlocks the duration; turning
                    // it off unlocks the percentage and resets the duration to 0.
                    if (Entity.GestioneVitaUtile)
                    {
                        PercAmmtoCivilistico.IsReadOnly = true;
                        GestioneVitaUtile.IsReadOnly = false;
                        Entity.PercentualeCivilistica = decimal.Zero;
                        Entity.PercentualePrimoEsercizioCivilistica = decimal.Zero;
                    }
                    else
                    {
                        PercAmmtoCivilistico.IsReadOnly = false;
                        GestioneVitaUtile.IsReadOnly = true;
                        Entity.DurataVitaUtile = 0;
                    }

                    // The first-year civil field is editable only when the type is CESPITE and
                    // useful life is off. TIPO_CESPITE and GestisciAbilitazioni repeat this test,
                    // so all three must be kept in step.
                    if (Entity.TipoCespite == Pellarex.Enum.TipologiaCespite.CESPITE == false || Entity.GestioneVitaUtile == true)
                    {
                        PrimoEsercizioCivilistico.IsReadOnly = true;
                    }
                    else
                    {
                        PrimoEsercizioCivilistico.IsReadOnly = false;
                    }

                    break;
                case Constants.PropertyNames.PERCENTUALE_FISCALE:
                    if (Entity.TipoCespite == Pellarex.Enum.TipologiaCespite.CESPITE)
                    {
                        decimal valore = CalcolaPercentualePrimoEsercizio(Entity.PercentualeFiscale);
                        Entity.PercentualePrimoEsercizio = valore;
                        // The civil percentage follows the fiscal one only while useful life is
                        // off and the civil value is zero or still equals the fiscal value before
                        // this edit. Example: fiscal 10 to 12 with civil 10 makes civil 12 and
                        // copies valore into the first-year civil value; with civil 8 both stay
                        // unchanged.
                        if (Entity.GestioneVitaUtile == false && (Entity.PercentualeCivilistica == decimal.Zero || Entity.PercentualeCivilistica == (decimal)e.OldValue))
                        {
                            Entity.PercentualeCivilistica = Entity.PercentualeFiscale;
                            Entity.PercentualePrimoEsercizioCivilistica = valore;
                        }
                    }
                    else
                    {
                        // Types other than CESPITE carry no first-year percentages, but the civil
                        // percentage may still follow the fiscal one under the same rule as above.
                        Entity.PercentualePrimoEsercizio = decimal.Zero;
                        Entity.PercentualePrimoEsercizioCivilistica = decimal.Zero;
                        if (Entity.GestioneVitaUtile == false && (Entity.PercentualeCivilistica == decimal.Zero || Entity.PercentualeCivilistica == (decimal)e.OldValue))
                        {
                            Entity.PercentualeCivilistica = Entity.PercentualeFiscale;
                        }
                    }
                    break;
                case Constants.PropertyNames.PERCENTUALE_CIVILISTICA:
                    if (Entity.TipoCespite == Pellarex.Enum.TipologiaCespite.CESPITE)
                    {
                        // A civil edit recomputes only the civil first-year value; the fiscal
                        // values are not touched.
                        Entity.PercentualePrimoEsercizioCivilistica = CalcolaPercentualePrimoEsercizio(Entity.PercentualeCivilistica);
                    }
                    else
                    {
                        Entity.PercentualePrimoEsercizioCivilistica = decimal.Zero;
                    }
                    break;
                case Constants.PropertyNames.TIPO_CESPITE:
                    // Both first-year values are zeroed first and recomputed only for CESPITE, so
                    // switching to any other type leaves them at zero.
                    Entity.PercentualePrimoEsercizio = decimal.Zero;
                    Entity.PercentualePrimoEsercizioCivilistica = decimal.Zero;

                    if (Entity.TipoCespite == Pellarex.Enum.TipologiaCespite.CESPITE)
                    {
                        Materiali.IsReadOnly = false;
                        Entity.PercentualePrimoEsercizio = CalcolaPercentualePrimoEsercizio(Entity.PercentualeFiscale);
                        Entity.PercentualePrimoEsercizioCivilistica = CalcolaPercentualePrimoEsercizio(Entity.PercentualeCivilistica);
                    }
                    else
                    {
                        Materiali.IsReadOnly = true;
                    }

                    if (Entity.TipoCespite == Pellarex.Enum.TipologiaCespite.CESPITE == false || Entity.GestioneVitaUtile == true)
                    {
                        PrimoEsercizioCivilistico.IsReadOnly = true;
                    }
                    else
                    {
                        PrimoEsercizioCivilistico.IsReadOnly = false;
                    }

                    break;
                case Constants.PropertyNames.CONTO_IMMOBILIZZAZIONI:
                    // A blank account leaves CategoriaContoImmobilizzazioni unchanged and skips
                    // the lookup.
                    if (String.IsNullOrWhiteSpace(Entity.ContoImmobilizzazioni))
                    {
                        break;
                    }

                    PianoDeiConti pianodeiconti = AlbeTorCommon.GetPianoDeiConti(mServerCommand.AlbeTor, Entity.ContoImmobilizzazioni);

                    // Copies the category already linked to the chosen account. When that comes
                    // back blank, the save prompt in OnBeforeAction offers to set it.
                    Entity.CategoriaContoImmobilizzazioni = pianodeiconti.CategoriaCespite;

                    break;
                case Constants.PropertyNames.CENTRO_DI_COSTO:
                    OnDataChanged_CentroDiCosto();
                    break;
                case Constants.PropertyNames.COMMESSA:
                    OnDataChanged_Commessa();
                    break;
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            if (action == Constants.Actions.SAVE)
            {
                MessageList messages = new MessageList();

                // The prompt appears only when an account is set and no category is linked to it
                // yet. Yes sets ImpostaCategoriaDefault; No leaves it as it was. For SAVE the
                // empty list is returned and the base method is not called.
                if (!String.IsNullOrWhiteSpace(Entity.ContoImmobilizzazioni) && String.IsNullOrWhiteSpace(Entity.CategoriaContoImmobilizzazioni))
                {
                    if (ClientCommand.ShowUserMessage(new TextItem("Si vuole impostare la categoria {0} come default per il conto di immobilizzazioni {1}?", -1, Entity.CodiceCategoria, Entity.ContoImmobilizzazioni), UserMessageButton.YesNo) == UserMessageResult.Yes)
                    {
                        Entity.ImpostaCategoriaDefault = true;
                    }
                }

                return messages;
            }

            return base.OnBeforeAction(action);
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            switch (action)
            {
                case Constants.Actions.INSERT:
                    GestisciAbilitazioni();
                    // On insert the type is always editable.
                    TipologiaCespite.IsReadOnly = false;
                    break;
                case Constants.Actions.MODIFY:
                    GestisciAbilitazioni();
                    // On modify the type is locked only when the category is marked as movimentata
                    // and its type is nonzero. Example: a movimentata category with type 0 stays
                    // editable.
                    TipologiaCespite.IsReadOnly = Entity.CategoriaMovimentata && Entity.TipoCespite != 0;
                    break;
            }
        }

        private void ContoImmobilizzazioni_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("CaratteristicheConto", "CaratteristicheConto", "STDPianoDeiConti", DataType.Int, Operator.Equal, Pellarex.Enum.CaratteristicheConto.Immobilizzazioni));
        }

        private void SottocentroDiCosto_BrowserFilter(BrowserFilterArg arg)
        {
            // With no cost center, no filter is added and every sub-center would be listed; the
            // lookup is locked in that state anyway.
            if (String.IsNullOrWhiteSpace(Entity.CentroDiCosto) == false)
            {
                arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, Entity.CentroDiCosto));
            }
        }

        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (String.IsNullOrWhiteSpace(Entity.Commessa) == false)
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        private void ContoAnaliticoDefault_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR DataFineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("DataFineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
            }
        }


        private void OnDataChanged_CentroDiCosto()
        {
            SottocentroDiCosto.IsReadOnly = String.IsNullOrWhiteSpace(Entity.CentroDiCosto);

            if (!String.IsNullOrWhiteSpace(Entity.CentroDiCosto))
            {
                // Any cost-center change overwrites the previous sub-center, either with the
                // center's default or with empty when it has none.
                CentroDiCosto centrodicosto = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, Entity.CentroDiCosto);
                if (!String.IsNullOrWhiteSpace(centrodicosto.SottoCentroDefault))
                {
                    Entity.Sottocentro = centrodicosto.SottoCentroDefault;
                }
                else
                {
                    Entity.Sottocentro = string.Empty;
                }
            }
            else
            {
                Entity.Sottocentro = string.Empty;
            }
        }

        private void OnDataChanged_Commessa()
        {
            Sottocommessa.IsReadOnly = String.IsNullOrWhiteSpace(Entity.Commessa);

            if (!String.IsNullOrWhiteSpace(Entity.Commessa))
            {
                // Mirrors the cost-center handling: the sub-job is replaced by the job's default
                // sub-job, or cleared.
                Analitica.Commessa commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);
                if (!String.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
                {
                    Entity.Sottocommessa = commessa.SottoCommessaDefault;
                }
                else
                {
                    Entity.Sottocommessa = string.Empty;
                }
            }
            else
            {
                Entity.Sottocommessa = string.Empty;
            }
        }

        private void GestisciAbilitazioni()
        {
            // Applies the same useful-life, first-year and materials rules as the OnDataChanged
            // branches, but without changing any values, so a record opened for insert or modify
            // starts in a consistent state.
            GestioneVitaUtile.IsReadOnly = !Entity.GestioneVitaUtile;

            if (Entity.GestioneVitaUtile)
            {
                PercAmmtoCivilistico.IsReadOnly = true;
            }
            else
            {
                PercAmmtoCivilistico.IsReadOnly = false;
            }

            if (Entity.TipoCespite == Pellarex.Enum.TipologiaCespite.CESPITE == false || Entity.GestioneVitaUtile == true)
            {
                PrimoEsercizioCivilistico.IsReadOnly = true;
            }
            else
            {
                PrimoEsercizioCivilistico.IsReadOnly = false;
            }

            if (Entity.TipoCespite == Pellarex.Enum.TipologiaCespite.CESPITE)
            {
                Materiali.IsReadOnly = false;
            }
            else
            {
                Materiali.IsReadOnly = true;
            }

            NascondiManutenzioneStraordinaria();
        }

        private decimal CalcolaPercentualePrimoEsercizio(decimal percentuale)
        {
            // RIPARTIZIONE returns the percentage unchanged. Every other type passes the
            // percentage and 50 to the base currency's CalcolaPercentuale, using exchange data
            // read from the server on each call.
            if (Entity.TipoCespite == Pellarex.Enum.TipologiaCespite.RIPARTIZIONE)
            {
                return percentuale;
            }

            Cambio cambio = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor);

            return cambio.ValutaBase.CalcolaPercentuale(percentuale, 50);
        }

        private void NascondiManutenzioneStraordinaria()
        {
            // The hidden list is rebuilt on each call. ManutenzioneStraordinaria is hidden unless
            // it is already the current type, so records that have it still display it while
            // others cannot select it.
            TipologiaCespite.HiddenValues.Clear();

            if (Entity.TipoCespite != Pellarex.Enum.TipologiaCespite.ManutenzioneStraordinaria)
            {
                TipologiaCespite.HiddenValues.Add((int)Pellarex.Enum.TipologiaCespite.ManutenzioneStraordinaria);
            }
        }
    }
}
