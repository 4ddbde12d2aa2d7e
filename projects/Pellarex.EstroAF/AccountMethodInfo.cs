/*
 * Holds a method's name, argument text, description and a flag; the constructor sets all four,
 * they stay settable afterwards, and the class has no behaviour of its own.
 */
namespace Pellarex.EstroAF
{
    public class AccountMethodInfo
    {
        public AccountMethodInfo(string name, string arguments, bool createOverrideSub, string description)
        {
            Name = name;
            Description = description;
            Arguments = arguments;
            CreateOverrideSub = createOverrideSub;
        }

        public string Name { get; set; }

        public string Arguments { get; set; }

        public string Description { get; set; }

        public bool CreateOverrideSub { get; set; }
    }
}
