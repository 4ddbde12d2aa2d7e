/*
 * Holds the settings and results of a multi-step wizard that rewrites price lists in bulk. It
 * covers filters for articles, services and work operations, per-section change rules for the
 * amount and four discounts, rounding bands, and the tables the later steps fill. DataParameter
 * attributes sort the properties into the EseguiSelezione, EseguiSimulazione and
 * EseguiAggiornamento groups under fixed keys, so a consumer reads the attribute's Name, not the
 * property name. Every setter raises the inherited Changing and Changed notifications, and only
 * when the new value differs. SetListino copies fields from a chosen Listino, Divisa among them,
 * and AggiornaDescrizioneDecimali uses Divisa in the rounding text it builds, so that text shows
 * the list's currency only if SetListino ran first. GetEntityStates returns the state names in a
 * fixed order.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Listini
{
	/// <description>
	/// 	<para>Entità per la variazione massiva dei listini.</para>
	/// </description>
	/// <related>Pellarex.Listini.VariazioneListiniEntity</related>
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public class VariazioneListiniEntity : AbstractWizardEntity
	{
		/// <summary>
		/// Nomi degli stati del wizard, come li elenca GetEntityStates.
		/// </summary>
		public static class StateMethod
		{
			/// <summary>
			/// Each constant equals the matching string returned by GetEntityStates, so a constant
			/// and its list entry must be changed together. GetEntityStates also returns Esito,
			/// which has no constant here.
			/// </summary>
			public const string Filtri = "Filtri";
			public const string Impostazioni = "Impostazioni";
			public const string Selezione = "Selezione";
			public const string Simulazione = "Simulazione";
			public const string ListaControllo = "ListaControllo";
		}

		/// <summary>
		/// Tipi di operazione
		/// </summary>
		public enum TipoOperazione
		{
			/// <summary>
			/// The values are explicit. Every TipoOperazione property starts at 0, so a rule nobody
			/// set means Sostituisci.
			/// </summary>
			Sostituisci = 0,
			/// <summary>
			/// Each member has an explicit number, so a member inserted between existing ones
			/// leaves the others' numbers as they are. A new member needs the next free number, 5,
			/// to keep the existing values stable.
			/// </summary>
			Incrementa = 1,
			Decrementa = 2,
			Percentuale = 3,
			SostituisciPositivoCondito = 4,
		}

		/// <summary>
		/// Tipi di selezione
		/// </summary>
		public enum TipoSelezione
		{
			/// <summary>
			/// InBaseAllAnagrafica has the value 0, so a field of this type that is never assigned
			/// reads as InBaseAllAnagrafica.
			/// </summary>
			InBaseAllAnagrafica = 0,
			InBaseAlListinoSpecifico = 1,
		}

		/// <summary>
		/// Tipi di Importo Base
		/// </summary>
		public enum TipoImportoBase
		{
			/// <summary>
			/// Nessuno is 0, so TipoListinoImportoBase holds it until something is assigned.
			/// </summary>
			Nessuno = 0,
			/// <summary>
			/// The members from CostoStandard to GiacenzaScarico are numbered 1 to 10 with no gaps,
			/// so casting any int from 0 to 10 gives a named member. Casting 11 still compiles but
			/// gives an unnamed value.
			/// </summary>
			CostoStandard = 1,
			PrezzoDiVendita = 2,
			CostoDiAcquisto = 3,
			UltimoCosto = 4,
			CostoMedio = 5,
			ValoreListino = 6,
			VenditaDeposito = 7,
			AcquistoDeposito = 8,
			GiacenzaCarico = 9,
			GiacenzaScarico = 10
		}


		/// <summary>
		/// The constructor sets nothing, so every member starts at its type default. Strings and
		/// tables start null, numbers 0 and flags false. Each enum starts at its 0 member, so every
		/// operation type is Sostituisci and the base amount is Nessuno. DataContractSerializer
		/// does not run this constructor when deserializing. It sets the DataMember properties
		/// through their setters, so change events fire for each value that differs from its
		/// default.
		/// </summary>
		public VariazioneListiniEntity()
		{
		}

		/// <summary>
		/// These are the names of the wizard states. They are plain strings, so the compiler
		/// catches neither a typo nor a rename. A new list is built on every call.
		/// </summary>
		protected override List<string> GetEntityStates()
		{
			// Because the list is new on each call, a caller that edits the returned list leaves
			// the next call's result unchanged. The order is Filtri, Impostazioni, Selezione,
			// Simulazione, ListaControllo, Esito.
			return new List<string> {
				"Filtri",
				"Impostazioni",
				"Selezione",
				"Simulazione",
				"ListaControllo",
				"Esito",
			};
		}

		/// <summary>
		/// Every property in this class follows the same setter pattern. An equal value returns
		/// without any event. Otherwise the setter raises Changing, stores the value, then raises
		/// Changed. The name passed is a string literal, so renaming the property does not update
		/// it. For strings != compares content, so assigning an equal copy raises nothing.
		/// </summary>
		private string mMagazzino;
		/// <summary>
		/// This is sent under the key Magazzino in EseguiSelezione. It starts null, and the setter
		/// stores null like any other value.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "Magazzino")]
		public string Magazzino
		{
			get
			{
				return mMagazzino;
			}
			set
			{
				// The string != operator treats null and null as equal, so assigning null to a
				// fresh entity raises nothing. Null and the empty string are different, so
				// replacing null with "" raises both events.
				if (mMagazzino != value)
				{
					// Changing is raised before the field is written, so a handler for it still
					// reads the old value through the getter. Changed is raised after the write,
					// so its handlers read the new value.
					RaiseNotifyPropertyChanging("Magazzino");
					mMagazzino = value;
					RaiseNotifyPropertyChanged("Magazzino");
				}
			}
		}


		/// <summary>
		/// This is marked Required, but unlike the selection filters it is listed in no
		/// DataParameter group.
		/// </summary>
		private TipoListino mTipoSelezioneDati;
		/// <summary>
		/// The class's own OnIsValid adds no check for this property and only calls the base. The
		/// property starts at the TipoListino value 0.
		/// </summary>
		[DataMember]
		[Required(Title = "Tipo Listino Selezione")]
		public TipoListino TipoSelezioneDati
		{
			get
			{
				return mTipoSelezioneDati;
			}
			set
			{
				// Enum != compares the underlying numbers, so assigning a value cast from the
				// number already held raises nothing.
				if (mTipoSelezioneDati != value)
				{
					RaiseNotifyPropertyChanging("TipoSelezioneDati");
					mTipoSelezioneDati = value;
					RaiseNotifyPropertyChanged("TipoSelezioneDati");
				}
			}
		}


		/// <summary>
		/// ListinoSelezione and ValiditaSelezione are plain ints. An unset choice is therefore 0,
		/// and 0 is what the EseguiSelezione group gets.
		/// </summary>
		private int mListinoSelezione;
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "ListinoSelezione")]
		public int ListinoSelezione
		{
			get
			{
				return mListinoSelezione;
			}
			set
			{
				// An int cannot be null, so assigning 0 to a fresh entity raises no events,
				// because the field already holds 0.
				if (mListinoSelezione != value)
				{
					RaiseNotifyPropertyChanging("ListinoSelezione");
					mListinoSelezione = value;
					RaiseNotifyPropertyChanged("ListinoSelezione");
				}
			}
		}


		private int mValiditaSelezione;
		/// <summary>
		/// This is set independently of ListinoSelezione. Nothing here clears or checks it when the
		/// selected list changes.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "ValiditaSelezione")]
		public int ValiditaSelezione
		{
			get
			{
				return mValiditaSelezione;
			}
			set
			{
				if (mValiditaSelezione != value)
				{
					RaiseNotifyPropertyChanging("ValiditaSelezione");
					mValiditaSelezione = value;
					RaiseNotifyPropertyChanged("ValiditaSelezione");
				}
			}
		}


		/// <summary>
		/// This holds an int and is listed twice: as ListinoSalvataggio in EseguiSelezione and as
		/// IdListino in EseguiAggiornamento. The keys are fixed by the attributes, so renaming the
		/// property changes neither. Each group depends on its own key.
		/// </summary>
		private int mDescrizioneListinoSalvataggio;
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "ListinoSalvataggio")]
		[DataParameter(Group = "EseguiAggiornamento", Name = "IdListino")]
		public int DescrizioneListinoSalvataggio
		{
			get
			{
				return mDescrizioneListinoSalvataggio;
			}
			set
			{
				// One assignment changes the value sent under both ListinoSalvataggio and
				// IdListino, because both attributes are on this single property.
				if (mDescrizioneListinoSalvataggio != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneListinoSalvataggio");
					mDescrizioneListinoSalvataggio = value;
					RaiseNotifyPropertyChanged("DescrizioneListinoSalvataggio");
				}
			}
		}


		/// <summary>
		/// This is listed twice in the same way: as ValiditaSalvataggio in EseguiSelezione and as
		/// IdValidita in EseguiAggiornamento. It and DescrizioneListinoSalvataggio are the only
		/// members of the EseguiAggiornamento group.
		/// </summary>
		private int mValiditaListinoSalvataggio;
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "ValiditaSalvataggio")]
		[DataParameter(Group = "EseguiAggiornamento", Name = "IdValidita")]
		public int ValiditaListinoSalvataggio
		{
			get
			{
				return mValiditaListinoSalvataggio;
			}
			set
			{
				// Setting this leaves DescrizioneListinoSalvataggio unchanged. Nothing ties the
				// two ids together apart from their shared EseguiAggiornamento group.
				if (mValiditaListinoSalvataggio != value)
				{
					RaiseNotifyPropertyChanging("ValiditaListinoSalvataggio");
					mValiditaListinoSalvataggio = value;
					RaiseNotifyPropertyChanged("ValiditaListinoSalvataggio");
				}
			}
		}


		/// <summary>
		/// The Articolo, Servizio and Lavorazione sections each have their own Includi flag, Da/A
		/// range, change rules and TipoArrotondamento. All three flags start false.
		/// </summary>
		private bool mIncludiArticoli;
		/// <summary>
		/// When this flag is false, the article range, category filters and change rules are not
		/// cleared. They keep their values and are still listed in their groups.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "IncludiArticoli")]
		public bool IncludiArticoli
		{
			get
			{
				return mIncludiArticoli;
			}
			set
			{
				if (mIncludiArticoli != value)
				{
					// Switching the flag on and then off raises two Changing and Changed pairs.
					// The pattern does not merge repeated changes.
					RaiseNotifyPropertyChanging("IncludiArticoli");
					mIncludiArticoli = value;
					RaiseNotifyPropertyChanged("IncludiArticoli");
				}
			}
		}
		/// <summary>
		/// The Da/A bounds carry StringLen(50) but no DataParameter, unlike the other filters, so
		/// they are not listed in EseguiSelezione. ServizioDa/A and LavorazioneDa/A are the same.
		/// </summary>
		private string mArticoloDa;
		/// <summary>
		/// StringLen(50) is only an attribute. The setter stores a longer string without complaint,
		/// so the limit takes effect only where that attribute is read.
		/// </summary>
		[DataMember]
		[StringLen(50)]
		public string ArticoloDa
		{
			get
			{
				return mArticoloDa;
			}
			set
			{
				if (mArticoloDa != value)
				{
					RaiseNotifyPropertyChanging("ArticoloDa");
					mArticoloDa = value;
					RaiseNotifyPropertyChanged("ArticoloDa");
				}
			}
		}

		/// <summary>
		/// Nothing here checks that ArticoloA sorts after ArticoloDa. A reversed pair is stored as
		/// given.
		/// </summary>
		private string mArticoloA;
		[DataMember]
		[StringLen(50)]
		public string ArticoloA
		{
			get
			{
				return mArticoloA;
			}
			set
			{
				if (mArticoloA != value)
				{
					RaiseNotifyPropertyChanging("ArticoloA");
					mArticoloA = value;
					RaiseNotifyPropertyChanged("ArticoloA");
				}
			}
		}
		/// <summary>
		/// This filter and the string filters after it up to Modello are each sent under their own
		/// property name in EseguiSelezione. Null is their unset state.
		/// </summary>
		private string mArticoloCategoriaStatistica;
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "ArticoloCategoriaStatistica")]
		public string ArticoloCategoriaStatistica
		{
			get
			{
				return mArticoloCategoriaStatistica;
			}
			set
			{
				if (mArticoloCategoriaStatistica != value)
				{
					RaiseNotifyPropertyChanging("ArticoloCategoriaStatistica");
					mArticoloCategoriaStatistica = value;
					RaiseNotifyPropertyChanged("ArticoloCategoriaStatistica");
				}
			}
		}
		/// <summary>
		/// Each filter setter is independent. Filling several filters raises one Changing and
		/// Changed pair for each property whose value actually changes.
		/// </summary>
		private string mFamiglia;
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "Famiglia")]
		public string Famiglia
		{
			get
			{
				return mFamiglia;
			}
			set
			{
				if (mFamiglia != value)
				{
					RaiseNotifyPropertyChanging("Famiglia");
					mFamiglia = value;
					RaiseNotifyPropertyChanged("Famiglia");
				}
			}
		}
		private string mNatura;
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "Natura")]
		public string Natura
		{
			get
			{
				return mNatura;
			}
			set
			{
				if (mNatura != value)
				{
					RaiseNotifyPropertyChanging("Natura");
					mNatura = value;
					RaiseNotifyPropertyChanged("Natura");
				}
			}
		}
		private string mCategoriaMerceologica;
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "CategoriaMerceologica")]
		public string CategoriaMerceologica
		{
			get
			{
				return mCategoriaMerceologica;
			}
			set
			{
				if (mCategoriaMerceologica != value)
				{
					RaiseNotifyPropertyChanging("CategoriaMerceologica");
					mCategoriaMerceologica = value;
					RaiseNotifyPropertyChanged("CategoriaMerceologica");
				}
			}
		}
		private string mMarca;
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "Marca")]
		public string Marca
		{
			get
			{
				return mMarca;
			}
			set
			{
				if (mMarca != value)
				{
					RaiseNotifyPropertyChanging("Marca");
					mMarca = value;
					RaiseNotifyPropertyChanged("Marca");
				}
			}
		}
		private string mClasse;
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "Classe")]
		public string Classe
		{
			get
			{
				return mClasse;
			}
			set
			{
				if (mClasse != value)
				{
					RaiseNotifyPropertyChanging("Classe");
					mClasse = value;
					RaiseNotifyPropertyChanged("Classe");
				}
			}
		}
		/// <summary>
		/// The article filter's key has no prefix, while the service filter of the same kind is
		/// sent as ServizioCategoriaProvvigione. The two therefore never share a key in
		/// EseguiSelezione.
		/// </summary>
		private string mCategoriaProvvigione;
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "CategoriaProvvigione")]
		public string CategoriaProvvigione
		{
			get
			{
				return mCategoriaProvvigione;
			}
			set
			{
				if (mCategoriaProvvigione != value)
				{
					RaiseNotifyPropertyChanging("CategoriaProvvigione");
					mCategoriaProvvigione = value;
					RaiseNotifyPropertyChanged("CategoriaProvvigione");
				}
			}
		}
		private string mCategoriaValorizzazione;
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "CategoriaValorizzazione")]
		public string CategoriaValorizzazione
		{
			get
			{
				return mCategoriaValorizzazione;
			}
			set
			{
				if (mCategoriaValorizzazione != value)
				{
					RaiseNotifyPropertyChanging("CategoriaValorizzazione");
					mCategoriaValorizzazione = value;
					RaiseNotifyPropertyChanged("CategoriaValorizzazione");
				}
			}
		}
		private string mReparto;
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "Reparto")]
		public string Reparto
		{
			get
			{
				return mReparto;
			}
			set
			{
				if (mReparto != value)
				{
					RaiseNotifyPropertyChanging("Reparto");
					mReparto = value;
					RaiseNotifyPropertyChanged("Reparto");
				}
			}
		}
		/// <summary>
		/// Modello is the last article filter. The article change rules that follow belong to
		/// EseguiSimulazione, not EseguiSelezione.
		/// </summary>
		private string mModello;
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "Modello")]
		public string Modello
		{
			get
			{
				return mModello;
			}
			set
			{
				if (mModello != value)
				{
					RaiseNotifyPropertyChanging("Modello");
					mModello = value;
					RaiseNotifyPropertyChanged("Modello");
				}
			}
		}
		/// <summary>
		/// The same three members repeat for the amount, for each of Sconto1 to Sconto4 and for
		/// ImportoSconto: a TipoOperazione, a Valore and a Percentuale. The set appears again for
		/// Servizio and Lavorazione. Every one is listed under EseguiSimulazione with a key equal
		/// to its property name.
		/// </summary>
		private TipoOperazione mArticoloImportoTipoOperazione;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ArticoloImportoTipoOperazione")]
		public TipoOperazione ArticoloImportoTipoOperazione
		{
			get
			{
				return mArticoloImportoTipoOperazione;
			}
			set
			{
				// Sostituisci has the value 0, so setting Sostituisci on a fresh entity raises
				// nothing.
				if (mArticoloImportoTipoOperazione != value)
				{
					RaiseNotifyPropertyChanging("ArticoloImportoTipoOperazione");
					mArticoloImportoTipoOperazione = value;
					RaiseNotifyPropertyChanged("ArticoloImportoTipoOperazione");
				}
			}
		}
		/// <summary>
		/// This is a decimal starting at 0. The setter accepts any value, negatives included.
		/// </summary>
		private decimal mArticoloImportoValore;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ArticoloImportoValore")]
		public decimal ArticoloImportoValore
		{
			get
			{
				return mArticoloImportoValore;
			}
			set
			{
				// Decimal != compares numeric value and ignores trailing zeros. Replacing 5.0 with
				// 5.00 raises nothing, and the field keeps 5.0.
				if (mArticoloImportoValore != value)
				{
					RaiseNotifyPropertyChanging("ArticoloImportoValore");
					mArticoloImportoValore = value;
					RaiseNotifyPropertyChanged("ArticoloImportoValore");
				}
			}
		}
		/// <summary>
		/// The value is stored as given and is not limited to 0–100. This class does not decide
		/// whether a rule uses Valore or Percentuale.
		/// </summary>
		private decimal mArticoloImportoPercentuale;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ArticoloImportoPercentuale")]
		public decimal ArticoloImportoPercentuale
		{
			get
			{
				return mArticoloImportoPercentuale;
			}
			set
			{
				if (mArticoloImportoPercentuale != value)
				{
					RaiseNotifyPropertyChanging("ArticoloImportoPercentuale");
					mArticoloImportoPercentuale = value;
					RaiseNotifyPropertyChanged("ArticoloImportoPercentuale");
				}
			}
		}
		/// <summary>
		/// Sconto1 to Sconto4 are separate rule sets. Setting one neither copies nor resets
		/// another.
		/// </summary>
		private TipoOperazione mArticoloSconto1TipoOperazione;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ArticoloSconto1TipoOperazione")]
		public TipoOperazione ArticoloSconto1TipoOperazione
		{
			get
			{
				return mArticoloSconto1TipoOperazione;
			}
			set
			{
				if (mArticoloSconto1TipoOperazione != value)
				{
					RaiseNotifyPropertyChanging("ArticoloSconto1TipoOperazione");
					mArticoloSconto1TipoOperazione = value;
					RaiseNotifyPropertyChanged("ArticoloSconto1TipoOperazione");
				}
			}
		}
		/// <summary>
		/// Valore and Percentuale of the same discount are stored side by side. Setting one does
		/// not clear the other, so both can hold nonzero values at once.
		/// </summary>
		private decimal mArticoloSconto1Valore;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ArticoloSconto1Valore")]
		public decimal ArticoloSconto1Valore
		{
			get
			{
				return mArticoloSconto1Valore;
			}
			set
			{
				if (mArticoloSconto1Valore != value)
				{
					RaiseNotifyPropertyChanging("ArticoloSconto1Valore");
					mArticoloSconto1Valore = value;
					RaiseNotifyPropertyChanged("ArticoloSconto1Valore");
				}
			}
		}
		private decimal mArticoloSconto1Percentuale;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ArticoloSconto1Percentuale")]
		public decimal ArticoloSconto1Percentuale
		{
			get
			{
				return mArticoloSconto1Percentuale;
			}
			set
			{
				if (mArticoloSconto1Percentuale != value)
				{
					RaiseNotifyPropertyChanging("ArticoloSconto1Percentuale");
					mArticoloSconto1Percentuale = value;
					RaiseNotifyPropertyChanged("ArticoloSconto1Percentuale");
				}
			}
		}
		private TipoOperazione mArticoloSconto2TipoOperazione;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ArticoloSconto2TipoOperazione")]
		public TipoOperazione ArticoloSconto2TipoOperazione
		{
			get
			{
				return mArticoloSconto2TipoOperazione;
			}
			set
			{
				if (mArticoloSconto2TipoOperazione != value)
				{
					RaiseNotifyPropertyChanging("ArticoloSconto2TipoOperazione");
					mArticoloSconto2TipoOperazione = value;
					RaiseNotifyPropertyChanged("ArticoloSconto2TipoOperazione");
				}
			}
		}
		private decimal mArticoloSconto2Valore;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ArticoloSconto2Valore")]
		public decimal ArticoloSconto2Valore
		{
			get
			{
				return mArticoloSconto2Valore;
			}
			set
			{
				if (mArticoloSconto2Valore != value)
				{
					RaiseNotifyPropertyChanging("ArticoloSconto2Valore");
					mArticoloSconto2Valore = value;
					RaiseNotifyPropertyChanged("ArticoloSconto2Valore");
				}
			}
		}
		private decimal mArticoloSconto2Percentuale;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ArticoloSconto2Percentuale")]
		public decimal ArticoloSconto2Percentuale
		{
			get
			{
				return mArticoloSconto2Percentuale;
			}
			set
			{
				if (mArticoloSconto2Percentuale != value)
				{
					RaiseNotifyPropertyChanging("ArticoloSconto2Percentuale");
					mArticoloSconto2Percentuale = value;
					RaiseNotifyPropertyChanged("ArticoloSconto2Percentuale");
				}
			}
		}
		private TipoOperazione mArticoloSconto3TipoOperazione;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ArticoloSconto3TipoOperazione")]
		public TipoOperazione ArticoloSconto3TipoOperazione
		{
			get
			{
				return mArticoloSconto3TipoOperazione;
			}
			set
			{
				if (mArticoloSconto3TipoOperazione != value)
				{
					RaiseNotifyPropertyChanging("ArticoloSconto3TipoOperazione");
					mArticoloSconto3TipoOperazione = value;
					RaiseNotifyPropertyChanged("ArticoloSconto3TipoOperazione");
				}
			}
		}
		private decimal mArticoloSconto3Valore;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ArticoloSconto3Valore")]
		public decimal ArticoloSconto3Valore
		{
			get
			{
				return mArticoloSconto3Valore;
			}
			set
			{
				if (mArticoloSconto3Valore != value)
				{
					RaiseNotifyPropertyChanging("ArticoloSconto3Valore");
					mArticoloSconto3Valore = value;
					RaiseNotifyPropertyChanged("ArticoloSconto3Valore");
				}
			}
		}
		private decimal mArticoloSconto3Percentuale;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ArticoloSconto3Percentuale")]
		public decimal ArticoloSconto3Percentuale
		{
			get
			{
				return mArticoloSconto3Percentuale;
			}
			set
			{
				if (mArticoloSconto3Percentuale != value)
				{
					RaiseNotifyPropertyChanging("ArticoloSconto3Percentuale");
					mArticoloSconto3Percentuale = value;
					RaiseNotifyPropertyChanged("ArticoloSconto3Percentuale");
				}
			}
		}
		/// <summary>
		/// Sconto4 is the last numbered article discount. ImportoSconto follows as its own rule
		/// set.
		/// </summary>
		private TipoOperazione mArticoloSconto4TipoOperazione;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ArticoloSconto4TipoOperazione")]
		public TipoOperazione ArticoloSconto4TipoOperazione
		{
			get
			{
				return mArticoloSconto4TipoOperazione;
			}
			set
			{
				if (mArticoloSconto4TipoOperazione != value)
				{
					RaiseNotifyPropertyChanging("ArticoloSconto4TipoOperazione");
					mArticoloSconto4TipoOperazione = value;
					RaiseNotifyPropertyChanged("ArticoloSconto4TipoOperazione");
				}
			}
		}
		private decimal mArticoloSconto4Valore;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ArticoloSconto4Valore")]
		public decimal ArticoloSconto4Valore
		{
			get
			{
				return mArticoloSconto4Valore;
			}
			set
			{
				if (mArticoloSconto4Valore != value)
				{
					RaiseNotifyPropertyChanging("ArticoloSconto4Valore");
					mArticoloSconto4Valore = value;
					RaiseNotifyPropertyChanged("ArticoloSconto4Valore");
				}
			}
		}
		private decimal mArticoloSconto4Percentuale;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ArticoloSconto4Percentuale")]
		public decimal ArticoloSconto4Percentuale
		{
			get
			{
				return mArticoloSconto4Percentuale;
			}
			set
			{
				if (mArticoloSconto4Percentuale != value)
				{
					RaiseNotifyPropertyChanging("ArticoloSconto4Percentuale");
					mArticoloSconto4Percentuale = value;
					RaiseNotifyPropertyChanged("ArticoloSconto4Percentuale");
				}
			}
		}
		private TipoOperazione mArticoloImportoScontoTipoOperazione;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ArticoloImportoScontoTipoOperazione")]
		public TipoOperazione ArticoloImportoScontoTipoOperazione
		{
			get
			{
				return mArticoloImportoScontoTipoOperazione;
			}
			set
			{
				if (mArticoloImportoScontoTipoOperazione != value)
				{
					RaiseNotifyPropertyChanging("ArticoloImportoScontoTipoOperazione");
					mArticoloImportoScontoTipoOperazione = value;
					RaiseNotifyPropertyChanged("ArticoloImportoScontoTipoOperazione");
				}
			}
		}
		private decimal mArticoloImportoScontoValore;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ArticoloImportoScontoValore")]
		public decimal ArticoloImportoScontoValore
		{
			get
			{
				return mArticoloImportoScontoValore;
			}
			set
			{
				if (mArticoloImportoScontoValore != value)
				{
					RaiseNotifyPropertyChanging("ArticoloImportoScontoValore");
					mArticoloImportoScontoValore = value;
					RaiseNotifyPropertyChanged("ArticoloImportoScontoValore");
				}
			}
		}
		private decimal mArticoloImportoScontoPercentuale;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ArticoloImportoScontoPercentuale")]
		public decimal ArticoloImportoScontoPercentuale
		{
			get
			{
				return mArticoloImportoScontoPercentuale;
			}
			set
			{
				if (mArticoloImportoScontoPercentuale != value)
				{
					RaiseNotifyPropertyChanging("ArticoloImportoScontoPercentuale");
					mArticoloImportoScontoPercentuale = value;
					RaiseNotifyPropertyChanged("ArticoloImportoScontoPercentuale");
				}
			}
		}
		/// <summary>
		/// This rounding type belongs to the item section only. The fixed and banded rounding
		/// settings further down carry no section prefix and are shared by all three sections.
		/// </summary>
		private TipoArrotondamento mArticoloTipoArrotondamento;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ArticoloTipoArrotondamento")]
		public TipoArrotondamento ArticoloTipoArrotondamento
		{
			get
			{
				return mArticoloTipoArrotondamento;
			}
			set
			{
				if (mArticoloTipoArrotondamento != value)
				{
					RaiseNotifyPropertyChanging("ArticoloTipoArrotondamento");
					mArticoloTipoArrotondamento = value;
					RaiseNotifyPropertyChanged("ArticoloTipoArrotondamento");
				}
			}
		}


		/// <summary>
		/// Like IncludiArticoli, setting this to false does not clear the service range, filters or
		/// rules.
		/// </summary>
		private bool mIncludiServizi;
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "IncludiServizi")]
		public bool IncludiServizi
		{
			get
			{
				return mIncludiServizi;
			}
			set
			{
				if (mIncludiServizi != value)
				{
					RaiseNotifyPropertyChanging("IncludiServizi");
					mIncludiServizi = value;
					RaiseNotifyPropertyChanged("IncludiServizi");
				}
			}
		}
		private string mServizioDa;
		[DataMember]
		[StringLen(50)]
		public string ServizioDa
		{
			get
			{
				return mServizioDa;
			}
			set
			{
				if (mServizioDa != value)
				{
					RaiseNotifyPropertyChanging("ServizioDa");
					mServizioDa = value;
					RaiseNotifyPropertyChanged("ServizioDa");
				}
			}
		}

		/// <summary>
		/// As with the article range, no order between ServizioDa and ServizioA is checked.
		/// </summary>
		private string mServizioA;
		[DataMember]
		[StringLen(50)]
		public string ServizioA
		{
			get
			{
				return mServizioA;
			}
			set
			{
				if (mServizioA != value)
				{
					RaiseNotifyPropertyChanging("ServizioA");
					mServizioA = value;
					RaiseNotifyPropertyChanged("ServizioA");
				}
			}
		}
		/// <summary>
		/// Services take only two category filters, statistica and provvigione.
		/// </summary>
		private string mServizioCategoriaStatistica;
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "ServizioCategoriaStatistica")]
		public string ServizioCategoriaStatistica
		{
			get
			{
				return mServizioCategoriaStatistica;
			}
			set
			{
				if (mServizioCategoriaStatistica != value)
				{
					RaiseNotifyPropertyChanging("ServizioCategoriaStatistica");
					mServizioCategoriaStatistica = value;
					RaiseNotifyPropertyChanged("ServizioCategoriaStatistica");
				}
			}
		}
		private string mServizioCategoriaProvvigione;
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "ServizioCategoriaProvvigione")]
		public string ServizioCategoriaProvvigione
		{
			get
			{
				return mServizioCategoriaProvvigione;
			}
			set
			{
				if (mServizioCategoriaProvvigione != value)
				{
					RaiseNotifyPropertyChanging("ServizioCategoriaProvvigione");
					mServizioCategoriaProvvigione = value;
					RaiseNotifyPropertyChanged("ServizioCategoriaProvvigione");
				}
			}
		}
		/// <summary>
		/// The service rules match the article rules member for member, with each key prefixed by
		/// Servizio. A change to one section's set has to be repeated by hand in the other two.
		/// </summary>
		private TipoOperazione mServizioImportoTipoOperazione;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ServizioImportoTipoOperazione")]
		public TipoOperazione ServizioImportoTipoOperazione
		{
			get
			{
				return mServizioImportoTipoOperazione;
			}
			set
			{
				if (mServizioImportoTipoOperazione != value)
				{
					RaiseNotifyPropertyChanging("ServizioImportoTipoOperazione");
					mServizioImportoTipoOperazione = value;
					RaiseNotifyPropertyChanged("ServizioImportoTipoOperazione");
				}
			}
		}
		private decimal mServizioImportoValore;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ServizioImportoValore")]
		public decimal ServizioImportoValore
		{
			get
			{
				return mServizioImportoValore;
			}
			set
			{
				if (mServizioImportoValore != value)
				{
					RaiseNotifyPropertyChanging("ServizioImportoValore");
					mServizioImportoValore = value;
					RaiseNotifyPropertyChanged("ServizioImportoValore");
				}
			}
		}
		private decimal mServizioImportoPercentuale;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ServizioImportoPercentuale")]
		public decimal ServizioImportoPercentuale
		{
			get
			{
				return mServizioImportoPercentuale;
			}
			set
			{
				if (mServizioImportoPercentuale != value)
				{
					RaiseNotifyPropertyChanging("ServizioImportoPercentuale");
					mServizioImportoPercentuale = value;
					RaiseNotifyPropertyChanged("ServizioImportoPercentuale");
				}
			}
		}
		private TipoOperazione mServizioSconto1TipoOperazione;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ServizioSconto1TipoOperazione")]
		public TipoOperazione ServizioSconto1TipoOperazione
		{
			get
			{
				return mServizioSconto1TipoOperazione;
			}
			set
			{
				if (mServizioSconto1TipoOperazione != value)
				{
					RaiseNotifyPropertyChanging("ServizioSconto1TipoOperazione");
					mServizioSconto1TipoOperazione = value;
					RaiseNotifyPropertyChanged("ServizioSconto1TipoOperazione");
				}
			}
		}
		private decimal mServizioSconto1Valore;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ServizioSconto1Valore")]
		public decimal ServizioSconto1Valore
		{
			get
			{
				return mServizioSconto1Valore;
			}
			set
			{
				if (mServizioSconto1Valore != value)
				{
					RaiseNotifyPropertyChanging("ServizioSconto1Valore");
					mServizioSconto1Valore = value;
					RaiseNotifyPropertyChanged("ServizioSconto1Valore");
				}
			}
		}
		private decimal mServizioSconto1Percentuale;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ServizioSconto1Percentuale")]
		public decimal ServizioSconto1Percentuale
		{
			get
			{
				return mServizioSconto1Percentuale;
			}
			set
			{
				if (mServizioSconto1Percentuale != value)
				{
					RaiseNotifyPropertyChanging("ServizioSconto1Percentuale");
					mServizioSconto1Percentuale = value;
					RaiseNotifyPropertyChanged("ServizioSconto1Percentuale");
				}
			}
		}
		private TipoOperazione mServizioSconto2TipoOperazione;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ServizioSconto2TipoOperazione")]
		public TipoOperazione ServizioSconto2TipoOperazione
		{
			get
			{
				return mServizioSconto2TipoOperazione;
			}
			set
			{
				if (mServizioSconto2TipoOperazione != value)
				{
					RaiseNotifyPropertyChanging("ServizioSconto2TipoOperazione");
					mServizioSconto2TipoOperazione = value;
					RaiseNotifyPropertyChanged("ServizioSconto2TipoOperazione");
				}
			}
		}
		private decimal mServizioSconto2Valore;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ServizioSconto2Valore")]
		public decimal ServizioSconto2Valore
		{
			get
			{
				return mServizioSconto2Valore;
			}
			set
			{
				if (mServizioSconto2Valore != value)
				{
					RaiseNotifyPropertyChanging("ServizioSconto2Valore");
					mServizioSconto2Valore = value;
					RaiseNotifyPropertyChanged("ServizioSconto2Valore");
				}
			}
		}
		private decimal mServizioSconto2Percentuale;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ServizioSconto2Percentuale")]
		public decimal ServizioSconto2Percentuale
		{
			get
			{
				return mServizioSconto2Percentuale;
			}
			set
			{
				if (mServizioSconto2Percentuale != value)
				{
					RaiseNotifyPropertyChanging("ServizioSconto2Percentuale");
					mServizioSconto2Percentuale = value;
					RaiseNotifyPropertyChanged("ServizioSconto2Percentuale");
				}
			}
		}
		private TipoOperazione mServizioSconto3TipoOperazione;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ServizioSconto3TipoOperazione")]
		public TipoOperazione ServizioSconto3TipoOperazione
		{
			get
			{
				return mServizioSconto3TipoOperazione;
			}
			set
			{
				if (mServizioSconto3TipoOperazione != value)
				{
					RaiseNotifyPropertyChanging("ServizioSconto3TipoOperazione");
					mServizioSconto3TipoOperazione = value;
					RaiseNotifyPropertyChanged("ServizioSconto3TipoOperazione");
				}
			}
		}
		private decimal mServizioSconto3Valore;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ServizioSconto3Valore")]
		public decimal ServizioSconto3Valore
		{
			get
			{
				return mServizioSconto3Valore;
			}
			set
			{
				if (mServizioSconto3Valore != value)
				{
					RaiseNotifyPropertyChanging("ServizioSconto3Valore");
					mServizioSconto3Valore = value;
					RaiseNotifyPropertyChanged("ServizioSconto3Valore");
				}
			}
		}
		private decimal mServizioSconto3Percentuale;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ServizioSconto3Percentuale")]
		public decimal ServizioSconto3Percentuale
		{
			get
			{
				return mServizioSconto3Percentuale;
			}
			set
			{
				if (mServizioSconto3Percentuale != value)
				{
					RaiseNotifyPropertyChanging("ServizioSconto3Percentuale");
					mServizioSconto3Percentuale = value;
					RaiseNotifyPropertyChanged("ServizioSconto3Percentuale");
				}
			}
		}
		private TipoOperazione mServizioSconto4TipoOperazione;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ServizioSconto4TipoOperazione")]
		public TipoOperazione ServizioSconto4TipoOperazione
		{
			get
			{
				return mServizioSconto4TipoOperazione;
			}
			set
			{
				if (mServizioSconto4TipoOperazione != value)
				{
					RaiseNotifyPropertyChanging("ServizioSconto4TipoOperazione");
					mServizioSconto4TipoOperazione = value;
					RaiseNotifyPropertyChanged("ServizioSconto4TipoOperazione");
				}
			}
		}
		private decimal mServizioSconto4Valore;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ServizioSconto4Valore")]
		public decimal ServizioSconto4Valore
		{
			get
			{
				return mServizioSconto4Valore;
			}
			set
			{
				if (mServizioSconto4Valore != value)
				{
					RaiseNotifyPropertyChanging("ServizioSconto4Valore");
					mServizioSconto4Valore = value;
					RaiseNotifyPropertyChanged("ServizioSconto4Valore");
				}
			}
		}
		private decimal mServizioSconto4Percentuale;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ServizioSconto4Percentuale")]
		public decimal ServizioSconto4Percentuale
		{
			get
			{
				return mServizioSconto4Percentuale;
			}
			set
			{
				if (mServizioSconto4Percentuale != value)
				{
					RaiseNotifyPropertyChanging("ServizioSconto4Percentuale");
					mServizioSconto4Percentuale = value;
					RaiseNotifyPropertyChanged("ServizioSconto4Percentuale");
				}
			}
		}
		private TipoOperazione mServizioImportoScontoTipoOperazione;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ServizioImportoScontoTipoOperazione")]
		public TipoOperazione ServizioImportoScontoTipoOperazione
		{
			get
			{
				return mServizioImportoScontoTipoOperazione;
			}
			set
			{
				if (mServizioImportoScontoTipoOperazione != value)
				{
					RaiseNotifyPropertyChanging("ServizioImportoScontoTipoOperazione");
					mServizioImportoScontoTipoOperazione = value;
					RaiseNotifyPropertyChanged("ServizioImportoScontoTipoOperazione");
				}
			}
		}
		private decimal mServizioImportoScontoValore;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ServizioImportoScontoValore")]
		public decimal ServizioImportoScontoValore
		{
			get
			{
				return mServizioImportoScontoValore;
			}
			set
			{
				if (mServizioImportoScontoValore != value)
				{
					RaiseNotifyPropertyChanging("ServizioImportoScontoValore");
					mServizioImportoScontoValore = value;
					RaiseNotifyPropertyChanged("ServizioImportoScontoValore");
				}
			}
		}
		private decimal mServizioImportoScontoPercentuale;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ServizioImportoScontoPercentuale")]
		public decimal ServizioImportoScontoPercentuale
		{
			get
			{
				return mServizioImportoScontoPercentuale;
			}
			set
			{
				if (mServizioImportoScontoPercentuale != value)
				{
					RaiseNotifyPropertyChanging("ServizioImportoScontoPercentuale");
					mServizioImportoScontoPercentuale = value;
					RaiseNotifyPropertyChanged("ServizioImportoScontoPercentuale");
				}
			}
		}
		/// <summary>
		/// This starts at the TipoArrotondamento value 0, set apart from the article and
		/// work-operation rounding types.
		/// </summary>
		private TipoArrotondamento mServizioTipoArrotondamento;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ServizioTipoArrotondamento")]
		public TipoArrotondamento ServizioTipoArrotondamento
		{
			get
			{
				return mServizioTipoArrotondamento;
			}
			set
			{
				if (mServizioTipoArrotondamento != value)
				{
					RaiseNotifyPropertyChanging("ServizioTipoArrotondamento");
					mServizioTipoArrotondamento = value;
					RaiseNotifyPropertyChanged("ServizioTipoArrotondamento");
				}
			}
		}


		/// <summary>
		/// Work operations take only the Da/A range and no category filter.
		/// </summary>
		private bool mIncludiLavorazioni;
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "IncludiLavorazioni")]
		public bool IncludiLavorazioni
		{
			get
			{
				return mIncludiLavorazioni;
			}
			set
			{
				if (mIncludiLavorazioni != value)
				{
					RaiseNotifyPropertyChanging("IncludiLavorazioni");
					mIncludiLavorazioni = value;
					RaiseNotifyPropertyChanged("IncludiLavorazioni");
				}
			}
		}
		private string mLavorazioneDa;
		[DataMember]
		[StringLen(50)]
		public string LavorazioneDa
		{
			get
			{
				return mLavorazioneDa;
			}
			set
			{
				if (mLavorazioneDa != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneDa");
					mLavorazioneDa = value;
					RaiseNotifyPropertyChanged("LavorazioneDa");
				}
			}
		}

		private string mLavorazioneA;
		[DataMember]
		[StringLen(50)]
		public string LavorazioneA
		{
			get
			{
				return mLavorazioneA;
			}
			set
			{
				if (mLavorazioneA != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneA");
					mLavorazioneA = value;
					RaiseNotifyPropertyChanged("LavorazioneA");
				}
			}
		}
		/// <summary>
		/// The work-operation rules repeat the same set with the Lavorazione prefix. They are
		/// listed in EseguiSimulazione even though this section has no category filter in
		/// EseguiSelezione.
		/// </summary>
		private TipoOperazione mLavorazioneImportoTipoOperazione;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "LavorazioneImportoTipoOperazione")]
		public TipoOperazione LavorazioneImportoTipoOperazione
		{
			get
			{
				return mLavorazioneImportoTipoOperazione;
			}
			set
			{
				if (mLavorazioneImportoTipoOperazione != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneImportoTipoOperazione");
					mLavorazioneImportoTipoOperazione = value;
					RaiseNotifyPropertyChanged("LavorazioneImportoTipoOperazione");
				}
			}
		}
		private decimal mLavorazioneImportoValore;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "LavorazioneImportoValore")]
		public decimal LavorazioneImportoValore
		{
			get
			{
				return mLavorazioneImportoValore;
			}
			set
			{
				if (mLavorazioneImportoValore != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneImportoValore");
					mLavorazioneImportoValore = value;
					RaiseNotifyPropertyChanged("LavorazioneImportoValore");
				}
			}
		}
		private decimal mLavorazioneImportoPercentuale;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "LavorazioneImportoPercentuale")]
		public decimal LavorazioneImportoPercentuale
		{
			get
			{
				return mLavorazioneImportoPercentuale;
			}
			set
			{
				if (mLavorazioneImportoPercentuale != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneImportoPercentuale");
					mLavorazioneImportoPercentuale = value;
					RaiseNotifyPropertyChanged("LavorazioneImportoPercentuale");
				}
			}
		}
		private TipoOperazione mLavorazioneSconto1TipoOperazione;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "LavorazioneSconto1TipoOperazione")]
		public TipoOperazione LavorazioneSconto1TipoOperazione
		{
			get
			{
				return mLavorazioneSconto1TipoOperazione;
			}
			set
			{
				if (mLavorazioneSconto1TipoOperazione != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneSconto1TipoOperazione");
					mLavorazioneSconto1TipoOperazione = value;
					RaiseNotifyPropertyChanged("LavorazioneSconto1TipoOperazione");
				}
			}
		}
		private decimal mLavorazioneSconto1Valore;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "LavorazioneSconto1Valore")]
		public decimal LavorazioneSconto1Valore
		{
			get
			{
				return mLavorazioneSconto1Valore;
			}
			set
			{
				if (mLavorazioneSconto1Valore != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneSconto1Valore");
					mLavorazioneSconto1Valore = value;
					RaiseNotifyPropertyChanged("LavorazioneSconto1Valore");
				}
			}
		}
		private decimal mLavorazioneSconto1Percentuale;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "LavorazioneSconto1Percentuale")]
		public decimal LavorazioneSconto1Percentuale
		{
			get
			{
				return mLavorazioneSconto1Percentuale;
			}
			set
			{
				if (mLavorazioneSconto1Percentuale != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneSconto1Percentuale");
					mLavorazioneSconto1Percentuale = value;
					RaiseNotifyPropertyChanged("LavorazioneSconto1Percentuale");
				}
			}
		}
		private TipoOperazione mLavorazioneSconto2TipoOperazione;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "LavorazioneSconto2TipoOperazione")]
		public TipoOperazione LavorazioneSconto2TipoOperazione
		{
			get
			{
				return mLavorazioneSconto2TipoOperazione;
			}
			set
			{
				if (mLavorazioneSconto2TipoOperazione != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneSconto2TipoOperazione");
					mLavorazioneSconto2TipoOperazione = value;
					RaiseNotifyPropertyChanged("LavorazioneSconto2TipoOperazione");
				}
			}
		}
		private decimal mLavorazioneSconto2Valore;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "LavorazioneSconto2Valore")]
		public decimal LavorazioneSconto2Valore
		{
			get
			{
				return mLavorazioneSconto2Valore;
			}
			set
			{
				if (mLavorazioneSconto2Valore != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneSconto2Valore");
					mLavorazioneSconto2Valore = value;
					RaiseNotifyPropertyChanged("LavorazioneSconto2Valore");
				}
			}
		}
		private decimal mLavorazioneSconto2Percentuale;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "LavorazioneSconto2Percentuale")]
		public decimal LavorazioneSconto2Percentuale
		{
			get
			{
				return mLavorazioneSconto2Percentuale;
			}
			set
			{
				if (mLavorazioneSconto2Percentuale != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneSconto2Percentuale");
					mLavorazioneSconto2Percentuale = value;
					RaiseNotifyPropertyChanged("LavorazioneSconto2Percentuale");
				}
			}
		}
		private TipoOperazione mLavorazioneSconto3TipoOperazione;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "LavorazioneSconto3TipoOperazione")]
		public TipoOperazione LavorazioneSconto3TipoOperazione
		{
			get
			{
				return mLavorazioneSconto3TipoOperazione;
			}
			set
			{
				if (mLavorazioneSconto3TipoOperazione != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneSconto3TipoOperazione");
					mLavorazioneSconto3TipoOperazione = value;
					RaiseNotifyPropertyChanged("LavorazioneSconto3TipoOperazione");
				}
			}
		}
		private decimal mLavorazioneSconto3Valore;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "LavorazioneSconto3Valore")]
		public decimal LavorazioneSconto3Valore
		{
			get
			{
				return mLavorazioneSconto3Valore;
			}
			set
			{
				if (mLavorazioneSconto3Valore != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneSconto3Valore");
					mLavorazioneSconto3Valore = value;
					RaiseNotifyPropertyChanged("LavorazioneSconto3Valore");
				}
			}
		}
		private decimal mLavorazioneSconto3Percentuale;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "LavorazioneSconto3Percentuale")]
		public decimal LavorazioneSconto3Percentuale
		{
			get
			{
				return mLavorazioneSconto3Percentuale;
			}
			set
			{
				if (mLavorazioneSconto3Percentuale != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneSconto3Percentuale");
					mLavorazioneSconto3Percentuale = value;
					RaiseNotifyPropertyChanged("LavorazioneSconto3Percentuale");
				}
			}
		}
		private TipoOperazione mLavorazioneSconto4TipoOperazione;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "LavorazioneSconto4TipoOperazione")]
		public TipoOperazione LavorazioneSconto4TipoOperazione
		{
			get
			{
				return mLavorazioneSconto4TipoOperazione;
			}
			set
			{
				if (mLavorazioneSconto4TipoOperazione != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneSconto4TipoOperazione");
					mLavorazioneSconto4TipoOperazione = value;
					RaiseNotifyPropertyChanged("LavorazioneSconto4TipoOperazione");
				}
			}
		}
		private decimal mLavorazioneSconto4Valore;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "LavorazioneSconto4Valore")]
		public decimal LavorazioneSconto4Valore
		{
			get
			{
				return mLavorazioneSconto4Valore;
			}
			set
			{
				if (mLavorazioneSconto4Valore != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneSconto4Valore");
					mLavorazioneSconto4Valore = value;
					RaiseNotifyPropertyChanged("LavorazioneSconto4Valore");
				}
			}
		}
		private decimal mLavorazioneSconto4Percentuale;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "LavorazioneSconto4Percentuale")]
		public decimal LavorazioneSconto4Percentuale
		{
			get
			{
				return mLavorazioneSconto4Percentuale;
			}
			set
			{
				if (mLavorazioneSconto4Percentuale != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneSconto4Percentuale");
					mLavorazioneSconto4Percentuale = value;
					RaiseNotifyPropertyChanged("LavorazioneSconto4Percentuale");
				}
			}
		}
		private TipoOperazione mLavorazioneImportoScontoTipoOperazione;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "LavorazioneImportoScontoTipoOperazione")]
		public TipoOperazione LavorazioneImportoScontoTipoOperazione
		{
			get
			{
				return mLavorazioneImportoScontoTipoOperazione;
			}
			set
			{
				if (mLavorazioneImportoScontoTipoOperazione != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneImportoScontoTipoOperazione");
					mLavorazioneImportoScontoTipoOperazione = value;
					RaiseNotifyPropertyChanged("LavorazioneImportoScontoTipoOperazione");
				}
			}
		}
		private decimal mLavorazioneImportoScontoValore;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "LavorazioneImportoScontoValore")]
		public decimal LavorazioneImportoScontoValore
		{
			get
			{
				return mLavorazioneImportoScontoValore;
			}
			set
			{
				if (mLavorazioneImportoScontoValore != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneImportoScontoValore");
					mLavorazioneImportoScontoValore = value;
					RaiseNotifyPropertyChanged("LavorazioneImportoScontoValore");
				}
			}
		}
		private decimal mLavorazioneImportoScontoPercentuale;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "LavorazioneImportoScontoPercentuale")]
		public decimal LavorazioneImportoScontoPercentuale
		{
			get
			{
				return mLavorazioneImportoScontoPercentuale;
			}
			set
			{
				if (mLavorazioneImportoScontoPercentuale != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneImportoScontoPercentuale");
					mLavorazioneImportoScontoPercentuale = value;
					RaiseNotifyPropertyChanged("LavorazioneImportoScontoPercentuale");
				}
			}
		}
		/// <summary>
		/// This is the last of the three per-section rounding types. The shared fixed and banded
		/// settings follow.
		/// </summary>
		private TipoArrotondamento mLavorazioneTipoArrotondamento;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "LavorazioneTipoArrotondamento")]
		public TipoArrotondamento LavorazioneTipoArrotondamento
		{
			get
			{
				return mLavorazioneTipoArrotondamento;
			}
			set
			{
				if (mLavorazioneTipoArrotondamento != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneTipoArrotondamento");
					mLavorazioneTipoArrotondamento = value;
					RaiseNotifyPropertyChanged("LavorazioneTipoArrotondamento");
				}
			}
		}

		/// <summary>
		/// This is sent as ImportoBase under EseguiSelezione, not under the property name. It is 0
		/// (Nessuno) until set.
		/// </summary>
		private TipoImportoBase mTipoListinoImportoBase;
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "ImportoBase")]
		public TipoImportoBase TipoListinoImportoBase
		{
			get
			{
				return mTipoListinoImportoBase;
			}
			set
			{
				if (mTipoListinoImportoBase != value)
				{
					RaiseNotifyPropertyChanging("TipoListinoImportoBase");
					mTipoListinoImportoBase = value;
					RaiseNotifyPropertyChanged("TipoListinoImportoBase");
				}
			}
		}


		/// <summary>
		/// This holds an int and is sent as ListinoBase. ValiditaImportoBase, sent under its own
		/// name, goes with it.
		/// </summary>
		private int mDescrizioneListinoImportoBase;
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "ListinoBase")]
		public int DescrizioneListinoImportoBase
		{
			get
			{
				return mDescrizioneListinoImportoBase;
			}
			set
			{
				if (mDescrizioneListinoImportoBase != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneListinoImportoBase");
					mDescrizioneListinoImportoBase = value;
					RaiseNotifyPropertyChanged("DescrizioneListinoImportoBase");
				}
			}
		}


		/// <summary>
		/// Like the other int ids, 0 is both the starting value and the value sent when no validity
		/// has been chosen.
		/// </summary>
		private int mValiditaImportoBase;
		[DataMember]
		[DataParameter(Group = "EseguiSelezione", Name = "ValiditaImportoBase")]
		public int ValiditaImportoBase
		{
			get
			{
				return mValiditaImportoBase;
			}
			set
			{
				if (mValiditaImportoBase != value)
				{
					RaiseNotifyPropertyChanging("ValiditaImportoBase");
					mValiditaImportoBase = value;
					RaiseNotifyPropertyChanged("ValiditaImportoBase");
				}
			}
		}


		/// <summary>
		/// This is the only property listed in both EseguiSelezione and EseguiSimulazione.
		/// SetListino overwrites it, and AggiornaDescrizioneDecimali reads it as the currency in
		/// its text.
		/// </summary>
		private string mDivisa;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "Divisa")]
		[DataParameter(Group = "EseguiSelezione", Name = "Divisa")]
		public string Divisa
		{
			get
			{
				return mDivisa;
			}
			set
			{
				// SetListino assigns this from CodDivisa. The events fire here whenever the chosen
				// list's currency differs from the one already held.
				if (mDivisa != value)
				{
					RaiseNotifyPropertyChanging("Divisa");
					mDivisa = value;
					RaiseNotifyPropertyChanged("Divisa");
				}
			}
		}


		/// <summary>
		/// This goes with NumeroDecimaliArrotondamentoFisso and DescrizioneArrotondamentoFisso. The
		/// numbered settings below form a separate set of seven.
		/// </summary>
		private bool mArrotondamentoFisso;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "ArrotondamentoFisso")]
		public bool ArrotondamentoFisso
		{
			get
			{
				return mArrotondamentoFisso;
			}
			set
			{
				if (mArrotondamentoFisso != value)
				{
					RaiseNotifyPropertyChanging("ArrotondamentoFisso");
					mArrotondamentoFisso = value;
					RaiseNotifyPropertyChanged("ArrotondamentoFisso");
				}
			}
		}


		/// <summary>
		/// This is the one decimals field whose name has no digit suffix.
		/// AggiornaDescrizioneDecimali writes its text to DescrizioneArrotondamentoFisso instead of
		/// building a name.
		/// </summary>
		private int mNumeroDecimaliArrotondamentoFisso;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "NumeroDecimaliArrotondamentoFisso")]
		public int NumeroDecimaliArrotondamentoFisso
		{
			get
			{
				return mNumeroDecimaliArrotondamentoFisso;
			}
			set
			{
				// To refresh DescrizioneArrotondamentoFisso after setting this, call
				// AggiornaDescrizioneDecimali with the exact string
				// "NumeroDecimaliArrotondamentoFisso".
				if (mNumeroDecimaliArrotondamentoFisso != value)
				{
					RaiseNotifyPropertyChanging("NumeroDecimaliArrotondamentoFisso");
					mNumeroDecimaliArrotondamentoFisso = value;
					RaiseNotifyPropertyChanged("NumeroDecimaliArrotondamentoFisso");
				}
			}
		}

		/// <summary>
		/// FinoAImporto1 to 7 pair with NumeroDecimali1 to 7 and DescrizioneArrotondamento1 to 7 by
		/// their trailing digit, and AggiornaDescrizioneDecimali depends on that digit. The setters
		/// accept any value, and no order between the seven thresholds is enforced here.
		/// </summary>
		private decimal mFinoAImporto1;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "FinoAImporto1")]
		public decimal FinoAImporto1
		{
			get
			{
				return mFinoAImporto1;
			}
			set
			{
				if (mFinoAImporto1 != value)
				{
					RaiseNotifyPropertyChanging("FinoAImporto1");
					mFinoAImporto1 = value;
					RaiseNotifyPropertyChanged("FinoAImporto1");
				}
			}
		}

		private decimal mFinoAImporto2;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "FinoAImporto2")]
		public decimal FinoAImporto2
		{
			get
			{
				return mFinoAImporto2;
			}
			set
			{
				if (mFinoAImporto2 != value)
				{
					RaiseNotifyPropertyChanging("FinoAImporto2");
					mFinoAImporto2 = value;
					RaiseNotifyPropertyChanged("FinoAImporto2");
				}
			}
		}

		private decimal mFinoAImporto3;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "FinoAImporto3")]
		public decimal FinoAImporto3
		{
			get
			{
				return mFinoAImporto3;
			}
			set
			{
				if (mFinoAImporto3 != value)
				{
					RaiseNotifyPropertyChanging("FinoAImporto3");
					mFinoAImporto3 = value;
					RaiseNotifyPropertyChanged("FinoAImporto3");
				}
			}
		}

		private decimal mFinoAImporto4;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "FinoAImporto4")]
		public decimal FinoAImporto4
		{
			get
			{
				return mFinoAImporto4;
			}
			set
			{
				if (mFinoAImporto4 != value)
				{
					RaiseNotifyPropertyChanging("FinoAImporto4");
					mFinoAImporto4 = value;
					RaiseNotifyPropertyChanged("FinoAImporto4");
				}
			}
		}

		private decimal mFinoAImporto5;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "FinoAImporto5")]
		public decimal FinoAImporto5
		{
			get
			{
				return mFinoAImporto5;
			}
			set
			{
				if (mFinoAImporto5 != value)
				{
					RaiseNotifyPropertyChanging("FinoAImporto5");
					mFinoAImporto5 = value;
					RaiseNotifyPropertyChanged("FinoAImporto5");
				}
			}
		}

		private decimal mFinoAImporto6;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "FinoAImporto6")]
		public decimal FinoAImporto6
		{
			get
			{
				return mFinoAImporto6;
			}
			set
			{
				if (mFinoAImporto6 != value)
				{
					RaiseNotifyPropertyChanging("FinoAImporto6");
					mFinoAImporto6 = value;
					RaiseNotifyPropertyChanged("FinoAImporto6");
				}
			}
		}

		private decimal mFinoAImporto7;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "FinoAImporto7")]
		public decimal FinoAImporto7
		{
			get
			{
				return mFinoAImporto7;
			}
			set
			{
				if (mFinoAImporto7 != value)
				{
					RaiseNotifyPropertyChanging("FinoAImporto7");
					mFinoAImporto7 = value;
					RaiseNotifyPropertyChanged("FinoAImporto7");
				}
			}
		}

		/// <summary>
		/// The text built from this field shows 10 raised to its value: 0 gives the unit text, 2
		/// gives 100 and -2 gives 0.01.
		/// </summary>
		private int mNumeroDecimali1;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "NumeroDecimali1")]
		public int NumeroDecimali1
		{
			get
			{
				return mNumeroDecimali1;
			}
			set
			{
				// Setting this leaves DescrizioneArrotondamento1 unchanged.
				// AggiornaDescrizioneDecimali("NumeroDecimali1") must be called to rebuild that
				// text.
				if (mNumeroDecimali1 != value)
				{
					RaiseNotifyPropertyChanging("NumeroDecimali1");
					mNumeroDecimali1 = value;
					RaiseNotifyPropertyChanged("NumeroDecimali1");
				}
			}
		}

		private int mNumeroDecimali2;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "NumeroDecimali2")]
		public int NumeroDecimali2
		{
			get
			{
				return mNumeroDecimali2;
			}
			set
			{
				if (mNumeroDecimali2 != value)
				{
					RaiseNotifyPropertyChanging("NumeroDecimali2");
					mNumeroDecimali2 = value;
					RaiseNotifyPropertyChanged("NumeroDecimali2");
				}
			}
		}

		private int mNumeroDecimali3;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "NumeroDecimali3")]
		public int NumeroDecimali3
		{
			get
			{
				return mNumeroDecimali3;
			}
			set
			{
				if (mNumeroDecimali3 != value)
				{
					RaiseNotifyPropertyChanging("NumeroDecimali3");
					mNumeroDecimali3 = value;
					RaiseNotifyPropertyChanged("NumeroDecimali3");
				}
			}
		}

		private int mNumeroDecimali4;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "NumeroDecimali4")]
		public int NumeroDecimali4
		{
			get
			{
				return mNumeroDecimali4;
			}
			set
			{
				if (mNumeroDecimali4 != value)
				{
					RaiseNotifyPropertyChanging("NumeroDecimali4");
					mNumeroDecimali4 = value;
					RaiseNotifyPropertyChanged("NumeroDecimali4");
				}
			}
		}

		private int mNumeroDecimali5;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "NumeroDecimali5")]
		public int NumeroDecimali5
		{
			get
			{
				return mNumeroDecimali5;
			}
			set
			{
				if (mNumeroDecimali5 != value)
				{
					RaiseNotifyPropertyChanging("NumeroDecimali5");
					mNumeroDecimali5 = value;
					RaiseNotifyPropertyChanged("NumeroDecimali5");
				}
			}
		}

		private int mNumeroDecimali6;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "NumeroDecimali6")]
		public int NumeroDecimali6
		{
			get
			{
				return mNumeroDecimali6;
			}
			set
			{
				if (mNumeroDecimali6 != value)
				{
					RaiseNotifyPropertyChanging("NumeroDecimali6");
					mNumeroDecimali6 = value;
					RaiseNotifyPropertyChanged("NumeroDecimali6");
				}
			}
		}

		/// <summary>
		/// This is the last band. Its text goes to DescrizioneArrotondamento7 because of the digit
		/// 7 at the end of its name.
		/// </summary>
		private int mNumeroDecimali7;
		[DataMember]
		[DataParameter(Group = "EseguiSimulazione", Name = "NumeroDecimali7")]
		public int NumeroDecimali7
		{
			get
			{
				return mNumeroDecimali7;
			}
			set
			{
				if (mNumeroDecimali7 != value)
				{
					RaiseNotifyPropertyChanging("NumeroDecimali7");
					mNumeroDecimali7 = value;
					RaiseNotifyPropertyChanged("NumeroDecimali7");
				}
			}
		}


		/// <summary>
		/// This is listed in no DataParameter group, and SetListino does not set it.
		/// </summary>
		private TipoListino mTipoListinoSalvataggio;
		[DataMember]
		public TipoListino TipoListinoSalvataggio
		{
			get
			{
				return mTipoListinoSalvataggio;
			}
			set
			{
				if (mTipoListinoSalvataggio != value)
				{
					RaiseNotifyPropertyChanging("TipoListinoSalvataggio");
					mTipoListinoSalvataggio = value;
					RaiseNotifyPropertyChanged("TipoListinoSalvataggio");
				}
			}
		}


		/// <summary>
		/// SetListino fills this from listino.CodCatListino.
		/// </summary>
		private string mCategoriaListino;
		[DataMember]
		public string CategoriaListino
		{
			get
			{
				return mCategoriaListino;
			}
			set
			{
				if (mCategoriaListino != value)
				{
					RaiseNotifyPropertyChanging("CategoriaListino");
					mCategoriaListino = value;
					RaiseNotifyPropertyChanged("CategoriaListino");
				}
			}
		}


		/// <summary>
		/// SetListino fills this from listino.Ivato.
		/// </summary>
		private bool mListinoIvato;
		[DataMember]
		public bool ListinoIvato
		{
			get
			{
				return mListinoIvato;
			}
			set
			{
				if (mListinoIvato != value)
				{
					RaiseNotifyPropertyChanging("ListinoIvato");
					mListinoIvato = value;
					RaiseNotifyPropertyChanged("ListinoIvato");
				}
			}
		}


		/// <summary>
		/// SetListino derives this from the list's TipoPrezzo rather than copying it.
		/// </summary>
		private bool mListinoARicarico;
		[DataMember]
		public bool ListinoARicarico
		{
			get
			{
				return mListinoARicarico;
			}
			set
			{
				if (mListinoARicarico != value)
				{
					RaiseNotifyPropertyChanging("ListinoARicarico");
					mListinoARicarico = value;
					RaiseNotifyPropertyChanged("ListinoARicarico");
				}
			}
		}

		/// <summary>
		/// Copies the chosen price list's settings into this entity. listino must not be null, or
		/// the first member access throws NullReferenceException. Each assignment goes through the
		/// setters, so only values that differ raise change events.
		/// </summary>
		public void SetListino(
			Listino listino)
		{
			// The assignments run in order, each through its own setter. A handler on ListinoIvato
			// therefore still sees CategoriaListino, Divisa and ListinoARicarico from the previous
			// list.
			this.ListinoIvato = listino.Ivato;
			// CodCatListino is stored as it is, with no trim or check. A value equal to the
			// current one raises no events.
			this.CategoriaListino = listino.CodCatListino;
			// AggiornaDescrizioneDecimali reads Divisa. Texts it built before this call keep the
			// old currency until it runs again.
			this.Divisa = listino.CodDivisa;
			// Both PrezzoARicarico and Misto count as markup lists, and any other TipoPrezzo gives
			// false.
			this.ListinoARicarico = listino.TipoPrezzo == TipoPrezzoListino.RicaricoLordo || listino.TipoPrezzo == TipoPrezzoListino.RicaricoNetto;
		}

		/// <summary>
		/// AggiornaDescrizioneDecimali writes this display text. Changing
		/// NumeroDecimaliArrotondamentoFisso or Divisa alone does not recompute it.
		/// </summary>
		private string mDescrizioneArrotondamentoFisso;
		[DataMember]
		public string DescrizioneArrotondamentoFisso
		{
			get
			{
				return mDescrizioneArrotondamentoFisso;
			}
			set
			{
				if (mDescrizioneArrotondamentoFisso != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneArrotondamentoFisso");
					mDescrizioneArrotondamentoFisso = value;
					RaiseNotifyPropertyChanged("DescrizioneArrotondamentoFisso");
				}
			}
		}


		/// <summary>
		/// AggiornaDescrizioneDecimali writes this through Fields using a name it builds. The name
		/// must keep the DescrizioneArrotondamento prefix and the single-digit suffix, and the
		/// compiler does not check a rename.
		/// </summary>
		private string mDescrizioneArrotondamento1;
		[DataMember]
		public string DescrizioneArrotondamento1
		{
			get
			{
				return mDescrizioneArrotondamento1;
			}
			set
			{
				if (mDescrizioneArrotondamento1 != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneArrotondamento1");
					mDescrizioneArrotondamento1 = value;
					RaiseNotifyPropertyChanged("DescrizioneArrotondamento1");
				}
			}
		}


		private string mDescrizioneArrotondamento2;
		[DataMember]
		public string DescrizioneArrotondamento2
		{
			get
			{
				return mDescrizioneArrotondamento2;
			}
			set
			{
				if (mDescrizioneArrotondamento2 != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneArrotondamento2");
					mDescrizioneArrotondamento2 = value;
					RaiseNotifyPropertyChanged("DescrizioneArrotondamento2");
				}
			}
		}


		private string mDescrizioneArrotondamento3;
		[DataMember]
		public string DescrizioneArrotondamento3
		{
			get
			{
				return mDescrizioneArrotondamento3;
			}
			set
			{
				if (mDescrizioneArrotondamento3 != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneArrotondamento3");
					mDescrizioneArrotondamento3 = value;
					RaiseNotifyPropertyChanged("DescrizioneArrotondamento3");
				}
			}
		}


		private string mDescrizioneArrotondamento4;
		[DataMember]
		public string DescrizioneArrotondamento4
		{
			get
			{
				return mDescrizioneArrotondamento4;
			}
			set
			{
				if (mDescrizioneArrotondamento4 != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneArrotondamento4");
					mDescrizioneArrotondamento4 = value;
					RaiseNotifyPropertyChanged("DescrizioneArrotondamento4");
				}
			}
		}


		private string mDescrizioneArrotondamento5;
		[DataMember]
		public string DescrizioneArrotondamento5
		{
			get
			{
				return mDescrizioneArrotondamento5;
			}
			set
			{
				if (mDescrizioneArrotondamento5 != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneArrotondamento5");
					mDescrizioneArrotondamento5 = value;
					RaiseNotifyPropertyChanged("DescrizioneArrotondamento5");
				}
			}
		}


		private string mDescrizioneArrotondamento6;
		[DataMember]
		public string DescrizioneArrotondamento6
		{
			get
			{
				return mDescrizioneArrotondamento6;
			}
			set
			{
				if (mDescrizioneArrotondamento6 != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneArrotondamento6");
					mDescrizioneArrotondamento6 = value;
					RaiseNotifyPropertyChanged("DescrizioneArrotondamento6");
				}
			}
		}


		private string mDescrizioneArrotondamento7;
		[DataMember]
		public string DescrizioneArrotondamento7
		{
			get
			{
				return mDescrizioneArrotondamento7;
			}
			set
			{
				if (mDescrizioneArrotondamento7 != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneArrotondamento7");
					mDescrizioneArrotondamento7 = value;
					RaiseNotifyPropertyChanged("DescrizioneArrotondamento7");
				}
			}
		}


		/// <summary>
		/// Selezione, Simulazione and ListaControlloNegativo are TempTable1N, while
		/// ListaControlloPositivo is a plain TempTable. All four start null. Assigning the instance
		/// already held raises no events.
		/// </summary>
		private TempTable1N mSelezione;
		[DataMember]
		public TempTable1N Selezione
		{
			get
			{
				return mSelezione;
			}
			set
			{
				if (mSelezione != value)
				{
					RaiseNotifyPropertyChanging("Selezione");
					mSelezione = value;
					RaiseNotifyPropertyChanged("Selezione");
				}
			}
		}


		/// <summary>
		/// Replacing Selezione does not clear Simulazione. Each table keeps its reference until it
		/// is assigned directly.
		/// </summary>
		private TempTable1N mSimulazione;
		[DataMember]
		public TempTable1N Simulazione
		{
			get
			{
				return mSimulazione;
			}
			set
			{
				if (mSimulazione != value)
				{
					RaiseNotifyPropertyChanging("Simulazione");
					mSimulazione = value;
					RaiseNotifyPropertyChanged("Simulazione");
				}
			}
		}


		/// <summary>
		/// ListaControlloNegativo and ListaControlloPositivo are separate references. Filling one
		/// leaves the other unchanged.
		/// </summary>
		private TempTable1N mListaControlloNegativo;
		[DataMember]
		public TempTable1N ListaControlloNegativo
		{
			get
			{
				return mListaControlloNegativo;
			}
			set
			{
				if (mListaControlloNegativo != value)
				{
					RaiseNotifyPropertyChanging("ListaControlloNegativo");
					mListaControlloNegativo = value;
					RaiseNotifyPropertyChanged("ListaControlloNegativo");
				}
			}
		}


		/// <summary>
		/// Null is the starting state. Assigning null while a table is held raises both events.
		/// </summary>
		private TempTable mListaControlloPositivo;
		[DataMember]
		public TempTable ListaControlloPositivo
		{
			get
			{
				return mListaControlloPositivo;
			}
			set
			{
				if (mListaControlloPositivo != value)
				{
					RaiseNotifyPropertyChanging("ListaControlloPositivo");
					mListaControlloPositivo = value;
					RaiseNotifyPropertyChanged("ListaControlloPositivo");
				}
			}
		}


		/// <summary>
		/// This adds no rule of its own beyond the base validation.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			// This call keeps every check the base performs. Without it, this override would
			// contribute no rules at all.
			base.OnIsValid(messageList);
		}

		/// <summary>
		/// Rebuilds the readable rounding text for one decimals field. nomeCampo must be
		/// NumeroDecimaliArrotondamentoFisso or one of NumeroDecimali1 to NumeroDecimali7. The
		/// field's value is cast to int, so the field must hold an int, as all eight do.
		/// </summary>
		public void AggiornaDescrizioneDecimali(string nomeCampo)
		{
			// valore is computed only on the nonzero path. The zero path never reads it.
			double valore = 0.0;
			int i = 0;
			// Both branches of the next if assign this, so it is never null when its Text is read
			// below.
			TextItem descrizioneDecimali = null;

			// A count of 0 gets a fixed unit text instead of the formatted power, which would read
			// as 1 followed by the currency.
			if ((int)this.Fields[nomeCampo] == 0)
			{
				// The unit text has no placeholders, so a count of 0 gives a text without the
				// currency, even when Divisa is set.
				descrizioneDecimali = new TextItem("Arrotondamento all'unità", -1);
			}
			else
			{
				// The step shown is 10 raised to the stored count, so 3 gives 1000 and -2 gives
				// 0.01. The format keeps at most six decimals and drops trailing zeros, so -7
				// prints 0. ToString uses the current culture's decimal separator.
				valore = Math.Pow(10, Convert.ToDouble((int)this.Fields[nomeCampo]));
				// Worked case: a count of 2 with Divisa "EUR" gives valore 100, so "100" and "EUR"
				// are passed for the template's {0} and {1}. A count of -2 gives 0.01, printed as
				// "0.01" in a culture that uses a dot.
				descrizioneDecimali = new TextItem("Arrotondamento a {0} {1}", -1, valore.ToString("#########0.######"), this.Divisa);
			}


			// This check must stay before the digit parse below. This name ends in a letter, so
			// that parse would throw FormatException.
			if (nomeCampo == "NumeroDecimaliArrotondamentoFisso")
			{
				// The text goes through the property setter, so the events fire only if it differs
				// from the last text built.
				this.DescrizioneArrotondamentoFisso = descrizioneDecimali.Text;
				// Returning here leaves DescrizioneArrotondamento1 to 7 untouched when only the
				// fixed setting is refreshed.
				return;
			}

			// The last character of the field name picks the description slot, so NumeroDecimali3
			// writes DescrizioneArrotondamento3. Only names ending in a single digit work. A tenth
			// band named NumeroDecimali10 would read 0 and target DescrizioneArrotondamento0,
			// which does not exist.
			i = Convert.ToInt16(nomeCampo.Substring(nomeCampo.Length - 1, 1));
			// Because this assignment goes through Fields by a built name, renaming a
			// DescrizioneArrotondamentoN property breaks it without a compile error.
			this.Fields["DescrizioneArrotondamento" + i.ToString()] = descrizioneDecimali.Text;
		}

		/// <summary>
		/// NumeroScontiAcquisto and NumeroScontiVendita are short, with a Column mapping rather
		/// than a DataParameter, and both start at 0.
		/// </summary>
		private short mNumeroScontiAcquisto;
		[DataMember]
		[Column(Name = "NumeroScontiAcquisto")]
		public short NumeroScontiAcquisto
		{
			get
			{
				return mNumeroScontiAcquisto;
			}
			set
			{
				if (mNumeroScontiAcquisto != value)
				{
					RaiseNotifyPropertyChanging("NumeroScontiAcquisto");
					mNumeroScontiAcquisto = value;
					RaiseNotifyPropertyChanged("NumeroScontiAcquisto");
				}
			}
		}

		/// <summary>
		/// The Column attribute maps this property by the fixed string NumeroScontiVendita.
		/// Renaming the property leaves the mapped name unchanged.
		/// </summary>
		private short mNumeroScontiVendita;
		[DataMember]
		[Column(Name = "NumeroScontiVendita")]
		public short NumeroScontiVendita
		{
			get
			{
				return mNumeroScontiVendita;
			}
			set
			{
				if (mNumeroScontiVendita != value)
				{
					RaiseNotifyPropertyChanging("NumeroScontiVendita");
					mNumeroScontiVendita = value;
					RaiseNotifyPropertyChanged("NumeroScontiVendita");
				}
			}
		}
	}
}
