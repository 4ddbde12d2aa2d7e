/*
 * Defines a flat row object holding identifiers, amounts, percentages, flags and codes, plus six
 * numbered slots each of accounts, row types, services and values. Each value is a property mapped
 * to a named column and marked for data contract serialization. Each property keeps its value in a
 * private field. On assignment it compares the incoming value with the stored one, and only when
 * they differ does it call the base class's changing notification, write the field, then call the
 * changed notification. The class computes nothing: totals, percentages and flags are written by
 * callers and read back unchanged, and no property reads or updates another.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
            /// <summary>
            /// The contract namespace string, the class name and each property name together form
            /// the identity of the serialized data, so changing any of them stops payloads written
            /// under the previous names from matching this type. The class declares no constructor,
            /// so new instances start with the field initializer values at the end of the class.
            /// DataContractSerializer does not run those initializers when it rebuilds an object,
            /// but they only restate the type defaults, so deserialized and constructed instances
            /// begin in the same state.
            /// </summary>
            [DataContract(Namespace = "http://www.pellarex.it/entity")]
            public class RigaSelezioneProformaAgentiDatiParcella : AbstractTempTableItem
        {
                

            #region Properties

			        /// <summary>
			        /// Every property in the class repeats this shape. DataMember puts it on the
			        /// wire under the property name, Column names the column it maps to, the getter
			        /// returns the private field, and the setter notifies only on a real change.
			        /// DataMember sets no Order here, so DataContractSerializer writes these
			        /// members in alphabetical order, not in the order declared. Reordering
			        /// properties in the class therefore leaves the serialized layout unchanged,
			        /// while renaming one changes it.
			        /// </summary>
			        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdParcella")]
            public  int IdParcella 
            {
                // The getter only returns the backing field, with no lazy loading, defaulting or
                // notification. Reading any property of this class has no side effects and gives
                // the same answer until its setter runs again.
                get
                {
                    return mIdParcella;
                }
                set
                {
                    // The guard keeps notifications tied to real changes. With 5 already stored,
                    // assigning 5 returns without calling either notification, while assigning 6
                    // calls both. Integer comparison is exact, so the identifier properties have
                    // no tolerance or rounding to consider.
                    if (mIdParcella != value)
                    {                        
                        // Changing is raised while the field still holds the old value. For a
                        // change from 5 to 6, a handler that reads IdParcella here sees 5, and
                        // after the changed call below it sees 6. Moving the assignment above this
                        // call would make both notifications observe the new value.
                        RaiseNotifyPropertyChanging("IdParcella");
                        
                        // The field is written between the two notifications and nowhere else. The
                        // string literal passed to both calls must stay equal to the property
                        // name: the notification carries that text, and nothing updates it if the
                        // property is renamed.
                        mIdParcella = value;
                        
                        // Changed is raised only after the field is written, so a handler that
                        // reacts by reading or copying the property gets the new value. If the
                        // changing call above throws, control never reaches the assignment or this
                        // call, and the field keeps its old value.
                        RaiseNotifyPropertyChanged("IdParcella");
                    }
                }
            }

						        /// <summary>
						        /// The identifiers in this class are independent integers. Setting
						        /// IdPrimaNota does not look up, validate or change IdParcella,
						        /// IdAnagrafica or IdDocumento, and zero, negative and repeated
						        /// values are all stored as given. Zero is also what a fresh
						        /// instance holds, so the property alone cannot tell a reader
						        /// whether zero was assigned or never set.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdPrimaNota")]
            public  int IdPrimaNota 
            {
                get
                {
                    return mIdPrimaNota;
                }
                set
                {
                    if (mIdPrimaNota != value)
                    {                        
                        RaiseNotifyPropertyChanging("IdPrimaNota");
                        
                        mIdPrimaNota = value;
                        
                        RaiseNotifyPropertyChanged("IdPrimaNota");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdAnagrafica")]
            public  int IdAnagrafica 
            {
                get
                {
                    return mIdAnagrafica;
                }
                set
                {
                    if (mIdAnagrafica != value)
                    {                        
                        RaiseNotifyPropertyChanging("IdAnagrafica");
                        
                        mIdAnagrafica = value;
                        
                        RaiseNotifyPropertyChanged("IdAnagrafica");
                    }
                }
            }

						        /// <summary>
						        /// String properties compare with the string inequality operator,
						        /// which is ordinal and case-sensitive. Replacing "abc" with "ABC"
						        /// counts as a change and raises both notifications, while
						        /// assigning an equal string held in a different instance does not.
						        /// Null and the empty string are different values, so switching
						        /// between them also notifies.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "RagioneSociale")]
            public  string RagioneSociale 
            {
                get
                {
                    return mRagioneSociale;
                }
                set
                {
                    // Neither null nor whitespace is rejected or trimmed. The setter stores
                    // exactly the reference it receives, and a fresh instance holds null until the
                    // property is first assigned.
                    if (mRagioneSociale != value)
                    {                        
                        RaiseNotifyPropertyChanging("RagioneSociale");
                        
                        mRagioneSociale = value;
                        
                        RaiseNotifyPropertyChanged("RagioneSociale");
                    }
                }
            }

						        /// <summary>
						        /// RagioneSocialeAgente is stored beside RagioneSociale with no
						        /// link between them. Writing one never updates or clears the
						        /// other, and each raises notifications under its own name only.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "RagioneSocialeAgente")]
            public  string RagioneSocialeAgente 
            {
                get
                {
                    return mRagioneSocialeAgente;
                }
                set
                {
                    if (mRagioneSocialeAgente != value)
                    {                        
                        RaiseNotifyPropertyChanging("RagioneSocialeAgente");
                        
                        mRagioneSocialeAgente = value;
                        
                        RaiseNotifyPropertyChanged("RagioneSocialeAgente");
                    }
                }
            }

						        /// <summary>
						        /// TipoDocumento is a plain int, not an enum, so the setter accepts
						        /// any integer. Its only check is the inequality test against the
						        /// current value, with no range or membership check.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoDocumento")]
            public  int TipoDocumento 
            {
                get
                {
                    return mTipoDocumento;
                }
                set
                {
                    if (mTipoDocumento != value)
                    {                        
                        RaiseNotifyPropertyChanging("TipoDocumento");
                        
                        mTipoDocumento = value;
                        
                        RaiseNotifyPropertyChanged("TipoDocumento");
                    }
                }
            }

						        /// <summary>
						        /// IdDocumento and TipoDocumento sit next to each other but are
						        /// checked neither separately nor together. A row may hold an
						        /// IdDocumento of 0 with any TipoDocumento, or a nonzero
						        /// IdDocumento with a TipoDocumento of 0.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdDocumento")]
            public  int IdDocumento 
            {
                get
                {
                    return mIdDocumento;
                }
                set
                {
                    if (mIdDocumento != value)
                    {                        
                        RaiseNotifyPropertyChanging("IdDocumento");
                        
                        mIdDocumento = value;
                        
                        RaiseNotifyPropertyChanged("IdDocumento");
                    }
                }
            }

						        /// <summary>
						        /// Amounts are decimals, and the guard uses decimal equality, which
						        /// ignores trailing zeros. With 10.5m stored, assigning 10.50m
						        /// compares equal, so the field keeps 10.5m and no notification
						        /// fires. The stored scale stays that of the last differing value
						        /// written, which shows when the value is formatted, as 10.5 rather
						        /// than 10.50.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Imponibile")]
            public  decimal Imponibile 
            {
                get
                {
                    return mImponibile;
                }
                set
                {
                    // No rounding, sign check or upper limit is applied, so negative amounts and
                    // values with many decimal places are stored exactly as given. Any rounding to
                    // a fixed number of places must happen before the value reaches this setter.
                    if (mImponibile != value)
                    {                        
                        RaiseNotifyPropertyChanging("Imponibile");
                        
                        mImponibile = value;
                        
                        RaiseNotifyPropertyChanged("Imponibile");
                    }
                }
            }

						        /// <summary>
						        /// SpAnticipate, NonImponibile, Rivalsa, Cassa and Bolli follow the
						        /// same decimal rules as Imponibile and are never summed in this
						        /// class. A caller that needs a total must compute it and, to keep
						        /// it on the row, write it into a total property such as
						        /// TotaleDocumento.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "SpAnticipate")]
            public  decimal SpAnticipate 
            {
                get
                {
                    return mSpAnticipate;
                }
                set
                {
                    if (mSpAnticipate != value)
                    {                        
                        RaiseNotifyPropertyChanging("SpAnticipate");
                        
                        mSpAnticipate = value;
                        
                        RaiseNotifyPropertyChanged("SpAnticipate");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NonImponibile")]
            public  decimal NonImponibile 
            {
                get
                {
                    return mNonImponibile;
                }
                set
                {
                    if (mNonImponibile != value)
                    {                        
                        RaiseNotifyPropertyChanging("NonImponibile");
                        
                        mNonImponibile = value;
                        
                        RaiseNotifyPropertyChanged("NonImponibile");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Rivalsa")]
            public  decimal Rivalsa 
            {
                get
                {
                    return mRivalsa;
                }
                set
                {
                    if (mRivalsa != value)
                    {                        
                        RaiseNotifyPropertyChanging("Rivalsa");
                        
                        mRivalsa = value;
                        
                        RaiseNotifyPropertyChanged("Rivalsa");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Cassa")]
            public  decimal Cassa 
            {
                get
                {
                    return mCassa;
                }
                set
                {
                    if (mCassa != value)
                    {                        
                        RaiseNotifyPropertyChanging("Cassa");
                        
                        mCassa = value;
                        
                        RaiseNotifyPropertyChanged("Cassa");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Bolli")]
            public  decimal Bolli 
            {
                get
                {
                    return mBolli;
                }
                set
                {
                    if (mBolli != value)
                    {                        
                        RaiseNotifyPropertyChanging("Bolli");
                        
                        mBolli = value;
                        
                        RaiseNotifyPropertyChanged("Bolli");
                    }
                }
            }

						        /// <summary>
						        /// EnasarcoPerc and EnasarcoPercVB are one of many pairs in which a
						        /// name appears with and without the VB suffix. The class keeps the
						        /// two as separate fields with separate notifications and never
						        /// copies, compares or derives one from the other. Keeping a pair
						        /// in step is left entirely to the code that fills the row.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "EnasarcoPerc")]
            public  decimal EnasarcoPerc 
            {
                get
                {
                    return mEnasarcoPerc;
                }
                set
                {
                    if (mEnasarcoPerc != value)
                    {                        
                        RaiseNotifyPropertyChanging("EnasarcoPerc");
                        
                        mEnasarcoPerc = value;
                        
                        RaiseNotifyPropertyChanged("EnasarcoPerc");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "EnasarcoPercVB")]
            public  decimal EnasarcoPercVB 
            {
                get
                {
                    return mEnasarcoPercVB;
                }
                set
                {
                    if (mEnasarcoPercVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("EnasarcoPercVB");
                        
                        mEnasarcoPercVB = value;
                        
                        RaiseNotifyPropertyChanged("EnasarcoPercVB");
                    }
                }
            }

						        /// <summary>
						        /// CompensoLordoEnasarco, CompensoNonSoggEnasarco and
						        /// CompensoSoggEnasarco have no relation enforced between them.
						        /// Nothing here checks that CompensoNonSoggEnasarco plus
						        /// CompensoSoggEnasarco equals CompensoLordoEnasarco, so the values
						        /// 100, 30 and 50 are stored as given.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CompensoLordoEnasarco")]
            public  decimal CompensoLordoEnasarco 
            {
                get
                {
                    return mCompensoLordoEnasarco;
                }
                set
                {
                    if (mCompensoLordoEnasarco != value)
                    {                        
                        RaiseNotifyPropertyChanging("CompensoLordoEnasarco");
                        
                        mCompensoLordoEnasarco = value;
                        
                        RaiseNotifyPropertyChanged("CompensoLordoEnasarco");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CompensoNonSoggEnasarco")]
            public  decimal CompensoNonSoggEnasarco 
            {
                get
                {
                    return mCompensoNonSoggEnasarco;
                }
                set
                {
                    if (mCompensoNonSoggEnasarco != value)
                    {                        
                        RaiseNotifyPropertyChanging("CompensoNonSoggEnasarco");
                        
                        mCompensoNonSoggEnasarco = value;
                        
                        RaiseNotifyPropertyChanged("CompensoNonSoggEnasarco");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CompensoSoggEnasarco")]
            public  decimal CompensoSoggEnasarco 
            {
                get
                {
                    return mCompensoSoggEnasarco;
                }
                set
                {
                    if (mCompensoSoggEnasarco != value)
                    {                        
                        RaiseNotifyPropertyChanging("CompensoSoggEnasarco");
                        
                        mCompensoSoggEnasarco = value;
                        
                        RaiseNotifyPropertyChanged("CompensoSoggEnasarco");
                    }
                }
            }

						        /// <summary>
						        /// PercEnasarco is a separate field from EnasarcoPerc despite the
						        /// similar name, and setting either leaves the other untouched. The
						        /// setter does not limit the value to any range, so whatever scale
						        /// callers use for percentages is stored as given.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "PercEnasarco")]
            public  decimal PercEnasarco 
            {
                get
                {
                    return mPercEnasarco;
                }
                set
                {
                    if (mPercEnasarco != value)
                    {                        
                        RaiseNotifyPropertyChanging("PercEnasarco");
                        
                        mPercEnasarco = value;
                        
                        RaiseNotifyPropertyChanged("PercEnasarco");
                    }
                }
            }

						        /// <summary>
						        /// ContributoInailPerc and ContributoEnasarcoPerc, with their VB
						        /// counterparts, are kept apart from PercEnasarco, EnasarcoPerc and
						        /// ContributoPerc. None of these share storage, so writing one
						        /// leaves all the others as they were.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ContributoInailPerc")]
            public  decimal ContributoInailPerc 
            {
                get
                {
                    return mContributoInailPerc;
                }
                set
                {
                    if (mContributoInailPerc != value)
                    {                        
                        RaiseNotifyPropertyChanging("ContributoInailPerc");
                        
                        mContributoInailPerc = value;
                        
                        RaiseNotifyPropertyChanged("ContributoInailPerc");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ContributoInailPercVB")]
            public  decimal ContributoInailPercVB 
            {
                get
                {
                    return mContributoInailPercVB;
                }
                set
                {
                    if (mContributoInailPercVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("ContributoInailPercVB");
                        
                        mContributoInailPercVB = value;
                        
                        RaiseNotifyPropertyChanged("ContributoInailPercVB");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ContributoEnasarcoPerc")]
            public  decimal ContributoEnasarcoPerc 
            {
                get
                {
                    return mContributoEnasarcoPerc;
                }
                set
                {
                    if (mContributoEnasarcoPerc != value)
                    {                        
                        RaiseNotifyPropertyChanging("ContributoEnasarcoPerc");
                        
                        mContributoEnasarcoPerc = value;
                        
                        RaiseNotifyPropertyChanged("ContributoEnasarcoPerc");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ContributoEnasarcoPercVB")]
            public  decimal ContributoEnasarcoPercVB 
            {
                get
                {
                    return mContributoEnasarcoPercVB;
                }
                set
                {
                    if (mContributoEnasarcoPercVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("ContributoEnasarcoPercVB");
                        
                        mContributoEnasarcoPercVB = value;
                        
                        RaiseNotifyPropertyChanged("ContributoEnasarcoPercVB");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "EnasarcoAz")]
            public  decimal EnasarcoAz 
            {
                get
                {
                    return mEnasarcoAz;
                }
                set
                {
                    if (mEnasarcoAz != value)
                    {                        
                        RaiseNotifyPropertyChanging("EnasarcoAz");
                        
                        mEnasarcoAz = value;
                        
                        RaiseNotifyPropertyChanged("EnasarcoAz");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "EnasarcoAzVB")]
            public  decimal EnasarcoAzVB 
            {
                get
                {
                    return mEnasarcoAzVB;
                }
                set
                {
                    if (mEnasarcoAzVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("EnasarcoAzVB");
                        
                        mEnasarcoAzVB = value;
                        
                        RaiseNotifyPropertyChanged("EnasarcoAzVB");
                    }
                }
            }

						        /// <summary>
						        /// ImponibileContribInail and ContributoInail are stored side by
						        /// side with no formula linking them. Changing
						        /// ImponibileContribInail does not recompute ContributoInail or
						        /// ContributoInailAz. No notification is raised for any property
						        /// other than the one being set.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ImponibileContribInail")]
            public  decimal ImponibileContribInail 
            {
                get
                {
                    return mImponibileContribInail;
                }
                set
                {
                    if (mImponibileContribInail != value)
                    {                        
                        RaiseNotifyPropertyChanging("ImponibileContribInail");
                        
                        mImponibileContribInail = value;
                        
                        RaiseNotifyPropertyChanged("ImponibileContribInail");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ImponibileContribInailVB")]
            public  decimal ImponibileContribInailVB 
            {
                get
                {
                    return mImponibileContribInailVB;
                }
                set
                {
                    if (mImponibileContribInailVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("ImponibileContribInailVB");
                        
                        mImponibileContribInailVB = value;
                        
                        RaiseNotifyPropertyChanged("ImponibileContribInailVB");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ContributoInail")]
            public  decimal ContributoInail 
            {
                get
                {
                    return mContributoInail;
                }
                set
                {
                    if (mContributoInail != value)
                    {                        
                        RaiseNotifyPropertyChanging("ContributoInail");
                        
                        mContributoInail = value;
                        
                        RaiseNotifyPropertyChanged("ContributoInail");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ContributoInailVB")]
            public  decimal ContributoInailVB 
            {
                get
                {
                    return mContributoInailVB;
                }
                set
                {
                    if (mContributoInailVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("ContributoInailVB");
                        
                        mContributoInailVB = value;
                        
                        RaiseNotifyPropertyChanged("ContributoInailVB");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ContributoInailAz")]
            public  decimal ContributoInailAz 
            {
                get
                {
                    return mContributoInailAz;
                }
                set
                {
                    if (mContributoInailAz != value)
                    {                        
                        RaiseNotifyPropertyChanging("ContributoInailAz");
                        
                        mContributoInailAz = value;
                        
                        RaiseNotifyPropertyChanged("ContributoInailAz");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ContributoInailAzVB")]
            public  decimal ContributoInailAzVB 
            {
                get
                {
                    return mContributoInailAzVB;
                }
                set
                {
                    if (mContributoInailAzVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("ContributoInailAzVB");
                        
                        mContributoInailAzVB = value;
                        
                        RaiseNotifyPropertyChanged("ContributoInailAzVB");
                    }
                }
            }

						        /// <summary>
						        /// ImponibileContribVB starts a block of VB-suffixed amounts, each
						        /// of which has a counterpart without the suffix elsewhere in the
						        /// class. As with every pair here, each one is stored and notified
						        /// on its own.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ImponibileContribVB")]
            public  decimal ImponibileContribVB 
            {
                get
                {
                    return mImponibileContribVB;
                }
                set
                {
                    if (mImponibileContribVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("ImponibileContribVB");
                        
                        mImponibileContribVB = value;
                        
                        RaiseNotifyPropertyChanged("ImponibileContribVB");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ContributoVB")]
            public  decimal ContributoVB 
            {
                get
                {
                    return mContributoVB;
                }
                set
                {
                    if (mContributoVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("ContributoVB");
                        
                        mContributoVB = value;
                        
                        RaiseNotifyPropertyChanged("ContributoVB");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ContributoAzVB")]
            public  decimal ContributoAzVB 
            {
                get
                {
                    return mContributoAzVB;
                }
                set
                {
                    if (mContributoAzVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("ContributoAzVB");
                        
                        mContributoAzVB = value;
                        
                        RaiseNotifyPropertyChanged("ContributoAzVB");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ContributoPercVB")]
            public  decimal ContributoPercVB 
            {
                get
                {
                    return mContributoPercVB;
                }
                set
                {
                    if (mContributoPercVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("ContributoPercVB");
                        
                        mContributoPercVB = value;
                        
                        RaiseNotifyPropertyChanged("ContributoPercVB");
                    }
                }
            }

						        /// <summary>
						        /// ImportoDaPagareVB, ImportoNettoVB, ImpostaVB and
						        /// TotaleDocumentoVB are plain stored values, and the class derives
						        /// none of them from the others. After changing ImponibileVB, a
						        /// caller must also set these if they are to reflect the new
						        /// figure; otherwise they keep their previous values.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ImportoDaPagareVB")]
            public  decimal ImportoDaPagareVB 
            {
                get
                {
                    return mImportoDaPagareVB;
                }
                set
                {
                    if (mImportoDaPagareVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("ImportoDaPagareVB");
                        
                        mImportoDaPagareVB = value;
                        
                        RaiseNotifyPropertyChanged("ImportoDaPagareVB");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ImportoNettoVB")]
            public  decimal ImportoNettoVB 
            {
                get
                {
                    return mImportoNettoVB;
                }
                set
                {
                    if (mImportoNettoVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("ImportoNettoVB");
                        
                        mImportoNettoVB = value;
                        
                        RaiseNotifyPropertyChanged("ImportoNettoVB");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ImpostaVB")]
            public  decimal ImpostaVB 
            {
                get
                {
                    return mImpostaVB;
                }
                set
                {
                    if (mImpostaVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("ImpostaVB");
                        
                        mImpostaVB = value;
                        
                        RaiseNotifyPropertyChanged("ImpostaVB");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TotaleDocumentoVB")]
            public  decimal TotaleDocumentoVB 
            {
                get
                {
                    return mTotaleDocumentoVB;
                }
                set
                {
                    if (mTotaleDocumentoVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("TotaleDocumentoVB");
                        
                        mTotaleDocumentoVB = value;
                        
                        RaiseNotifyPropertyChanged("TotaleDocumentoVB");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CompensoLordoVB")]
            public  decimal CompensoLordoVB 
            {
                get
                {
                    return mCompensoLordoVB;
                }
                set
                {
                    if (mCompensoLordoVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("CompensoLordoVB");
                        
                        mCompensoLordoVB = value;
                        
                        RaiseNotifyPropertyChanged("CompensoLordoVB");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CompensoNonSoggRaVB")]
            public  decimal CompensoNonSoggRaVB 
            {
                get
                {
                    return mCompensoNonSoggRaVB;
                }
                set
                {
                    if (mCompensoNonSoggRaVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("CompensoNonSoggRaVB");
                        
                        mCompensoNonSoggRaVB = value;
                        
                        RaiseNotifyPropertyChanged("CompensoNonSoggRaVB");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CompensoSoggRaVB")]
            public  decimal CompensoSoggRaVB 
            {
                get
                {
                    return mCompensoSoggRaVB;
                }
                set
                {
                    if (mCompensoSoggRaVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("CompensoSoggRaVB");
                        
                        mCompensoSoggRaVB = value;
                        
                        RaiseNotifyPropertyChanged("CompensoSoggRaVB");
                    }
                }
            }

						        /// <summary>
						        /// RitenutaVB, like Ritenuta, is never computed from
						        /// CompensoSoggRaVB or from any percentage in this class.
						        /// Serialization and the column mapping see exactly the value the
						        /// caller assigned.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "RitenutaVB")]
            public  decimal RitenutaVB 
            {
                get
                {
                    return mRitenutaVB;
                }
                set
                {
                    if (mRitenutaVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("RitenutaVB");
                        
                        mRitenutaVB = value;
                        
                        RaiseNotifyPropertyChanged("RitenutaVB");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ImponibileVB")]
            public  decimal ImponibileVB 
            {
                get
                {
                    return mImponibileVB;
                }
                set
                {
                    if (mImponibileVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("ImponibileVB");
                        
                        mImponibileVB = value;
                        
                        RaiseNotifyPropertyChanged("ImponibileVB");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "SpAnticipateVB")]
            public  decimal SpAnticipateVB 
            {
                get
                {
                    return mSpAnticipateVB;
                }
                set
                {
                    if (mSpAnticipateVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("SpAnticipateVB");
                        
                        mSpAnticipateVB = value;
                        
                        RaiseNotifyPropertyChanged("SpAnticipateVB");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NonImponibileVB")]
            public  decimal NonImponibileVB 
            {
                get
                {
                    return mNonImponibileVB;
                }
                set
                {
                    if (mNonImponibileVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("NonImponibileVB");
                        
                        mNonImponibileVB = value;
                        
                        RaiseNotifyPropertyChanged("NonImponibileVB");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "RivalsaVB")]
            public  decimal RivalsaVB 
            {
                get
                {
                    return mRivalsaVB;
                }
                set
                {
                    if (mRivalsaVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("RivalsaVB");
                        
                        mRivalsaVB = value;
                        
                        RaiseNotifyPropertyChanged("RivalsaVB");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CassaVB")]
            public  decimal CassaVB 
            {
                get
                {
                    return mCassaVB;
                }
                set
                {
                    if (mCassaVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("CassaVB");
                        
                        mCassaVB = value;
                        
                        RaiseNotifyPropertyChanged("CassaVB");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "BolliVB")]
            public  decimal BolliVB 
            {
                get
                {
                    return mBolliVB;
                }
                set
                {
                    if (mBolliVB != value)
                    {                        
                        RaiseNotifyPropertyChanging("BolliVB");
                        
                        mBolliVB = value;
                        
                        RaiseNotifyPropertyChanged("BolliVB");
                    }
                }
            }

						        /// <summary>
						        /// ImponibileContrib, Contributo, ContributoAz and ContributoPerc
						        /// are the unsuffixed counterparts of the VB contribution block
						        /// above. Writing one of them leaves its VB counterpart unchanged,
						        /// and the reverse holds too.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ImponibileContrib")]
            public  decimal ImponibileContrib 
            {
                get
                {
                    return mImponibileContrib;
                }
                set
                {
                    if (mImponibileContrib != value)
                    {                        
                        RaiseNotifyPropertyChanging("ImponibileContrib");
                        
                        mImponibileContrib = value;
                        
                        RaiseNotifyPropertyChanged("ImponibileContrib");
                    }
                }
            }

						        /// <summary>
						        /// When DataContractSerializer rebuilds a row, it assigns each
						        /// member present in the payload through its setter. For a value
						        /// that differs from the type default, such as a Contributo of
						        /// 12.5, the guard passes and both notification calls run while the
						        /// object is being rebuilt. A member that equals the default stops
						        /// at the guard, and a member absent from the payload keeps its
						        /// default without the setter running.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Contributo")]
            public  decimal Contributo 
            {
                get
                {
                    return mContributo;
                }
                set
                {
                    if (mContributo != value)
                    {                        
                        RaiseNotifyPropertyChanging("Contributo");
                        
                        mContributo = value;
                        
                        RaiseNotifyPropertyChanged("Contributo");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ContributoAz")]
            public  decimal ContributoAz 
            {
                get
                {
                    return mContributoAz;
                }
                set
                {
                    if (mContributoAz != value)
                    {                        
                        RaiseNotifyPropertyChanging("ContributoAz");
                        
                        mContributoAz = value;
                        
                        RaiseNotifyPropertyChanged("ContributoAz");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ContributoPerc")]
            public  decimal ContributoPerc 
            {
                get
                {
                    return mContributoPerc;
                }
                set
                {
                    if (mContributoPerc != value)
                    {                        
                        RaiseNotifyPropertyChanging("ContributoPerc");
                        
                        mContributoPerc = value;
                        
                        RaiseNotifyPropertyChanged("ContributoPerc");
                    }
                }
            }

						        /// <summary>
						        /// Setting several related amounts in sequence raises one pair of
						        /// notifications for each property that actually changes, in the
						        /// order the caller writes them. A handler reacting to
						        /// ImportoDaPagare may therefore run before ImportoNetto or
						        /// TotaleDocumento are updated, and it sees whatever those held
						        /// before.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ImportoDaPagare")]
            public  decimal ImportoDaPagare 
            {
                get
                {
                    return mImportoDaPagare;
                }
                set
                {
                    if (mImportoDaPagare != value)
                    {                        
                        RaiseNotifyPropertyChanging("ImportoDaPagare");
                        
                        mImportoDaPagare = value;
                        
                        RaiseNotifyPropertyChanged("ImportoDaPagare");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ImportoNetto")]
            public  decimal ImportoNetto 
            {
                get
                {
                    return mImportoNetto;
                }
                set
                {
                    // The check and the write in this setter are separate steps with no lock
                    // around them. Two threads assigning different values at the same moment can
                    // both pass the guard; the field ends with whichever write lands last, and
                    // both sets of notifications run.
                    if (mImportoNetto != value)
                    {                        
                        RaiseNotifyPropertyChanging("ImportoNetto");
                        
                        mImportoNetto = value;
                        
                        RaiseNotifyPropertyChanged("ImportoNetto");
                    }
                }
            }

						        /// <summary>
						        /// Imposta holds whatever the caller writes. A row with Imponibile
						        /// 100 and Imposta 0 is accepted, and changing Imponibile later
						        /// leaves Imposta at its earlier value.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Imposta")]
            public  decimal Imposta 
            {
                get
                {
                    return mImposta;
                }
                set
                {
                    if (mImposta != value)
                    {                        
                        RaiseNotifyPropertyChanging("Imposta");
                        
                        mImposta = value;
                        
                        RaiseNotifyPropertyChanged("Imposta");
                    }
                }
            }

						        /// <summary>
						        /// A total written here is not checked against the component
						        /// amounts. A row with Imponibile 100, Imposta 10 and
						        /// TotaleDocumento 150 is stored without complaint, and none of the
						        /// three is adjusted.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TotaleDocumento")]
            public  decimal TotaleDocumento 
            {
                get
                {
                    return mTotaleDocumento;
                }
                set
                {
                    if (mTotaleDocumento != value)
                    {                        
                        RaiseNotifyPropertyChanging("TotaleDocumento");
                        
                        mTotaleDocumento = value;
                        
                        RaiseNotifyPropertyChanged("TotaleDocumento");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CompensoLordo")]
            public  decimal CompensoLordo 
            {
                get
                {
                    return mCompensoLordo;
                }
                set
                {
                    if (mCompensoLordo != value)
                    {                        
                        RaiseNotifyPropertyChanging("CompensoLordo");
                        
                        mCompensoLordo = value;
                        
                        RaiseNotifyPropertyChanged("CompensoLordo");
                    }
                }
            }

						        /// <summary>
						        /// CompensoLordo, CompensoNonSoggRa and CompensoSoggRa repeat, for
						        /// the Ra suffix, the arrangement of the Enasarco compenso fields.
						        /// They are three separate decimals with no enforced sum, so 200,
						        /// 50 and 100 are all stored as given.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CompensoNonSoggRa")]
            public  decimal CompensoNonSoggRa 
            {
                get
                {
                    return mCompensoNonSoggRa;
                }
                set
                {
                    if (mCompensoNonSoggRa != value)
                    {                        
                        RaiseNotifyPropertyChanging("CompensoNonSoggRa");
                        
                        mCompensoNonSoggRa = value;
                        
                        RaiseNotifyPropertyChanged("CompensoNonSoggRa");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CompensoSoggRa")]
            public  decimal CompensoSoggRa 
            {
                get
                {
                    return mCompensoSoggRa;
                }
                set
                {
                    if (mCompensoSoggRa != value)
                    {                        
                        RaiseNotifyPropertyChanging("CompensoSoggRa");
                        
                        mCompensoSoggRa = value;
                        
                        RaiseNotifyPropertyChanged("CompensoSoggRa");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Ritenuta")]
            public  decimal Ritenuta 
            {
                get
                {
                    return mRitenuta;
                }
                set
                {
                    if (mRitenuta != value)
                    {                        
                        RaiseNotifyPropertyChanging("Ritenuta");
                        
                        mRitenuta = value;
                        
                        RaiseNotifyPropertyChanged("Ritenuta");
                    }
                }
            }

						        /// <summary>
						        /// The boolean flags from here on are plain stored switches that
						        /// default to false, and nothing in this class reads them. Setting
						        /// ImponibileSoggRa to true does not change Ritenuta,
						        /// CompensoSoggRa or any other amount; any effect the flags have
						        /// comes from the code that reads the row.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ImponibileSoggRa")]
            public  bool ImponibileSoggRa 
            {
                get
                {
                    return mImponibileSoggRa;
                }
                set
                {
                    // For booleans, the guard means only a flip raises notifications. On a fresh
                    // instance, where the field is already false, assigning false does nothing,
                    // while assigning true raises both calls.
                    if (mImponibileSoggRa != value)
                    {                        
                        RaiseNotifyPropertyChanging("ImponibileSoggRa");
                        
                        mImponibileSoggRa = value;
                        
                        RaiseNotifyPropertyChanged("ImponibileSoggRa");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NonImponibileSoggRa")]
            public  bool NonImponibileSoggRa 
            {
                get
                {
                    return mNonImponibileSoggRa;
                }
                set
                {
                    if (mNonImponibileSoggRa != value)
                    {                        
                        RaiseNotifyPropertyChanging("NonImponibileSoggRa");
                        
                        mNonImponibileSoggRa = value;
                        
                        RaiseNotifyPropertyChanged("NonImponibileSoggRa");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "RivalsaSoggRa")]
            public  bool RivalsaSoggRa 
            {
                get
                {
                    return mRivalsaSoggRa;
                }
                set
                {
                    if (mRivalsaSoggRa != value)
                    {                        
                        RaiseNotifyPropertyChanging("RivalsaSoggRa");
                        
                        mRivalsaSoggRa = value;
                        
                        RaiseNotifyPropertyChanged("RivalsaSoggRa");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "BolliSoggRa")]
            public  bool BolliSoggRa 
            {
                get
                {
                    return mBolliSoggRa;
                }
                set
                {
                    if (mBolliSoggRa != value)
                    {                        
                        RaiseNotifyPropertyChanging("BolliSoggRa");
                        
                        mBolliSoggRa = value;
                        
                        RaiseNotifyPropertyChanged("BolliSoggRa");
                    }
                }
            }

						        /// <summary>
						        /// The flags come in families by suffix, Ra, Inps and Enasarco, and
						        /// each family has its own fields. Setting ImponibileSoggInps has
						        /// no effect on ImponibileSoggRa or ImponibileSoggEnasarco, which
						        /// are separate properties.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ImponibileSoggInps")]
            public  bool ImponibileSoggInps 
            {
                get
                {
                    return mImponibileSoggInps;
                }
                set
                {
                    if (mImponibileSoggInps != value)
                    {                        
                        RaiseNotifyPropertyChanging("ImponibileSoggInps");
                        
                        mImponibileSoggInps = value;
                        
                        RaiseNotifyPropertyChanged("ImponibileSoggInps");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NonImponibileSoggInps")]
            public  bool NonImponibileSoggInps 
            {
                get
                {
                    return mNonImponibileSoggInps;
                }
                set
                {
                    if (mNonImponibileSoggInps != value)
                    {                        
                        RaiseNotifyPropertyChanging("NonImponibileSoggInps");
                        
                        mNonImponibileSoggInps = value;
                        
                        RaiseNotifyPropertyChanged("NonImponibileSoggInps");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "RivalsaSoggEnasarco")]
            public  bool RivalsaSoggEnasarco 
            {
                get
                {
                    return mRivalsaSoggEnasarco;
                }
                set
                {
                    if (mRivalsaSoggEnasarco != value)
                    {                        
                        RaiseNotifyPropertyChanging("RivalsaSoggEnasarco");
                        
                        mRivalsaSoggEnasarco = value;
                        
                        RaiseNotifyPropertyChanged("RivalsaSoggEnasarco");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "BolliSoggEnasarco")]
            public  bool BolliSoggEnasarco 
            {
                get
                {
                    return mBolliSoggEnasarco;
                }
                set
                {
                    if (mBolliSoggEnasarco != value)
                    {                        
                        RaiseNotifyPropertyChanging("BolliSoggEnasarco");
                        
                        mBolliSoggEnasarco = value;
                        
                        RaiseNotifyPropertyChanged("BolliSoggEnasarco");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "RivalsaSoggInps")]
            public  bool RivalsaSoggInps 
            {
                get
                {
                    return mRivalsaSoggInps;
                }
                set
                {
                    if (mRivalsaSoggInps != value)
                    {                        
                        RaiseNotifyPropertyChanging("RivalsaSoggInps");
                        
                        mRivalsaSoggInps = value;
                        
                        RaiseNotifyPropertyChanged("RivalsaSoggInps");
                    }
                }
            }

						        /// <summary>
						        /// CassaSoggInps has no Ra or Enasarco counterpart among the flags.
						        /// Like every flag, it only records a value and raises the usual
						        /// notifications when that value flips.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CassaSoggInps")]
            public  bool CassaSoggInps 
            {
                get
                {
                    return mCassaSoggInps;
                }
                set
                {
                    if (mCassaSoggInps != value)
                    {                        
                        RaiseNotifyPropertyChanging("CassaSoggInps");
                        
                        mCassaSoggInps = value;
                        
                        RaiseNotifyPropertyChanged("CassaSoggInps");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "BolliSoggInps")]
            public  bool BolliSoggInps 
            {
                get
                {
                    return mBolliSoggInps;
                }
                set
                {
                    if (mBolliSoggInps != value)
                    {                        
                        RaiseNotifyPropertyChanging("BolliSoggInps");
                        
                        mBolliSoggInps = value;
                        
                        RaiseNotifyPropertyChanged("BolliSoggInps");
                    }
                }
            }

						        /// <summary>
						        /// CalcoliManuali has no influence inside this class. No setter
						        /// here checks it before accepting an amount, so amounts can be
						        /// written whether it is true or false.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CalcoliManuali")]
            public  bool CalcoliManuali 
            {
                get
                {
                    return mCalcoliManuali;
                }
                set
                {
                    if (mCalcoliManuali != value)
                    {                        
                        RaiseNotifyPropertyChanging("CalcoliManuali");
                        
                        mCalcoliManuali = value;
                        
                        RaiseNotifyPropertyChanged("CalcoliManuali");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ImponibileSoggEnasarco")]
            public  bool ImponibileSoggEnasarco 
            {
                get
                {
                    return mImponibileSoggEnasarco;
                }
                set
                {
                    if (mImponibileSoggEnasarco != value)
                    {                        
                        RaiseNotifyPropertyChanging("ImponibileSoggEnasarco");
                        
                        mImponibileSoggEnasarco = value;
                        
                        RaiseNotifyPropertyChanged("ImponibileSoggEnasarco");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NonImponibileSoggEnasarco")]
            public  bool NonImponibileSoggEnasarco 
            {
                get
                {
                    return mNonImponibileSoggEnasarco;
                }
                set
                {
                    if (mNonImponibileSoggEnasarco != value)
                    {                        
                        RaiseNotifyPropertyChanging("NonImponibileSoggEnasarco");
                        
                        mNonImponibileSoggEnasarco = value;
                        
                        RaiseNotifyPropertyChanged("NonImponibileSoggEnasarco");
                    }
                }
            }

						        /// <summary>
						        /// The Cod properties hold codes as free strings. The setter does
						        /// not check their length, format or whether the code exists
						        /// anywhere, and null, empty and space-padded values are stored as
						        /// distinct values.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodCausale")]
            public  string CodCausale 
            {
                get
                {
                    return mCodCausale;
                }
                set
                {
                    if (mCodCausale != value)
                    {                        
                        RaiseNotifyPropertyChanging("CodCausale");
                        
                        mCodCausale = value;
                        
                        RaiseNotifyPropertyChanged("CodCausale");
                    }
                }
            }

						        /// <summary>
						        /// CodPagamento, CodScaglione, CodIvaRivalsa, CodIvaCassa,
						        /// CodScaglioneInail and CodCompensi are independent strings.
						        /// Assigning one does not fill, clear or check any amount or other
						        /// code, so setting CodIvaRivalsa leaves Rivalsa and RivalsaVB as
						        /// they were.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodPagamento")]
            public  string CodPagamento 
            {
                get
                {
                    return mCodPagamento;
                }
                set
                {
                    if (mCodPagamento != value)
                    {                        
                        RaiseNotifyPropertyChanging("CodPagamento");
                        
                        mCodPagamento = value;
                        
                        RaiseNotifyPropertyChanged("CodPagamento");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodScaglione")]
            public  string CodScaglione 
            {
                get
                {
                    return mCodScaglione;
                }
                set
                {
                    if (mCodScaglione != value)
                    {                        
                        RaiseNotifyPropertyChanging("CodScaglione");
                        
                        mCodScaglione = value;
                        
                        RaiseNotifyPropertyChanged("CodScaglione");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodIvaRivalsa")]
            public  string CodIvaRivalsa 
            {
                get
                {
                    return mCodIvaRivalsa;
                }
                set
                {
                    if (mCodIvaRivalsa != value)
                    {                        
                        RaiseNotifyPropertyChanging("CodIvaRivalsa");
                        
                        mCodIvaRivalsa = value;
                        
                        RaiseNotifyPropertyChanged("CodIvaRivalsa");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodIvaCassa")]
            public  string CodIvaCassa 
            {
                get
                {
                    return mCodIvaCassa;
                }
                set
                {
                    if (mCodIvaCassa != value)
                    {                        
                        RaiseNotifyPropertyChanging("CodIvaCassa");
                        
                        mCodIvaCassa = value;
                        
                        RaiseNotifyPropertyChanged("CodIvaCassa");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodScaglioneInail")]
            public  string CodScaglioneInail 
            {
                get
                {
                    return mCodScaglioneInail;
                }
                set
                {
                    if (mCodScaglioneInail != value)
                    {                        
                        RaiseNotifyPropertyChanging("CodScaglioneInail");
                        
                        mCodScaglioneInail = value;
                        
                        RaiseNotifyPropertyChanged("CodScaglioneInail");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodCompensi")]
            public  string CodCompensi 
            {
                get
                {
                    return mCodCompensi;
                }
                set
                {
                    if (mCodCompensi != value)
                    {                        
                        RaiseNotifyPropertyChanging("CodCompensi");
                        
                        mCodCompensi = value;
                        
                        RaiseNotifyPropertyChanged("CodCompensi");
                    }
                }
            }

						        /// <summary>
						        /// The Column attribute maps this property to a column named
						        /// CodCassaAlbo. The property, its field, its DataMember wire name
						        /// and its notifications all use ContoCassaAlbo. Anything matching
						        /// columns to properties must use the column name, while serialized
						        /// payloads and notification listeners must use the property name.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodCassaAlbo")]
            public  string ContoCassaAlbo 
            {
                get
                {
                    return mContoCassaAlbo;
                }
                set
                {
                    if (mContoCassaAlbo != value)
                    {                        
                        RaiseNotifyPropertyChanging("ContoCassaAlbo");
                        
                        mContoCassaAlbo = value;
                        
                        RaiseNotifyPropertyChanged("ContoCassaAlbo");
                    }
                }
            }

						        /// <summary>
						        /// IdRiga is declared after the codes but is otherwise an ordinary
						        /// int. Like the other identifiers, it starts at zero, and this
						        /// class does nothing to make it unique or to tie it to IdParcella.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRiga")]
            public  int IdRiga 
            {
                get
                {
                    return mIdRiga;
                }
                set
                {
                    if (mIdRiga != value)
                    {                        
                        RaiseNotifyPropertyChanging("IdRiga");
                        
                        mIdRiga = value;
                        
                        RaiseNotifyPropertyChanged("IdRiga");
                    }
                }
            }

						        /// <summary>
						        /// NumeroDocumento is the only property here with a StringLen
						        /// attribute, whose argument is 20. The setter does not check
						        /// length itself, so a longer string is stored unchanged in the
						        /// field. An attribute has no effect unless some code reads it, so
						        /// any limit applies only where the attribute is read.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NumeroDocumento")]
        [Pellarex.EstroAF.StringLen(20)]
            public  string NumeroDocumento 
            {
                get
                {
                    return mNumeroDocumento;
                }
                set
                {
                    if (mNumeroDocumento != value)
                    {                        
                        RaiseNotifyPropertyChanging("NumeroDocumento");
                        
                        mNumeroDocumento = value;
                        
                        RaiseNotifyPropertyChanged("NumeroDocumento");
                    }
                }
            }

						        /// <summary>
						        /// DataDocumento is a DateTime, whose equality compares ticks and
						        /// ignores Kind. With a local value stored, assigning a value with
						        /// identical ticks but Kind set to Utc compares equal, so the field
						        /// keeps the local Kind and no notification fires. The type is not
						        /// nullable, so an unassigned row holds DateTime.MinValue rather
						        /// than null.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataDocumento")]
            public  System.DateTime DataDocumento 
            {
                get
                {
                    return mDataDocumento;
                }
                set
                {
                    // The time of day is part of the comparison, so changing only the hour of an
                    // otherwise equal date counts as a change and raises both notifications.
                    if (mDataDocumento != value)
                    {                        
                        RaiseNotifyPropertyChanging("DataDocumento");
                        
                        mDataDocumento = value;
                        
                        RaiseNotifyPropertyChanged("DataDocumento");
                    }
                }
            }

						        /// <summary>
						        /// BaseDiCalcolo is stored on its own: only its own getter and
						        /// setter touch its field. It is not recalculated when any amount
						        /// changes, and changing it recalculates nothing else.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "BaseDiCalcolo")]
            public  decimal BaseDiCalcolo 
            {
                get
                {
                    return mBaseDiCalcolo;
                }
                set
                {
                    if (mBaseDiCalcolo != value)
                    {                        
                        RaiseNotifyPropertyChanging("BaseDiCalcolo");
                        
                        mBaseDiCalcolo = value;
                        
                        RaiseNotifyPropertyChanged("BaseDiCalcolo");
                    }
                }
            }

						        /// <summary>
						        /// CodConto1 through CodConto6 are the first of four numbered sets,
						        /// alongside TipoRiga, ServizioParcella and Valore, each with slots
						        /// 1 to 6. The class has no array or loop over them, and nothing
						        /// ties slot 3 of one set to slot 3 of another. Code that handles
						        /// them together must address each property by name.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodConto1")]
            public  string CodConto1 
            {
                get
                {
                    return mCodConto1;
                }
                set
                {
                    if (mCodConto1 != value)
                    {                        
                        RaiseNotifyPropertyChanging("CodConto1");
                        
                        mCodConto1 = value;
                        
                        RaiseNotifyPropertyChanged("CodConto1");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodConto2")]
            public  string CodConto2 
            {
                get
                {
                    return mCodConto2;
                }
                set
                {
                    if (mCodConto2 != value)
                    {                        
                        RaiseNotifyPropertyChanging("CodConto2");
                        
                        mCodConto2 = value;
                        
                        RaiseNotifyPropertyChanged("CodConto2");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodConto3")]
            public  string CodConto3 
            {
                get
                {
                    return mCodConto3;
                }
                set
                {
                    if (mCodConto3 != value)
                    {                        
                        RaiseNotifyPropertyChanging("CodConto3");
                        
                        mCodConto3 = value;
                        
                        RaiseNotifyPropertyChanged("CodConto3");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodConto4")]
            public  string CodConto4 
            {
                get
                {
                    return mCodConto4;
                }
                set
                {
                    if (mCodConto4 != value)
                    {                        
                        RaiseNotifyPropertyChanging("CodConto4");
                        
                        mCodConto4 = value;
                        
                        RaiseNotifyPropertyChanged("CodConto4");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodConto5")]
            public  string CodConto5 
            {
                get
                {
                    return mCodConto5;
                }
                set
                {
                    if (mCodConto5 != value)
                    {                        
                        RaiseNotifyPropertyChanging("CodConto5");
                        
                        mCodConto5 = value;
                        
                        RaiseNotifyPropertyChanged("CodConto5");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodConto6")]
            public  string CodConto6 
            {
                get
                {
                    return mCodConto6;
                }
                set
                {
                    if (mCodConto6 != value)
                    {                        
                        RaiseNotifyPropertyChanging("CodConto6");
                        
                        mCodConto6 = value;
                        
                        RaiseNotifyPropertyChanged("CodConto6");
                    }
                }
            }

						        /// <summary>
						        /// TipoRiga1 to TipoRiga6 use the TipoRigaParcella enum. The setter
						        /// accepts any value of that type, including numbers with no named
						        /// member, because a cast to an enum type is not range-checked and
						        /// the guard only tests inequality.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoRiga1")]
            public  Pellarex.Enum.TipoRigaParcella TipoRiga1 
            {
                get
                {
                    return mTipoRiga1;
                }
                set
                {
                    // Enum inequality compares the underlying numbers. If two names share one
                    // number, they count as equal, and assigning one in place of the other raises
                    // no notification.
                    if (mTipoRiga1 != value)
                    {                        
                        RaiseNotifyPropertyChanging("TipoRiga1");
                        
                        mTipoRiga1 = value;
                        
                        RaiseNotifyPropertyChanged("TipoRiga1");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoRiga2")]
            public  Pellarex.Enum.TipoRigaParcella TipoRiga2 
            {
                get
                {
                    return mTipoRiga2;
                }
                set
                {
                    if (mTipoRiga2 != value)
                    {                        
                        RaiseNotifyPropertyChanging("TipoRiga2");
                        
                        mTipoRiga2 = value;
                        
                        RaiseNotifyPropertyChanged("TipoRiga2");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoRiga3")]
            public  Pellarex.Enum.TipoRigaParcella TipoRiga3 
            {
                get
                {
                    return mTipoRiga3;
                }
                set
                {
                    if (mTipoRiga3 != value)
                    {                        
                        RaiseNotifyPropertyChanging("TipoRiga3");
                        
                        mTipoRiga3 = value;
                        
                        RaiseNotifyPropertyChanged("TipoRiga3");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoRiga4")]
            public  Pellarex.Enum.TipoRigaParcella TipoRiga4 
            {
                get
                {
                    return mTipoRiga4;
                }
                set
                {
                    if (mTipoRiga4 != value)
                    {                        
                        RaiseNotifyPropertyChanging("TipoRiga4");
                        
                        mTipoRiga4 = value;
                        
                        RaiseNotifyPropertyChanged("TipoRiga4");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoRiga5")]
            public  Pellarex.Enum.TipoRigaParcella TipoRiga5 
            {
                get
                {
                    return mTipoRiga5;
                }
                set
                {
                    if (mTipoRiga5 != value)
                    {                        
                        RaiseNotifyPropertyChanging("TipoRiga5");
                        
                        mTipoRiga5 = value;
                        
                        RaiseNotifyPropertyChanged("TipoRiga5");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoRiga6")]
            public  Pellarex.Enum.TipoRigaParcella TipoRiga6 
            {
                get
                {
                    return mTipoRiga6;
                }
                set
                {
                    if (mTipoRiga6 != value)
                    {                        
                        RaiseNotifyPropertyChanging("TipoRiga6");
                        
                        mTipoRiga6 = value;
                        
                        RaiseNotifyPropertyChanged("TipoRiga6");
                    }
                }
            }

						        /// <summary>
						        /// ServizioParcella strings follow the general string rules of
						        /// ordinal comparison, no trimming, and null kept as null. A slot
						        /// number places no restriction on which values may be stored in
						        /// that slot.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ServizioParcella1")]
            public  string ServizioParcella1 
            {
                get
                {
                    return mServizioParcella1;
                }
                set
                {
                    if (mServizioParcella1 != value)
                    {                        
                        RaiseNotifyPropertyChanging("ServizioParcella1");
                        
                        mServizioParcella1 = value;
                        
                        RaiseNotifyPropertyChanged("ServizioParcella1");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ServizioParcella2")]
            public  string ServizioParcella2 
            {
                get
                {
                    return mServizioParcella2;
                }
                set
                {
                    if (mServizioParcella2 != value)
                    {                        
                        RaiseNotifyPropertyChanging("ServizioParcella2");
                        
                        mServizioParcella2 = value;
                        
                        RaiseNotifyPropertyChanged("ServizioParcella2");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ServizioParcella3")]
            public  string ServizioParcella3 
            {
                get
                {
                    return mServizioParcella3;
                }
                set
                {
                    if (mServizioParcella3 != value)
                    {                        
                        RaiseNotifyPropertyChanging("ServizioParcella3");
                        
                        mServizioParcella3 = value;
                        
                        RaiseNotifyPropertyChanged("ServizioParcella3");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ServizioParcella4")]
            public  string ServizioParcella4 
            {
                get
                {
                    return mServizioParcella4;
                }
                set
                {
                    if (mServizioParcella4 != value)
                    {                        
                        RaiseNotifyPropertyChanging("ServizioParcella4");
                        
                        mServizioParcella4 = value;
                        
                        RaiseNotifyPropertyChanged("ServizioParcella4");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ServizioParcella5")]
            public  string ServizioParcella5 
            {
                get
                {
                    return mServizioParcella5;
                }
                set
                {
                    if (mServizioParcella5 != value)
                    {                        
                        RaiseNotifyPropertyChanging("ServizioParcella5");
                        
                        mServizioParcella5 = value;
                        
                        RaiseNotifyPropertyChanged("ServizioParcella5");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ServizioParcella6")]
            public  string ServizioParcella6 
            {
                get
                {
                    return mServizioParcella6;
                }
                set
                {
                    if (mServizioParcella6 != value)
                    {                        
                        RaiseNotifyPropertyChanging("ServizioParcella6");
                        
                        mServizioParcella6 = value;
                        
                        RaiseNotifyPropertyChanged("ServizioParcella6");
                    }
                }
            }

						        /// <summary>
						        /// Valore1 to Valore6 are decimals with the same trailing-zero rule
						        /// as the other amounts, and they are not summed into any total
						        /// here. Setting Valore1 to 40 and Valore2 to 60 leaves every other
						        /// amount property, such as Imponibile or TotaleDocumento, as it
						        /// was.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Valore1")]
            public  decimal Valore1 
            {
                get
                {
                    return mValore1;
                }
                set
                {
                    if (mValore1 != value)
                    {                        
                        RaiseNotifyPropertyChanging("Valore1");
                        
                        mValore1 = value;
                        
                        RaiseNotifyPropertyChanged("Valore1");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Valore2")]
            public  decimal Valore2 
            {
                get
                {
                    return mValore2;
                }
                set
                {
                    if (mValore2 != value)
                    {                        
                        RaiseNotifyPropertyChanging("Valore2");
                        
                        mValore2 = value;
                        
                        RaiseNotifyPropertyChanged("Valore2");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Valore3")]
            public  decimal Valore3 
            {
                get
                {
                    return mValore3;
                }
                set
                {
                    if (mValore3 != value)
                    {                        
                        RaiseNotifyPropertyChanging("Valore3");
                        
                        mValore3 = value;
                        
                        RaiseNotifyPropertyChanged("Valore3");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Valore4")]
            public  decimal Valore4 
            {
                get
                {
                    return mValore4;
                }
                set
                {
                    if (mValore4 != value)
                    {                        
                        RaiseNotifyPropertyChanging("Valore4");
                        
                        mValore4 = value;
                        
                        RaiseNotifyPropertyChanged("Valore4");
                    }
                }
            }

						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Valore5")]
            public  decimal Valore5 
            {
                get
                {
                    return mValore5;
                }
                set
                {
                    if (mValore5 != value)
                    {                        
                        RaiseNotifyPropertyChanging("Valore5");
                        
                        mValore5 = value;
                        
                        RaiseNotifyPropertyChanged("Valore5");
                    }
                }
            }

						        /// <summary>
						        /// Valore6 closes the numbered sets. A seventh slot in any set
						        /// would need a new property with DataMember, Column and the same
						        /// setter pattern, plus its backing field, because the class has no
						        /// collection that grows on its own.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Valore6")]
            public  decimal Valore6 
            {
                get
                {
                    return mValore6;
                }
                set
                {
                    if (mValore6 != value)
                    {                        
                        RaiseNotifyPropertyChanging("Valore6");
                        
                        mValore6 = value;
                        
                        RaiseNotifyPropertyChanged("Valore6");
                    }
                }
            }

						        /// <summary>
						        /// MassimaleRaggiunto is only a stored flag. The class compares no
						        /// amount against any limit and never sets the flag itself, so it
						        /// stays false until a caller assigns true.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "MassimaleRaggiunto")]
            public  bool MassimaleRaggiunto 
            {
                get
                {
                    return mMassimaleRaggiunto;
                }
                set
                {
                    if (mMassimaleRaggiunto != value)
                    {                        
                        RaiseNotifyPropertyChanging("MassimaleRaggiunto");
                        
                        mMassimaleRaggiunto = value;
                        
                        RaiseNotifyPropertyChanged("MassimaleRaggiunto");
                    }
                }
            }

						        /// <summary>
						        /// IdAgenteCollegato is an independent integer, linked in this
						        /// class to neither IdAnagrafica nor RagioneSocialeAgente. Zero is
						        /// both its default and an accepted value.
						        /// </summary>
						        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdAgenteCollegato")]
            public  int IdAgenteCollegato 
            {
                get
                {
                    return mIdAgenteCollegato;
                }
                set
                {
                    if (mIdAgenteCollegato != value)
                    {                        
                        RaiseNotifyPropertyChanging("IdAgenteCollegato");
                        
                        mIdAgenteCollegato = value;
                        
                        RaiseNotifyPropertyChanged("IdAgenteCollegato");
                    }
                }
            }

            #endregion

          
                #region Fields
                                    /// <summary>
                                    /// Each backing field is initialised to the default of its
                                    /// type, the value it would hold anyway, so these initialisers
                                    /// change nothing at run time. A new instance holds zero for
                                    /// ints and decimals, false for bools, null for strings,
                                    /// DateTime.MinValue for the date, and the enum value with
                                    /// underlying number zero for the TipoRiga fields.
                                    /// </summary>
                                    private int mIdParcella = default(int);
                                    private int mIdPrimaNota = default(int);
                                    private int mIdAnagrafica = default(int);
                                    /// <summary>
                                    /// String fields start as null, not as empty strings. A reader
                                    /// that calls a string method on one of these properties before
                                    /// it is assigned will get a NullReferenceException.
                                    /// </summary>
                                    private string mRagioneSociale = default(string);
                                    private string mRagioneSocialeAgente = default(string);
                                    private int mTipoDocumento = default(int);
                                    private int mIdDocumento = default(int);
                                    /// <summary>
                                    /// Decimal fields start at zero with scale zero. Assigning
                                    /// 0.00m to a fresh instance compares equal to that zero, so
                                    /// nothing is stored or notified, and the field keeps its
                                    /// original scale.
                                    /// </summary>
                                    private decimal mImponibile = default(decimal);
                                    private decimal mSpAnticipate = default(decimal);
                                    private decimal mNonImponibile = default(decimal);
                                    private decimal mRivalsa = default(decimal);
                                    private decimal mCassa = default(decimal);
                                    private decimal mBolli = default(decimal);
                                    private decimal mEnasarcoPerc = default(decimal);
                                    private decimal mEnasarcoPercVB = default(decimal);
                                    private decimal mCompensoLordoEnasarco = default(decimal);
                                    private decimal mCompensoNonSoggEnasarco = default(decimal);
                                    private decimal mCompensoSoggEnasarco = default(decimal);
                                    private decimal mPercEnasarco = default(decimal);
                                    private decimal mContributoInailPerc = default(decimal);
                                    private decimal mContributoInailPercVB = default(decimal);
                                    private decimal mContributoEnasarcoPerc = default(decimal);
                                    private decimal mContributoEnasarcoPercVB = default(decimal);
                                    private decimal mEnasarcoAz = default(decimal);
                                    private decimal mEnasarcoAzVB = default(decimal);
                                    private decimal mImponibileContribInail = default(decimal);
                                    private decimal mImponibileContribInailVB = default(decimal);
                                    private decimal mContributoInail = default(decimal);
                                    private decimal mContributoInailVB = default(decimal);
                                    private decimal mContributoInailAz = default(decimal);
                                    private decimal mContributoInailAzVB = default(decimal);
                                    private decimal mImponibileContribVB = default(decimal);
                                    private decimal mContributoVB = default(decimal);
                                    private decimal mContributoAzVB = default(decimal);
                                    private decimal mContributoPercVB = default(decimal);
                                    private decimal mImportoDaPagareVB = default(decimal);
                                    private decimal mImportoNettoVB = default(decimal);
                                    private decimal mImpostaVB = default(decimal);
                                    private decimal mTotaleDocumentoVB = default(decimal);
                                    private decimal mCompensoLordoVB = default(decimal);
                                    private decimal mCompensoNonSoggRaVB = default(decimal);
                                    private decimal mCompensoSoggRaVB = default(decimal);
                                    private decimal mRitenutaVB = default(decimal);
                                    private decimal mImponibileVB = default(decimal);
                                    private decimal mSpAnticipateVB = default(decimal);
                                    private decimal mNonImponibileVB = default(decimal);
                                    private decimal mRivalsaVB = default(decimal);
                                    private decimal mCassaVB = default(decimal);
                                    private decimal mBolliVB = default(decimal);
                                    private decimal mImponibileContrib = default(decimal);
                                    private decimal mContributo = default(decimal);
                                    private decimal mContributoAz = default(decimal);
                                    private decimal mContributoPerc = default(decimal);
                                    private decimal mImportoDaPagare = default(decimal);
                                    private decimal mImportoNetto = default(decimal);
                                    private decimal mImposta = default(decimal);
                                    private decimal mTotaleDocumento = default(decimal);
                                    private decimal mCompensoLordo = default(decimal);
                                    private decimal mCompensoNonSoggRa = default(decimal);
                                    private decimal mCompensoSoggRa = default(decimal);
                                    private decimal mRitenuta = default(decimal);
                                    /// <summary>
                                    /// False is also the result of never setting a flag, so a row
                                    /// cannot tell a flag explicitly set to false from one never
                                    /// assigned.
                                    /// </summary>
                                    private bool mImponibileSoggRa = default(bool);
                                    private bool mNonImponibileSoggRa = default(bool);
                                    private bool mRivalsaSoggRa = default(bool);
                                    private bool mBolliSoggRa = default(bool);
                                    private bool mImponibileSoggInps = default(bool);
                                    private bool mNonImponibileSoggInps = default(bool);
                                    private bool mRivalsaSoggEnasarco = default(bool);
                                    private bool mBolliSoggEnasarco = default(bool);
                                    private bool mRivalsaSoggInps = default(bool);
                                    private bool mCassaSoggInps = default(bool);
                                    private bool mBolliSoggInps = default(bool);
                                    private bool mCalcoliManuali = default(bool);
                                    private bool mImponibileSoggEnasarco = default(bool);
                                    private bool mNonImponibileSoggEnasarco = default(bool);
                                    private string mCodCausale = default(string);
                                    private string mCodPagamento = default(string);
                                    private string mCodScaglione = default(string);
                                    private string mCodIvaRivalsa = default(string);
                                    private string mCodIvaCassa = default(string);
                                    private string mCodScaglioneInail = default(string);
                                    private string mCodCompensi = default(string);
                                    /// <summary>
                                    /// mContoCassaAlbo backs the property mapped to the
                                    /// CodCassaAlbo column. The field name follows the property
                                    /// name, not the column name.
                                    /// </summary>
                                    private string mContoCassaAlbo = default(string);
                                    private int mIdRiga = default(int);
                                    private string mNumeroDocumento = default(string);
                                    /// <summary>
                                    /// The date field starts at DateTime.MinValue with Kind
                                    /// Unspecified. A row whose DataDocumento was never assigned
                                    /// still returns that value, so callers testing for an unset
                                    /// date must compare against it rather than null.
                                    /// </summary>
                                    private System.DateTime mDataDocumento = default(System.DateTime);
                                    private decimal mBaseDiCalcolo = default(decimal);
                                    private string mCodConto1 = default(string);
                                    private string mCodConto2 = default(string);
                                    private string mCodConto3 = default(string);
                                    private string mCodConto4 = default(string);
                                    private string mCodConto5 = default(string);
                                    private string mCodConto6 = default(string);
                                    /// <summary>
                                    /// Enum fields start at the value whose underlying number is
                                    /// zero, whether or not TipoRigaParcella defines a member with
                                    /// that number.
                                    /// </summary>
                                    private Pellarex.Enum.TipoRigaParcella mTipoRiga1 = default(Pellarex.Enum.TipoRigaParcella);
                                    private Pellarex.Enum.TipoRigaParcella mTipoRiga2 = default(Pellarex.Enum.TipoRigaParcella);
                                    private Pellarex.Enum.TipoRigaParcella mTipoRiga3 = default(Pellarex.Enum.TipoRigaParcella);
                                    private Pellarex.Enum.TipoRigaParcella mTipoRiga4 = default(Pellarex.Enum.TipoRigaParcella);
                                    private Pellarex.Enum.TipoRigaParcella mTipoRiga5 = default(Pellarex.Enum.TipoRigaParcella);
                                    private Pellarex.Enum.TipoRigaParcella mTipoRiga6 = default(Pellarex.Enum.TipoRigaParcella);
                                    private string mServizioParcella1 = default(string);
                                    private string mServizioParcella2 = default(string);
                                    private string mServizioParcella3 = default(string);
                                    private string mServizioParcella4 = default(string);
                                    private string mServizioParcella5 = default(string);
                                    private string mServizioParcella6 = default(string);
                                    private decimal mValore1 = default(decimal);
                                    private decimal mValore2 = default(decimal);
                                    private decimal mValore3 = default(decimal);
                                    private decimal mValore4 = default(decimal);
                                    private decimal mValore5 = default(decimal);
                                    private decimal mValore6 = default(decimal);
                                    private bool mMassimaleRaggiunto = default(bool);
                                    /// <summary>
                                    /// Each field is read and written only by the property of the
                                    /// matching name. No other member of the class changes a value
                                    /// without going through that property's setter and its
                                    /// notifications.
                                    /// </summary>
                                    private int mIdAgenteCollegato = default(int);
                                #endregion
        }
}
