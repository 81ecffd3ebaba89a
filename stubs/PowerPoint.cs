// Stand-in for PowerPoint and its object model (Microsoft.Office.Interop.PowerPoint): a host with no user
// interface that opens a real .pptx (a zip package) and answers the add-in's calls from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpWindowState { ppWindowNormal = 1, ppWindowMinimized = 2, ppWindowMaximized = 3 }
    public enum PpFixedFormatType { ppFixedFormatTypeXPS = 1, ppFixedFormatTypePDF = 2 }
    public enum PpFixedFormatIntent { ppFixedFormatIntentScreen = 1, ppFixedFormatIntentPrint = 2 }
    public enum PpPrintHandoutOrder { ppPrintHandoutVerticalFirst = 1, ppPrintHandoutHorizontalFirst = 2 }
    public enum PpPrintOutputType { ppPrintOutputSlides = 1 }
    public enum PpPrintRangeType { ppPrintAll = 1 }
    public enum PpSaveAsFileType { ppSaveAsStrictOpenXMLPresentation = 38 }
    public enum PpMediaType { ppMediaTypeOther = 1, ppMediaTypeSound = 2, ppMediaTypeMovie = 3 }
    public enum MsoAnimTriggerType { msoAnimTriggerOnPageClick = 1, msoAnimTriggerWithPrevious = 2, msoAnimTriggerAfterPrevious = 3 }

    public enum PpEntryEffect
    {
        ppEffectNone, ppEffectDissolve, ppEffectFadeSmoothly, ppEffectCoverDown, ppEffectCoverRight,
        ppEffectUncoverDown, ppEffectUncoverRight, ppEffectBlindsHorizontal, ppEffectBlindsVertical,
        ppEffectSplitHorizontalIn, ppEffectSplitHorizontalOut, ppEffectSplitVerticalIn, ppEffectSplitVerticalOut,
        ppEffectBoxIn, ppEffectBoxOut, ppEffectPanDown, ppEffectPanRight, ppEffectWipeDown, ppEffectWipeLeft,
        ppEffectWipeRight, ppEffectWipeUp, ppEffectFlyFromLeft, ppEffectFlyFromTop, ppEffectFlyThroughIn,
        ppEffectFlyThroughOut, ppEffectGlitterDiamondRight, ppEffectGlitterHexagonRight,
        ppEffectGlitterDiamondDown, ppEffectGlitterHexagonDown,
    }

    public class Application : IServiceProvider
    {
        private readonly DocumentWindow Frame = new DocumentWindow("PowerPoint");

        public Application()
        {
            Presentations = new Presentations(this);
            ProtectedViewWindows = new ProtectedViewWindows(this);
        }

        public Presentations Presentations { get; }
        public Presentation ActivePresentation { get; internal set; }
        public DocumentWindow ActiveWindow { get; internal set; }
        public ProtectedViewWindows ProtectedViewWindows { get; }
        public ProtectedViewWindow ActiveProtectedViewWindow { get; internal set; }
        public LanguageSettings LanguageSettings { get; } = new LanguageSettings();
        public AddIns AddIns { get; } = new AddIns();
        public List<COMAddIn> COMAddIns { get; } = new List<COMAddIn>();
        public int HWND => Frame.HWND;

        /// <summary>Serves the Application as the add-in's host item</summary>
        public object GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;
    }

    public class Presentations
    {
        private readonly Application Application;

        internal Presentations(Application application) { Application = application; }

        public Presentation Open(string FileName)
        {
            Application.ActivePresentation = new Presentation(FileName);
            Application.ActiveWindow = new DocumentWindow(Application.ActivePresentation.Name);
            return Application.ActivePresentation;
        }
    }

    public class DocumentWindow : NativeWindow
    {
        internal DocumentWindow(string caption) { CreateHandle(new CreateParams { Caption = caption }); }

        public int HWND => Handle.ToInt32();
        public PpWindowState WindowState { get; set; } = PpWindowState.ppWindowNormal;
    }

    public class ProtectedViewWindows
    {
        private readonly Application Application;

        internal ProtectedViewWindows(Application application) { Application = application; }

        public ProtectedViewWindow Open(string FileName)
        {
            if (!File.Exists(FileName))
                throw new FileNotFoundException("No such presentation", FileName);
            return Application.ActiveProtectedViewWindow = new ProtectedViewWindow();
        }
    }

    public class ProtectedViewWindow
    {
    }

    public class AddIns : List<AddIn>
    {
        /// <summary>Lists a PowerPoint add-in file; like PowerPoint, it is not loaded until Loaded is set</summary>
        public AddIn Add(string FileName)
        {
            var addIn = new AddIn { Name = Path.GetFileNameWithoutExtension(FileName), Loaded = MsoTriState.msoFalse };
            Add(addIn);
            return addIn;
        }
    }

    public class AddIn
    {
        public string Name { get; set; }
        public MsoTriState Loaded { get; set; }
    }

    public class Presentation
    {
        private static readonly Regex SlidePart = new Regex(@"^ppt/slides/slide(\d+)\.xml$");

        public Presentation(string FileName)
        {
            FullName = Path.GetFullPath(FileName);
            using (ZipArchive package = ZipFile.OpenRead(FullName))
            {
                Slides = package.Entries.Select(entry => SlidePart.Match(entry.FullName)).Where(match => match.Success)
                    .OrderBy(match => int.Parse(match.Groups[1].Value))
                    .Select((match, index) => new Slide(index + 1)).ToList();
            }
        }

        public string FullName { get; }
        public string Name => Path.GetFileName(FullName);
        public MsoTriState Saved { get; set; } = MsoTriState.msoTrue;
        public List<Slide> Slides { get; }
        public SlideShowSettings SlideShowSettings { get; } = new SlideShowSettings();

        public void SaveCopyAs(string FileName, PpSaveAsFileType FileFormat, MsoTriState EmbedTrueTypeFonts)
        {
            File.Copy(FullName, Path.HasExtension(FileName) ? FileName : FileName + ".pptx", true);
        }

        /// <summary>PDF only; as a stand-in renderer, writes one blank page a slide</summary>
        public void ExportAsFixedFormat(string Path, PpFixedFormatType FixedFormatType, PpFixedFormatIntent Intent,
            MsoTriState FrameSlides, PpPrintHandoutOrder HandoutOrder, PpPrintOutputType OutputType,
            MsoTriState PrintHiddenSlides, object PrintRange, PpPrintRangeType RangeType, string SlideShowName,
            bool IncludeDocProperties, bool KeepIRMSettings, bool DocStructureTags, bool BitmapMissingFonts,
            bool UseISO19005_1, object ExternalExporter)
        {
            if (FixedFormatType != PpFixedFormatType.ppFixedFormatTypePDF)
                throw new NotSupportedException("The stand-in exports PDF only");

            var objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>",
                $"<< /Type /Pages /Kids [{string.Join(" ", Slides.Select(slide => $"{slide.SlideIndex + 2} 0 R"))}] /Count {Slides.Count} >>" };
            objects.AddRange(Slides.Select(slide => "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 720 540] >>"));

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            offsets.ForEach(offset => pdf.Append($"{offset:D10} 00000 n \n"));
            pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            File.WriteAllText(Path, pdf.ToString(), Encoding.ASCII);
        }
    }

    public class SlideShowSettings
    {
        public int StartingSlide { get; } = 1;
    }

    public class Slide
    {
        internal Slide(int slideIndex) { SlideIndex = slideIndex; }

        public int SlideIndex { get; }
        public SlideShowTransition SlideShowTransition { get; } = new SlideShowTransition();
        public List<Shape> Shapes { get; } = new List<Shape>();
        public TimeLine TimeLine { get; } = new TimeLine();
    }

    public class SlideShowTransition
    {
        public MsoTriState AdvanceOnTime { get; } = MsoTriState.msoFalse;
        public float AdvanceTime { get; }
        public float Duration { get; }
        public PpEntryEffect EntryEffect { get; } = PpEntryEffect.ppEffectNone;
    }

    public class Shape
    {
        public string Name { get; }
        public MsoShapeType Type { get; }
        public PpMediaType MediaType { get; }
        public MediaFormat MediaFormat { get; }
        public float Left { get; }
        public float Top { get; }
        public float Width { get; }
        public float Height { get; }
    }

    public class MediaFormat
    {
        public bool IsEmbedded { get; }
    }

    public class TimeLine
    {
        public Sequence MainSequence { get; } = new Sequence();
    }

    public class Sequence
    {
        public Effect FindFirstAnimationFor(Shape Shape) => null;
    }

    public class Effect
    {
        public Timing Timing { get; }
    }

    public class Timing
    {
        public MsoAnimTriggerType TriggerType { get; }
    }
}
