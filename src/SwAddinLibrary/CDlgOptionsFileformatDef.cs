/*
 * Shows a fixed-size dialog where the user builds a file name template from typed text, property
 * labels and ${#...} date tokens, plus an extension, and provides static helpers that turn such a
 * template into a concrete file name for a SolidWorks model. The constructor splits any trailing
 * extension off the incoming template and fills the extension and property combo boxes according
 * to its flags. The insert buttons paste combo or text box contents at the caret of the template
 * text box. After the dialog closes through the OK or Cancel DialogResult, the caller reads
 * FileformatDef, which rejoins the edited template with the chosen extension. ResolveAll runs
 * ResolvePropertyText, then ResolveDateText, then ReplaceInvalidChars, and property resolution
 * works by writing the text into a temporary custom property and reading back its evaluated value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PowerWorksLibrary
{
    public class CDlgOptionsFileformatDef : System.Windows.Forms.Form
    {
        /// <summary>
        /// Private copy of the caller's extension list, filled in the constructor and used only to
        /// load extensionComboBox.
        /// </summary>
        private List<string> m_FileExtensions;
        /// <summary>
        /// Requested default selection, reset to 0 in the constructor when it lies outside the
        /// loaded extension items.
        /// </summary>
        int m_iExtensionsDefaultIndex;
        private bool m_bExtensionsSelectable;
        /// <summary>
        /// Chooses the combo style: true allows typing an extension that is not in the list
        /// (DropDown), false restricts the choice to list entries (DropDownList).
        /// </summary>
        private bool m_bExtensionsEditable;


        private IContainer components;
        internal Button cancelButton;
        internal Label cancelHintLabel;
        internal Label customHintLabel;
        internal Button insertCustomButton;
        internal ComboBox customComboBox;
        internal Label customInfoLabel;
        internal ComboBox extensionComboBox;
        internal Label extensionLabel;
        internal TextBox noticeTextBox;
        internal Label dateResultLabel;
        internal Button insertDateFormatButton;
        internal TextBox dateFormatTextBox;
        internal Label dateFormatLabel;
        internal Button insertCustomTextButton;
        internal Button insertPartPropertyButton;
        internal Button insertCommonPropertyButton;
        internal TextBox customTextBox;
        internal ComboBox partPropertyComboBox;
        internal ComboBox commonPropertyComboBox;
        internal Label commonPropertyLabel;
        internal Label partPropertyLabel;
        internal Label formatDefinitionLabel;
        internal TextBox formatDefinitionTextBox;
        internal Button okButton;
        internal GroupBox optionsGroupBox;
        private ToolTip ToolTip1;

        public string FileformatDef
        {
            // Rejoins the template and the extension that the constructor split apart. For
            // example, text "Report" with extension "pdf" gives "Report.pdf". With no extension,
            // the template text is returned unchanged and no dot is added.
            get
            {
                //*** Add the selected file extension
                string strFileFormat = string.Empty;
                // SelectedItem is null when the user typed a value into the DropDown-style combo
                // that matches no list entry, so the typed Text is used instead.
                if (extensionComboBox.SelectedItem != null)
                {
                    strFileFormat = extensionComboBox.SelectedItem.ToString();
                }
                else
                {
                    strFileFormat = extensionComboBox.Text;
                }

                if (string.IsNullOrEmpty(strFileFormat))
                {
                    return formatDefinitionTextBox.Text;
                }
                else
                {
                    return formatDefinitionTextBox.Text + "." + strFileFormat;
                }

            }
        }

        /// <summary>
        /// This Dialog lets the user specify a new file path, including extension,
        /// e.g. for export of bom of for renaming.
        /// </summary>
        /// <param name="FormatDefinition">The start content of the textbox shown in this form.</param>
        /// <param name="Extensions">Extensions to be added to the list of extensions in the combobox</param>
        /// <param name="ExtensionsDefaultIndex">The index of  extensions list that will be selected after opening the dialog.</param>
        /// <param name="ExtensionsSelectable">Should the user be allowed to change the selected extension?</param>
        /// <param name="ExtensionsEditable">Should the user be allowed to change the extensions list?</param>
        /// <param name="bListPropsCommon">Should common custom properties be listed as visible?</param>
        /// <param name="bListPropsForParts">Should custom properties for parts be listed?</param>
        /// <param name="bListPropsForAssemblies">Should custom properties for assemblies be listed?</param>
        /// <param name="bListPropsForDrawings">Should custom properties for drawings be listed?</param>
        /// <param name="Caption">The dialog title</param>
        public CDlgOptionsFileformatDef(string FormatDefinition, List<string> Extensions, int ExtensionsDefaultIndex, bool ExtensionsSelectable, bool ExtensionsEditable, bool bListPropsCommon, bool bListPropsForParts, bool bListPropsForAssemblies, bool bListPropsForDrawings, string Caption="")
        {
            // Created before InitializeComponent so the list exists even if Extensions is null or
            // empty.
            m_FileExtensions = new List<string>();

            m_bExtensionsSelectable = true;
            InitializeComponent();

            ToolTip1.SetToolTip(insertCommonPropertyButton, "Add the selected property to Fileformat Definition.");
            ToolTip1.SetToolTip(insertPartPropertyButton, "Add the selected property to Fileformat Definition.");
            ToolTip1.SetToolTip(insertCustomTextButton, "Add the selected property to Fileformat Definition.");
            ToolTip1.SetToolTip(insertDateFormatButton, "Add the selected property to Fileformat Definition.");
            ToolTip1.SetToolTip(insertCustomButton, "Add the selected property to Fileformat Definition.");



            //*** The extension is part of the format definition, so we have to extract
            //*** it before we set the format definition in the textbox. The extension 
            //*** will be added after the dialog is closed.
            string strActiveExtension = "";
            // FormatDefinition must not be null. The last dot anywhere in the string splits it, so
            // "Part.dxf" puts "Part" in the text box and "dxf" in strActiveExtension, and a string
            // without a dot keeps its whole text and has no extension.
            int i_ExtIdx = FormatDefinition.LastIndexOf(".");
            if (i_ExtIdx > -1)
            {
                strActiveExtension = FormatDefinition.Substring(i_ExtIdx + 1);
                FormatDefinition = FormatDefinition.Remove(i_ExtIdx);
            }

            //*** Set the file format without the file extension 
            formatDefinitionTextBox.Text = FormatDefinition;
            //*** Set the cursor to the right end of the entered text
            //*** to allow easy typing without the need to change the cursor position
            formatDefinitionTextBox.SelectionStart = formatDefinitionTextBox.Text.Length;

            if (Extensions != null && Extensions.Count > 0)
            {
                m_FileExtensions.AddRange(Extensions);
            }
            m_iExtensionsDefaultIndex = ExtensionsDefaultIndex;
            m_bExtensionsSelectable = ExtensionsSelectable;
            m_bExtensionsEditable = ExtensionsEditable;

            if (!string.IsNullOrEmpty(Caption))
                Text = Caption;

            // The bounds check below runs after the items are loaded, so it checks against the
            // real item count. With three extensions and a default index of 5, the index falls
            // back to 0.
            extensionComboBox.Items.AddRange(m_FileExtensions.ToArray());
            //*** Fall back to the first entry if the default index is out of range
            if (m_iExtensionsDefaultIndex > extensionComboBox.Items.Count - 1 || m_iExtensionsDefaultIndex < 0)
            {
                m_iExtensionsDefaultIndex = 0;

            }

            //*** Fill the combobox with extensions to chose from,
            //*** set the default extension (i.e. index) for this combobox
            if (extensionComboBox.Items.Count > 0)
            {
                // With an empty list the index stays 0 but is never applied, so nothing is
                // selected and FileformatDef falls back to the combo Text.
                extensionComboBox.SelectedIndex = m_iExtensionsDefaultIndex;
            }
            //*** If the string contained at least the . that divides the extension from the 
            //*** file format, then we can set the extension to it
            if (!string.IsNullOrEmpty(strActiveExtension))
            {
                // An extension taken from the template overrides the default index. The lookup
                // uses the lowercased text and string equality, so a list entry written in
                // uppercase does not match "PDF" lowered to "pdf".
                extensionComboBox.SelectedItem = strActiveExtension.ToLower();
            }


            // Disabling the combo blocks any change, but the value chosen above still flows into
            // FileformatDef.
            extensionComboBox.Enabled = ExtensionsSelectable;
            //*** Extensions editable
            //*** DropDownList seems to be the proper style, as this avoids errors
            //*** when writing an invalid extension. The user has to use the given
            //*** extension(s), or type in new ones.
            //*** However, if we let the extension be defined just once, then we should DropDown as
            //*** then user can insert a new extensaion if something went wrong
            if (m_bExtensionsEditable)
            {
                extensionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            }
            else
            {
                extensionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            }

            // The two lists are filled from independent flags. Common and drawing labels share one
            // combo, and the part list is added when either the part or the assembly flag is set,
            // with extra part-only labels after it.
            commonPropertyComboBox.Items.Clear();
            partPropertyComboBox.Items.Clear();
            if (bListPropsCommon)
            {
                commonPropertyComboBox.Items.Add("Drawing Number");
                commonPropertyComboBox.Items.Add("Drawing Name");
                commonPropertyComboBox.Items.Add("Drawing Type");
                commonPropertyComboBox.Items.Add("Drawing Approval Date");
                commonPropertyComboBox.Items.Add("Drawing Approved by");
                commonPropertyComboBox.Items.Add("Drawing Drawn by");
                commonPropertyComboBox.Items.Add("Drawing Rev. Number");
                commonPropertyComboBox.Items.Add("Drawing Rev. By");
                commonPropertyComboBox.Items.Add("Drawing Rev. Date");
                commonPropertyComboBox.Items.Add("Drawing Rev. Description");
                commonPropertyComboBox.Items.Add("Drawing Designation Code");
                commonPropertyComboBox.Items.Add("Drawing Registration Number");
                commonPropertyComboBox.Items.Add("Drawing Doc Number");
            }
            if (bListPropsForDrawings)
            {
                commonPropertyComboBox.Items.Add("Drawing Width");
                commonPropertyComboBox.Items.Add("Drawing Height");
                commonPropertyComboBox.Items.Add("Drawing Sheetsize");
                commonPropertyComboBox.Items.Add("Drawing Scale");
                commonPropertyComboBox.Items.Add("Drawing Sheetformatsize");
                commonPropertyComboBox.Items.Add("Drawing Sheetname");
                commonPropertyComboBox.Items.Add("Drawing View Number");
                commonPropertyComboBox.Items.Add("Drawing StandardSheetSize");
            }

            if (bListPropsForParts || bListPropsForAssemblies)
            {
                partPropertyComboBox.Items.Add("File name");
                partPropertyComboBox.Items.Add("Custom info %dwg");
                partPropertyComboBox.Items.Add("Document number");
                partPropertyComboBox.Items.Add("Document number1");
                partPropertyComboBox.Items.Add("Document number2");
                partPropertyComboBox.Items.Add("Document number3");
                partPropertyComboBox.Items.Add("Document number4");
                partPropertyComboBox.Items.Add("designation code");
                partPropertyComboBox.Items.Add("Description");
                partPropertyComboBox.Items.Add("Approved by");
                partPropertyComboBox.Items.Add("Approval date");
                partPropertyComboBox.Items.Add("Drawn by");
                partPropertyComboBox.Items.Add("Checked by");
                partPropertyComboBox.Items.Add("Check date");
                partPropertyComboBox.Items.Add("Created by");
                partPropertyComboBox.Items.Add("Last changed by");
                partPropertyComboBox.Items.Add("Rev. number");
                partPropertyComboBox.Items.Add("Rev. by");
                partPropertyComboBox.Items.Add("Rev. date");
                partPropertyComboBox.Items.Add("Rev. description");
                partPropertyComboBox.Items.Add("Sheetname");
                partPropertyComboBox.Items.Add("Designation date");
                partPropertyComboBox.Items.Add("Doc date");
                partPropertyComboBox.Items.Add("Organisation");
                partPropertyComboBox.Items.Add("Organisation date");
                partPropertyComboBox.Items.Add("Property 26");
                partPropertyComboBox.Items.Add("Property 27");
                partPropertyComboBox.Items.Add("Property 28");
                partPropertyComboBox.Items.Add("Property 29");
                partPropertyComboBox.Items.Add("Property 30");
                partPropertyComboBox.Items.Add("Property 31");
            }
            if (bListPropsForParts)
            {
                partPropertyComboBox.Items.Add("Material");
                partPropertyComboBox.Items.Add("Thickness");
                partPropertyComboBox.Items.Add("Weight");
                partPropertyComboBox.Items.Add("Weight unit");
                partPropertyComboBox.Items.Add("WELDMENT_COST_ALLOCATION");
                partPropertyComboBox.Items.Add("WELDMENT_NUMBER");
                partPropertyComboBox.Items.Add("WELDMENT_TIME_ALLOCATION");
                partPropertyComboBox.Items.Add("WELDMENT_TYPES");
                partPropertyComboBox.Items.Add("Part property 9");
            }


            // An empty list disables both the combo and its insert button. This keeps the click
            // handler from reaching a null SelectedItem.
            if (commonPropertyComboBox.Items.Count > 0)
            {
                commonPropertyComboBox.SelectedIndex = 0;
            }
            else
            {
                commonPropertyComboBox.Enabled = false;
                insertCommonPropertyButton.Enabled = false;
            }

            if (partPropertyComboBox.Items.Count > 0)
            {
                partPropertyComboBox.SelectedIndex = 0;
            }
            else
            {
                partPropertyComboBox.Enabled = false;
                insertPartPropertyButton.Enabled = false;
            }





            //*** Show the resolved date with invalid characters replaced
            dateResultLabel.Text = ReplaceInvalidChars(ResolveDate(dateFormatTextBox.Text));



        }

        /// <summary>
        /// Shows or hides the third, caller-defined insert row. The row is filled through
        /// SetCustomControls.
        /// </summary>
        public void ActivateCustomControls(bool bActivate = true)
        {
            customInfoLabel.Visible = bActivate;
            customComboBox.Visible = bActivate;
            insertCustomButton.Visible = bActivate;
        }

        /// <summary>
        /// Entries are appended to any already present, so calling this twice lists them twice.
        /// ComboEntries must not be null. Selecting the first entry gives insertCustomButton_Click
        /// a non-null SelectedItem.
        /// </summary>
        public void SetCustomControls(string InfoText, List<string> ComboEntries)
        {
            customInfoLabel.Text = InfoText;
            customComboBox.Items.AddRange(ComboEntries.ToArray());
            if (customComboBox.Items.Count > 0)
            {
                customComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Resolves date format text in the form ${#yyyy-MM-dd} to actual datestring. 
        /// The bracket part is the customizable part where the user can choose the
        /// date format (e.g. with "-" or "." as seperator, with different order of ye,
        /// month and day etc.)
        /// </summary>
        /// <param name="DateText">The format string for the date</param>
        /// <returns>The date string</returns>
        public static string ResolveDate(string DateText)
        {
            // Only the first ${#...} token is used, and any text around it is dropped. For
            // example, "x${#yyyy}y" yields only the current four-digit year.
            if (string.IsNullOrEmpty(DateText))
            {
                return string.Empty;
            }
            try
            {
                // Group 1 holds the format between "${#" and the first closing brace, which the
                // lazy quantifier stops at. Group 2 is the inner repetition, so a successful match
                // always reports three groups.
                Match dateMatch = Regex.Match(DateText, @"\${#(([^""\\]|\\.)*?)}");
                if (dateMatch.Success && dateMatch.Groups.Count == 3)
                {
                    DateTime currentDateTime = DateTime.Now;
                    return currentDateTime.ToString(dateMatch.Groups[1].Value);
                }
                else
                {
                    // No token found: an empty string is returned, not the input text.
                    return "";
                }
            }
            catch
            {
                // A format rejected by DateTime.ToString throws FormatException, which ends here
                // as an empty result.
                return "";
            }

        }
        /// <summary>
        /// Replaces every ${#...} token inside a longer text, keeping the surrounding text. For
        /// example, "Report_${#yyyy}" becomes "Report_" followed by the current year.
        /// </summary>
        public static string ResolveDateText(string DateText)
        {
            if (string.IsNullOrEmpty(DateText))
            {
                return string.Empty;
            }
            string resolveDateText = DateText;
            try
            {
                MatchCollection dateMatchCollection = Regex.Matches(DateText, @"\${#(([^""\\]|\\.)*?)}");
                if (dateMatchCollection != null)
                {
                    foreach (Match dateMatch in dateMatchCollection)
                    {
                        // Each token is resolved on its own by passing only the matched token to
                        // ResolveDate, and string.Replace then substitutes every identical
                        // occurrence at once.
                        string date = ResolveDate(dateMatch.Value);
                        resolveDateText = resolveDateText.Replace(dateMatch.Value, date);
                    }
                }
            }
            catch
            { }

            return resolveDateText;
        }

        /// <summary>
        /// Expands $PRP:"name" and $PRPSHEET:"name" references through SolidWorks' own property
        /// evaluation. Without a model the text is returned untouched, including unresolved
        /// references. With bRemoveUnResolvedProperties, any reference still present afterwards is
        /// cut out of the text.
        /// </summary>
        public static string ResolvePropertyText(SolidWorks.Interop.sldworks.ModelDoc2 swModel, string PropertyText, bool bRemoveUnResolvedProperties = true)
        {
            if (string.IsNullOrEmpty(PropertyText))
            {
                return string.Empty;
            }
            if (swModel == null)
            {
                return (PropertyText);
            }


            //*** Custom Properties
            bool bResolveCustomProperties = (PropertyText.IndexOf(@"$PRP:") != -1) || (PropertyText.IndexOf(@" $PRPSHEET:") != -1);
            // Sheet references need the drawing branch further down, so they are tracked
            // separately from bResolveCustomProperties.
            bool bResolveSheetProperties = (PropertyText.IndexOf(@"$PRPSHEET:") != -1);
            bool bIsDrawing = (swModel.GetType() == (int)SolidWorks.Interop.swconst.swDocumentTypes_e.swDocDRAWING);


            string resolvedText = PropertyText;

            //***
            //*** First try to get the property values as stored in the custom properties
            //***
            if (bResolveCustomProperties)
            {
                string valOut = "";


                // For parts and assemblies the active configuration is tried first. Drawings skip
                // it through the short-circuit and go straight to the document-level call, which
                // is also the fallback when the configuration call returns false. That call
                // returns false only when the temporary property could not be added, not when a
                // property name is unknown.
                if (!bIsDrawing && ResolveSinglePropertyText(swModel, swModel.ConfigurationManager.ActiveConfiguration.Name, resolvedText, out valOut))
                {
                    resolvedText = valOut;
                }
                else
                {
                    //*** In drawings there should be a resolving if the property is in drawing properties
                    if (ResolveSinglePropertyText(swModel, "", resolvedText, out valOut))
                    {
                        resolvedText = valOut;
                    }
                }
            }

            //***
            //*** Resolve Sheetproperties $PRPSHEET:"Drawn Date"
            //***
            //*** The properties are taken from the model referenced by the view that the sheet
            //*** uses for its properties. If that view cannot be activated, a temporary note
            //*** is written to the current sheet and its resolved text is used.
            if (bResolveSheetProperties && bIsDrawing)
            {

                // The cast is valid only because bIsDrawing confirmed the document type above.
                SolidWorks.Interop.sldworks.DrawingDoc swDraw = (SolidWorks.Interop.sldworks.DrawingDoc)(swModel);

                SolidWorks.Interop.sldworks.Sheet swSheet = (SolidWorks.Interop.sldworks.Sheet)swDraw.GetCurrentSheet();
                if (swSheet != null)
                {
                    string AnsiSheetName = swSheet.GetName();
                    // Name of the view whose model supplies the sheet's properties.
                    string SheetCustomProperties = swSheet.CustomPropertyView;

                    // When the sheet names no such view (empty or "$NE"), the first model view is
                    // used instead. The sheet's own view entry is skipped, and a section view is
                    // replaced by its base view.
                    if (SheetCustomProperties == "" || SheetCustomProperties == "$NE")
                    {
                        //*** First view of sheet
                        SolidWorks.Interop.sldworks.View View = (SolidWorks.Interop.sldworks.View)swDraw.GetFirstView();
                        if (View != null)
                        {
                            if (View.Type == (int)SolidWorks.Interop.swconst.swDrawingViewTypes_e.swDrawingSheet)
                            {
                                View = (SolidWorks.Interop.sldworks.View)View.GetNextView();
                            }
                            if (View != null)
                            {
                                if (View.Type == (int)SolidWorks.Interop.swconst.swDrawingViewTypes_e.swDrawingSectionView)
                                {
                                    View = View.GetBaseView();
                                }
                                SheetCustomProperties = View.Name;
                            }
                        }
                    }



                    // Activating by name is what makes ActiveDrawingView return the chosen view.
                    // If activation fails, the note-based branch below is used.
                    if (swDraw.ActivateView(SheetCustomProperties))
                    {
                        SolidWorks.Interop.sldworks.View View = swDraw.ActiveDrawingView;
                        if (View != null)
                        {

                            SolidWorks.Interop.sldworks.ModelDoc2 Model = View.ReferencedDocument;

                            if (Model != null)
                            {
                                string valOut = "";

                                // Rewriting $PRPSHEET: to $PRP: lets the referenced model evaluate
                                // the references as its own properties. Its referenced
                                // configuration is tried first, and then its document-level
                                // properties.
                                string TextContainingResolvedCustomProperties = resolvedText.Replace(@"$PRPSHEET:", @"$PRP:");
                                if (ResolveSinglePropertyText(Model, View.ReferencedConfiguration, TextContainingResolvedCustomProperties, out valOut))
                                {
                                    resolvedText = valOut;
                                }
                                else
                                {
                                    //***
                                    //*** If not found try the document properties of the referenced model
                                    //***
                                    if (ResolveSinglePropertyText(Model, "", TextContainingResolvedCustomProperties, out valOut))
                                    {
                                        resolvedText = valOut;
                                    }
                                }
                            }



                        }
                    }
                    else
                    {
                        // The sheet is reactivated so the temporary note lands on it. SolidWorks
                        // evaluates the note's text, which is read back, and the note is then
                        // selected and deleted. If InsertNote returns null, the text stays as it
                        // was.
                        swDraw.ActivateSheet(AnsiSheetName);
                        SolidWorks.Interop.sldworks.Note Note = swModel.InsertNote(resolvedText);
                        if (Note != null)
                        {
                            resolvedText = Note.GetText();
                            swModel.ClearSelection2(true);
                            if (((SolidWorks.Interop.sldworks.Annotation)Note.GetAnnotation()).Select2(false, 0))
                                swModel.DeleteSelection(false);
                        }
                    }
                }



            }

            //***
            //*** Remove unresolved properties
            // May be desired if the SW interface already has unresolved $PRP's defined...
            if (bRemoveUnResolvedProperties)
            {
                // Removal runs only for reference kinds detected in the original text and strips
                // whatever syntax is left. For example, 'A-$PRP:"Missing"-B' becomes 'A--B'.
                if (bResolveCustomProperties)
                {
                    try
                    {
                        // Matches $PRP:"name" with an optional second quoted string directly after
                        // it. Backslash escapes inside the quotes are allowed.
                        MatchCollection propertyMatchCollection = Regex.Matches(resolvedText, @"\$PRP:""([^""\\]|\\.)*""(""([^""\\]|\\.)*"")?");
                        if (propertyMatchCollection != null)
                        {
                            foreach (Match propertyMatch in propertyMatchCollection)
                            {
                                resolvedText = resolvedText.Replace(propertyMatch.Value, "");
                            }
                        }
                    }
                    catch
                    { }

                    try
                    {
                        MatchCollection propertyMatchCollection = Regex.Matches(resolvedText, @"\$PRPSHEET:""([^""\\]|\\.)*""");
                        if (propertyMatchCollection != null)
                        {
                            foreach (Match propertyMatch in propertyMatchCollection)
                            {
                                resolvedText = resolvedText.Replace(propertyMatch.Value, "");
                            }
                        }
                    }
                    catch
                    { }
                }

                // Sheet references are stripped here independently of the custom-property flag, so
                // they are also removed when only $PRPSHEET: appeared.
                if (bResolveSheetProperties)
                {
                    try
                    {
                        MatchCollection propertyMatchCollection = Regex.Matches(resolvedText, @"\$PRPSHEET:""([^""\\]|\\.)*""");
                        if (propertyMatchCollection != null)
                        {
                            foreach (Match propertyMatch in propertyMatchCollection)
                            {
                                resolvedText = resolvedText.Replace(propertyMatch.Value, "");
                            }
                        }
                    }
                    catch
                    { }
                }
            }
            return resolvedText;



        }
        /// <summary>
        /// Splitting on every invalid character and joining with ReplaceWith swaps each one
        /// individually. For example, "a/b" becomes "a_b", and "a//b" becomes "a__b", because the
        /// empty piece between the two slashes survives. filename must not be null.
        /// </summary>
        public static string ReplaceInvalidChars(string filename, string ReplaceWith = "_")
        {
            //*** Replace invalid chars in the filename, e.g. \ / * ? < > : |
            return string.Join(ReplaceWith, filename.Split(System.IO.Path.GetInvalidFileNameChars()));
        }

        /// <summary>
        /// Builds the final file name. Properties are resolved first, with unresolved references
        /// removed, and date tokens next. Invalid characters are replaced last, because ':' and
        /// '"', which the $PRP:"..." syntax depends on, are in Path.GetInvalidFileNameChars on
        /// Windows and would otherwise break the tokens before they are resolved.
        /// </summary>
        public static string ResolveAll(SolidWorks.Interop.sldworks.ModelDoc2 swModel, string TextToResolve, bool bReplaceInvalidChars = true)
        {
            if (string.IsNullOrEmpty(TextToResolve))
            {
                return string.Empty;
            }
            string resolvedPropText = ResolvePropertyText(swModel, TextToResolve, true);
            resolvedPropText = ResolveDateText(resolvedPropText);

            if (bReplaceInvalidChars)
            {
                resolvedPropText = ReplaceInvalidChars(resolvedPropText);
            }

            return resolvedPropText;


        }
        /// <summary>
        /// Evaluates Text by storing it as a temporary text property named "$VALUE" in the given
        /// configuration's property manager. An empty ConfigurationName selects the document-level
        /// manager. The evaluated value is read back and the property is removed again.
        /// </summary>
        private static bool ResolveSinglePropertyText(SolidWorks.Interop.sldworks.ModelDoc2 swModel, string ConfigurationName, string Text, out string ResolvedText)
        {
            ResolvedText = Text;
            if (swModel == null)
            {
                return false;
            }

            SolidWorks.Interop.sldworks.CustomPropertyManager propertyManager = swModel.Extension.get_CustomPropertyManager(ConfigurationName);
            string propertyName = "$VALUE";
            // Add3 is called with the only-if-new option, and any nonzero result is treated as
            // failure. In that case ResolvedText stays equal to the input and false is returned.
            int result = propertyManager.Add3(propertyName, (int)SolidWorks.Interop.swconst.swCustomInfoType_e.swCustomInfoText, Text, (int)(SolidWorks.Interop.swconst.swCustomPropertyAddOption_e.swCustomPropertyOnlyIfNew));
            if (result == 0)
            {
                string rawValue = "";
                string resolvedValue = "";
                bool wasResolved = false;
                // Get5's resolved output is the evaluated text. The status values of Get5 and
                // Delete2 are not checked, so true is returned once Add3 succeeded.
                result = propertyManager.Get5(propertyName, false, out rawValue, out resolvedValue, out wasResolved);
                result = propertyManager.Delete2(propertyName);
                ResolvedText = resolvedValue;
                return true;
            }
            else
            {
                return false;
            }
        }


        private void insertCommonPropertyButton_Click(object sender, EventArgs e)
        {
            // Setting SelectedText replaces the current selection, or inserts at the caret when
            // nothing is selected. The label is inserted verbatim. The handler relies on the combo
            // having a selection, which the constructor guarantees by disabling the button for an
            // empty list.
            formatDefinitionTextBox.SelectedText = commonPropertyComboBox.SelectedItem.ToString();
            return;
        }

        private void insertPartPropertyButton_Click(object sender, EventArgs e)
        {
            formatDefinitionTextBox.SelectedText = partPropertyComboBox.SelectedItem.ToString();
            return;
        }



        private void insertCustomTextButton_Click(object sender, EventArgs e)
        {
            // Surrounding whitespace is trimmed so that padding in the text box does not end up in
            // the file name.
            formatDefinitionTextBox.SelectedText = customTextBox.Text.Trim();
            return;
        }

        private void insertDateFormatButton_Click(object sender, EventArgs e)
        {
            // The raw format token is inserted, not the preview value, so the date is resolved
            // later when ResolveDateText runs on the template.
            formatDefinitionTextBox.SelectedText = dateFormatTextBox.Text.Trim();
            return;
        }
        private void insertCustomButton_Click(object sender, EventArgs e)
        {
            // This handler relies on an entry being selected, which SetCustomControls arranges
            // when it receives at least one entry.
            formatDefinitionTextBox.SelectedText = customComboBox.SelectedItem.ToString();
        }
        /// <summary>
        /// Closing is done by the DialogResult values set in InitializeComponent. The caller then
        /// reads FileformatDef.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {

        }



        private void cancelButton_Click(object sender, EventArgs e)
        {
        }





        private void dateFormatTextBox_TextChanged(object sender, EventArgs e)
        {
            // Live preview with invalid characters replaced. For example, a format "${#HH:mm}"
            // shows the colon as "_", just as ResolveAll would.
            dateResultLabel.Text = ReplaceInvalidChars(ResolveDate(dateFormatTextBox.Text));
        }

        /// <summary>
        /// Disposes the designer container, which owns ToolTip1, together with the form's controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Texts, positions and tooltips come from the form's resource file, looked up by the Name
        /// strings. These differ from the field names, for example okButton is
        /// "buttonInsertFileName", so renaming a Name breaks its resource lookup. AcceptButton and
        /// CancelButton map Enter and Esc to the OK and Cancel DialogResults.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CDlgOptionsFileformatDef));
            this.cancelButton = new System.Windows.Forms.Button();
            this.cancelHintLabel = new System.Windows.Forms.Label();
            this.customHintLabel = new System.Windows.Forms.Label();
            this.insertCustomButton = new System.Windows.Forms.Button();
            this.customComboBox = new System.Windows.Forms.ComboBox();
            this.customInfoLabel = new System.Windows.Forms.Label();
            this.extensionComboBox = new System.Windows.Forms.ComboBox();
            this.extensionLabel = new System.Windows.Forms.Label();
            this.noticeTextBox = new System.Windows.Forms.TextBox();
            this.dateResultLabel = new System.Windows.Forms.Label();
            this.insertDateFormatButton = new System.Windows.Forms.Button();
            this.dateFormatTextBox = new System.Windows.Forms.TextBox();
            this.dateFormatLabel = new System.Windows.Forms.Label();
            this.insertCustomTextButton = new System.Windows.Forms.Button();
            this.insertPartPropertyButton = new System.Windows.Forms.Button();
            this.insertCommonPropertyButton = new System.Windows.Forms.Button();
            this.customTextBox = new System.Windows.Forms.TextBox();
            this.partPropertyComboBox = new System.Windows.Forms.ComboBox();
            this.commonPropertyComboBox = new System.Windows.Forms.ComboBox();
            this.commonPropertyLabel = new System.Windows.Forms.Label();
            this.partPropertyLabel = new System.Windows.Forms.Label();
            this.formatDefinitionLabel = new System.Windows.Forms.Label();
            this.formatDefinitionTextBox = new System.Windows.Forms.TextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.optionsGroupBox = new System.Windows.Forms.GroupBox();
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.optionsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "CancelButtonFileRename");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "CancelButtonFileRename";
            this.ToolTip1.SetToolTip(this.cancelButton, resources.GetString("CancelButtonFileRename.ToolTip"));
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // cancelHintLabel
            // 
            resources.ApplyResources(this.cancelHintLabel, "Label15");
            this.cancelHintLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cancelHintLabel.Name = "Label15";
            this.ToolTip1.SetToolTip(this.cancelHintLabel, resources.GetString("Label15.ToolTip"));
            // 
            // customHintLabel
            // 
            resources.ApplyResources(this.customHintLabel, "Label14");
            this.customHintLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.customHintLabel.Name = "Label14";
            this.ToolTip1.SetToolTip(this.customHintLabel, resources.GetString("Label14.ToolTip"));
            // 
            // insertCustomButton
            // 
            resources.ApplyResources(this.insertCustomButton, "buttonActiveComboboxes");
            this.insertCustomButton.Name = "buttonActiveComboboxes";
            this.ToolTip1.SetToolTip(this.insertCustomButton, resources.GetString("buttonActiveComboboxes.ToolTip"));
            this.insertCustomButton.UseVisualStyleBackColor = true;
            this.insertCustomButton.Click += new System.EventHandler(this.insertCustomButton_Click);
            // 
            // customComboBox
            // 
            resources.ApplyResources(this.customComboBox, "ComboBoxDrawingLabels");
            this.customComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.customComboBox.FormattingEnabled = true;
            this.customComboBox.Name = "ComboBoxDrawingLabels";
            this.ToolTip1.SetToolTip(this.customComboBox, resources.GetString("ComboBoxDrawingLabels.ToolTip"));
            // 
            // customInfoLabel
            // 
            resources.ApplyResources(this.customInfoLabel, "Label13");
            this.customInfoLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.customInfoLabel.Name = "Label13";
            this.ToolTip1.SetToolTip(this.customInfoLabel, resources.GetString("Label13.ToolTip"));
            // 
            // extensionComboBox
            // 
            resources.ApplyResources(this.extensionComboBox, "comboBoxExtensions");
            this.extensionComboBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.extensionComboBox.FormattingEnabled = true;
            this.extensionComboBox.Name = "comboBoxExtensions";
            this.ToolTip1.SetToolTip(this.extensionComboBox, resources.GetString("comboBoxExtensions.ToolTip"));
            // 
            // extensionLabel
            // 
            resources.ApplyResources(this.extensionLabel, "Label12");
            this.extensionLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.extensionLabel.Name = "Label12";
            this.ToolTip1.SetToolTip(this.extensionLabel, resources.GetString("Label12.ToolTip"));
            // 
            // noticeTextBox
            // 
            resources.ApplyResources(this.noticeTextBox, "textBoxPath");
            this.noticeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.noticeTextBox.Name = "textBoxPath";
            this.noticeTextBox.ReadOnly = true;
            this.ToolTip1.SetToolTip(this.noticeTextBox, resources.GetString("textBoxPath.ToolTip"));
            // 
            // dateResultLabel
            // 
            resources.ApplyResources(this.dateResultLabel, "Label11");
            this.dateResultLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.dateResultLabel.Name = "Label11";
            this.ToolTip1.SetToolTip(this.dateResultLabel, resources.GetString("Label11.ToolTip"));
            // 
            // insertDateFormatButton
            // 
            resources.ApplyResources(this.insertDateFormatButton, "buttonInsertFileDate");
            this.insertDateFormatButton.Name = "buttonInsertFileDate";
            this.ToolTip1.SetToolTip(this.insertDateFormatButton, resources.GetString("buttonInsertFileDate.ToolTip"));
            this.insertDateFormatButton.UseVisualStyleBackColor = true;
            this.insertDateFormatButton.Click += new System.EventHandler(this.insertDateFormatButton_Click);
            // 
            // dateFormatTextBox
            // 
            resources.ApplyResources(this.dateFormatTextBox, "textBoxFileDate");
            this.dateFormatTextBox.Name = "textBoxFileDate";
            this.ToolTip1.SetToolTip(this.dateFormatTextBox, resources.GetString("textBoxFileDate.ToolTip"));
            this.dateFormatTextBox.TextChanged += new System.EventHandler(this.dateFormatTextBox_TextChanged);
            // 
            // dateFormatLabel
            // 
            resources.ApplyResources(this.dateFormatLabel, "Label8");
            this.dateFormatLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.dateFormatLabel.Name = "Label8";
            this.ToolTip1.SetToolTip(this.dateFormatLabel, resources.GetString("Label8.ToolTip"));
            // 
            // insertCustomTextButton
            // 
            resources.ApplyResources(this.insertCustomTextButton, "buttonCustomPartLabels");
            this.insertCustomTextButton.Name = "buttonCustomPartLabels";
            this.ToolTip1.SetToolTip(this.insertCustomTextButton, resources.GetString("buttonCustomPartLabels.ToolTip"));
            this.insertCustomTextButton.UseVisualStyleBackColor = true;
            this.insertCustomTextButton.Click += new System.EventHandler(this.insertCustomTextButton_Click);
            // 
            // insertPartPropertyButton
            // 
            resources.ApplyResources(this.insertPartPropertyButton, "buttonPartConfiguration");
            this.insertPartPropertyButton.Name = "buttonPartConfiguration";
            this.ToolTip1.SetToolTip(this.insertPartPropertyButton, resources.GetString("buttonPartConfiguration.ToolTip"));
            this.insertPartPropertyButton.UseVisualStyleBackColor = true;
            this.insertPartPropertyButton.Click += new System.EventHandler(this.insertPartPropertyButton_Click);
            // 
            // insertCommonPropertyButton
            // 
            resources.ApplyResources(this.insertCommonPropertyButton, "buttonCustomAssemblyLabels");
            this.insertCommonPropertyButton.Name = "buttonCustomAssemblyLabels";
            this.ToolTip1.SetToolTip(this.insertCommonPropertyButton, resources.GetString("buttonCustomAssemblyLabels.ToolTip"));
            this.insertCommonPropertyButton.UseVisualStyleBackColor = true;
            this.insertCommonPropertyButton.Click += new System.EventHandler(this.insertCommonPropertyButton_Click);
            // 
            // customTextBox
            // 
            resources.ApplyResources(this.customTextBox, "textBoxEnterAssemblyConfiguration");
            this.customTextBox.Name = "textBoxEnterAssemblyConfiguration";
            this.ToolTip1.SetToolTip(this.customTextBox, resources.GetString("textBoxEnterAssemblyConfiguration.ToolTip"));
            // 
            // partPropertyComboBox
            // 
            resources.ApplyResources(this.partPropertyComboBox, "ComboBoxAssemblyPropertyLabels");
            this.partPropertyComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.partPropertyComboBox.FormattingEnabled = true;
            this.partPropertyComboBox.Name = "ComboBoxAssemblyPropertyLabels";
            this.ToolTip1.SetToolTip(this.partPropertyComboBox, resources.GetString("ComboBoxAssemblyPropertyLabels.ToolTip"));
            // 
            // commonPropertyComboBox
            // 
            resources.ApplyResources(this.commonPropertyComboBox, "PartPropertyComboBox");
            this.commonPropertyComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.commonPropertyComboBox.FormattingEnabled = true;
            this.commonPropertyComboBox.Name = "PartPropertyComboBox";
            this.ToolTip1.SetToolTip(this.commonPropertyComboBox, resources.GetString("PartPropertyComboBox.ToolTip"));
            // 
            // commonPropertyLabel
            // 
            resources.ApplyResources(this.commonPropertyLabel, "Label4");
            this.commonPropertyLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.commonPropertyLabel.Name = "Label4";
            this.ToolTip1.SetToolTip(this.commonPropertyLabel, resources.GetString("Label4.ToolTip"));
            // 
            // partPropertyLabel
            // 
            resources.ApplyResources(this.partPropertyLabel, "Label2");
            this.partPropertyLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.partPropertyLabel.Name = "Label2";
            this.ToolTip1.SetToolTip(this.partPropertyLabel, resources.GetString("Label2.ToolTip"));
            // 
            // formatDefinitionLabel
            // 
            resources.ApplyResources(this.formatDefinitionLabel, "Label1");
            this.formatDefinitionLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.formatDefinitionLabel.Name = "Label1";
            this.ToolTip1.SetToolTip(this.formatDefinitionLabel, resources.GetString("Label1.ToolTip"));
            // 
            // formatDefinitionTextBox
            // 
            resources.ApplyResources(this.formatDefinitionTextBox, "textBoxFileName");
            this.formatDefinitionTextBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.formatDefinitionTextBox.HideSelection = false;
            this.formatDefinitionTextBox.Name = "textBoxFileName";
            this.ToolTip1.SetToolTip(this.formatDefinitionTextBox, resources.GetString("textBoxFileName.ToolTip"));
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "buttonInsertFileName");
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Name = "buttonInsertFileName";
            this.ToolTip1.SetToolTip(this.okButton, resources.GetString("buttonInsertFileName.ToolTip"));
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // optionsGroupBox
            // 
            resources.ApplyResources(this.optionsGroupBox, "groupBoxDefineFormat");
            this.optionsGroupBox.Controls.Add(this.cancelHintLabel);
            this.optionsGroupBox.Controls.Add(this.customHintLabel);
            this.optionsGroupBox.Controls.Add(this.insertCustomButton);
            this.optionsGroupBox.Controls.Add(this.customComboBox);
            this.optionsGroupBox.Controls.Add(this.customInfoLabel);
            this.optionsGroupBox.Controls.Add(this.extensionComboBox);
            this.optionsGroupBox.Controls.Add(this.extensionLabel);
            this.optionsGroupBox.Controls.Add(this.noticeTextBox);
            this.optionsGroupBox.Controls.Add(this.dateResultLabel);
            this.optionsGroupBox.Controls.Add(this.insertDateFormatButton);
            this.optionsGroupBox.Controls.Add(this.dateFormatTextBox);
            this.optionsGroupBox.Controls.Add(this.dateFormatLabel);
            this.optionsGroupBox.Controls.Add(this.insertCustomTextButton);
            this.optionsGroupBox.Controls.Add(this.insertPartPropertyButton);
            this.optionsGroupBox.Controls.Add(this.insertCommonPropertyButton);
            this.optionsGroupBox.Controls.Add(this.customTextBox);
            this.optionsGroupBox.Controls.Add(this.partPropertyComboBox);
            this.optionsGroupBox.Controls.Add(this.commonPropertyComboBox);
            this.optionsGroupBox.Controls.Add(this.commonPropertyLabel);
            this.optionsGroupBox.Controls.Add(this.partPropertyLabel);
            this.optionsGroupBox.Controls.Add(this.formatDefinitionLabel);
            this.optionsGroupBox.Controls.Add(this.formatDefinitionTextBox);
            this.optionsGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.optionsGroupBox.Name = "groupBoxDefineFormat";
            this.optionsGroupBox.TabStop = false;
            this.ToolTip1.SetToolTip(this.optionsGroupBox, resources.GetString("groupBoxDefineFormat.ToolTip"));
            // 
            // CDlgOptionsFileformatDef
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.optionsGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CDlgOptionsFileformatDef";
            this.ToolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.optionsGroupBox.ResumeLayout(false);
            this.optionsGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
