using System.Globalization;
using System.IO;
using Office = Microsoft.Office.Core;

namespace AddinRibbon
{
    /// <summary>
    /// The add-in's ribbon, as the Office host asks for it
    /// </summary>
    public class Ribbon : Office.IRibbonExtensibility
    {
        public Ribbon(CultureInfo Culture, IAlvavexPdfBrewerAddIn AddIn)
        {
        }

        public string GetCustomUI(string RibbonID)
        {
            using (var Reader = new StreamReader(typeof(Ribbon).Assembly.GetManifestResourceStream("AddinRibbon.Ribbon.xml")))
            {
                return Reader.ReadToEnd();
            }
        }
    }
}
