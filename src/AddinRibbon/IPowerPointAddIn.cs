namespace AddinRibbon
{
    /// <summary>
    /// The calls that only the PowerPoint add-in answers
    /// </summary>
    public interface IPowerPointAddIn
    {
        string GetTransitions();
        string GetStartingPage();
        string GetRichMedia(string TempPath);
    }
}
