/*
 * Builds a part with a document property and a configuration property, shows it in a view on a
 * drawing that has its own number property, then opens the file format dialog with a default .csv
 * definition and two sheet-property entries as custom controls. On OK it prints the chosen
 * definition and the file name ResolveAll gives for the drawing.
 */
using System;
using System.Collections.Generic;
using PowerWorksLibrary;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PowerWorksExample
{
    //*** Opens the file format dialog as the SolidWorks add-in would, for a stand-in drawing
    //*** (stubs/) whose sheet shows a part, and prints the definition and the file name it gives.
    public static class Program
    {
        /// <summary>
        /// An empty ConfigName stores on the document itself, a name on that configuration; with
        /// OnlyIfNew an existing property keeps its old value.
        /// </summary>
        private static void AddProperty(ModelDoc2 Model, string ConfigName, string Name, string Value)
        {
            Model.Extension.get_CustomPropertyManager(ConfigName).Add3(Name, (int)swCustomInfoType_e.swCustomInfoText, Value, (int)swCustomPropertyAddOption_e.swCustomPropertyOnlyIfNew);
        }

        /// <summary>
        /// Windows Forms dialogs need the main thread in a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            ModelDoc2 part = new ModelDoc2(swDocumentTypes_e.swDocPART, "Steel");
            AddProperty(part, "", "Description", "Bracket");
            // Material sits on the Steel configuration, the one the drawing view below references.
            AddProperty(part, "Steel", "Material", "S235");
            DrawingDoc drawing = new DrawingDoc(new Sheet("Sheet1", "", new View("Sheet1", swDrawingViewTypes_e.swDrawingSheet),
                new View("Drawing View1", swDrawingViewTypes_e.swDrawingNamedView, part, "Steel")));
            AddProperty(drawing, "", "Drawing Number", "D-1001");

            List<string> extensions = new List<string> { "xls", "csv", "pdf" };
            using (CDlgOptionsFileformatDef dlg = new CDlgOptionsFileformatDef("$PRP:\"Drawing Number\"_$PRPSHEET:\"Description\"_${#yyyy-MM-dd}.csv",
                extensions, 0, true, false, true, true, true, true, "Export BOM"))
            {
                dlg.SetCustomControls("Sheet properties", new List<string> { "$PRPSHEET:\"Description\"", "$PRPSHEET:\"Material\"" });
                dlg.ActivateCustomControls(true);
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Console.WriteLine("Definition: " + dlg.FileformatDef);
                    Console.WriteLine("File name:  " + CDlgOptionsFileformatDef.ResolveAll(drawing, dlg.FileformatDef));
                }
            }
        }
    }
}
