/*
 * This condition evaluates to 1 whatever value it is given.
 */
namespace Pellarex.EstroAF.Core
{
    public class StaticCondition : AbstractCondition
    {
        public StaticCondition()
            : base()
        { 
        }

        public override decimal Evaluate(object value)
        {
            return 1;
        }
    }
}
