/*
 * Models a variant category: a description, the required length of variant codes, and a child
 * collection of RigaVariante rows that OnIsValid checks together. Each property setter raises the
 * changing notification, stores the value and then raises the changed notification. It does
 * nothing when the new value equals the current one. Validation adds MessageItem entries to the
 * supplied MessageList instead of throwing, so callers inspect the list afterwards.
 */
using System;
using System.Runtime.Serialization;


using Pellarex.EstroAF;
using Pellarex;
using Pellarex.Enum;
using Pellarex.Common;
using System.Linq;

namespace Pellarex.Anagrafiche
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class AnagraficaVariantiEntity : AbstractCardEntity
	{
		private string mCategoriaVariante;

		[DataMember]
		[Column(Name = "CodCategoriaVariante")]
		public string CategoriaVariante
		{
			get { return mCategoriaVariante; }
			set
			{
				if (mCategoriaVariante != value)
				{
					RaiseNotifyPropertyChanging("CategoriaVariante");
					mCategoriaVariante = value;
					RaiseNotifyPropertyChanged("CategoriaVariante");
				}
			}
		}

		private string mDescrizione;

		[DataMember]
		[Column(Name = "Descrizione")]
		[Required(Title = "Descrizione")]
		public string Descrizione
		{
			get { return mDescrizione; }
			set
			{
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		/// <summary>
		/// Expected length of every row's CodiceVariante. A value of 0 means rows must carry no
		/// code, since OnIsValid counts a null or whitespace-only code as length 0.
		/// </summary>
		private int mDimensioneCodiceVariante;

		[DataMember]
		[Column(Name = "DimensioneCodVariante")]
		public int DimensioneCodiceVariante
		{
			get { return mDimensioneCodiceVariante; }
			set
			{
				if (mDimensioneCodiceVariante != value)
				{
					RaiseNotifyPropertyChanging("DimensioneCodiceVariante");
					mDimensioneCodiceVariante = value;
					RaiseNotifyPropertyChanged("DimensioneCodiceVariante");
				}
			}
		}

		[DataMember]
		public ObservableSlave1N<RigaVariante> RigheVarianti
		{
			get;
			set;
		}

		protected override void OnIsValid(MessageList messageList)
		{
			// An empty row set yields one message and skips every later check, including the
			// per-row length rule.
			if (RigheVarianti.Count == 0)
			{
				messageList.Add(new MessageItem("Inserire almeno una riga", -1));
			}
			else
			{
				// Code uniqueness across rows is enforced only when codes have a nonzero length.
				if (DimensioneCodiceVariante > 0)
				{
					RigheVarianti.CheckDuplicatedValueRule("CodiceVariante", new MessageItem("Cat. Variante {0} - Codice Variante già specificato", -1, this.CategoriaVariante), messageList);
				}

				if (RigheVarianti.Where(a => a.OpzioneBase == true).Count() > 1)
				{
					messageList.Add(new MessageItem("Cat. Variante {0} - Inserire non più di un'opzione base", -1, this.CategoriaVariante));
				}

				RowValidations rules = new RowValidations();

				// The predicate is true for rows whose code length differs from
				// DimensioneCodiceVariante. With a dimension of 3, the code "A1" gives 2 and is
				// flagged, while a whitespace-only code counts as 0. Spaces around a non-blank
				// code count toward its length.
				rules.Add(new RowValidation<RigaVariante>()
				{
					Predicate = a => ((!string.IsNullOrWhiteSpace(a.CodiceVariante) ? a.CodiceVariante.Length : 0) != this.DimensioneCodiceVariante),
					Message = (row, pos) => new MessageItem("Cat. Variante {0} - Riga: {1} - Indicare il Codice Variante della dimensione corretta", -1, "RigheVarianti", MessageType.Error, CategoriaVariante, pos)
				});

				RigheVarianti.CheckValidationRules(rules, messageList);

				// Descriptions must be unique across rows whatever the code length.
				RigheVarianti.CheckDuplicatedValueRule("Descrizione", new MessageItem("Cat. Variante {0} - Descrizione Variante già specificata", -1, this.CategoriaVariante), messageList);
			}
		}
	}
}
