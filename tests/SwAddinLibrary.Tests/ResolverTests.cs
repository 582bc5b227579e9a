/*
 * Checks the static resolvers of CDlgOptionsFileformatDef against in-memory parts and drawings.
 * Part and Drawing build the documents: a part whose active configuration "Steel" hides a
 * document-level Material, and a drawing numbered D-1 with one sheet of views. ResolvePropertyText
 * replaces $PRP references from the document or its active configuration and $PRPSHEET references
 * from the model shown on the sheet, removing unresolved ones unless told not to. ResolveDateText
 * expands ${#format} tokens, and ResolveAll combines both and replaces characters invalid in file
 * names.
 */
using System;
using PowerWorksLibrary;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Xunit;

namespace SwAddinLibrary.Tests
{
    public class ResolverTests
    {
        //*** A part whose configuration "Steel" is active, with "Material" in the configuration
        //*** (and a document value that the configuration's hides) and "Description" in the document
        private static ModelDoc2 Part(string Description)
        {
            // The second argument names the active configuration, which is what the
            // configuration-level lookups use.
            ModelDoc2 part = new ModelDoc2(swDocumentTypes_e.swDocPART, "Steel");
            Add(part, "", "Material", "Unknown");
            // Material exists at both levels; results showing "S235" prove that the configuration
            // value wins over "Unknown".
            Add(part, "Steel", "Material", "S235");
            Add(part, "", "Description", Description);
            return part;
        }

        private static void Add(ModelDoc2 Model, string ConfigName, string Name, string Value)
        {
            // An empty configuration name gives the document-level manager; OnlyIfNew adds the
            // property only when the name is not already in that manager.
            Model.Extension.get_CustomPropertyManager(ConfigName).Add3(Name, (int)swCustomInfoType_e.swCustomInfoText, Value, (int)swCustomPropertyAddOption_e.swCustomPropertyOnlyIfNew);
        }

        //*** A drawing numbered D-1 with one sheet: its sheet view, then the given views
        private static DrawingDoc Drawing(string CustomPropertyView, params View[] Views)
        {
            // The sheet's own view comes first, so with no property view the first view after it
            // supplies $PRPSHEET values.
            View[] sheetViews = new View[Views.Length + 1];
            sheetViews[0] = new View("Sheet1", swDrawingViewTypes_e.swDrawingSheet);
            Views.CopyTo(sheetViews, 1);
            // CustomPropertyView names the view whose model answers $PRPSHEET references; an empty
            // name falls back to the first view.
            DrawingDoc drawing = new DrawingDoc(new Sheet("Sheet1", CustomPropertyView, sheetViews));
            Add(drawing, "", "Number", "D-1");
            return drawing;
        }

        private const string SheetText = "$PRP:\"Number\"_$PRPSHEET:\"Material\"_$PRPSHEET:\"Description\"";

        [Fact]
        public void ResolvesPartPropertiesInActiveConfigurationThenDocument()
        {
            // Material resolves to S235 from the Steel configuration and Description to Bracket
            // from the document, so the result is "S235-Bracket".
            Assert.Equal("S235-Bracket", CDlgOptionsFileformatDef.ResolvePropertyText(Part("Bracket"), "$PRP:\"Material\"-$PRP:\"Description\""));
        }

        [Fact]
        public void NullModelGivesTextBackAndEmptyTextGivesEmpty()
        {
            // With no model the text comes back unchanged.
            Assert.Equal("$PRP:\"Material\"", CDlgOptionsFileformatDef.ResolvePropertyText(null, "$PRP:\"Material\""));
            Assert.Equal("", CDlgOptionsFileformatDef.ResolvePropertyText(Part("Bracket"), ""));
        }

        [Fact]
        public void UnresolvedReferencesAreRemovedOnlyWhenAsked()
        {
            // Removal is on by default; passing false keeps the unresolved reference as written.
            Assert.Equal("a-b", CDlgOptionsFileformatDef.ResolvePropertyText(Part("Bracket"), "a-$PRP:\"Missing\"b"));
            Assert.Equal("a-$PRP:\"Missing\"b", CDlgOptionsFileformatDef.ResolvePropertyText(Part("Bracket"), "a-$PRP:\"Missing\"b", false));
            DrawingDoc drawing = Drawing("", new View("Drawing View1", swDrawingViewTypes_e.swDrawingNamedView, Part("Bracket"), "Steel"));
            // An unresolved sheet reference is removed too, leaving the trailing underscore.
            Assert.Equal("D-1_S235_", CDlgOptionsFileformatDef.ResolvePropertyText(drawing, "$PRP:\"Number\"_$PRPSHEET:\"Material\"_$PRPSHEET:\"Missing\""));
        }

        [Fact]
        public void ResolvesDrawingAndNamedSheetViewProperties()
        {
            DrawingDoc drawing = Drawing("Drawing View2",
                new View("Drawing View1", swDrawingViewTypes_e.swDrawingNamedView, Part("Plate"), "Steel"),
                new View("Drawing View2", swDrawingViewTypes_e.swDrawingNamedView, Part("Bracket"), "Steel"));
            // The named view holds the Bracket part, so Description gives Bracket rather than
            // Plate from the first view.
            Assert.Equal("D-1_S235_Bracket", CDlgOptionsFileformatDef.ResolvePropertyText(drawing, SheetText));
        }

        [Fact]
        public void SheetWithoutPropertyViewUsesFirstViewOrSectionViewsBase()
        {
            View baseView = new View("Drawing View2", swDrawingViewTypes_e.swDrawingNamedView, Part("Bracket"), "Steel");
            DrawingDoc drawing = Drawing("", new View("Drawing View1", swDrawingViewTypes_e.swDrawingNamedView, Part("Plate"), "Steel"), baseView);
            // With no property view the first view is used, giving Plate.
            Assert.Equal("D-1_S235_Plate", CDlgOptionsFileformatDef.ResolvePropertyText(drawing, SheetText));

            // Here the property view is "$NE", and the first view is a section view whose fifth
            // argument is its base view; the base's part is used, giving Bracket.
            drawing = Drawing("$NE", new View("Section View A-A", swDrawingViewTypes_e.swDrawingSectionView, Part("Plate"), "Steel", baseView), baseView);
            Assert.Equal("D-1_S235_Bracket", CDlgOptionsFileformatDef.ResolvePropertyText(drawing, SheetText));
        }

        [Fact]
        public void ViewThatCannotBeActivatedResolvesThroughTemporaryNote()
        {
            DrawingDoc drawing = Drawing("Deleted View", new View("Drawing View1", swDrawingViewTypes_e.swDrawingNamedView, Part("Plate"), "Steel"));
            // "Deleted View" matches no view on the sheet, so with removal off the Material
            // reference stays.
            Assert.Equal("D-1_$PRPSHEET:\"Material\"", CDlgOptionsFileformatDef.ResolvePropertyText(drawing, "$PRP:\"Number\"_$PRPSHEET:\"Material\"", false));
            // Whatever note was added to resolve the reference is gone from the sheet afterwards.
            Assert.Empty(((Sheet)drawing.GetCurrentSheet()).Notes);
        }

        [Fact]
        public void ResolvesDatesInText()
        {
            DateTime now = DateTime.Now;
            // Each token is formatted on its own, and the literal " to " between them is kept.
            Assert.Equal(now.ToString("yyyy") + " to " + now.ToString("MM-dd"), CDlgOptionsFileformatDef.ResolveDateText("${#yyyy} to ${#MM-dd}"));
        }

        [Fact]
        public void MakesFileNameFromPropertiesDatesAndInvalidCharacters()
        {
            string year = DateTime.Now.ToString("yyyy");
            // The slash becomes "_", the year is filled in and the missing reference is removed.
            Assert.Equal("Bracket_" + year + ".pdf", CDlgOptionsFileformatDef.ResolveAll(Part("Bracket"), "$PRP:\"Description\"/${#yyyy}$PRP:\"Missing\".pdf"));
            // With false the slash is kept.
            Assert.Equal("Bracket/" + year, CDlgOptionsFileformatDef.ResolveAll(Part("Bracket"), "$PRP:\"Description\"/${#yyyy}", false));
            // The replacement may be longer than one character; each invalid character is replaced
            // by the whole string.
            Assert.Equal("a--b", CDlgOptionsFileformatDef.ReplaceInvalidChars("a/b", "--"));
        }
    }
}
