/*
 * Configures the CONAI contribution card's material-grouping lookup. OnInit creates the card
 * command, points the lookup at the "ContributiCONAI" view and attaches a filter callback. When
 * the lookup is browsed, that callback restricts rows using the current entity's material.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    public class ContributoConaiManager : UIManagerBase
    {

        public CodeControlDescriptor MaterialeRaggruppamento { get; protected set; }
        protected CardCommand mServerCommand;
       


        public ContributoConaiManager()
        {

        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();

            MaterialeRaggruppamento.ViewName = "ContributiCONAI";
            MaterialeRaggruppamento.BrowserFilter = MaterialeRaggruppamento_BrowserFilter;

        }

        public ContributoConaiEntity Entity
        {
            get
            {
                // The as cast yields null when the base entity is not a ContributoConaiEntity.
                return mEntity as ContributoConaiEntity;
            }
        }



        void MaterialeRaggruppamento_BrowserFilter(BrowserFilterArg arg)
        {
			// Lookup rows are limited to non-obsolete MAGContributiConai entries whose
			// CodMateriale equals the entity's Materiale.
			arg.Filters.Add(new DataParameter("Obsoleto", 
				"Obsoleto", 
				"MAGContributiConai",
				DataType.Boolean, 
				Operator.Equal, 
				false));

			arg.Filters.Add(new DataParameter("CodMateriale", 
                "CodMateriale",
                "MAGContributiConai", 
                DataType.String, 
                Operator.Equal, 
                Entity.Materiale));
     
        }

    }
}
