/*
 * Extends ScadenzeCruscottoControparte with its own storage for IdDocumento and a new Provvisoria
 * flag. Both properties notify on change and use short data member names in serialized form.
 */
#region Using Directives

using System;
using System.Runtime.Serialization;

#endregion

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ScadenzeCollegateCruscottoControparte : ScadenzeCruscottoControparte
    {
        #region Property

        #region public int IdDocumento

        /// <summary>
        /// The override keeps its own field and never calls the base getter or setter, so any
        /// storage in ScadenzeCruscottoControparte is bypassed when the property is accessed
        /// through this type.
        /// </summary>
        private int mIdDocumento;
        /// <summary>
        /// Serialized under the name SCO1 rather than IdDocumento: renaming the property leaves the
        /// contract unchanged, while changing Name breaks compatibility with existing payloads.
        /// </summary>
        [DataMember(Name = "SCO1")]
        [EstroAF.Column(Name = "IdDoc")]
        public override Int32 IdDocumento
        {
            get { return mIdDocumento; }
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

        #endregion
        #region public bool Provvisoria

        private bool mProvvisoria;
        /// <summary>
        /// SCO2 plays the same role for Provvisoria, so the serialized name is independent of the
        /// property name.
        /// </summary>
        [DataMember(Name = "SCO2")]
        [EstroAF.Column(Name = "Provvisoria")]
        public Boolean Provvisoria
        {
            get { return mProvvisoria; }
            set
            {
                if (mProvvisoria != value)
                {
                    RaiseNotifyPropertyChanging("Provvisoria");
                    mProvvisoria = value;
                    RaiseNotifyPropertyChanged("Provvisoria");
                }
            }
        }

        #endregion

        #endregion

        #region Constructors
        /// <summary>
        /// Does nothing, so Provvisoria starts false and this class's IdDocumento field starts at
        /// 0.
        /// </summary>
        public ScadenzeCollegateCruscottoControparte()
        {
        }
        #endregion
    }
}
