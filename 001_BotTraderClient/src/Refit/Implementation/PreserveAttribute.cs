namespace BotTrader.ClientRefitInternalGenerated
{
    /// <summary>
    /// Marks Refit.g.cs's classes as kept, as Refit's generator used to declare it beside them.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
