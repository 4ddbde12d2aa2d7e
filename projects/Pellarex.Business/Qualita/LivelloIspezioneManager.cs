/*
 * Manages an inspection-level card on which the sampling type decides which of two numeric fields
 * can be edited. Loading applies that rule and keeps the stored values. Changing the type applies
 * the same rule and also zeroes the sampling amounts, so values entered under the old type are not
 * kept.
 */
#region Using directives


using Pellarex.Qualita;
using Pellarex.Enum;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.Qualita
{
	/// <summary>
	/// Summary description for LivelloIspezioneEntity.
	/// </summary>
	public class LivelloIspezioneManager : UIManagerBase
	{
		#region Property

		protected CardCommand mServerCommand;

		/// <summary>
		/// Giving This you can manage ToolBar and handle Event Relativa
		/// </summary>
		public LivelloIspezioneEntity Entity { get { return mEntity as LivelloIspezioneEntity; } }		

        public NumericControlDescriptor PercentualeCampionamento { get; set; }

		public NumericControlDescriptor NumeroCampioni { get; set; }
        #endregion

        #region OnInit Event Handler
        /// <summary>
        /// This method will be called immediatly after This component has been constructed
        /// </summary>
        public override void OnInit()
		{
			base.OnInit();

			mServerCommand = CreateCommand<CardCommand>();
		}
		#endregion
		
		#region Manager Override
		
		protected override void OnDataLoaded() {
            base.OnDataLoaded();
            //Abilitazione Controlli
            PercentualeCampionamento.IsReadOnly = !(Entity.TipoCampionamento == TipoCampionamento.PercentualeSulLotto);
            NumeroCampioni.IsReadOnly = !(Entity.TipoCampionamento == TipoCampionamento.NumeroCampioni);
        }
        #endregion Manager Override
        #region Data Changed Event Handler
        protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
            //Gestione Campionature
            if (e.Property == "TipoCampionamento") {
                PercentualeCampionamento.IsReadOnly = !(Entity.TipoCampionamento == TipoCampionamento.PercentualeSulLotto);
                NumeroCampioni.IsReadOnly = !(Entity.TipoCampionamento == TipoCampionamento.NumeroCampioni);
                // All three values drop to 0 on every change of type, including
                // TipoQuantitaApplicazioneRegole, which has no descriptor in this class.
                Entity.PercCampionamento = 0;
                Entity.TipoQuantitaApplicazioneRegole = 0;
                Entity.NumeroCampioni = 0;
            }
        }
		#endregion Data Changed Event Handler
	}
}
