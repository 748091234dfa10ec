/*
 * Enumerates compound levels, NotCompound being zero and thus the default value.
 */
namespace SmartOrderPlugin
{
    public enum CompoundLevel
    {
        NotCompound,
        SplittedHeader,
        NotSplitted,
        Primary,
        Secondary,
    }
}
