// Stand-in for Office's shared types (Microsoft.Office.Core) that the add-in and the PowerPoint stand-in use.
using System.Globalization;

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoTriStateMixed = -2, msoTrue = -1, msoFalse = 0 }

    public enum MsoAppLanguageID { msoLanguageIDUI = 2 }

    public enum MsoShapeType { msoAutoShape = 1, msoPicture = 13, msoMedia = 16 }

    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>A COM add-in that the host lists; Connect is true while the host has it connected</summary>
    public class COMAddIn
    {
        public string Description { get; set; }
        public bool Connect { get; set; }
    }

    public class LanguageSettings
    {
        /// <summary>The LCID of the culture that the host's user interface uses</summary>
        public int this[MsoAppLanguageID Id] => CultureInfo.CurrentUICulture.LCID;
    }
}
