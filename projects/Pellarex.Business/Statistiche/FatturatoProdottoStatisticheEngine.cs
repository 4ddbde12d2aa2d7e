/*
 * Extends a base product-revenue engine for a statistics report by adding query filters, report
 * formula values and header lines. Each override takes the base result and appends to it. All
 * settings come from the entity seen through the Entity property. The comparative mode changes how
 * dates are handled. Registration-date filters are dropped, and the current and previous period
 * bounds go to the report as formulas instead.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;


namespace Pellarex.Statistiche
{
	public class FatturatoProdottoStatisticheEngine : FatturatoAcquistatoProdottoEngine
	{
		#region Protected Constructors
		
		protected FatturatoProdottoStatisticheEngine( string itemName ): 
            base( itemName )
		{
		}
		
		#endregion
		
		#region Protected Properties
		
		/// <summary>
		/// The as cast yields null when mEntity is another type, so every override below would then
		/// throw on its first Entity access.
		/// </summary>
		protected FatturatoProdottoStatisticheEntity Entity
		{
			get
			{	
				return this.mEntity as FatturatoProdottoStatisticheEntity ;
			}
		}
		
		#endregion
		
		#region Protected Methods
		
		protected override DataParameters GetRecordSelections()
		{
			DataParameters resultSet = base.GetRecordSelections();

            // In comparative mode no registration-date filter is added, so rows from both compared
            // periods stay in the set.
            if ( Entity.TipoStampaComparata == false )
			{
				// Periodo
				if ( !DBHelper.IsNullDate( Entity.PeriodoDa ) )
					resultSet.Add( new DataParameter("DataRegistrazioneDa", "DataRegistrazione" , 
						this.Entity.TabellaTeste, 
						DataType.Date, 
						Operator.GreatEqual, 
						this.Entity.PeriodoDa ) );						
					
				// A null date bound is skipped, so either end of the range can stay open.
				if ( !DBHelper.IsNullDate( Entity.PeriodoA ) )
					resultSet.Add( new DataParameter("DataRegistrazioneA", "DataRegistrazione", 
						this.Entity.TabellaTeste, 
						DataType.Date, 
						Operator.LessEqual, 
						this.Entity.PeriodoA ) );						
			}
			
            // When numbered invoices are excluded, only header rows whose Registrato is true are
            // kept.
            if ( Entity.IncludiFattureNumerata == false )
                resultSet.Add( new DataParameter("Registrato", "Registrato",
                    Entity.TabellaTeste,
					DataType.Boolean,
                    Operator.Equal, true ) );        
    
            // Every parameter with an empty TableName gets ATTDocTeste, including those from the
            // base call or an empty TabellaTeste.
            foreach ( DataParameter parm in resultSet )
            {
                if ( parm.TableName == "" )
                    parm.TableName = "ATTDocTeste" ;
            }
			
			return resultSet;
		}
		
		protected override DataParameters GetFormulas()
		{
            DataParameters resultSet = base.GetFormulas();

            // Compatibilita anni
            if ( Entity.TipoStampaComparata )
            {
                // Period formulas are added only when DaDataRegistrazione is set, so comparative
                // mode alone adds none.
                if ( !DBHelper.IsNullDate( Entity.DaDataRegistrazione ) )
                {
                    resultSet.Add( new DataParameter( "PeriodoDaEs", DataType.Date, Entity.PeriodoDa ) );
                    resultSet.Add( new DataParameter( "PeriodoAEs", DataType.Date, Entity.PeriodoA ) );
                    resultSet.Add( new DataParameter( "PeriodoDaEsPrec", DataType.Date, Entity.PeriodoDaPrec ) );
                    resultSet.Add( new DataParameter( "PeriodoAEsPrec", DataType.Date, Entity.PeriodoAPrec ) );
                    // The year formulas carry the start dates of the current and previous periods,
                    // typed as dates.
                    resultSet.Add( new DataParameter( "AnnoCorrente", DataType.Date, Entity.PeriodoDa ) );
                    resultSet.Add( new DataParameter( "AnnoPrecedente", DataType.Date, Entity.PeriodoDaPrec ) );
                }

            }

            return resultSet;
		}
		
		protected override List<TextItem> GetHeaderSelection()
		{
			var result = base.GetHeaderSelection();

            if ( Entity.TipoStampaComparata )
            {
                result.Add( new TextItem( "Stampa Comparata", -1 ) );
                // Placeholders are filled in order: month names for MeseDa and MeseA, then AnnoDa
                // and AnnoA.
                result.Add( new TextItem( "Da {0} a {1} (Anni {2} - {3}) ", -1, 
                    new string[] { DateUtility.NomeMeseLong( Entity.MeseDa ), 
                                DateUtility.NomeMeseLong( Entity.MeseA ),
                                Entity.AnnoDa.ToString(),
                                Entity.AnnoA.ToString()} ) );
            }
            else
            {
                result.Add( new TextItem( "Dal mese di {0} del {1} al mese di {2} del {3}", -1, 
                    new string[] { DateUtility.NomeMeseLong( Entity.MeseDa ),
                                Entity.AnnoDa.ToString(),
                                DateUtility.NomeMeseLong( Entity.MeseA ),
                                Entity.AnnoA.ToString() } ) );
            }
			  
			return result;
		}
		
		#endregion
	}
}
