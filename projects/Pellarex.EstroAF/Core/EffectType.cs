/*
 * Effect kinds: normal, email, reminder, or reminder plus email.
 */
namespace Pellarex.EstroAF.Core
{
    public enum EffectType
    {
        Normal, Email, Reminder, ReminderAndEmail
    }
}
