namespace MPTRibbonIcons
{
    /// <summary>
    /// Holds nothing: creating one loads this assembly, whose WPF resources are the ribbon's icons.
    /// </summary>
    public class RibbonIcons
    {
    }
}
