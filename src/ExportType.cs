/*
 * Selects the backend ExportSimple.CreateIExport builds; other values yield null.
 */
namespace FileInOut
{
    public enum ExportType
    {
        MS_Excel,
        WPS_ET,
        TYPE_COUNT,
    }
}
