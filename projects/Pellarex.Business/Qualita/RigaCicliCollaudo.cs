/*
 * Represents one row of a test cycle, carrying parent class and row identifiers, a row number, two
 * module references each kept as a name and a numeric id, a test-phase category code and four
 * Boolean control flags. It derives from AbstractUpdatableEntity rather than the
 * AbstractCardEntity base of the other entities here, is sealed, and declares no constructor, so
 * only the implicit parameterless one exists. Every property uses the same setter pattern: it
 * raises changing and changed notifications around the store only when the new value differs from
 * the stored one.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Qualita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaCicliCollaudo : AbstractUpdatableEntity
	{
		/// <summary>
		/// Integer identifiers start at 0 until assigned; nothing here tells an unassigned id apart
		/// from a real 0.
		/// </summary>
		private Int32 mIdClasseCollaudo;
		private Int32 mIdRiga;
		/// <summary>
		/// NrRiga is kept separate from IdRiga, and no setter checks it for uniqueness or order
		/// among rows.
		/// </summary>
		private Int32 mNrRiga;
		/// <summary>
		/// ModuloFornitura and IdModuloFornitura are stored independently: setting one never
		/// updates the other, so the pair can disagree unless both are assigned.
		/// </summary>
		private String mModuloFornitura;
		private Int32 mIdModuloFornitura;
		/// <summary>
		/// The same independence holds for ModuloCampione and IdModuloCampione.
		/// </summary>
		private String mModuloCampione;
		private Int32 mIdModuloCampione;
		/// <summary>
		/// The four Controllo flags for Ingresso, Produzione, Versamento and Reso are independent
		/// of each other, and any combination, including all false, is accepted.
		/// </summary>
		private Boolean mControlloIngresso;
		private Boolean mControlloProduzione;
		private String mCodCategoriaFasiCollaudo;
		private Boolean mControlloVersamento;
		private Boolean mControlloReso;

		[DataMember]
		[Column(Name="IdClasseCollaudo")]
		public Int32 IdClasseCollaudo
		{
			get { return this.mIdClasseCollaudo; }
			set
			{
				if (this.mIdClasseCollaudo != value)
				{
					this.RaiseNotifyPropertyChanging("IdClasseCollaudo");
					this.mIdClasseCollaudo = value;
					this.RaiseNotifyPropertyChanged("IdClasseCollaudo");
				}
			}
		}

		[DataMember]
		[Column(Name="IdRiga")]
		public Int32 IdRiga
		{
			get { return this.mIdRiga; }
			set
			{
				if (this.mIdRiga != value)
				{
					this.RaiseNotifyPropertyChanging("IdRiga");
					this.mIdRiga = value;
					this.RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		[DataMember]
		[Column(Name="NrRiga")]
		public Int32 NrRiga
		{
			get { return this.mNrRiga; }
			set
			{
				if (this.mNrRiga != value)
				{
					this.RaiseNotifyPropertyChanging("NrRiga");
					this.mNrRiga = value;
					this.RaiseNotifyPropertyChanged("NrRiga");
				}
			}
		}

		[DataMember]
		[Column(Name="ModuloFornitura")]
		public String ModuloFornitura
		{
			get { return this.mModuloFornitura; }
			set
			{
				// String comparison is by value, so assigning an equal text held in a different
				// instance raises no notification, while changing null to an empty string does
				// count as a change.
				if (this.mModuloFornitura != value)
				{
					this.RaiseNotifyPropertyChanging("ModuloFornitura");
					this.mModuloFornitura = value;
					this.RaiseNotifyPropertyChanged("ModuloFornitura");
				}
			}
		}

		[DataMember]
		[Column(Name="IdModuloFornitura")]
		public Int32 IdModuloFornitura
		{
			get { return this.mIdModuloFornitura; }
			set
			{
				if (this.mIdModuloFornitura != value)
				{
					this.RaiseNotifyPropertyChanging("IdModuloFornitura");
					this.mIdModuloFornitura = value;
					this.RaiseNotifyPropertyChanged("IdModuloFornitura");
				}
			}
		}

		[DataMember]
		[Column(Name="ModuloCampione")]
		public String ModuloCampione
		{
			get { return this.mModuloCampione; }
			set
			{
				if (this.mModuloCampione != value)
				{
					this.RaiseNotifyPropertyChanging("ModuloCampione");
					this.mModuloCampione = value;
					this.RaiseNotifyPropertyChanged("ModuloCampione");
				}
			}
		}

		[DataMember]
		[Column(Name="IdModuloCampione")]
		public Int32 IdModuloCampione
		{
			get { return this.mIdModuloCampione; }
			set
			{
				if (this.mIdModuloCampione != value)
				{
					this.RaiseNotifyPropertyChanging("IdModuloCampione");
					this.mIdModuloCampione = value;
					this.RaiseNotifyPropertyChanged("IdModuloCampione");
				}
			}
		}

		[DataMember]
		[Column(Name="ControlloIngresso")]
		public Boolean ControlloIngresso
		{
			get { return this.mControlloIngresso; }
			set
			{
				if (this.mControlloIngresso != value)
				{
					this.RaiseNotifyPropertyChanging("ControlloIngresso");
					this.mControlloIngresso = value;
					this.RaiseNotifyPropertyChanged("ControlloIngresso");
				}
			}
		}

		[DataMember]
		[Column(Name="ControlloProduzione")]
		public Boolean ControlloProduzione
		{
			get { return this.mControlloProduzione; }
			set
			{
				if (this.mControlloProduzione != value)
				{
					this.RaiseNotifyPropertyChanging("ControlloProduzione");
					this.mControlloProduzione = value;
					this.RaiseNotifyPropertyChanged("ControlloProduzione");
				}
			}
		}

		/// <summary>
		/// Uses the same property and column name, CodCategoriaFasiCollaudo, as
		/// CategoriaFasiCollaudoEntity, and like it is a plain string whose setter does no lookup.
		/// </summary>
		[DataMember]
		[Column(Name="CodCategoriaFasiCollaudo")]
		public String CodCategoriaFasiCollaudo
		{
			get { return this.mCodCategoriaFasiCollaudo; }
			set
			{
				if (this.mCodCategoriaFasiCollaudo != value)
				{
					this.RaiseNotifyPropertyChanging("CodCategoriaFasiCollaudo");
					this.mCodCategoriaFasiCollaudo = value;
					this.RaiseNotifyPropertyChanged("CodCategoriaFasiCollaudo");
				}
			}
		}

		[DataMember]
		[Column(Name="ControlloVersamento")]
		public Boolean ControlloVersamento
		{
			get { return this.mControlloVersamento; }
			set
			{
				if (this.mControlloVersamento != value)
				{
					this.RaiseNotifyPropertyChanging("ControlloVersamento");
					this.mControlloVersamento = value;
					this.RaiseNotifyPropertyChanged("ControlloVersamento");
				}
			}
		}

		[DataMember]
		[Column(Name="ControlloReso")]
		public Boolean ControlloReso
		{
			get { return this.mControlloReso; }
			set
			{
				if (this.mControlloReso != value)
				{
					this.RaiseNotifyPropertyChanging("ControlloReso");
					this.mControlloReso = value;
					this.RaiseNotifyPropertyChanged("ControlloReso");
				}
			}
		}
	}
}
