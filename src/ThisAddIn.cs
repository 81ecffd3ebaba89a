/*
 * Exposes the active PowerPoint presentation to a PDF-producing add-in pipeline: it builds the
 * ribbon, exports PDFs, hands back a source file path, and describes slide transitions and
 * embedded videos as JSON strings. Every member reads through the Application field, which the
 * designer half of this class sets in Initialize. The rich-media path needs its steps in order:
 * ExtractPptMedia unpacks slide XML, relationship files and media into a temp folder, then
 * LoopThroughRichMedia reads them per movie shape through GetRightThumbFilename and deletes the
 * leftovers in the background. On shutdown the shared temp folder under the system temp path is
 * deleted.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Office = Microsoft.Office.Core;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using AddinRibbon;
using SimpleJSON;
using System.IO;
using System.IO.Compression;
using System.Diagnostics;
using Microsoft.Office.Tools;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.XPath;
using System.Windows;
using System.Text.RegularExpressions;
using System.Globalization;

namespace DorsaNia
{
    // Note: For information on adding properties and methods to the ThisAddIn class, see http://go.microsoft.com/fwlink/?LinkId=206191.

    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObject(0)]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn : AddInBase, IAlvavexPdfBrewerAddIn, IPowerPointAddIn
    {
        /// <summary>
        /// UI culture of the host, set when the ribbon is requested and passed to the Ribbon; it
        /// stays null until CreateRibbonExtensibilityObject has run.
        /// </summary>
        private CultureInfo Culture;
        /// <summary>
        /// Keeps the ribbon object returned to PowerPoint referenced by the add-in.
        /// </summary>
        private Ribbon Ribbon;

        /// <summary>
        /// Runs from FinishInitialization just before OnStartup, so both handlers are attached
        /// before the Startup event fires.
        /// </summary>
        private void InternalStartup()
        {
            QuickLogger.LogInfo("PowerPoint AddIn internal start-up...");
            Startup += (Sender, Args) => { QuickLogger.LogInfo("PowerPoint AddIn loaded"); };
            // CleanUp runs before the unload message is logged, so the log records the end of the
            // whole shutdown.
            Shutdown += (Sender, Args) => { CleanUp(); QuickLogger.LogInfo("PowerPoint AddIn unloaded"); };
        }

        /// <summary>
        /// Main entry point, called by PowerPoint to get the Ribbon object through IDTExtensibility2
        /// </summary>
        protected override Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            // File logging starts here only when the setting is on; the LogInfo calls below are
            // made either way.
            if (SettingsReader.Instance.TracesEnabled)
            {
                // The name is a yyyyMMdd_HHmmss timestamp followed by the process name and id in
                // brackets, so separate PowerPoint processes started in the same second still
                // write to different log files.
                string ProcessIdentity = $"{Process.GetCurrentProcess().ProcessName}[{Process.GetCurrentProcess().Id}]";
                string dateTimestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                QuickLogger.LogStart($"{dateTimestamp}_{ProcessIdentity}.log.txt");
            }

            QuickLogger.LogInfo("Ribbon requested");
            // Fetches the host Application through GetHostItem in a local variable and reads only
            // the UI language from it.
            var Application = GetHostItem<Microsoft.Office.Interop.PowerPoint.Application>(typeof(Microsoft.Office.Interop.PowerPoint.Application), "Application");
            // LanguageSettings returns the UI language ID (an LCID number), which GetCultureInfo
            // turns into the culture the Ribbon is built with.
            Culture = System.Globalization.CultureInfo.GetCultureInfo(Application.LanguageSettings[Office.MsoAppLanguageID.msoLanguageIDUI]);
            Ribbon = new Ribbon(Culture, this);
            QuickLogger.LogInfo("Ribbon ready");
            return Ribbon;
        }

        // -------------------------------------------------------------------
        // Add-in clean-up, at add-in stop
        // -------------------------------------------------------------------
        private void CleanUp()
        {
            try
            {
                QuickLogger.LogInfo("Clean up...");
                // Same folder tree that other parts of the add-in use for their temp output;
                // deleting it recursively removes everything they left behind.
                string TempPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "AlvavexPdfBrewer", "OfficeAddin");

                // Check existence (let's be paranoid)
                if (System.IO.Directory.Exists(TempPath))
                {
                    // Delete all recursively
                    System.IO.Directory.Delete(TempPath, true);  // Throws!
                }
            }
            catch
            {
                // Silence!
            }
        }

        private string SnapshotToPDF(string tempPath, bool exportFormFields)
        {
            // A new GUID-named folder under the system temp path gives each export its own
            // directory, so two exports of the same presentation never share a file.
            string folderPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
            System.IO.Directory.CreateDirectory(folderPath);

            // The PDF takes the presentation name without its extension; the export that follows
            // prints all slides with screen intent, no slide frames and no hidden slides, with
            // document properties, IRM settings and structure tags kept.
            string pdfPath = System.IO.Path.Combine(folderPath,
                System.IO.Path.GetFileNameWithoutExtension(Application.ActivePresentation.Name) + ".pdf");

            // Export the presentation to pdf.
            // slide transitions will NOT appear in the pdf
                    Application.ActivePresentation.ExportAsFixedFormat(
                    pdfPath,
                    PowerPoint.PpFixedFormatType.ppFixedFormatTypePDF,
                    PowerPoint.PpFixedFormatIntent.ppFixedFormatIntentScreen,
                    Office.MsoTriState.msoFalse,
                    PowerPoint.PpPrintHandoutOrder.ppPrintHandoutVerticalFirst,
                    PowerPoint.PpPrintOutputType.ppPrintOutputSlides,
                    Office.MsoTriState.msoFalse, null,
                    PowerPoint.PpPrintRangeType.ppPrintAll, string.Empty,
                    true, true, true, false, false, Type.Missing);
            return pdfPath;
        }

        private string SnapshotToRTF()
        {
            // The GUID makes the name unique in the temp folder; the ".snapshot" extension is only
            // part of the name.
            string tempRTFfile = System.IO.Path.GetTempPath() + Guid.NewGuid().ToString() + ".snapshot";
            // Save a snapshot of the presentation
            ((System.Runtime.InteropServices.ComTypes.IPersistFile)Application.ActivePresentation).Save(tempRTFfile, false);
            // IPersistFile.Save with fRemember false writes a copy, so the presentation stays
            // bound to its current file and its dirty state.
            return tempRTFfile;
        }

        /// <summary>
        /// Returns the saved file itself when it has no unsaved changes and is on disk; otherwise
        /// it writes a Strict Open XML copy into tempPath and returns that path.
        /// </summary>
        public string GetHybridSource(string tempPath)
        {
                //is source file saved already?
                if (Application.ActivePresentation.Saved == Office.MsoTriState.msoTrue && File.Exists(Application.ActivePresentation.FullName))
                {
                    return Application.ActivePresentation.FullName;
                }
                else
                {
                    // Name is the bare window name, such as "Presentation1" for a presentation
                    // that has never been saved.
                    string workfile = Application.ActivePresentation.Name;

                    //file has no extension yet
                    if (String.IsNullOrWhiteSpace(Path.GetExtension(workfile)))
                        workfile += "_source";

                    //save a copy
                    string tempSaveFile = System.IO.Path.Combine(tempPath, workfile);
                    // A copy leaves the open presentation's own path and saved state unchanged.
                    Application.ActivePresentation.SaveCopyAs(tempSaveFile, 
                        PowerPoint.PpSaveAsFileType.ppSaveAsStrictOpenXMLPresentation,
                        Office.MsoTriState.msoTriStateMixed);

                    // workfile now ends in "_source", which still has no extension, so for
                    // "Presentation1" the returned path is tempPath\Presentation1_source.pptx.
                    if (String.IsNullOrWhiteSpace(Path.GetExtension(workfile)))
                        tempSaveFile += ".pptx";

                    //return the path
                    return tempSaveFile;
                }
        }

        private string GetPresentationName()
        {
            return Application.ActivePresentation.FullName;
        }

        public string GetPDF(string TempPath, bool ExportFormFields)
        {
            // CreateDirectory does nothing if TempPath already exists, so callers may reuse a
            // folder.
            System.IO.Directory.CreateDirectory(TempPath);

            // The "_pdf" suffix keeps this name apart from a source copy of the same name in
            // TempPath; the export uses the same options as SnapshotToPDF.
            string pdfPath = System.IO.Path.Combine(TempPath,
                System.IO.Path.GetFileNameWithoutExtension(Application.ActivePresentation.Name) + "_pdf.pdf");

            // Export the presentation to pdf.
            // slide transitions will NOT appear in the pdf
            Application.ActivePresentation.ExportAsFixedFormat(
            pdfPath,
            PowerPoint.PpFixedFormatType.ppFixedFormatTypePDF,
            PowerPoint.PpFixedFormatIntent.ppFixedFormatIntentScreen,
            Office.MsoTriState.msoFalse,
            PowerPoint.PpPrintHandoutOrder.ppPrintHandoutVerticalFirst,
            PowerPoint.PpPrintOutputType.ppPrintOutputSlides,
            Office.MsoTriState.msoFalse, null,
            PowerPoint.PpPrintRangeType.ppPrintAll, string.Empty,
            true, true, true, false, false, Type.Missing);

            return pdfPath;
        }

        public string GetName()
        {
            return Application.ActivePresentation.FullName;
        }

        /// <summary>
        /// This member and the three below throw NotSupportedException, so a caller using the
        /// interface with PowerPoint must expect it.
        /// </summary>
        public void AddFormField(FormField Field)
        {
            throw new NotSupportedException();
        }

        public void AddCustomInfo(JSONObject Node)
        {
            throw new NotSupportedException();
        }

        public JSONObject FormFieldsInfo()
        {
            //not feasable for PPT
            throw new NotSupportedException();
        }

        public void CheckUACompliance(System.Resources.ResourceManager Manager, Action<JSONObject> Continue, Action Finish)
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Uses the PowerPoint main window handle as owner and passes whether the active document
        /// window is maximized.
        /// </summary>
        public void CenterWindowOnClient(Window Dialog)
        {
            RibbonUtils.CenterOnOwner(Dialog, new IntPtr(Application.HWND),
                Application.ActiveWindow.WindowState == PowerPoint.PpWindowState.ppWindowMaximized);
        }

        /// <summary>
        /// True if this is the only ALVAVEX addin
        /// </summary>
        public bool OnlyALVAVEXAddin()
        {
            // Counts matches across both add-in collections, so the same prefix found once in each
            // gives 2.
            int nAlvavexAddIns = 0;

            foreach (PowerPoint.AddIn ppAddIn in Application.AddIns)
            {
                // Only loaded add-ins count, matched on the lower-cased name prefix.
                if(ppAddIn.Loaded == Office.MsoTriState.msoTrue &&
                   ppAddIn.Name.ToLower().StartsWith("alvavex"))
                {
                    nAlvavexAddIns++;
                }
            }

            // COM add-ins are matched on their description rather than their name, and only
            // connected ones count.
            foreach (Office.COMAddIn ppCOMAddin in Application.COMAddIns)
            {
                if(ppCOMAddin.Connect && 
                   ppCOMAddin.Description.ToLower().StartsWith("alvavex"))
                {
                    nAlvavexAddIns++;
                }
            }

            // Exactly one match gives true; zero matches gives false as well as two or more.
            return (nAlvavexAddIns == 1);
        }


        /// <summary>
        /// Builds one JSON object per slide in slide order and returns the whole array as text.
        /// </summary>
        public string GetTransitions()
        {
            JSONArray jsonAllObjects = new JSONArray();

            foreach (PowerPoint.Slide slide in Application.ActivePresentation.Slides)
            {
                JSONObject jsonObj = new JSONObject();

                // SlideIndex is 1-based; the output is 0-based, so the first slide has PageIndex
                // 0.
                jsonObj.Add("PageIndex", slide.SlideIndex-1);
                // Duration appears only when the slide advances on a timer; for click-only slides
                // it is left out.
                if (slide.SlideShowTransition.AdvanceOnTime == Office.MsoTriState.msoTrue)
                {
                    jsonObj.Add("Duration", slide.SlideShowTransition.AdvanceTime);
                }
                // "D" is the transition's own duration, always present.
                jsonObj.Add("D", slide.SlideShowTransition.Duration);
                // Effects not listed here add no "S" entry, so the object holds only the page and
                // timing values. Direction values follow one pattern: right is 0, up is 90, left
                // is 180 and down is 270. Example: slide 3 with Wipe Left and a 5-second
                // auto-advance gives PageIndex 2, Duration 5, D, S "Wipe", Di 180.
                switch (slide.SlideShowTransition.EntryEffect)
                {
                    default:
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectNone:
                        jsonObj.Add("S", "R");
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectDissolve:
                        jsonObj.Add("S", "Dissolve");
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectFadeSmoothly:
                        jsonObj.Add("S", "Fade");
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectCoverDown:
                        jsonObj.Add("S", "Cover");
                        jsonObj.Add("Di", 270);
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectCoverRight:
                        jsonObj.Add("S", "Cover");
                        jsonObj.Add("Di", 0);
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectUncoverDown:
                        jsonObj.Add("S", "Uncover");
                        jsonObj.Add("Di", 270);
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectUncoverRight:
                        jsonObj.Add("S", "Uncover");
                        jsonObj.Add("Di", 0);
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectBlindsHorizontal:
                        jsonObj.Add("S", "Blinds");
                        jsonObj.Add("Dm", "H");
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectBlindsVertical:
                        jsonObj.Add("S", "Blinds");
                        jsonObj.Add("Dm", "V");
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectSplitHorizontalIn:
                        jsonObj.Add("S", "Split");
                        jsonObj.Add("Dm", "H");
                        jsonObj.Add("M", "I");
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectSplitHorizontalOut:
                        jsonObj.Add("S", "Split");
                        jsonObj.Add("Dm", "H");
                        jsonObj.Add("M", "O");
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectSplitVerticalIn:
                        jsonObj.Add("S", "Split");
                        jsonObj.Add("Dm", "V");
                        jsonObj.Add("M", "I");
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectSplitVerticalOut:
                        jsonObj.Add("S", "Split");
                        jsonObj.Add("Dm", "V");
                        jsonObj.Add("M", "O");
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectBoxIn:
                        jsonObj.Add("S", "Box");
                        jsonObj.Add("M", "I");
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectBoxOut:
                        jsonObj.Add("S", "Box");
                        jsonObj.Add("M", "O");
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectPanDown:
                        jsonObj.Add("S", "Push");
                        jsonObj.Add("Di", 270);
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectPanRight:
                        jsonObj.Add("S", "Push");
                        jsonObj.Add("Di", 0);
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectWipeDown:
                        jsonObj.Add("S", "Wipe");
                        jsonObj.Add("Di", 270);
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectWipeLeft:
                        jsonObj.Add("S", "Wipe");
                        jsonObj.Add("Di", 180);
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectWipeRight:
                        jsonObj.Add("S", "Wipe");
                        jsonObj.Add("Di", 0);
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectWipeUp:
                        jsonObj.Add("S", "Wipe");
                        jsonObj.Add("Di", 90);
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectFlyFromLeft:
                        jsonObj.Add("S", "Fly");
                        jsonObj.Add("Di", 0);
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectFlyFromTop:    
                        jsonObj.Add("S", "Fly");
                        jsonObj.Add("Di", 270);
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectFlyThroughIn:
                        jsonObj.Add("S", "Fly");
                        jsonObj.Add("M", "I");
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectFlyThroughOut:
                        jsonObj.Add("S", "Fly");
                        jsonObj.Add("M", "O");
                        break;

                    // Diamond and hexagon glitter share one output, so the shape is lost and only
                    // the direction remains.
                    case PowerPoint.PpEntryEffect.ppEffectGlitterDiamondRight:
                    case PowerPoint.PpEntryEffect.ppEffectGlitterHexagonRight:
                        jsonObj.Add("S", "Glitter");
                        jsonObj.Add("Di", 0);
                        break;

                    case PowerPoint.PpEntryEffect.ppEffectGlitterDiamondDown:
                    case PowerPoint.PpEntryEffect.ppEffectGlitterHexagonDown:
                        jsonObj.Add("S", "Glitter");
                        jsonObj.Add("Di", 270);
                        break;
                }

                jsonAllObjects.Add(jsonObj);
            }
            return jsonAllObjects.ToString();
        }


        public string GetStartingPage()
        {
            // StartingSlide is 1-based, so a show starting on slide 1 returns "0".
            return (Application.ActivePresentation.SlideShowSettings.StartingSlide - 1).ToString();
        }

        /// <summary>
        /// ExtractPptMedia must come first, because LoopThroughRichMedia reads the slide XML and
        /// relationship files it unpacks into TempPath.
        /// </summary>
        public string GetRichMedia(string TempPath)
        {
            //extract ppt media files
            ExtractPptMedia(TempPath);

            //get the list of files
            return LoopThroughRichMedia(TempPath);
        }

        /// <summary>
        /// Without embedPath it returns the file name of the picture the shape shows (its poster
        /// image). With embedPath it follows the path from the picture fill to the extension
        /// element that holds the embedded media reference. Returns "" when the shape or the
        /// relationship is not found.
        /// </summary>
        private string GetRightThumbFilename(string TempPath, int nSlide, string videoName, string embedPath = "")
        {
            // read rels file and obtain the name of the thumnbnail for the videoName (or, with embedPath, of its embedded media)
            // slideN.xml.rels
            // open the file for videoName
            // get attribute for "p:link" -> ["r:embed"]
            // in slideN.xml.rels get the file name that corresopnds to ^
            string slideXml = System.IO.Path.Combine(TempPath, "slide" + nSlide + ".xml");
            string slideRels = System.IO.Path.Combine(TempPath, "slide" + nSlide + ".xml.rels");

            // read the XML document back in
            string content = System.IO.File.ReadAllText(slideXml);
            // Prefixes are stripped so the XPath below can use plain element and attribute names
            // without a namespace manager; the file is rewritten, so a second call on the same
            // slide finds nothing left to strip.
            content = content.Replace("p:", "");
            content = content.Replace("r:", "");
            System.IO.File.WriteAllText(slideXml, content);

            string embedRef = "";
            XPathDocument doc = LoadXPathDocument(slideXml);
            XPathNavigator nav = doc.CreateNavigator();
            nav.MoveToRoot();

            // Selects the picture fill of the shape whose cNvPr name equals videoName; the name
            // goes through ToXPathLiteral so quotes in a shape name cannot break the expression.
            XPathNodeIterator iter = nav.Select("//blipFill[../nvPicPr/cNvPr/@name=" + ToXPathLiteral(videoName) + "]" + embedPath);
            foreach (XPathNavigator child in iter)
            {
                // The first child of the match holds the "embed" attribute with the relationship
                // id; if several shapes match, the last one wins.
                child.MoveToFirstChild();
                embedRef = child.GetAttribute("embed", "");
            }

            if (string.IsNullOrEmpty(embedRef))
            {
                return "";
            }
            XPathDocument relsDoc = LoadXPathDocument(slideRels);
            XPathNavigator relsNav = relsDoc.CreateNavigator();
            relsNav.MoveToRoot();
            // Two moves reach the first Relationship element: the first enters the root
            // Relationships element, the second its first child.
            relsNav.MoveToFirstChild();
            relsNav.MoveToFirstChild();

            // Scans the sibling Relationship elements for the matching Id and returns only the
            // file name of its Target, which is how ExtractPptMedia stored the media file.
            do
            {
                if (relsNav.HasAttributes && relsNav.GetAttribute("Id", "").Equals(embedRef))
                {
                    return Path.GetFileName(relsNav.GetAttribute("Target", ""));
                }
            } while (relsNav.MoveToNext());
            return "";
        }

        private static XPathDocument LoadXPathDocument(string path)
        {
            // DTDs are ignored and no resolver is set, so loading reads only the given file and
            // fetches nothing external.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(path, settings))
            {
                return new XPathDocument(reader);
            }
        }

        /// <summary>
        /// Builds an XPath string literal for any text: without an apostrophe it uses single
        /// quotes, with one but no double quote it uses double quotes, and null becomes ''.
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            value = value ?? "";
            if (!value.Contains("'"))
                return "'" + value + "'";
            if (!value.Contains("\""))
                return "\"" + value + "\"";
            // With both quote kinds the text is split at each apostrophe: a'b"c becomes
            // concat('a',"'",'b"c').
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// TempPath must already exist, since nothing here creates it; all files are unpacked flat
        /// into it and replace files of the same name.
        /// </summary>
        public void ExtractPptMedia(string TempPath)
        {
            // The copy is named .zip so ZipFile can open it; an Open XML presentation is a zip
            // package.
            string path = System.IO.Path.Combine(TempPath, Path.GetFileNameWithoutExtension(Application.ActivePresentation.Name) + ".zip");

            try
            {
                Application.ActivePresentation.SaveCopyAs(path,
                        PowerPoint.PpSaveAsFileType.ppSaveAsStrictOpenXMLPresentation,
                        Office.MsoTriState.msoTriStateMixed);

                using (System.IO.Compression.ZipArchive archive = System.IO.Compression.ZipFile.OpenRead(path))
                {
                    foreach (System.IO.Compression.ZipArchiveEntry thisEntry in archive.Entries)
                    {
                        // Only PNG and MP4 files directly under ppt/media are kept; the comparison
                        // works because GetDirectoryName returns the entry folder with Windows
                        // separators.
                        if (String.Equals(Path.GetDirectoryName(thisEntry.FullName), Path.Combine("ppt", "media")))
                        {
                            if (String.Equals(Path.GetExtension(thisEntry.Name), ".png") ||
                                String.Equals(Path.GetExtension(thisEntry.Name), ".mp4"))
                                thisEntry.ExtractToFile(Path.Combine(TempPath, thisEntry.Name), true);
                        }

                        // Slide parts such as slide1.xml are needed by GetRightThumbFilename to
                        // find each shape's references.
                        if (String.Equals(Path.GetDirectoryName(thisEntry.FullName), Path.Combine("ppt", "slides")) &&
                            String.Equals(Path.GetExtension(thisEntry.Name), ".xml"))
                        {
                            thisEntry.ExtractToFile(Path.Combine(TempPath, thisEntry.Name), true);
                        }

                        // Relationship files keep their full names, such as slide1.xml.rels, so
                        // they do not clash with the slide files in the same flat folder.
                        if (String.Equals(Path.GetDirectoryName(thisEntry.FullName), Path.Combine("ppt", "slides", "_rels")) &&
                            String.Equals(Path.GetExtension(thisEntry.Name), ".rels"))
                        {
                            thisEntry.ExtractToFile(Path.Combine(TempPath, thisEntry.Name), true);
                        }
                    }
                }
                // The zip copy is removed once its entries are out; if an earlier step throws,
                // this line is skipped and the copy stays.
                System.IO.File.Delete(path);

            }
            catch (Exception ex)
            {
                // Failures are logged, not rethrown, so LoopThroughRichMedia still runs and finds
                // whatever files were extracted.
                QuickLogger.LogError($"Exception when extracting temp media files: {ex}");
            };
        }

        /// <summary>
        /// Only embedded movie shapes produce entries; linked media and other shapes are skipped.
        /// </summary>
        public string LoopThroughRichMedia(string TempPath)
        {
            JSONArray jsonMediaObjects = new JSONArray();

            List<string> thumbList = new List<string>();
            // now we associate each MP4 video that is embedded to the correct image
            foreach (PowerPoint.Slide slide in Application.ActivePresentation.Slides)
            {
                foreach (PowerPoint.Shape shape in slide.Shapes)
                {
                    JSONObject jsonObj = new JSONObject();

                    if (shape.Type == Office.MsoShapeType.msoMedia)
                    {
                        if (shape.MediaType == PowerPoint.PpMediaType.ppMediaTypeMovie)
                        {
                            if (shape.MediaFormat.IsEmbedded)
                            {
                                jsonObj.Add("PageIndex", slide.SlideIndex-1);

                                // the package names the video file in the slide's rels, as it does the poster
                                string name = GetRightThumbFilename(TempPath, slide.SlideIndex, shape.Name, "/../nvPicPr/nvPr/extLst/ext[*/@embed]");
                                // get filename of embedded content in this shape
                                var path = System.IO.Path.Combine(TempPath, name);
                                // Each backslash in the path is doubled, so C:\t\a.mp4 becomes
                                // C:\\t\\a.mp4. When no video reference was found the name is ""
                                // and the path is just TempPath.
                                path = Regex.Replace(path, @"\\", @"\\");
                                jsonObj.Add("Filename", path);

                                //next, we need to map a video to a Thumbnail. Out of all thumbnails in the slide we need the right one
                                string thumbPath = System.IO.Path.Combine(TempPath,
                                    GetRightThumbFilename(TempPath, slide.SlideIndex, shape.Name));
                                // Poster names are collected so the cleanup below keeps these PNGs
                                // and deletes the other extracted images.
                                thumbList.Add(Path.GetFileName(thumbPath));
                                thumbPath = Regex.Replace(thumbPath, @"\\", @"\\");
                                jsonObj.Add("ThumbnailPath", thumbPath);

                                // get timing, position and size
                                jsonObj.Add("Position", shape.Left.ToString(CultureInfo.InvariantCulture) +
                                    "pt;" + shape.Top.ToString(CultureInfo.InvariantCulture) + "pt" );
                                jsonObj.Add("Width", shape.Width.ToString(CultureInfo.InvariantCulture) + "pt");
                                jsonObj.Add("Height", shape.Height.ToString(CultureInfo.InvariantCulture) + "pt");

                                // Only the first main-sequence animation of the shape decides the
                                // activation codes.
                                var effect = slide.TimeLine.MainSequence.FindFirstAnimationFor(shape);
                                // A movie set to start after the previous animation gets
                                // "PV"/"PI"; any other trigger, or no animation at all, gets
                                // "XA"/"XD".
                                if (effect!=null)
                                    if (effect.Timing.TriggerType == Microsoft.Office.Interop.PowerPoint.MsoAnimTriggerType.msoAnimTriggerAfterPrevious)
                                    {
                                        jsonObj.Add("ActivationCondition", "PV");
                                        jsonObj.Add("DeactivationCondition", "PI");
                                    }
                                    else
                                    {
                                        jsonObj.Add("ActivationCondition", "XA");
                                        jsonObj.Add("DeactivationCondition", "XD");
                                    }
                                else
                                {
                                    jsonObj.Add("ActivationCondition", "XA");
                                    jsonObj.Add("DeactivationCondition", "XD");
                                }
                                jsonMediaObjects.Add(jsonObj);
                            }
                        }
                    }
                }
            }

            //delete unused files, in the background
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            // The list is complete before the worker starts and XML reading is finished, so
            // deleting the .xml and .rels files cannot disturb the lookups above.
            worker.DoWork += (s, e) =>
            {
                DirectoryInfo di = new DirectoryInfo(TempPath);
                foreach (FileInfo file in di.GetFiles())
                {
                    if (file.Extension.Equals(".xml") || file.Extension.Equals(".rels"))
                        file.Delete();
                    // Extracted MP4 files are never deleted here, because the returned JSON points
                    // at them.
                    if (file.Extension.Equals(".png") && !thumbList.Contains(file.Name))
                        file.Delete();
                }
            };
            // The method returns without waiting, so the deletions may still be running when the
            // caller reads TempPath.
            worker.RunWorkerAsync();

            // An empty string, not "[]", signals that the presentation has no embedded movies.
            if (jsonMediaObjects.Count == 0) return "";
            else return jsonMediaObjects.ToString();
        }


        /// <summary>
        /// Any exception while reading the protected view window is treated as not being in
        /// protected view.
        /// </summary>
        public bool IsProtectedView()
        {
            try
            {
                // Check whether a protected view window is active
                return (Application.ActiveProtectedViewWindow != null);
            }
            catch
            {
                return false;
            }
        }

        public int GetHWND()
        {
            // Handle of the active document window, which is not the same property as
            // Application.HWND used by CenterWindowOnClient.
            return Application.ActiveWindow.HWND;
        }
    }
}
