/*
 * Manages the card that links a supplier to a nature and a VAT code. OnInit binds each descriptor
 * to its view and attaches browse filters. The supplier browser can be limited to records still
 * valid at the application date, and the VAT-code browser is filtered by a PercIva derived from
 * CodNatura, plus the same validity check. Supplier and nature become read-only while the card is
 * in the Modified state; this is checked after load and after the Modify action.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	/// <summary>
	/// Consente la gestione dei campi NatureFornitoreManager
	/// </summary>
	public class NatureFornitoreManager : UIManagerBase
	{
		#region Fields
		protected CardCommand mServerCommand;
		#endregion Fields

		#region Constructors
		public NatureFornitoreManager()
		{
		}

		#endregion Constructors

		#region Public properties
		public CodeControlDescriptor Fornitore
		{
			get;
			protected set;
		}
	
		public CodeControlDescriptor Natura
		{
			get;
			protected set;
		}

		public CodeControlDescriptor CodIva
		{
			get;
			protected set;
		}
		#endregion Public properties

		#region Initialization
		public override void OnInit()
		{
			mServerCommand = CreateCommand<CardCommand>();

			Natura.ViewName = "NaturaIvaPA";
			Fornitore.ViewName = "AnagraficaFornitori";
			Fornitore.BrowserFilter = Fornitore_BrowserFilter;

			CodIva.ViewName = "AliquoteIva";
			CodIva.BrowserFilter = CodIva_BrowserFilter;
		}
		#endregion Initialization

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			
			SetCampiReadOnlyInModifica();
		}

		public NatureFornitoreEntity Entity
		{
			get
			{
				return (NatureFornitoreEntity) mEntity;
			}
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			switch(e.Property)
			{
				case "TipoIVA":
					break;
				default:
					break;
			}
		}

		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);

			if(action == "Modify")
			{
				SetCampiReadOnlyInModifica();
			}
		}

		/// <summary>
		/// When date validity is enabled, the supplier browser keeps only rows whose FineValidita
		/// on STDAnagraficaFornitori is on or after DataApplicazione, or is null. The forced
		/// pattern joins these two named parameters with OR.
		/// </summary>
		private void Fornitore_BrowserFilter(BrowserFilterArg arg)
		{
			//filtro per DataFiVal
			if (Entity.AbilitaGestioneDateValidita)
			{
				//AND (#DataFineValidita OR #FineValiditaNulla)
				arg.Filters.ForceWherePattern = "DataFineValidita OR FineValiditaNulla";

				//AND #DataFineValidita
				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));

				//OR #FineValiditaNulla
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.Equal, null));
			}
		}

		/// <summary>
		/// When date validity is enabled, the clause (DataFineValidita OR FineValiditaNulla) on
		/// STDIva is ANDed after any CodIva pattern, giving "CodIva AND (DataFineValidita OR
		/// FineValiditaNulla) ". It is used on its own when no VAT filter was set.
		/// </summary>
		private void CodIva_BrowserFilter(BrowserFilterArg arg)
		{
            //101749
            // aggiunto filtro per codice natura valido per i clienti 
            string ss = Entity.CodNatura ?? string.Empty;
            // A null or empty CodNatura adds no VAT filter. A code of two or more characters
            // starting with N6 also adds none.
            if (ss.Length > 1)
            {
                if (ss.Substring(0, 2).ToUpper() != "N6")
                {
                    // The pattern names only the CodIva parameter. It ends with a space so that
                    // the validity clause can be appended directly.
                    arg.Filters.ForceWherePattern = "CodIva ";
                    // Any code starting with N filters on PercIva = 0.
                    if (ss.Substring(0, 1).ToUpper() == "N")
                    {
                        arg.Filters.Add(new DataParameter("CodIva", "PercIva", null, DataType.Int, Operator.Equal, 0));
                    }
                    else
                    {
                        // The whole code, not just its first characters, is parsed as the
                        // percentage; "22" gives PercIva = 22, and a code that is not a plain
                        // integer makes int.Parse throw.
                        arg.Filters.Add(new DataParameter("CodIva", "PercIva", null, DataType.Int, Operator.Equal, int.Parse(ss)));
                    }
                }
            }
            else if (ss.Length > 0)
            {
                // A single-character code follows the same rules: "N" filters on 0, and a digit
                // such as "4" filters on PercIva = 4.
                arg.Filters.ForceWherePattern = "CodIva ";
                if (ss.Substring(0, 1).ToUpper() == "N")
                {
                    arg.Filters.Add(new DataParameter("CodIva", "PercIva", null, DataType.Int, Operator.Equal, 0));
                }
                else
                {
                    arg.Filters.Add(new DataParameter("CodIva", "PercIva", null, DataType.Int, Operator.Equal, int.Parse(ss)));
                }
            }

            //filtro per DataFiVal
            if (Entity.AbilitaGestioneDateValidita)
			{
				//("OR") FineValiditaNulla
				if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
				{
					//CodIva #CodIva AND (#DataFineValidita OR #FineValiditaNulla) 
					arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "AND (DataFineValidita OR FineValiditaNulla) ";
				}
				else //(se arriva da nat solo trovo FineValiditaNulla) 
				{
					//(#DataFineValidita OR #FineValiditaNulla)
					arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
				}

                //AND #DataFineValidita
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));

				//OR #FineValiditaNulla
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
			}
		}

		private void SetCampiReadOnlyInModifica()
		{
			// Only the Modified state locks Fornitore and Natura; Added and every other state
			// leave them editable.
			if (Entity.EntityState == CardEntityState.Modified)
			{
				Fornitore.IsReadOnly = true;
				Natura.IsReadOnly = true;
			}
			else
			{
				Fornitore.IsReadOnly = false;
				Natura.IsReadOnly = false;
			}
		}
	}
}
