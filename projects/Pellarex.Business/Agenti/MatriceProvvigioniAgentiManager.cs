/*
 * Edits one entry of the agent commission matrix, which pairs an agent category, a customer
 * category and an article commission category with a commission category. The commission
 * percentage isn't typed in: it is read-only and is copied from the chosen commission category by
 * LeggiPercProvv. AzzeraPercProvv resets it to zero when the category code is blank, when the
 * category read back isn't valid, or when a new record is inserted.
 */
namespace Pellarex.Agenti
{
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;

    /// <summary>
    /// MatriceProvvigioniAgenti (Manager component of MatriceProvvigioniAgenti)
    ///</summary>
	public class MatriceProvvigioniAgentiManager : UIManagerBase
	{
        /// <summary>
        /// CodCatAgente 
        ///</summary>
        public CodeControlDescriptor CodCatAgente 
        { 
            get;
            protected set;
        }
        /// <summary>
        /// CodCatCliente 
        ///</summary>
        public CodeControlDescriptor CodCatCliente 
        { 
            get;
            protected set;
        }
        /// <summary>
        /// CodCatProvvArt 
        ///</summary>
        public CodeControlDescriptor CodCatProvvArt 
        { 
            get;
            protected set;
        }
        /// <summary>
        /// CodCatProvv 
        ///</summary>
        public CodeControlDescriptor CodCatProvv 
        { 
            get;
            protected set;
        }
        /// <summary>
        /// PercProvvValue 
        ///</summary>
        public NumericControlDescriptor PercProvvValue 
        { 
            get;
            protected set;
        }


        /// <summary>
        /// Entity (Main entity)
        ///</summary>
        public MatriceProvvigioniAgentiEntity Entity => 
            (MatriceProvvigioniAgentiEntity)this.mEntity;
        
        /// <summary>
        /// mServerCommand
        ///</summary>
        protected CardCommand mServerCommand;
        public MatriceProvvigioniAgentiManager()
		{
		}
        
        /// <summary>
        /// OnInit (AF internal method)
        ///</summary>
        public override void OnInit()
        {
            // Wires the four category lookups to their views; mServerCommand must exist before
            // LeggiPercProvv uses its AlbeTor.
            mServerCommand = CreateCommand<CardCommand>();
            
            CodCatAgente.ViewName = "CategorieAgenti";
            CodCatCliente.ViewName = "CategorieClienti";
            CodCatProvvArt.ViewName = "CategorieProvvArticolo";
            CodCatProvv.ViewName = "CategorieProvvigioni";
            // The percentage is always derived, so the user can't edit it.
            this.PercProvvValue.IsReadOnly = true;
        }

        /// <summary>
        /// OnDataChanged (AF internal method)
        ///</summary>
        /// <param name="e"></param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Only CategoriaProvvigione triggers any work; changes to the other three categories
            // do nothing.
            switch (e.Property)
            {
                case "CategoriaProvvigione":
                    // A blank or whitespace-only code clears the percentage instead of looking it
                    // up.
                    if (string.IsNullOrWhiteSpace(this.Entity.CategoriaProvvigione)) 
                    {
                        AzzeraPercProvv(); 
                        break;
                    }
                    LeggiPercProvv();
                    break;
                case "CategoriaAgente":
                    break;
                case "CategoriaCliente":
                    break;
                case "CategoriaProvvigioneArticolo":
                    break;
                default:
                    break;
            }            
        }

        /// <summary>
        /// Save returns an empty message list; Insert clears the percentage left from the previous
        /// record; every other action returns null.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList errorList = new MessageList();
            switch (action)
            {
                case "Save":
                    return errorList;
                case "Insert":
                    this.AzzeraPercProvv();
                    break;                    
                default:
                    break;
            }
            return null;
        }

        private void LeggiPercProvv()
        {
            // Reads the commission category by its code; if the record read back isn't valid, the
            // percentage falls to zero.
            CategorieProvvigioniAgenti catAge = 
                AlbeTorAgenti.GetCategorieProvvigioniAgenti(this.mServerCommand.AlbeTor, this.Entity.CategoriaProvvigione);
            if (catAge.IsValid)
            {
                this.Entity.Percentuale = catAge.PercentualeProvvigione;
            }
            else
            {
                AzzeraPercProvv();
            }
        }

        private void AzzeraPercProvv()
        {
            // Does nothing when there is no entity.
            if(this.Entity != null)
            {
                this.Entity.Percentuale = decimal.Zero;
            }
            
        }
    }
}
