using QuestPDF.Infrastructure;

namespace ClientPdfReports;

public static class QuestPdfBootstrap
{
    /// <summary>Sets the PDF engine up before a report is written; safe to call again.</summary>
    public static void Initialize()
    {
        // The reports draw in Arial; where the machine lacks it, DejaVu Sans (which has the Arabic glyphs) stands in.
        FontManager.RegisterFamily(PdfFonts.Arabic, "DejaVu Sans");
        // The bold family maps to the same fallback family as the regular one.
        FontManager.RegisterFamily(PdfFonts.ArabicBold, "DejaVu Sans");
    }
}
