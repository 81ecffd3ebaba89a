/*
 * Declares the host's calls on an Office add-in: exporting the open document as a PDF or hybrid
 * source into a temp folder, form-field and JSON data, a check reported through callbacks, dialog
 * placement and questions about the host's state and window.
 */
using System;
using System.Resources;
using System.Windows;
using SimpleJSON;

namespace AddinRibbon
{
    /// <summary>
    /// The calls that every Office add-in answers
    /// </summary>
    public interface IAlvavexPdfBrewerAddIn
    {
        string GetPDF(string TempPath, bool ExportFormFields);
        string GetHybridSource(string TempPath);
        string GetName();
        void AddFormField(FormField Field);
        void AddCustomInfo(JSONObject Node);
        JSONObject FormFieldsInfo();
        void CheckUACompliance(ResourceManager Manager, Action<JSONObject> Continue, Action Finish);
        void CenterWindowOnClient(Window Dialog);
        bool OnlyALVAVEXAddin();
        bool IsProtectedView();
        int GetHWND();
    }
}
