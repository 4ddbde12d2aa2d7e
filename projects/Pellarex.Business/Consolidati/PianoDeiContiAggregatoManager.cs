/*
 * Drives the consolidation card for an aggregate chart-of-accounts entry by setting which radio
 * options are read-only or hidden according to the entity's account type. OnInit creates the
 * server command and sets the account-code mask. Account lookups on a code change need both of
 * these, so OnInit must run first. AbilitaControlli recomputes the locks after data load, after an
 * account-code change and after the four listed actions. A code change normalises the code, loads
 * the matching record with defaults and shows any errors, while a change of Natura can force the
 * account characteristics.
 */
using Pellarex.Common;
using Pellarex.Enum;
using SezioneBilancioEnum = Pellarex.Enum.SezioneBilancioAggregato;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;

namespace Pellarex.Consolidati
{
    //  EstroAF: UIManagerBase MDF=- SUBDOCUMENT=N                                                                            
    public class PianoDeiContiAggregatoManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit, and its AlbeTor is what OnDataChanged_Conto passes to the account
        /// lookup.
        /// </summary>
        protected CardCommand mServerCommand;

        public RadiolistControlDescriptor TipologiaConto { get; protected set; }
        public RadiolistControlDescriptor Natura { get; protected set; }
        public RadiolistControlDescriptor SezioneBilancio { get; protected set; }
        public RadiolistControlDescriptor CaratteristicheConto { get; protected set; }

        public TextControlDescriptor CodConto { get; protected set; }

        public PianoDeiContiAggregatoManager() { }

        /// <summary>
        /// Hides the base Entity with a typed view of mEntity; the `as` cast yields null if mEntity
        /// is a different type.
        /// </summary>
        new public PianoDeiContiAggregatoEntity Entity => mEntity as PianoDeiContiAggregatoEntity;
      #region OnInit
      public override void OnInit()
      {
         base.OnInit();

         mServerCommand = CreateCommand<CardCommand>();
         // The mask comes from the current user context; if it is empty, every later account-code
         // change stops at the warning in OnDataChanged_Conto.
         CodConto.Mask = CurrentUserContext.MaskContoConsolidato(UserContext.Current);
      }
      #endregion

      #region OnDataLoaded
      protected override void OnDataLoaded()
      {
         base.OnDataLoaded();
         // Locks are computed before the hiding below, which removes these two options whatever
         // the account type.
         AbilitaControlli();

         // 148725
         Natura.HiddenValues.Add((int)NaturaContoAggregato.BilancioOrdinaria);
         CaratteristicheConto.HiddenValues.Add((int)CaratteristicheContoAggregato.NonDefinito);
      }
      #endregion

      #region OnDataChanged
      protected override void OnDataChanged( DataChangedEventArgs e )
      {
         base.OnDataChanged( e );

         switch( e.Property )
         {
            case "Conto":
               OnDataChanged_Conto();
               break;
            case "Natura":
               OnDataChanged_Natura();
               break;
         }
      }
      #endregion

      #region OnAfterAction
      protected override void OnAfterAction(string action)
      {
         base.OnAfterAction(action);

         // These actions can put a different record or a new one on the card, so the locks
         // computed for the previous state would be stale.
         if (action == "Insert"
            || action == "Modify"
            || action == "SelectTemplate"
            || action == "Duplicate")
         {
            AbilitaControlli();
         }
      }
      #endregion

      #region Private
      private void OnDataChanged_Conto()
      {

         // With no mask the code can be neither completed nor looked up, so the entity is left
         // untouched.
         if (string.IsNullOrEmpty(CodConto.Mask))
         {
            ClientCommand.ShowUserMessage(new MessageItem("Attenzione: impostare il mask conto in Parametri Azienda Consolidati"));
            return;
         }

         // Uppercasing happens before completion and lookup so that both work on the normalised
         // code.
         if (Entity.Conto != null)
            Entity.Conto = Entity.Conto.ToUpper();

         // The code is padded or completed with the mask first, and the read below then fills the
         // entity with defaults applied.
         Entity.CompletaConto( CodConto.Mask );

         // Read Conto
         Entity.SetPianoDeiContiAggregato( AlbeTorConsolidati.GetPianoDeiContiAggregato(mServerCommand.AlbeTor, Entity.Conto)
                                         , impostaDefault: true
                                         );

         // MessaggiErroreConto is filled by the entity during the read, and locks are recomputed
         // even when errors are shown.
         if (!Entity.MessaggiErroreConto.IsEmpty)
            ClientCommand.ShowUserMessage("Attenzione!", Entity.MessaggiErroreConto);

         AbilitaControlli();
      }
      private void OnDataChanged_Natura() 
      {
         // Only this Natura value forces Ordinario; other values leave the characteristics as the
         // user set them.
         if (Entity.Natura == NaturaContoAggregato.MovimentoCoscrizioneRaccolta ) 
         {
            Entity.CaratteristicheConto = CaratteristicheContoAggregato.Ordinario;
         }
      }

      private void AbilitaControlli()
      {
         // Tipologia
         TipologiaConto.ReadonlyValues.Clear();
         // SottoConto is added after the clear and never removed below, so it is always read-only.
         TipologiaConto.ReadonlyValues.Add((int)TipologiaContoAggregato.SottoConto);

         // E.g. Gruppo locks all three types, a modified Conto with sub-accounts locks all three,
         // and any other Conto case leaves only SottoConto locked.
         switch (Entity.TipoConto)
         {
            case TipologiaContoAggregato.Gruppo:
            case TipologiaContoAggregato.SottoConto:
               TipologiaConto.ReadonlyValues.Add((int)TipologiaContoAggregato.Conto);
               TipologiaConto.ReadonlyValues.Add((int)TipologiaContoAggregato.Gruppo);
               break;
            case TipologiaContoAggregato.Conto:
               if (Entity.EntityState == CardEntityState.Modified &&  Entity.HasSottoconti())
               { 
                  // Se l'entità è editabile e ha dei sottoconti, non posso rendere editabile la tipologia né il gruppo.
                  TipologiaConto.ReadonlyValues.Add((int)TipologiaContoAggregato.Conto);
                  TipologiaConto.ReadonlyValues.Add((int)TipologiaContoAggregato.Gruppo);
               }
               else
               { 
                  // In tutti gli altri casi (Inserimento, visualizzazione, conto senza sottoconti)
                  // entrambe le radio sono editabili.
                  TipologiaConto.ReadonlyValues.Remove((int)TipologiaContoAggregato.Conto);
                  TipologiaConto.ReadonlyValues.Remove((int)TipologiaContoAggregato.Gruppo);
               }
               break;
         }

         // Natura
         Natura.ReadonlyValues.Clear();
         // Resetting first matters because account types not handled in the switch must end up
         // fully editable.
         Natura.IsReadOnly = false;
         switch (Entity.TipoConto)
         {
            case TipologiaContoAggregato.Gruppo:
               // The whole radio is locked unless the related record is valid and Economico; in
               // that case only Economico and InformativoNonValorizzato are locked.
               if ( !Entity.PianoDeiContiAggregatoEDI.IsValid || Entity.PianoDeiContiAggregatoEDI.Natura != NaturaContoAggregato.Economico )
               { 
                  Natura.IsReadOnly = true;
               }
               else 
               { 
                  Natura.ReadonlyValues.Add((int)NaturaContoAggregato.Economico);
                  Natura.ReadonlyValues.Add((int)NaturaContoAggregato.InformativoNonValorizzato);
               }
               break;

            case TipologiaContoAggregato.Conto:
               Natura.IsReadOnly = true;
               break;

            case TipologiaContoAggregato.SottoConto:
               // A sub-account's Natura is locked exactly when the related record has
               // sub-accounts.
               Natura.IsReadOnly = Entity.PianoDeiContiAggregatoEDI.HasSottoconti;
               break;
         }

         // Se il Conto è gestito dall'algoritmo SottoBilancio non mi interessa la Sezione di Bilancio
         // quindi non può essere editabile neanche in inserimento (altrimenti viene valorizzata e
         // poi sovrascritta in fase di calcolo)
         SezioneBilancio.ReadonlyValues.Clear();
         // Every type other than SottoConto locks all three section values; a SottoConto leaves
         // them all editable.
         if( Entity.TipoConto != TipologiaContoAggregato.SottoConto )
         { 
            SezioneBilancio.ReadonlyValues.Add((int)SezioneBilancioEnum.Si);
            SezioneBilancio.ReadonlyValues.Add((int)SezioneBilancioEnum.Indeterminato);
            SezioneBilancio.ReadonlyValues.Add((int)SezioneBilancioEnum.No);
         }
      }
      #endregion
    }
}
