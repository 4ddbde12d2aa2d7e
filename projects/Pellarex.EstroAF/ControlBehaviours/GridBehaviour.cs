using System;
using System.Windows;
using System.Data;

using Pellarex.EstroAF.Interfaces.Core;
using Pellarex.EstroAF.ControlBehaviours.Command;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.ControlBehaviours
{
	public class GridBehaviour : ListBehaviourBase
	{
		/// <summary>
		/// Relies on CreateControlCommand returning a GridCommand. Any other type makes this cast
		/// throw.
		/// </summary>
		protected new GridCommand Command { get { return (GridCommand)base.Command; } }


		protected override ControlCommandBase CreateControlCommand()
		{
			return new GridCommand(UICommandInvokerFactory.Create(CommandReceiver));
		}


		/// <summary>
		/// Lancia la card, effettua la decodifica della key se configurata in gbe altrimenti lancia la active card
		/// </summary>
		public void ShowCardOrActiveCard(string itemName, object actualValue, CodeControlDescriptor descriptor, string realBindingName)
		{
			CodeCommand codeCommand = new CodeCommand(UICommandInvokerFactory.Create(CommandReceiver));
			ICodePagerSource pagerSource = codeCommand.GetPagerSource();

			pagerSource.Init(itemName, (short)1);//la card linkata è una sola
			// A decode is needed only when the search field differs from the linked card field,
			// compared ignoring case.
			CodeConfig config = pagerSource.GetCodeConfig();

			//verifico se devo effettuare la decodifica
			if (config.UniqueKey.SearchField.ToLower() != config.LinkedCardField.ToLower())
			{
				//recupero l'identificativo
				DataParameters param = new DataParameters();

				// The descriptor can add its own parameters to param before the key parameter is
				// appended. The pattern is reset to null first.
				if (descriptor != null && descriptor.BrowserFilter != null)
				{
					BrowserFilterArg Args = new BrowserFilterArg(realBindingName, config.UniqueKey.KeyNumber);
					Args.Filters = param;
					Args.Filters.ForceWherePattern = null;
					descriptor.BrowserFilter(Args);
				}


				// The parameter name is "EDT" plus the search field, e.g. "Codice" gives
				// "EDTCodice".
				param.Add(new DataParameter("EDT" + config.UniqueKey.SearchField,
											config.UniqueKey.SearchField,
											config.UniqueKey.SearchTable,
											config.UniqueKey.DataType,
											config.UniqueKey.Operator,
											actualValue));

				//decodifico la key
				codeCommand.DecodeLabelAsync(itemName, param, delegate (DataTable t)
				{
					// Only a single matching row replaces the value. With zero or several rows,
					// the card opens with the original value.
					if (t.Rows.Count == 1)

						actualValue = t.Rows[0][config.LinkedCardField]; //recupero 

					//apro una sola card passando il valore della chiave da cercare
					Command.ShowCardOrActiveCard(config.LinkedCard, actualValue);
				});
				// Returns before the disposals below, because the asynchronous decode may still be
				// using codeCommand.
				return;
			}

			//ho un'unica chiave e la decodifica è la stessa chiave
			else if (!string.IsNullOrEmpty(config.LinkedCard))
			{
				// If LinkedCard is empty, no card is opened.
				Command.ShowCardOrActiveCard(config.LinkedCard, actualValue);
			}

			((IDisposable)pagerSource).Dispose();
			((IDisposable)codeCommand).Dispose();
		}



		public CodeConfig GetCodeConfig(string viewName)
		{
			// Both objects are disposed even if reading the config throws.
			using (CodeCommand codeCommand = new CodeCommand(UICommandInvokerFactory.Create(CommandReceiver)))
			using (ICodePagerSource pagerSource = codeCommand.GetPagerSource())
			{
				pagerSource.Init(viewName, (short)1);
				return pagerSource.GetCodeConfig();
			}
		}


	}
}
