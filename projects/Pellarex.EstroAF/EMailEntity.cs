/*
 * Models an outgoing email as a change-notifying, serializable entity with address, subject, body,
 * scheduling and state fields, plus lists of attachments and embedded images. Each property setter
 * compares the new value with the stored one and raises the base class's changing and changed
 * notifications around the assignment only when they differ. Attachments enter through the
 * AddAttachment overloads, which stamp keys or an Added state before appending to the
 * AttachmentFiles list. CheckIsValid runs VerifyRequired and VerifyEMailFormat and then a
 * recipient rule. SetDelayTime turns an hour:minute string into a DelayDate on today's date, and
 * Clone copies scalar fields into fresh lists that hold the same file objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Interfaces;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF;

/// <summary>
/// KnownType lets EMailFile, DMSEMailFile and TemplateEMailFile instances serialize inside
/// AttachmentFiles, whose declared element type is only the IEMailFile interface.
/// </summary>
[KnownType(typeof(EMailFile))]
[KnownType(typeof(DMSEMailFile))]
[KnownType(typeof(TemplateEMailFile))]
[DataContract(Namespace = "http://schemas.entities.example/entity")]
public class EMailEntity : AbstractUpdatableEntity, ICloneable, IValidationEntity
{
    #region Property

    private string mEMailKey;
    /// <summary>
    /// Data member names are short codes such as C0 and C1, so renaming a property keeps the wire
    /// format, but changing a Name value changes it.
    /// </summary>
    [DataMember(Name = "C1")]
    [Column(Name = "EMailKey")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public string EMailKey
    {
        get { return mEMailKey; }
        set
        {
            // Strings compare by value here, so assigning an equal string raises nothing; the
            // changing event fires before the field is written and the changed event after.
            if (mEMailKey != value)
            {
                RaiseNotifyPropertyChanging("EMailKey");
                mEMailKey = value;
                RaiseNotifyPropertyChanged("EMailKey");
            }
        }
    }

    private string mUserName;
    [DataMember(Name = "C0")]
    [Column(Name = "UserName")]
    public string UserName
    {
        get { return mUserName; }
        set
        {
            if (mUserName != value)
            {
                RaiseNotifyPropertyChanging("UserName");
                mUserName = value;
                RaiseNotifyPropertyChanged("UserName");
            }
        }
    }

    private string mDisplayName;
    [DataMember(Name = "C21")]
    [Column(Name = "DisplayName")]
    public string DisplayName
    {
        get { return mDisplayName; }
        set
        {
            if (mDisplayName != value)
            {
                RaiseNotifyPropertyChanging("DisplayName");
                mDisplayName = value;
                RaiseNotifyPropertyChanged("DisplayName");
            }
        }
    }

    private string mTo;
    [DataMember(Name = "C2")]
    [Column(Name = "To")]
    [EMailFormat]
    public string To
    {
        get { return mTo; }
        set
        {
            if (mTo != value)
            {
                RaiseNotifyPropertyChanging("To");
                mTo = value;
                RaiseNotifyPropertyChanged("To");
            }
        }
    }

    private string mCc;
    [DataMember(Name = "C3")]
    [Column(Name = "Cc")]
    [EMailFormat]
    public string Cc
    {
        get { return mCc; }
        set
        {
            if (mCc != value)
            {
                RaiseNotifyPropertyChanging("Cc");
                mCc = value;
                RaiseNotifyPropertyChanged("Cc");
            }
        }
    }

    private string mBcc;
    [DataMember(Name = "C4")]
    [Column(Name = "Bcc")]
    [EMailFormat]
    public string Bcc
    {
        get { return mBcc; }
        set
        {
            if (mBcc != value)
            {
                RaiseNotifyPropertyChanging("Bcc");
                mBcc = value;
                RaiseNotifyPropertyChanged("Bcc");
            }
        }
    }

    private string mSubject;
    [DataMember(Name = "C5")]
    [Column(Name = "Subject")]
    public string Subject
    {
        get { return mSubject; }
        set
        {
            if (mSubject != value)
            {
                RaiseNotifyPropertyChanging("Subject");
                mSubject = value;
                RaiseNotifyPropertyChanged("Subject");
            }
        }
    }

    private string mHtml;
    [DataMember(Name = "C6")]
    [Column(Name = "Html")]
    [Required]
    public string Html
    {
        get { return mHtml; }
        set
        {
            if (mHtml != value)
            {
                RaiseNotifyPropertyChanging("Html");
                mHtml = value;
                RaiseNotifyPropertyChanged("Html");
            }
        }
    }

    /// <summary>
    /// Unlike the mapped columns, this list and AttachmentFiles have no Column attribute and use
    /// default data member names.
    /// </summary>
    private List<EMailFile> mEmbeddedImageFiles;
    [DataMember]
    public List<EMailFile> EmbeddedImageFiles
    {
        get
        {
            return mEmbeddedImageFiles;
        }
        set
        {
            // The comparison is by reference: adding or removing items in the current list raises
            // no notification, and only assigning a different list does.
            if (mEmbeddedImageFiles != value)
            {
                RaiseNotifyPropertyChanging("EmbeddedImageFiles");
                mEmbeddedImageFiles = value;
                RaiseNotifyPropertyChanged("EmbeddedImageFiles");
            }
        }
    }

    private DateTime mSentDate;
    [DataMember(Name = "C9")]
    [Column(Name = "SentDate")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public DateTime SentDate
    {
        get { return mSentDate; }
        set
        {
            if (mSentDate != value)
            {
                RaiseNotifyPropertyChanging("SentDate");
                mSentDate = value;
                RaiseNotifyPropertyChanged("SentDate");
            }
        }
    }

    private DateTime mInsertDate;
    [DataMember(Name = "C10")]
    [Column(Name = "InsertDate")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public DateTime InsertDate
    {
        get { return mInsertDate; }
        set
        {
            if (mInsertDate != value)
            {
                RaiseNotifyPropertyChanging("InsertDate");
                mInsertDate = value;
                RaiseNotifyPropertyChanged("InsertDate");
            }
        }
    }

    /// <summary>
    /// Written directly or by SetDelayTime, which replaces it with today's date at the parsed hour
    /// and minute.
    /// </summary>
    private DateTime mDelayDate;
    [DataMember(Name = "C11")]
    [Column(Name = "DelayDate")]
    public DateTime DelayDate
    {
        get { return mDelayDate; }
        set
        {
            if (mDelayDate != value)
            {
                RaiseNotifyPropertyChanging("DelayDate");
                mDelayDate = value;
                RaiseNotifyPropertyChanged("DelayDate");
            }
        }
    }

    private EMailState mEmailState;
    [DataMember(Name = "C12")]
    [Column(Name = "State")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public EMailState EmailState
    {
        get { return mEmailState; }
        set
        {
            if (mEmailState != value)
            {
                RaiseNotifyPropertyChanging("EmailState");
                mEmailState = value;
                RaiseNotifyPropertyChanged("EmailState");
            }
        }
    }

    private string mReplyTo;
    [DataMember(Name = "C13")]
    [Column(Name = "ReplyTo")]
    [EMailFormat]
    public string ReplyTo
    {
        get { return mReplyTo; }
        set
        {
            if (mReplyTo != value)
            {
                RaiseNotifyPropertyChanging("ReplyTo");
                mReplyTo = value;
                RaiseNotifyPropertyChanged("ReplyTo");
            }
        }
    }

    private string mError;
    [DataMember(Name = "C15")]
    [Column(Name = "Error")]
    public string Error
    {
        get { return mError; }
        set
        {
            if (mError != value)
            {
                RaiseNotifyPropertyChanging("Error");
                mError = value;
                RaiseNotifyPropertyChanged("Error");
            }
        }
    }

    /// <summary>
    /// TemplateName, idTemplate, IsEmailServiceActive and EmailLayout are data members without a
    /// Column mapping.
    /// </summary>
    private string mTemplateName;
    [DataMember(Name = "C16")]
    public string TemplateName
    {
        get { return mTemplateName; }
        set
        {
            if (mTemplateName != value)
            {
                RaiseNotifyPropertyChanging("TemplateName");
                mTemplateName = value;
                RaiseNotifyPropertyChanged("TemplateName");
            }
        }
    }

    private int mIdTemplate;
    [DataMember(Name = "C17")]
    public int idTemplate
    {
        get { return mIdTemplate; }
        set
        {
            if (mIdTemplate != value)
            {
                RaiseNotifyPropertyChanging("idTemplate");
                mIdTemplate = value;
                RaiseNotifyPropertyChanged("idTemplate");
            }
        }
    }

    /// <summary>
    /// Plain auto-property: unlike the backed properties above, assigning it raises no change
    /// notifications.
    /// </summary>
    [DataMember(Name = "C18")]
    public bool IsEmailServiceActive { get; set; }

    /// <summary>
    /// The setter is protected, so outside code can change the list's contents but not replace the
    /// list; the constructor creates it empty.
    /// </summary>
    [DataMember]
    public List<IEMailFile> AttachmentFiles
    {
        get;
        protected set;
    }

    private MailType mMailType;
    [DataMember(Name = "C19")]
    [Column(Name = "MailType")]
    public MailType MailType
    {
        get => mMailType;
        set
        {

            if (mMailType != value)
            {
                RaiseNotifyPropertyChanging("MailType");
                mMailType = value;
                RaiseNotifyPropertyChanged("MailType");
            }
        }
    }

    [DataMember(Name = "C20")]
    public string EmailLayout { get; set; }

    /// <summary>
    /// Not a data member, so it is not part of the serialized contract; CheckIsValid reads it to
    /// choose which recipient rule applies.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool SendWithoutTo { get; set; }

    #endregion

    #region Method
    /// <summary>
    /// Creating both lists here lets the AddAttachment, Remove and Clone calls run on a new entity
    /// without null checks; EmbeddedImageFiles goes through its setter, so its notifications fire
    /// here too.
    /// </summary>
    public EMailEntity()
    {
        AttachmentFiles = new List<IEMailFile>();
        EmbeddedImageFiles = new List<EMailFile>();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void RevoveAttachment(EMailFile attachment)
    {
        // List.Remove drops only the first element equal to the argument and does nothing when
        // none matches.
        AttachmentFiles.Remove(attachment);
    }

    /// <summary>
    /// Removes all the attachments with a name corresponding to the parameter
    /// </summary>
    public void RemoveAttachment(string name)
    {
        // Each Name is compared with == to the argument; no match leaves the list unchanged.
        AttachmentFiles.RemoveAll(a => a.Name == name);
    }

    /// <summary>
    /// Adds an attachment to the email with the specified name, getting the file from the specified path
    /// </summary>
    public void AddAttachment(string name, string filePath)
    {
        // The file takes the email's EMailKey as it is now, so files added before EMailKey is set
        // keep the old value. Each call gets a fresh GUID string as AttachmentKey, so adding the
        // same path twice yields two distinct attachments.
        var file = new EMailFile(name, filePath)
        {
            EMailKey = EMailKey,
            AttachmentKey = Guid.NewGuid().ToString(),
            FilePath = filePath
        };
        AttachmentFiles.Add(file);
    }

    /// <summary>
    /// Adds an attachment to the email with the specified name, getting the file from the specified array of bytes
    /// </summary>
    public void AddAttachment(string name, byte[] fileContent)
    {
        // Same stamping as the path overload, but with in-memory content and no FilePath.
        var file = new EMailFile(name, fileContent)
        {
            EMailKey = EMailKey,
            AttachmentKey = Guid.NewGuid().ToString()
        };
        AttachmentFiles.Add(file);
    }

    /// <summary>
    /// Adds an attachment to the email
    /// </summary>
    public void AddAttachment(DMSEMailFile dmsEMailFile)
    {
        // No keys are stamped here, unlike the EMailFile overloads; only the state is marked
        // Added.
        dmsEMailFile.State = EntityState.Added;
        AttachmentFiles.Add(dmsEMailFile);
    }

    /// <summary>
    /// Adds an attachment to the email
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void AddAttachment(TemplateEMailFile templateEMailFile)
    {
        // As with the DMS overload, the file is only marked Added and no keys are stamped.
        templateEMailFile.State = EntityState.Added;
        AttachmentFiles.Add(templateEMailFile);
    }

    /// <summary>
    /// Adds an attachment to the email
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void AddAttachment(EMailFile emailFile)
    {
        // Overwrites any keys already on the passed object, so a file taken from another email is
        // re-keyed to this one and given a new AttachmentKey.
        emailFile.EMailKey = this.EMailKey;
        emailFile.AttachmentKey = Guid.NewGuid().ToString();
        emailFile.State = EntityState.Added;
        AttachmentFiles.Add(emailFile);
    }

    public override object Clone()
    {
        // Fields are copied through the setters, so the new object raises change notifications
        // while it is filled. IsEmailServiceActive, SendWithoutTo, UseGenericTemplate and the
        // validation flag are not assigned and keep their defaults in the copy.
        var email = new EMailEntity()
        {
            Bcc = this.Bcc,
            Cc = this.Cc,
            EMailKey = this.EMailKey,
            InsertDate = this.InsertDate,
            SentDate = this.SentDate,
            DelayDate = this.DelayDate,
            EmailState = this.EmailState,
            Subject = this.Subject,
            Html = this.Html,
            DisplayName = this.DisplayName,
            To = this.To,
            ReplyTo = this.ReplyTo,
            idTemplate = this.idTemplate,
            TemplateName = this.TemplateName,
            UserName = this.UserName,
            MailType = this.MailType,
            Error = this.Error,
            EmailLayout = this.EmailLayout
        };

        // New lists with the same items: both emails share each attachment and image object, so
        // editing a file through one is seen by the other, while adding or removing items is not.
        email.AttachmentFiles.AddRange(this.AttachmentFiles);
        email.EmbeddedImageFiles.AddRange(this.EmbeddedImageFiles);

        return email;
    }

    /// <summary>
    /// Messages are appended to the caller's list and the return value checks the whole list, so
    /// any message already in it before the call, of any type, makes the result false.
    /// </summary>
    public bool CheckIsValid(MessageList messageList)
    {
        this.VerifyRequired(messageList);
        this.VerifyEMailFormat(messageList);
        // With SendWithoutTo, one non-blank value in To, Cc or Bcc is enough; for example, To
        // empty and Cc set adds no message. Otherwise To itself must be non-blank. Blank means
        // null, empty or whitespace only.
        if (SendWithoutTo)
        {
            if (string.IsNullOrWhiteSpace(To) && string.IsNullOrWhiteSpace(Cc) && string.IsNullOrWhiteSpace(Bcc))
                messageList.Add(new MessageItem("Inserire almeno un indirizzo valido in uno dei seguenti campi \"A\", \"Cc\" o \"Ccn\"", -1, "To", MessageType.Error));
        }
        else
        {
            if (string.IsNullOrWhiteSpace(To))
                messageList.Add(new MessageItem("Inserire almeno un indirizzo valido nel campo \"A\"", -1, "To", MessageType.Error));
        }

        return messageList.Count == 0;
    }

    private bool mIsValidated;
    /// <summary>
    /// Explicit interface implementation: the flag is reachable only through IValidationEntity and,
    /// with no DataMember, is not serialized.
    /// </summary>
    bool IValidationEntity.IsValidated { get => mIsValidated; set => mIsValidated = value; }

    private bool mUseGenericTemplate;
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DataMember]
    public bool UseGenericTemplate 
    {
        get => mUseGenericTemplate; 
        set 
        {
            if (mUseGenericTemplate != value)
            {
                RaiseNotifyPropertyChanging("UseGenericTemplate");
                mUseGenericTemplate = value;
                RaiseNotifyPropertyChanged("UseGenericTemplate");
            }
        }
    }

    #region SetDelayTime

    /// <summary>
    /// Metodo per l'impostazione dell'orario in cui spedire l'email.
    /// Nella stringa del parametro, le ore devono essere separate dai minuti tramite il carattere ":". 
    /// Ad esempio:
    /// SetDelayTime("10:25") imposterà la data di invio per grorno odierno alle ore 10 e minuti 25.
    /// Se non bisogna inserire alcuna ora e minuto, lasciare la stringa vuota.
    /// </summary>
    public MessageList SetDelayTime(string time)
    {
        // At most one error is returned, because each failed check returns at once, and DelayDate
        // is written only when both parts pass.
        var returnList = new MessageList();
        int hour = 0;
        int minute = 0;

        // Null or empty input returns an empty list and leaves DelayDate as it was. A
        // whitespace-only string passes this test, trims to an empty hour and ends up as midnight
        // today.
        if (!string.IsNullOrEmpty(time))
        {
            string hourStr = "00";
            string minStr = "00";

            // Without a colon the whole string is the hour and the minutes stay "00", so "9" gives
            // 09:00.
            if (!time.Contains(":"))
            {
                hourStr = time.Trim();
            }
            else
            {
                // Only the first two parts are read, so "10:25:40" is treated as 10:25; an empty
                // part, as in ":30", keeps that value at 0 because its check below is skipped.
                var arrTime = time.Split(':');
                hourStr = arrTime[0].Trim();
                minStr = arrTime[1].Trim();
            }

            if (!string.IsNullOrEmpty(hourStr))
            {
                // A non-numeric value or one outside 0-23, such as "24", returns the hour error
                // before the minutes are checked.
                if (!int.TryParse(hourStr, out hour) || hour < 0 || hour > 23)
                {
                    returnList.Add(new MessageItem("L'orario espresso non è valido, indicare un valore tra 0 e 23 per l'ora", -1, MessageType.Error));
                    return returnList;
                }
            }

            if (!string.IsNullOrEmpty(minStr))
            {
                // Likewise "10:60" returns the minute error, and DelayDate stays unchanged.
                if (!int.TryParse(minStr, out minute) || minute < 0 || minute > 59)
                {
                    returnList.Add(new MessageItem("L'orario espresso non è valido, indicare un valore tra 0 e 59 per i minuti", -1, MessageType.Error));
                    return returnList;
                }
            }

            // Hour and minute are added to the date part of the converted current UTC time, so
            // "10:25" gives today at 10:25 even if that moment has already passed.
            var nowIt = DateTime.UtcNow.ToIt();
            nowIt = nowIt.Date;
            nowIt = nowIt.AddHours(hour);
            DelayDate = nowIt.AddMinutes(minute);
        }

        return returnList;
    }

    #endregion

    #endregion
}
