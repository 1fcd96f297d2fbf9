// Stand-in for outside code: members of the iTextSharp 5 API that the progress report PDFs use and that
// the served iTextSharp.LGPLv2.Core (the LGPL iTextSharp 4.1.6) lacks, supplied as static extension members.
using iTextSharp.text;
using iTextSharp.text.pdf;

public static class ITextSharpExtensions
{
    extension(BaseColor)
    {
        public static BaseColor BLACK => new BaseColor(0, 0, 0);
    }

    extension(PdfPCell)
    {
        public static int LEFT => Rectangle.LEFT_BORDER;
        public static int RIGHT => Rectangle.RIGHT_BORDER;
        public static int BOTTOM => Rectangle.BOTTOM_BORDER;
    }
}
