//*** Stand-in for the SolidWorks API (SolidWorks.Interop.swconst): only the constants
//*** that PowerWorksLibrary uses. SolidWorks itself is not available here.
namespace SolidWorks.Interop.swconst
{
    public enum swDocumentTypes_e
    {
        swDocPART,
        swDocASSEMBLY,
        swDocDRAWING
    }

    public enum swDrawingViewTypes_e
    {
        swDrawingSheet,
        swDrawingSectionView,
        swDrawingNamedView
    }

    public enum swCustomInfoType_e
    {
        swCustomInfoText
    }

    public enum swCustomPropertyAddOption_e
    {
        swCustomPropertyOnlyIfNew
    }
}
