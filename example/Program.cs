using System;
using AddinRibbon;
using DorsaNia;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace Example
{
    /// <summary>
    /// Plays PowerPoint's part: opens a deck in the PowerPoint stand-in, loads the add-in as VSTO does and makes its calls.
    /// Usage: mono Example.exe deck.pptx output-folder
    /// </summary>
    public static class Program
    {
        public static ThisAddIn Load(PowerPoint.Application Application, out string RibbonXml)
        {
            Application.COMAddIns.Add(new COMAddIn { Description = "ALVAVEX DorsaNia add-in for PowerPoint", Connect = true });
            var AddIn = new ThisAddIn(new Factory(), Application);
            // The id is the one Office passes when it asks for the ribbon of a presentation
            // window.
            RibbonXml = AddIn.Load().GetCustomUI("Microsoft.PowerPoint.Presentation");
            return AddIn;
        }

        public static void Main(string[] args)
        {
            var Application = new PowerPoint.Application();
            // Opening comes before Load, so ActivePresentation and ActiveWindow are already set
            // when the add-in is built.
            Application.Presentations.Open(args[0]);
            ThisAddIn AddIn = Load(Application, out string RibbonXml);
            Console.WriteLine(RibbonXml);

            IAlvavexPdfBrewerAddIn Office = AddIn;
            Console.WriteLine("GetPDF: " + Office.GetPDF(args[1], false));
            Console.WriteLine("GetHybridSource: " + Office.GetHybridSource(args[1]));
            Console.WriteLine("GetName: " + Office.GetName());
            Console.WriteLine("OnlyALVAVEXAddin: " + Office.OnlyALVAVEXAddin());
            Console.WriteLine("IsProtectedView: " + Office.IsProtectedView());
            Console.WriteLine("GetHWND: " + Office.GetHWND());

            IPowerPointAddIn PowerPointAddIn = AddIn;
            Console.WriteLine("GetTransitions: " + PowerPointAddIn.GetTransitions());
            Console.WriteLine("GetStartingPage: " + PowerPointAddIn.GetStartingPage());
            Console.WriteLine("GetRichMedia: " + PowerPointAddIn.GetRichMedia(args[1]));

            AddIn.Unload();
        }
    }
}
