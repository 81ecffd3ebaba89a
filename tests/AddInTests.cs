using System;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using AddinRibbon;
using DorsaNia;
using Example;
using Xunit;
using Office = Microsoft.Office.Core;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace Tests
{
    public class AddInTests : IDisposable
    {
        private const string P = "xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\"";
        private static readonly string Slide = $"<p:sld {P}/>";

        private readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly PowerPoint.Application Application = new PowerPoint.Application();
        private string Deck => Folder + ".pptx";
        private string RibbonXml;

        public AddInTests() => Directory.CreateDirectory(Folder);

        public void Dispose()
        {
            File.Delete(Deck);
            Directory.Delete(Folder, true);
        }

        /// <summary>Writes a deck of the given parts (name, then XML), opens it and loads the add-in as the example does</summary>
        private ThisAddIn Open(params string[] Parts)
        {
            // ZipFile.Open in Create mode fails on an existing file, so a second Open in one test
            // would throw without this delete.
            File.Delete(Deck);
            using (ZipArchive Zip = ZipFile.Open(Deck, ZipArchiveMode.Create))
            {
                // Parts come in name and content pairs, so an odd count runs past the end of the
                // array.
                for (int i = 0; i < Parts.Length; i += 2)
                {
                    using (var Writer = new StreamWriter(Zip.CreateEntry(Parts[i]).Open()))
                        Writer.Write(Parts[i + 1]);
                }
            }
            Application.Presentations.Open(Deck);
            return Program.Load(Application, out RibbonXml);
        }

        [Fact]
        public void LoadGivesTheRibbonAndShutdownCleansUp()
        {
            // The log is named after this test's folder, so its lines are not mixed with those of
            // other runs.
            QuickLogger.LogStart(Path.GetFileName(Folder) + ".log.txt");
            string OfficeAddinTemp = Path.Combine(Path.GetTempPath(), "AlvavexPdfBrewer", "OfficeAddin");
            // The folder is made so that the test can check that Unload removes it.
            Directory.CreateDirectory(OfficeAddinTemp);

            ThisAddIn AddIn = Open("ppt/slides/slide1.xml", Slide);
            Assert.Contains("<tab id=\"AlvavexTab\"", RibbonXml);
            AddIn.Unload();

            Assert.False(Directory.Exists(OfficeAddinTemp));
            string Log = File.ReadAllText(Path.Combine(Path.GetTempPath(), "AlvavexPdfBrewer", "Logs", Path.GetFileName(Folder) + ".log.txt"));
            // The time stamp matches QuickLogger's format, down to the three digits of
            // milliseconds.
            Assert.Matches(@"\d\d:\d\d:\d\d\.\d{3} INFO PowerPoint AddIn loaded", Log);
            Assert.Contains("INFO PowerPoint AddIn unloaded", Log);
        }

        [Fact]
        public void GetPDFWritesAPageASlide()
        {
            ThisAddIn AddIn = Open("ppt/slides/slide1.xml", Slide, "ppt/slides/slide2.xml", Slide);

            string Pdf = AddIn.GetPDF(Folder, false);

            Assert.Equal(Path.Combine(Folder, Path.GetFileName(Folder) + "_pdf.pdf"), Pdf);
            // The \b keeps /Type /Pages from matching, so only the two page objects count, one for
            // each slide.
            Assert.Equal(2, Regex.Matches(File.ReadAllText(Pdf), @"/Type /Page\b").Count);
        }

        [Fact]
        public void GetHybridSourceCopiesAnUnsavedDeck()
        {
            ThisAddIn AddIn = Open("ppt/slides/slide1.xml", Slide);
            // While the deck counts as saved, its own path comes back.
            Assert.Equal(Deck, AddIn.GetHybridSource(Folder));

            Application.ActivePresentation.Saved = Office.MsoTriState.msoFalse;
            string Copy = AddIn.GetHybridSource(Folder);

            Assert.Equal(Path.Combine(Folder, Path.GetFileName(Deck)), Copy);
            Assert.Equal(File.ReadAllBytes(Deck), File.ReadAllBytes(Copy));
        }

        [Fact]
        public void OnlyALVAVEXAddinCountsTheLoadedOnes()
        {
            ThisAddIn AddIn = Open("ppt/slides/slide1.xml", Slide);
            Assert.True(AddIn.OnlyALVAVEXAddin());

            // A listed add-in that is not loaded leaves the answer true; only setting Loaded makes
            // it false, though its name begins with Alvavex.
            PowerPoint.AddIn Other = Application.AddIns.Add("Alvavex Tools.ppam");
            Assert.True(AddIn.OnlyALVAVEXAddin());
            Other.Loaded = Office.MsoTriState.msoTrue;
            Assert.False(AddIn.OnlyALVAVEXAddin());
        }

        [Fact]
        public void IsProtectedViewOnceADeckOpensThere()
        {
            ThisAddIn AddIn = Open("ppt/slides/slide1.xml", Slide);
            Assert.False(AddIn.IsProtectedView());

            // ProtectedViewWindows.Open needs an existing file, which Deck is, and sets the active
            // protected view window.
            Application.ProtectedViewWindows.Open(Deck);
            Assert.True(AddIn.IsProtectedView());
        }

        [Fact]
        public void WordOnlyCallsAreRefused()
        {
            ThisAddIn AddIn = Open("ppt/slides/slide1.xml", Slide);

            Assert.Throws<NotSupportedException>(() => AddIn.AddFormField(new FormField()));
            Assert.Throws<NotSupportedException>(() => AddIn.AddCustomInfo(new SimpleJSON.JSONObject()));
            Assert.Throws<NotSupportedException>(() => AddIn.FormFieldsInfo());
            Assert.Throws<NotSupportedException>(() => AddIn.CheckUACompliance(null, Node => { }, () => { }));
        }

        [Fact]
        public void GetTransitionsGivesEachSlidesTransition()
        {
            string Mc = "xmlns:mc=\"http://schemas.openxmlformats.org/markup-compatibility/2006\"";
            string P14 = "xmlns:p14=\"http://schemas.microsoft.com/office/powerpoint/2010/main\"";
            ThisAddIn AddIn = Open(
                "ppt/slides/slide1.xml", $"<p:sld {P}><p:transition spd=\"slow\" advTm=\"3000\"><p:wipe dir=\"u\"/></p:transition></p:sld>",
                "ppt/slides/slide2.xml", Slide,
                "ppt/slides/slide3.xml", $"<p:sld {P} {Mc} {P14}><mc:AlternateContent><mc:Choice Requires=\"p14\"><p:transition p14:dur=\"1200\">" +
                    "<p14:vortex/></p:transition></mc:Choice><mc:Fallback><p:transition><p:fade/></p:transition></mc:Fallback></mc:AlternateContent></p:sld>",
                "ppt/slides/slide4.xml", $"<p:sld {P}><p:transition><p:split dir=\"in\"/></p:transition></p:sld>");

            // PageIndex counts from 0. Slide 1: advTm 3000 gives Duration 3.0 and spd slow gives D
            // 1.0; slide 2 has no transition, so D is 0.0; slide 3 takes the p14 choice of its
            // mc:AlternateContent, so D is 1.2 from p14:dur and the unmapped vortex adds no S;
            // slide 4 has no spd, so D is the fast 0.5, and its split with no orient is read as
            // horizontal.
            Assert.Equal("[{\"PageIndex\":0,\"Duration\":3.0,\"D\":1.0,\"S\":\"Wipe\",\"Di\":90},{\"PageIndex\":1,\"D\":0.0,\"S\":\"R\"}," +
                "{\"PageIndex\":2,\"D\":1.2},{\"PageIndex\":3,\"D\":0.5,\"S\":\"Split\",\"Dm\":\"H\",\"M\":\"I\"}]", AddIn.GetTransitions());
        }

        [Fact]
        public void GetStartingPageFollowsTheSlideRange()
        {
            // The slide range starts at 3 and the answer is 2, one less, even though the deck has
            // a single slide; with no presProps.xml the starting slide is 1, giving 0.
            Assert.Equal("2", Open("ppt/slides/slide1.xml", Slide,
                "ppt/presProps.xml", $"<p:presentationPr {P}><p:showPr><p:sldRg st=\"3\" end=\"4\"/></p:showPr></p:presentationPr>").GetStartingPage());
            Assert.Equal("0", Open("ppt/slides/slide1.xml", Slide).GetStartingPage());
        }

        [Fact]
        public void GetRichMediaGivesEachEmbeddedMovieWithItsPoster()
        {
            string Ns = $"{P} xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:p14=\"http://schemas.microsoft.com/office/powerpoint/2010/main\"";
            string Embedded = "<a:videoFile r:link=\"rId1\"/><p:extLst><p:ext><p14:media r:embed=\"rId2\"/></p:ext></p:extLst>";
            // Offsets and extents are in EMUs, 12700 to a point, so x 12700 and y 25400 give
            // Position 1pt;2pt, and cx 127000 and cy 63500 give 10pt by 5pt.
            Func<int, string, string> Movie = (Id, NvPr) => $"<p:pic><p:nvPicPr><p:cNvPr id=\"{Id}\" name=\"Movie {Id}\"/><p:cNvPicPr/><p:nvPr>{NvPr}</p:nvPr></p:nvPicPr>" +
                "<p:blipFill><a:blip r:embed=\"rId3\"/></p:blipFill><p:spPr><a:xfrm><a:off x=\"12700\" y=\"25400\"/><a:ext cx=\"127000\" cy=\"63500\"/></a:xfrm></p:spPr></p:pic>";
            Func<string, int, string, string> MediaSlide = (Shapes, Id, Trigger) => $"<p:sld {Ns}><p:cSld><p:spTree><p:nvGrpSpPr><p:cNvPr id=\"1\" name=\"\"/></p:nvGrpSpPr>{Shapes}</p:spTree></p:cSld>" +
                $"<p:timing><p:tnLst><p:par><p:cTn nodeType=\"tmRoot\"><p:childTnLst><p:seq><p:cTn nodeType=\"mainSeq\"><p:childTnLst><p:par><p:cTn nodeType=\"{Trigger}\">" +
                $"<p:childTnLst><p:cmd><p:cBhvr><p:tgtEl><p:spTgt spid=\"{Id}\"/></p:tgtEl></p:cBhvr></p:cmd></p:childTnLst></p:cTn></p:par></p:childTnLst></p:cTn></p:seq></p:childTnLst></p:cTn></p:par></p:tnLst></p:timing></p:sld>";
            Func<string, string, string> Rels = (Media, Image) => $"<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId2\" Target=\"../media/{Media}\"/>" +
                $"<Relationship Id=\"rId3\" Target=\"../media/{Image}\"/></Relationships>";
            // Slide 1 links to media2.mp4 and slide 2 to media1.mp4, so 2 - Page gives the file
            // name for both pages.
            Func<int, string, string, string> Entry = (Page, Image, Trigger) => $"{{\"PageIndex\":{Page},\"Filename\":\"{Folder}/media{2 - Page}.mp4\",\"ThumbnailPath\":\"{Folder}/{Image}\"," +
                $"\"Position\":\"1pt;2pt\",\"Width\":\"10pt\",\"Height\":\"5pt\",{Trigger}}}";

            // On slide 1 only movie 4 is embedded, through p14:media, and animated; movie 5 is
            // only linked and gives no entry.
            ThisAddIn AddIn = Open(
                "ppt/slides/slide1.xml", MediaSlide(Movie(4, Embedded) + Movie(5, "<a:videoFile r:link=\"rId1\"/>"), 4, "afterEffect"),
                "ppt/slides/_rels/slide1.xml.rels", Rels("media2.mp4", "image1.png"),
                "ppt/slides/slide2.xml", MediaSlide(Movie(4, Embedded), 4, "clickEffect"),
                "ppt/slides/_rels/slide2.xml.rels", Rels("media1.mp4", "image2.png"),
                "ppt/media/media1.mp4", "movie", "ppt/media/image1.png", "poster", "ppt/media/media2.mp4", "movie", "ppt/media/image2.png", "poster");

            // An afterEffect trigger gives PV and PI, a clickEffect trigger XA and XD.
            Assert.Equal($"[{Entry(0, "image1.png", "\"ActivationCondition\":\"PV\",\"DeactivationCondition\":\"PI\"")}," +
                $"{Entry(1, "image2.png", "\"ActivationCondition\":\"XA\",\"DeactivationCondition\":\"XD\"")}]", AddIn.GetRichMedia(Folder));
            Assert.True(File.Exists(Path.Combine(Folder, "media1.mp4")) && File.Exists(Path.Combine(Folder, "image1.png")));
            // A deck with no media gives an empty string, not an empty array.
            Assert.Equal("", Open("ppt/slides/slide1.xml", Slide).GetRichMedia(Folder));
        }
    }
}
