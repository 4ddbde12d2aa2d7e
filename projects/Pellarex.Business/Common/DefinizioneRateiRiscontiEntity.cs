/*
 * Holds the editable set of ratei/risconti rows for one modal, together with their running total
 * and the gap from a starting total. SetTotali sums the rows' ImportoVB into Totale and sets
 * Scostamento to TotaleIniziale minus that sum. OnIsValid runs only when the RateiRisconti module
 * is licensed. It flags rows whose competence period is inconsistent. When the modal was opened
 * with ParametriDaPrimaNota, it also flags rows whose contropartita account is missing from the
 * default accounting lines. Every setter raises changing and changed only when the value actually
 * differs.
 */
using Pellarex.Enum;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.entities.example/entity")]
	public class DefinizioneRateiRiscontiEntity : AbstractModalEntity
	{
		/// <summary>
		/// Neither SetTotali nor OnIsValid checks this list for null, so it must be assigned before
		/// either is called.
		/// </summary>
		ObservableList<RigaDefinizioneRateiRisconti> mRigheDefinizioneRateiRisconti;
		[DataMember(Name = "DTTE01")]
		public ObservableList<RigaDefinizioneRateiRisconti> RigheDefinizioneRateiRisconti 
		{ 
			get
			{
				return mRigheDefinizioneRateiRisconti;
			}
			set 
			{ 
				// This is a reference comparison, so only assigning a different list instance
				// raises notifications; adding or removing items does not go through this setter.
				if( mRigheDefinizioneRateiRisconti != value)
				{
					RaiseNotifyPropertyChanging("RigheDefinizioneRateiRisconti");
					mRigheDefinizioneRateiRisconti = value;
					RaiseNotifyPropertyChanged("RigheDefinizioneRateiRisconti");
				}
			}
		}
		decimal mTotale;
		[DataMember(Name = "DTTE02")]
		public decimal Totale
		{
			get
			{
				return mTotale;
			}
			set
			{
				if (mTotale != value)
				{
					RaiseNotifyPropertyChanging("Totale");
					mTotale = value;
					RaiseNotifyPropertyChanged("Totale");
				}
			}
		}
		[DataMember(Name = "DTTE03")]
		decimal mTotaleIniziale;
		[DataMember()]
		public decimal TotaleIniziale
		{
			get
			{
				return mTotaleIniziale;
			}
			set
			{
				if (mTotaleIniziale != value)
				{
					RaiseNotifyPropertyChanging("TotaleIniziale");
					mTotaleIniziale = value;
					RaiseNotifyPropertyChanged("TotaleIniziale");
				}
			}
		}
		decimal mScostamento;
		[DataMember(Name = "DTTE04")]
		public decimal Scostamento
		{
			get
			{
				return mScostamento;
			}
			set
			{
				if (mScostamento != value)
				{
					RaiseNotifyPropertyChanging("Scostamento");
					mScostamento = value;
					RaiseNotifyPropertyChanged("Scostamento");
				}
			}
		}
		[DataMember(Name = "DTTE05")]
		public ParametriDefinizioneRateiRisconti ParametriDaPrimaNota { get; set; }		
		[DataMember(Name = "DTTE06")]
		public ParametriDefinizioneRateiRiscontiDoc ParametriDaRigaDoc { get; set; }

		/// <summary>
		/// This flag selects the extra contropartita check in OnIsValid and also requires
		/// ParametriDaPrimaNota.ParametriRigheContabiliDefault to be non-null there.
		/// </summary>
		public bool ModaleDaPrimaNota => this.ParametriDaPrimaNota != null;
		
		protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);

			// When the module is not enabled, no row checks run at all and only the base messages
			// remain.
			if (LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti))
			{
				// A row is invalid if it has a positive day count with either date empty, or a
				// negative day count. A row with 0 days and empty dates passes.
				if (this.RigheDefinizioneRateiRisconti.FirstOrDefault(r => r.NrGiorniCompetenza > 0 && (DBHelper.IsNullDate(r.DataInizio) || DBHelper.IsNullDate(r.DataFine)) || r.NrGiorniCompetenza < 0) != null)
				{
					messageList.Add(new MessageItem("Non tutti i periodi di competenza definiti sono validi", -1, MessageType.Error));
				}

				if (this.ModaleDaPrimaNota)
				{
					// Except yields distinct codes, so duplicates count once. For example, row
					// codes A, B, B, C against defaults A give B and C, a count of 2, and any
					// count above 0 is an error.
					var numDettagliAssentiAfterSel = this.RigheDefinizioneRateiRisconti.Select(r => r.CodContoContropartita).Except(this.ParametriDaPrimaNota.ParametriRigheContabiliDefault.Select(r => r.CodContoContropartita)).Count();

					if (numDettagliAssentiAfterSel > 0)
					{
						messageList.Add(new MessageItem("Alcune righe di ratei/risconti sono associate a righe contabili che non generano ratei e risconti oppure inesistenti. Si consiglia di rigenerare le righe di ratei e risconti.", -1, MessageType.Error));
					}
				}
			}
		}

		public void SetTotali()
		{
			// For example, rows of 100 and 50 with TotaleIniziale 200 give Totale 150 and
			// Scostamento 50. An empty list gives Totale 0, so Scostamento equals TotaleIniziale.
			this.Totale = this.RigheDefinizioneRateiRisconti.Sum(r => r.ImportoVB);
			this.Scostamento = this.TotaleIniziale - this.Totale;
		}
	}
}
