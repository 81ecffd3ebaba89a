namespace AddinRibbon
{
    /// <summary>
    /// A PDF form field, as the Office add-ins that have forms hand it on
    /// </summary>
    public class FormField
    {
    }
}
