using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Return-reason card. Both overrides only forward to the base class.
    /// </summary>
    public class CausaliResiEngine : CardEngineBase
    {
        /// <summary>
        /// You are not suppose calling the constructor directly, please call instead AlbeTorCommon.CreateEngine() static method
        /// </summary>
        /// <param name="item"></param>
        protected CausaliResiEngine(string item)
            : base(item)
        {

        }

        protected CausaliResiEntity Entity
        {
            // Uses as instead of a cast, so this returns null for an entity of another type.
            get { return mBusinessEntity as CausaliResiEntity; }
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            return base.Read(pkValue, onlyBrowsing);
        }

        /// <summary>
        /// before calling base.Update(db), you must obtain or synchronize 
        /// all the properties you have set that will saved used in the 
        /// ORM entity (in this function).
        /// </summary>
        protected override void Update(DataDB db)
        {
            base.Update(db);
        }
    }
}
