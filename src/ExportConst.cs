namespace FileInOut
{
    public class ExportConst
    {
        /// <summary>
        /// The HTML document's opening up to body; the writer's encoding is UTF-8.
        /// </summary>
        public const string HtmlHeader =
            "<!DOCTYPE html>\r\n<html>\r\n<head>\r\n<meta charset=\"utf-8\">\r\n</head>\r\n<body>\r\n";
    }
}
