/*
 * Holds one operator's calendar settings as a serializable entity whose properties are mapped to
 * named columns. Each mapped property keeps its value in a private backing field. Its setter
 * raises the inherited changing and changed notifications around the write, and does so only when
 * the value really differs. Two flags are plain auto-properties with no column attribute and no
 * notifications. OnIsValid adds an error for each missing required calendar or CRM group to the
 * list it is given.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
   /// <summary>
   /// Only members marked DataMember take part in data-contract serialization under this namespace;
   /// the backing fields carry no such attribute, so the public properties define the wire shape.
   /// </summary>
   [DataContract(Namespace="http://www.pellarex.it/entity")]
   public class OperatoriCalendarioEntity : AbstractCardEntity
   {
      #region Backing fields
         int mScheduleID = 0;
         bool mDisattivo = false;
         bool mAttivitaPerAltri = false;
         bool mPredefinito = false;
         bool mOperatoreCalendario = false;
         bool mOutlookAttivo = false;
         /// <summary>
         /// String fields start as null, so a fresh instance has no GruppoCRM and fails the
         /// OnIsValid check until one is assigned.
         /// </summary>
         string mOperatore;
         string mDescrizione;
         string mMail;
         bool mUtilizzaFormattazioneCampiTelefonici = false;
         string mCellulare;
         string mUtenteLogin;
         string mEtichetta;
         string mGruppoCRM;
         /// <summary>
         /// Starts at 0, the exact value OnIsValid reads as no calendar chosen, so a newly created
         /// entity is invalid until IdCalendario is set.
         /// </summary>
         int mIdCalendario = 0;
         bool mAttivitaTicketPerAltri = false;
      #endregion

      #region Properties
         /// <summary>
         /// ScheduleID is the only property marked NoTemplate; it otherwise follows the same setter
         /// pattern as the rest.
         /// </summary>
         [DataMember]
         [NoTemplate]
         [Column(Name="ScheduleID")]
         public int ScheduleID
         {
            get
            {
               return mScheduleID;
            }
            set
            {
               // Comparing first means assigning the current value raises no events. Changing is
               // raised before the field is written and changed after, so handlers of the first
               // still read the old value.
               if (mScheduleID != value)
               {
                  RaiseNotifyPropertyChanging("ScheduleID");
                  mScheduleID = value;
                  RaiseNotifyPropertyChanged("ScheduleID");
               }
            }
         }

         [DataMember]
         [Column(Name="Disattivo")]
         public bool Disattivo
         {
            get
            {
               return mDisattivo;
            }
            set
            {
               if (mDisattivo != value)
               {
                  RaiseNotifyPropertyChanging("Disattivo");
                  mDisattivo = value;
                  RaiseNotifyPropertyChanged("Disattivo");
               }
            }
         }

         [DataMember]
         [Column(Name="AttivitaPerAltri")]
         public bool AttivitaPerAltri
         {
            get
            {
               return mAttivitaPerAltri;
            }
            set
            {
               if (mAttivitaPerAltri != value)
               {
                  RaiseNotifyPropertyChanging("AttivitaPerAltri");
                  mAttivitaPerAltri = value;
                  RaiseNotifyPropertyChanged("AttivitaPerAltri");
               }
            }
         }

         [DataMember]
         [Column(Name="Predefinito")]
         public bool Predefinito
         {
            get
            {
               return mPredefinito;
            }
            set
            {
               if (mPredefinito != value)
               {
                  RaiseNotifyPropertyChanging("Predefinito");
                  mPredefinito = value;
                  RaiseNotifyPropertyChanged("Predefinito");
               }
            }
         }

         [DataMember]
         [Column(Name="OperatoreCalendario")]
         public bool OperatoreCalendario
         {
            get
            {
               return mOperatoreCalendario;
            }
            set
            {
               if (mOperatoreCalendario != value)
               {
                  RaiseNotifyPropertyChanging("OperatoreCalendario");
                  mOperatoreCalendario = value;
                  RaiseNotifyPropertyChanged("OperatoreCalendario");
               }
            }
         }

         [DataMember]
         [Column(Name="OutlookAttivo")]
         public bool OutlookAttivo
         {
            get
            {
               return mOutlookAttivo;
            }
            set
            {
               if (mOutlookAttivo != value)
               {
                  RaiseNotifyPropertyChanging("OutlookAttivo");
                  mOutlookAttivo = value;
                  RaiseNotifyPropertyChanged("OutlookAttivo");
               }
            }
         }

         /// <summary>
         /// The property name differs from its column, CodOperaio. Renaming the property leaves the
         /// mapping as it is; the Column name is what binds it.
         /// </summary>
         [DataMember]
         [Column(Name="CodOperaio")]
         public string Operatore
         {
            get
            {
               return mOperatore;
            }
            set
            {
               // String inequality here compares text, not references, so an equal string held in
               // another instance raises nothing. Null and empty count as different values and do
               // raise the events.
               if (mOperatore != value)
               {
                  RaiseNotifyPropertyChanging("Operatore");
                  mOperatore = value;
                  RaiseNotifyPropertyChanged("Operatore");
               }
            }
         }

         /// <summary>
         /// Descrizione is marked Required, but OnIsValid adds no message for it; this attribute is
         /// the only mark of that rule in this class.
         /// </summary>
         [DataMember]
         [Required]
         [Column(Name="Descrizione")]
         public string Descrizione
         {
            get
            {
               return mDescrizione;
            }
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

         [DataMember]
         [Column(Name="Mail")]
         public string Mail
         {
            get
            {
               return mMail;
            }
            set
            {
               if (mMail != value)
               {
                  RaiseNotifyPropertyChanging("Mail");
                  mMail = value;
                  RaiseNotifyPropertyChanged("Mail");
               }
            }
         }

         [DataMember]
         [Column(Name="UtilizzaFormattazioneCampiTelefonici")]
         public bool UtilizzaFormattazioneCampiTelefonici
         {
            get
            {
               return mUtilizzaFormattazioneCampiTelefonici;
            }
            set
            {
               if (mUtilizzaFormattazioneCampiTelefonici != value)
               {
                  RaiseNotifyPropertyChanging("UtilizzaFormattazioneCampiTelefonici");
                  mUtilizzaFormattazioneCampiTelefonici = value;
                  RaiseNotifyPropertyChanged("UtilizzaFormattazioneCampiTelefonici");
               }
            }
         }

         [DataMember]
         [Column(Name="Cellulare")]
         public string Cellulare
         {
            get
            {
               return mCellulare;
            }
            set
            {
               if (mCellulare != value)
               {
                  RaiseNotifyPropertyChanging("Cellulare");
                  mCellulare = value;
                  RaiseNotifyPropertyChanged("Cellulare");
               }
            }
         }

         [DataMember]
         [Column(Name="UtenteLogin")]
         public string UtenteLogin
         {
            get
            {
               return mUtenteLogin;
            }
            set
            {
               if (mUtenteLogin != value)
               {
                  RaiseNotifyPropertyChanging("UtenteLogin");
                  mUtenteLogin = value;
                  RaiseNotifyPropertyChanged("UtenteLogin");
               }
            }
         }

         /// <summary>
         /// Maps to the column codEtichetta, lowercase first letter, not to a column named like the
         /// property.
         /// </summary>
         [DataMember]
         [Column(Name="codEtichetta")]
         public string Etichetta
         {
            get
            {
               return mEtichetta;
            }
            set
            {
               if (mEtichetta != value)
               {
                  RaiseNotifyPropertyChanging("Etichetta");
                  mEtichetta = value;
                  RaiseNotifyPropertyChanged("Etichetta");
               }
            }
         }

         /// <summary>
         /// Mapped to GruppoCrm with different casing from the property. It is both marked Required
         /// and checked in OnIsValid, which also rejects whitespace-only text.
         /// </summary>
         [DataMember]
         [Required]
         [Column(Name="GruppoCrm")]
         public string GruppoCRM
         {
            get
            {
               return mGruppoCRM;
            }
            set
            {
               if (mGruppoCRM != value)
               {
                  RaiseNotifyPropertyChanging("GruppoCRM");
                  mGruppoCRM = value;
                  RaiseNotifyPropertyChanged("GruppoCRM");
               }
            }
         }

         /// <summary>
         /// An int can never be null, so Required alone cannot tell an unset value apart. OnIsValid
         /// treats 0 as missing instead.
         /// </summary>
         [DataMember]
         [Column(Name="IdCalendario")]
         [Required]
         public int IdCalendario
         {
            get
            {
               return mIdCalendario;
            }
            set
            {
               if (mIdCalendario != value)
               {
                  RaiseNotifyPropertyChanging("IdCalendario");
                  mIdCalendario = value;
                  RaiseNotifyPropertyChanged("IdCalendario");
               }
            }
         }

         [DataMember]
         [Column(Name="AttivitaTicketPerAltri")]
         public bool AttivitaTicketPerAltri
         {
            get
            {
               return mAttivitaTicketPerAltri;
            }
            set
            {
               if (mAttivitaTicketPerAltri != value)
               {
                  RaiseNotifyPropertyChanging("AttivitaTicketPerAltri");
                  mAttivitaTicketPerAltri = value;
                  RaiseNotifyPropertyChanged("AttivitaTicketPerAltri");
               }
            }
         }

         /// <summary>
         /// Serialized but carries no Column attribute, and as an auto-property it raises no change
         /// notifications when assigned.
         /// </summary>
         [DataMember]
         public bool GestioneFiltriAttivita { get; set; }

         /// <summary>
         /// Same as GestioneFiltriAttivita: serialized, unmapped by attribute, and silent on
         /// change.
         /// </summary>
         [DataMember]
         public bool GestioneFiltriAttivitaTicket { get; set; }

      #endregion

      #region Overrides
         /// <summary>
         /// Appends to the caller's list instead of returning a result. The two checks run
         /// independently, so an entity with IdCalendario 0 and a blank group yields two errors,
         /// each keyed by its property name.
         /// </summary>
         protected override void OnIsValid(MessageList messageList)
         {
            // Only 0 counts as missing. For example IdCalendario = 5 passes, and so would a
            // negative value, since nothing else is checked.
            if (IdCalendario == 0)
               messageList.Add(new MessageItem("Inserire un calendario.", -1, "IdCalendario", MessageType.Error));

            // For example GruppoCRM = null, "" or "   " each add the error, while "A" passes.
            if (string.IsNullOrWhiteSpace(GruppoCRM))
               messageList.Add(new MessageItem("Inserire un gruppo CRM.", -1, "GruppoCRM", MessageType.Error));
         }
      #endregion
   }
}
