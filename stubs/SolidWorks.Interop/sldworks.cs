//*** Stand-in for the SolidWorks API (SolidWorks.Interop.sldworks): only the members that
//*** PowerWorksLibrary calls, doing their work on plain in-memory documents. SolidWorks
//*** itself is not available here. Documents, configurations, sheets and views are set up
//*** with constructors and properties, custom properties with CustomPropertyManager.Add3.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SolidWorks.Interop.swconst;

namespace SolidWorks.Interop.sldworks
{
    public class ModelDoc2
    {
        private int m_iDocType;
        private List<Note> m_Selection = new List<Note>();

        public ModelDoc2(swDocumentTypes_e DocType = swDocumentTypes_e.swDocPART, string ConfigurationName = "Default")
        {
            m_iDocType = (int)DocType;
            ConfigurationManager = new ConfigurationManager { ActiveConfiguration = new Configuration { Name = ConfigurationName } };
            Extension = new ModelDocExtension();
        }

        public ConfigurationManager ConfigurationManager { get; private set; }
        public ModelDocExtension Extension { get; private set; }

        //*** The document type (swDocumentTypes_e), as in the SolidWorks API
        public new int GetType()
        {
            return m_iDocType;
        }

        public virtual Note InsertNote(string Text)
        {
            // Parts and other non-drawing documents get no note here and null comes back, whereas
            // SolidWorks inserts notes in parts and assemblies too.
            return null;
        }

        public void ClearSelection2(bool All)
        {
            m_Selection.Clear();
        }

        public bool DeleteSelection(bool Confirm)
        {
            foreach (Note note in m_Selection)
            {
                note.Sheet.Notes.Remove(note);
            }
            bool bDeleted = m_Selection.Count > 0;
            m_Selection.Clear();
            return bDeleted;
        }

        internal void Select(Note SelectedNote, bool Append)
        {
            if (!Append)
            {
                m_Selection.Clear();
            }
            m_Selection.Add(SelectedNote);
        }
    }

    public class DrawingDoc : ModelDoc2
    {
        private List<Sheet> m_Sheets;
        private Sheet m_CurrentSheet;

        public DrawingDoc(params Sheet[] Sheets) : base(swDocumentTypes_e.swDocDRAWING)
        {
            m_Sheets = new List<Sheet>(Sheets);
            m_CurrentSheet = m_Sheets[0];
        }

        public View ActiveDrawingView { get; private set; }

        public object GetCurrentSheet()
        {
            return m_CurrentSheet;
        }

        public object GetFirstView()
        {
            return m_CurrentSheet.Views.Count > 0 ? m_CurrentSheet.Views[0] : null;
        }

        public bool ActivateSheet(string Name)
        {
            Sheet sheet = m_Sheets.Find(s => s.GetName() == Name);
            if (sheet == null)
            {
                return false;
            }
            m_CurrentSheet = sheet;
            return true;
        }

        public bool ActivateView(string ViewName)
        {
            View view = m_CurrentSheet.Views.Find(v => v.Name == ViewName);
            if (view == null)
            {
                return false;
            }
            ActiveDrawingView = view;
            return true;
        }

        public override Note InsertNote(string Text)
        {
            Note note = new Note(this, m_CurrentSheet, Text);
            m_CurrentSheet.Notes.Add(note);
            return note;
        }
    }

    public class Configuration
    {
        public string Name { get; set; }
    }

    public class ConfigurationManager
    {
        public Configuration ActiveConfiguration { get; set; }
    }

    public class ModelDocExtension
    {
        private CustomPropertyManager m_DocumentProperties = new CustomPropertyManager(null);
        private Dictionary<string, CustomPropertyManager> m_ConfigurationProperties = new Dictionary<string, CustomPropertyManager>();

        //*** "" gives the document's own properties, else those of the named configuration
        public CustomPropertyManager get_CustomPropertyManager(string ConfigName)
        {
            if (string.IsNullOrEmpty(ConfigName))
            {
                return m_DocumentProperties;
            }
            if (!m_ConfigurationProperties.ContainsKey(ConfigName))
            {
                m_ConfigurationProperties[ConfigName] = new CustomPropertyManager(m_DocumentProperties);
            }
            return m_ConfigurationProperties[ConfigName];
        }
    }

    public class CustomPropertyManager
    {
        private CustomPropertyManager m_DocumentProperties;
        private Dictionary<string, string> m_Values = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

        internal CustomPropertyManager(CustomPropertyManager DocumentProperties)
        {
            m_DocumentProperties = DocumentProperties;
        }

        public int Add3(string FieldName, int FieldType, string FieldValue, int OverwriteExisting)
        {
            if (OverwriteExisting == (int)swCustomPropertyAddOption_e.swCustomPropertyOnlyIfNew && m_Values.ContainsKey(FieldName))
            {
                return 1;
            }
            m_Values[FieldName] = FieldValue;
            return 0;
        }

        public int Get5(string FieldName, bool UseCached, out string ValOut, out string ResolvedValOut, out bool WasResolved)
        {
            WasResolved = m_Values.TryGetValue(FieldName, out ValOut);
            ResolvedValOut = WasResolved ? Resolve(ValOut) : "";
            return WasResolved ? 0 : 1;
        }

        public int Delete2(string FieldName)
        {
            return m_Values.Remove(FieldName) ? 0 : 1;
        }

        //*** Each $PRP:"name" becomes the value of that property (this manager's, else the
        //*** document's); an unknown reference stays as it is
        internal string Resolve(string Text)
        {
            // Only $PRP references to properties set with Add3 resolve here; SolidWorks also
            // resolves its built-in properties such as SW-File Name.
            return Regex.Replace(Text, @"\$PRP:""([^""]*)""", m =>
            {
                string value;
                if (m_Values.TryGetValue(m.Groups[1].Value, out value)
                    || (m_DocumentProperties != null && m_DocumentProperties.m_Values.TryGetValue(m.Groups[1].Value, out value)))
                {
                    return value;
                }
                return m.Value;
            });
        }
    }

    public class Sheet
    {
        private string m_strName;

        //*** The first view is the sheet view, the drawing views follow in order
        public Sheet(string Name, string CustomPropertyView, params View[] Views)
        {
            m_strName = Name;
            this.CustomPropertyView = CustomPropertyView;
            this.Views = new List<View>(Views);
            this.Views.ForEach(v => v.Sheet = this);
            Notes = new List<Note>();
        }

        public string CustomPropertyView { get; set; }
        public List<View> Views { get; private set; }
        public List<Note> Notes { get; private set; }

        public string GetName()
        {
            return m_strName;
        }
    }

    public class View
    {
        private View m_BaseView;

        public View(string Name, swDrawingViewTypes_e Type, ModelDoc2 ReferencedDocument = null, string ReferencedConfiguration = "", View BaseView = null)
        {
            this.Name = Name;
            this.Type = (int)Type;
            this.ReferencedDocument = ReferencedDocument;
            this.ReferencedConfiguration = ReferencedConfiguration;
            m_BaseView = BaseView;
        }

        public string Name { get; private set; }
        public int Type { get; private set; }
        public ModelDoc2 ReferencedDocument { get; private set; }
        public string ReferencedConfiguration { get; private set; }
        internal Sheet Sheet { get; set; }

        public object GetNextView()
        {
            int index = Sheet.Views.IndexOf(this) + 1;
            return index < Sheet.Views.Count ? Sheet.Views[index] : null;
        }

        public View GetBaseView()
        {
            return m_BaseView;
        }
    }

    public class Note
    {
        private string m_strText;

        internal Note(DrawingDoc NoteDrawing, Sheet NoteSheet, string Text)
        {
            Drawing = NoteDrawing;
            Sheet = NoteSheet;
            m_strText = Text;
        }

        internal DrawingDoc Drawing { get; private set; }
        internal Sheet Sheet { get; private set; }

        //*** The text as the drawing resolves its own property values
        public string GetText()
        {
            // A $PRPSHEET reference stays as typed here, whereas SolidWorks shows the value from
            // the model in the view the sheet takes its properties from.
            return Drawing.Extension.get_CustomPropertyManager("").Resolve(m_strText);
        }

        public object GetAnnotation()
        {
            return new Annotation(this);
        }
    }

    public class Annotation
    {
        private Note m_Note;

        internal Annotation(Note AnnotationNote)
        {
            m_Note = AnnotationNote;
        }

        public bool Select2(bool AllowMultiSelect, int Mark)
        {
            // Always true and Mark is ignored, whereas SolidWorks returns false when the selection
            // fails and keeps the mark with the selected item.
            m_Note.Drawing.Select(m_Note, AllowMultiSelect);
            return true;
        }
    }
}
