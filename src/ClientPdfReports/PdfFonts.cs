/*
 * Supplies font family names for Arabic text; regular and bold share Arial.
 */
namespace ClientPdfReports;

public static class PdfFonts
{
    public const string Arabic = "Arial";
    public const string ArabicBold = "Arial";
}
