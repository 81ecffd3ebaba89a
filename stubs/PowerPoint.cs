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
        ppEffectOther = -1, // the stand-in's value for any effect that it does not map
    }

    public class Application : IServiceProvider
    {
        /// <summary>
        /// Application.HWND comes from this native window, made with no style and never shown,
        /// unlike PowerPoint, whose HWND is the handle of its visible main window.
        /// </summary>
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
            // This stub keeps no list of open presentations: each Open replaces the active
            // presentation and window, unlike PowerPoint's Presentations, which gathers every open
            // deck.
            Application.ActivePresentation = new Presentation(FileName);
            Application.ActiveWindow = new DocumentWindow(Application.ActivePresentation.Name);
            return Application.ActivePresentation;
        }
    }

    public class DocumentWindow : NativeWindow
    {
        internal DocumentWindow(string caption) { CreateHandle(new CreateParams { Caption = caption }); }

        public int HWND => Handle.ToInt32();
        /// <summary>
        /// Setting WindowState here only stores the value and moves no window, unlike PowerPoint,
        /// which maximizes, minimizes or restores the document window.
        /// </summary>
        public PpWindowState WindowState { get; set; } = PpWindowState.ppWindowNormal;
    }

    public class ProtectedViewWindows
    {
        private readonly Application Application;

        internal ProtectedViewWindows(Application application) { Application = application; }

        public ProtectedViewWindow Open(string FileName)
        {
            // Only the file's existence is checked, and an empty window with no presentation in it
            // becomes active, unlike PowerPoint, which opens the file read-only in Protected View.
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
        internal static readonly XNamespace P = "http://schemas.openxmlformats.org/presentationml/2006/main";
        internal static readonly XNamespace P14 = "http://schemas.microsoft.com/office/powerpoint/2010/main";
        private static readonly Regex SlidePart = new Regex(@"^ppt/slides/slide(\d+)\.xml$");

        public Presentation(string FileName)
        {
            FullName = Path.GetFullPath(FileName);
            using (ZipArchive package = ZipFile.OpenRead(FullName))
            {
                // Slides follow the number in each part's name and ppt/presentation.xml is never
                // read, unlike PowerPoint, which orders slides by the slide list in that part.
                Slides = package.Entries.Select(entry => new { entry, match = SlidePart.Match(entry.FullName) }).Where(part => part.match.Success)
                    .OrderBy(part => int.Parse(part.match.Groups[1].Value))
                    .Select((part, index) => new Slide(index + 1, Load(part.entry))).ToList();

                ZipArchiveEntry presProps = package.GetEntry("ppt/presProps.xml");
                XAttribute start = presProps == null ? null : Load(presProps).Root.Element(P + "showPr")?.Element(P + "sldRg")?.Attribute("st");
                if (start != null)
                    SlideShowSettings.StartingSlide = (int)start;
            }
        }

        private static XDocument Load(ZipArchiveEntry part)
        {
            using (Stream stream = part.Open())
                return XDocument.Load(stream);
        }

        public string FullName { get; }
        public string Name => Path.GetFileName(FullName);
        public MsoTriState Saved { get; set; } = MsoTriState.msoTrue;
        public List<Slide> Slides { get; }
        public SlideShowSettings SlideShowSettings { get; } = new SlideShowSettings();

        public void SaveCopyAs(string FileName, PpSaveAsFileType FileFormat, MsoTriState EmbedTrueTypeFonts)
        {
            // The file on disk is copied byte for byte, so FileFormat and EmbedTrueTypeFonts are
            // ignored and nothing changed since opening is kept, unlike PowerPoint, which writes
            // the open presentation in the format asked.
            File.Copy(FullName, Path.HasExtension(FileName) ? FileName : FileName + ".pptx", true);
        }

        /// <summary>PDF only; as a stand-in renderer, writes one blank page a slide</summary>
        public void ExportAsFixedFormat(string Path, PpFixedFormatType FixedFormatType, PpFixedFormatIntent Intent,
            MsoTriState FrameSlides, PpPrintHandoutOrder HandoutOrder, PpPrintOutputType OutputType,
            MsoTriState PrintHiddenSlides, object PrintRange, PpPrintRangeType RangeType, string SlideShowName,
            bool IncludeDocProperties, bool KeepIRMSettings, bool DocStructureTags, bool BitmapMissingFonts,
            bool UseISO19005_1, object ExternalExporter)
        {
            // Apart from FixedFormatType every argument is ignored, so hidden slides, print ranges
            // and intent give the same pages, unlike PowerPoint, which honours them.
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
        public int StartingSlide { get; set; } = 1;
    }

    public class Slide
    {
        internal Slide(int slideIndex, XDocument xml)
        {
            SlideIndex = slideIndex;
            SlideShowTransition = new SlideShowTransition(xml.Descendants(Presentation.P + "transition").FirstOrDefault());
            Shapes = xml.Descendants(Presentation.P + "spTree").Elements()
                .Where(element => element.Name != Presentation.P + "nvGrpSpPr" && element.Descendants(Presentation.P + "cNvPr").Any())
                .Select(element => new Shape(element)).ToList();
            TimeLine = new TimeLine(xml.Descendants(Presentation.P + "cTn").FirstOrDefault(node => (string)node.Attribute("nodeType") == "mainSeq"));
        }

        public int SlideIndex { get; }
        public SlideShowTransition SlideShowTransition { get; }
        public List<Shape> Shapes { get; }
        public TimeLine TimeLine { get; }
    }

    /// <summary>A slide's transition, read from its first p:transition</summary>
    public class SlideShowTransition
    {
        private static readonly Dictionary<string, float> Speeds = new Dictionary<string, float> { ["fast"] = 0.5f, ["med"] = 0.75f, ["slow"] = 1f };

        // The attributes that tell an effect's variant, each with the schema's default
        private static readonly Dictionary<string, string> Variants = new Dictionary<string, string>
        {
            ["cover"] = "dir l", ["pull"] = "dir l", ["push"] = "dir l", ["wipe"] = "dir l", ["blinds"] = "dir horz",
            ["split"] = "orient horz dir out", ["zoom"] = "dir out", ["flythrough"] = "dir in", ["glitter"] = "pattern diamond dir l",
        };

        private static readonly Dictionary<string, PpEntryEffect> Effects = new[]
        {
            "dissolve:Dissolve", "fade:FadeSmoothly", "cover d:CoverDown", "cover r:CoverRight", "pull d:UncoverDown", "pull r:UncoverRight",
            "blinds horz:BlindsHorizontal", "blinds vert:BlindsVertical", "split horz in:SplitHorizontalIn", "split horz out:SplitHorizontalOut",
            "split vert in:SplitVerticalIn", "split vert out:SplitVerticalOut", "zoom in:BoxIn", "zoom out:BoxOut", "push d:PanDown",
            "push r:PanRight", "wipe d:WipeDown", "wipe l:WipeLeft", "wipe r:WipeRight", "wipe u:WipeUp", "flythrough in:FlyThroughIn",
            "flythrough out:FlyThroughOut", "glitter diamond r:GlitterDiamondRight", "glitter hexagon r:GlitterHexagonRight",
            "glitter diamond d:GlitterDiamondDown", "glitter hexagon d:GlitterHexagonDown",
        }.Select(row => row.Split(':')).ToDictionary(row => row[0], row => (PpEntryEffect)Enum.Parse(typeof(PpEntryEffect), "ppEffect" + row[1]));

        internal SlideShowTransition(XElement transition)
        {
            if (transition == null)
                return;

            XAttribute advanceTime = transition.Attribute("advTm"), duration = transition.Attribute(Presentation.P14 + "dur");
            AdvanceOnTime = advanceTime != null ? MsoTriState.msoTrue : MsoTriState.msoFalse;
            AdvanceTime = ((int?)advanceTime ?? 0) / 1000f;
            Duration = duration != null ? (int)duration / 1000f : Speeds[(string)transition.Attribute("spd") ?? "fast"];

            XElement effect = transition.Elements().FirstOrDefault(element => element.Name.LocalName != "sndAc" && element.Name.LocalName != "extLst");
            if (effect == null)
                return;
            string key = effect.Name.LocalName;
            if (Variants.TryGetValue(key, out string variant))
            {
                string[] defaults = variant.Split(' ');
                for (int i = 0; i < defaults.Length; i += 2)
                    key += " " + ((string)effect.Attribute(defaults[i]) ?? defaults[i + 1]);
            }
            EntryEffect = Effects.TryGetValue(key, out PpEntryEffect entryEffect) ? entryEffect : PpEntryEffect.ppEffectOther;
        }

        public MsoTriState AdvanceOnTime { get; } = MsoTriState.msoFalse;
        public float AdvanceTime { get; }
        public float Duration { get; }
        public PpEntryEffect EntryEffect { get; } = PpEntryEffect.ppEffectNone;
    }

    /// <summary>A shape of the slide's p:spTree; a p:pic with a video or audio file is media</summary>
    public class Shape
    {
        private static readonly XNamespace A = "http://schemas.openxmlformats.org/drawingml/2006/main";
        private static readonly XNamespace R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

        internal Shape(XElement element)
        {
            XElement properties = element.Descendants(Presentation.P + "cNvPr").First();
            Name = (string)properties.Attribute("name");
            Id = (string)properties.Attribute("id");

            XElement transform = element.Descendants().FirstOrDefault(node => node.Name.LocalName == "xfrm");
            XElement offset = transform?.Element(A + "off"), extent = transform?.Element(A + "ext");
            // A shape with no a:xfrm of its own gets 0 for position and size, unlike PowerPoint,
            // which takes a placeholder's frame from its layout.
            Left = Points(offset, "x");
            Top = Points(offset, "y");
            Width = Points(extent, "cx");
            Height = Points(extent, "cy");

            XElement media = element.Element(Presentation.P + "nvPicPr")?.Element(Presentation.P + "nvPr");
            XElement video = media?.Element(A + "videoFile");
            // Every shape that is not a p:pic, groups and placeholders included, is reported as an
            // auto shape, unlike PowerPoint, which gives each its own MsoShapeType.
            Type = element.Name == Presentation.P + "pic" ? MsoShapeType.msoPicture : MsoShapeType.msoAutoShape;
            if (video != null || media?.Element(A + "audioFile") != null)
            {
                Type = MsoShapeType.msoMedia;
                MediaType = video != null ? PpMediaType.ppMediaTypeMovie : PpMediaType.ppMediaTypeSound;
                MediaFormat = new MediaFormat(media.Descendants(Presentation.P14 + "media").Any(node => node.Attribute(R + "embed") != null));
            }
        }

        private static float Points(XElement element, string name) => ((long?)element?.Attribute(name) ?? 0) / 12700f;

        internal string Id { get; }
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
        internal MediaFormat(bool isEmbedded) { IsEmbedded = isEmbedded; }

        /// <summary>True where the movie is inside the package, false where it is only linked</summary>
        public bool IsEmbedded { get; }
    }

    public class TimeLine
    {
        internal TimeLine(XElement mainSequence) { MainSequence = new Sequence(mainSequence); }

        public Sequence MainSequence { get; }
    }

    public class Sequence
    {
        private static readonly Dictionary<string, MsoAnimTriggerType> Triggers = new Dictionary<string, MsoAnimTriggerType>
        {
            ["clickEffect"] = MsoAnimTriggerType.msoAnimTriggerOnPageClick,
            ["withEffect"] = MsoAnimTriggerType.msoAnimTriggerWithPrevious,
            ["afterEffect"] = MsoAnimTriggerType.msoAnimTriggerAfterPrevious,
        };

        private readonly XElement Node;

        internal Sequence(XElement node) { Node = node; }

        /// <summary>The first effect of the sequence that targets the shape, or null</summary>
        public Effect FindFirstAnimationFor(Shape Shape)
        {
            XElement effect = Node?.Descendants(Presentation.P + "cTn").FirstOrDefault(node =>
                Triggers.ContainsKey((string)node.Attribute("nodeType") ?? "") &&
                node.Descendants(Presentation.P + "spTgt").Any(target => (string)target.Attribute("spid") == Shape.Id));
            return effect == null ? null : new Effect(new Timing(Triggers[(string)effect.Attribute("nodeType")]));
        }
    }

    public class Effect
    {
        internal Effect(Timing timing) { Timing = timing; }

        public Timing Timing { get; }
    }

    public class Timing
    {
        internal Timing(MsoAnimTriggerType triggerType) { TriggerType = triggerType; }

        public MsoAnimTriggerType TriggerType { get; }
    }
}
