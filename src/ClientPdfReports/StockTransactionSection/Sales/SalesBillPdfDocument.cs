/*
 * Renders a sales bill as a QuestPDF document from one header model and a list of item rows.
 * Compose sets up an A4 page with three parts: a header band holding customer and bill details and
 * an optional logo, a content column with the numbered items table and then a totals-and-contact
 * summary pushed to the bottom, and a teal thanks footer. Small static helpers build the repeated
 * header-cell, body-cell, label/value and total-row styles. FormatNumber turns every quantity and
 * amount into a rounded, grouped string. The logo bytes are loaded when the instance is created,
 * before Compose runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientModel.StockTransactionSection.Sales;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace ClientPdfReports.StockTransactionSection.Sales;

/// <summary>
/// تصميم فاتورة PDF عامة مطابقة للهوية البصرية.
/// </summary>
public class SalesBillPdfDocument : IDocument
{
    // ——— Teal / Gray theme

    private static readonly Color Teal = Color.FromHex("#5F9DAD");

    private static readonly Color HeaderGray = Color.FromHex("#D9D9D9");

    /// <summary>
    /// Thin line drawn under each body row by TableBodyCell.
    /// </summary>
    private static readonly Color RowLine = Color.FromHex("#C5DDE4");

    /// <summary>
    /// Fill for the second and fourth total rows, alternating with white; the final total uses Teal
    /// instead.
    /// </summary>
    private static readonly Color TotalGray = Color.FromHex("#E3E3E3");

    // ——— Fixed company print header

    private const string CompanyAddress = "المدينة - الحي - الشارع الرئيسي";

    private const string CompanyPhone = "01000000000 - 01000000001";

    private const string CompanyEmail = "info@contoso-glazing.example";

    private readonly SalesBillReportHeader _header;

    private readonly IReadOnlyList<SalesBillDetailsReportModel> _items;

    /// <summary>
    /// Field initializers run before the constructor body, so the logo is resolved per instance;
    /// when no candidate image is found it stays null and the header leaves the logo cell empty.
    /// </summary>
    private readonly byte[]? _headerLogos = LoadFirstAsset("sales-bill-header-logos.png");

    public SalesBillPdfDocument(SalesBillReportHeader header, IReadOnlyList<SalesBillDetailsReportModel> items)
    {
        _header = header;
        _items = items;
    }

    /// <summary>
    /// The title carries the bill code, so each generated file shows its own bill number in the PDF
    /// properties.
    /// </summary>
    public DocumentMetadata GetMetadata() => new()
    {
        Title = "Sales Bill " + _header.SalesBillCode,
        Author = "Contoso Glazing",
        Creator = "Bravenia Solutions"
    };

    public void Compose(IDocumentContainer container)
    {
        container.Page(page =>
        {
            page.Size(PageSizes.A4);
            page.MarginHorizontal(22, Unit.Point);
            page.MarginTop(10, Unit.Point);
            // Zero bottom margin lets the footer band sit flush against the lower edge of the
            // page.
            page.MarginBottom(0, Unit.Point);

            page.DefaultTextStyle(x => x.FontFamily(PdfFonts.Arabic).FontSize(10.5f));

            // ShowOnce limits the header band to the first page, so later pages of a long items
            // table start without it.
            page.Header().ShowOnce().Element(ComposeHeaderSection);

            page.Content().Column(column =>
            {
                column.Item().PaddingTop(12, Unit.Point).Element(ComposeItemsTable);
                // ExtendVertical makes this item take the remaining height and AlignBottom drops
                // the summary to the bottom of that space, so the totals sit just above the footer
                // instead of directly under the last row.
                column.Item().ExtendVertical().AlignBottom().Element(ComposeSummarySection);
            });

            // Footer kept lower from summary
            page.Footer().PaddingTop(36, Unit.Point).Element(ComposeThanksFooter);
        });
    }

    /// <summary>RTL header: logos on the left; info stack on the right.</summary>
    private void ComposeHeaderSection(IContainer container)
    {
        container
            .Background(HeaderGray)
            .CornerRadiusBottomLeft(16, Unit.Point)
            .CornerRadiusBottomRight(16, Unit.Point)
            .PaddingTop(8, Unit.Point)
            .PaddingBottom(12, Unit.Point)
            .PaddingHorizontal(14, Unit.Point)
            .Row(row =>
            {
                // Logo block
                row.RelativeItem(0.5f).AlignTop().AlignLeft().Element(logos =>
                {
                    // The logo is drawn 210pt wide and scaled to that width only when image bytes
                    // were loaded.
                    if (_headerLogos is not null)
                        logos.Width(210).Image(_headerLogos).FitWidth();
                });

                // Bill info block
                row.RelativeItem(0.5f).PaddingLeft(8, Unit.Point).AlignRight().AlignMiddle().Column(info =>
                {
                    info.Spacing(5, Unit.Point);

                    InfoLine(info, "فاتورة إلى :", _header.CustomerName);
                    // A missing phone shows a dash so the line keeps its label and height.
                    InfoLine(info, "رقم الموبايل:", _header.CustomerPhone ?? "—");
                    InfoLine(info, "رقم الفاتورة:", _header.SalesBillCode);
                    // In a .NET custom format the slash is the current culture's date separator,
                    // so the printed separator follows the thread culture.
                    InfoLine(info, "التاريخ:", _header.ReleaseDate.ToString("yyyy/MM/dd"));
                    InfoLine(info, "اسم السيلز:", _header.SellerName);
                });
            });
    }

    private static void InfoLine(ColumnDescriptor column, string label, string value)
    {
        // Bill info lines use 11pt text; ContactLine reuses the same layout at 14pt.
        column.Item().Element(c => RtlLabelValueLine(c, label, value, 11));
    }

    /// <summary>
    /// Label and value laid out right-to-left as a pair.
    /// The unicode directional marks keep Latin/number runs isolated from the surrounding text.
    /// </summary>
    private static void RtlLabelValueLine(IContainer container, string label, string value, float fontSize, bool labelBold = true)
    {
        container.AlignRight().ContentFromRightToLeft().Row(row =>
        {
            row.AutoItem().Element(c =>
            {
                var text = c.Text(label).FontSize(fontSize);
                // Bold is applied to the returned span only when requested; every current caller
                // keeps the default of true.
                if (labelBold) text.Bold();
            });
            // The value is wrapped in left-to-right marks at both ends, so a bill code or a
            // dash-separated phone number keeps its own order inside the right-to-left row.
            row.AutoItem().PaddingRight(4, Unit.Point).Text("\u200E" + value + "\u200E").FontSize(fontSize);
        });
    }

    private void ComposeItemsTable(IContainer container)
    {
        // Right-to-left content mirrors the column order, so the first defined column (row number)
        // is drawn at the right edge and the total at the left.
        container.ContentFromRightToLeft().Table(table =>
        {
            table.ColumnsDefinition(columns =>
            {
                // On A4 about 517pt remain after the 2×22pt margins and this 34pt column, split 3
                // : 0.9 : 1.1 : 1.15 : 1.15 (sum 7.3), so the description gets about 212pt and
                // each price column about 81pt.
                columns.ConstantColumn(34); // NO
                columns.RelativeColumn(3);    // Description
                columns.RelativeColumn(0.9f); // Color
                columns.RelativeColumn(1.1f); // Qty
                columns.RelativeColumn(1.15f); // Unit price
                columns.RelativeColumn(1.15f); // Total
            });

            // Header order is right → left so Arabic labels align under each column
            table.Header(header =>
            {
                // Because the row is mirrored, the first header cell rounds its top-right corner
                // and the last one its top-left, giving the header bar rounded outer ends.
                header.Cell().Element(c => TableHeaderCell(c, roundRight: true)).Text("NO");
                header.Cell().Element(c => TableHeaderCell(c)).Text("وصف المنتج");
                header.Cell().Element(c => TableHeaderCell(c)).Text("اللون");
                header.Cell().Element(c => TableHeaderCell(c)).Text("الكمية");
                header.Cell().Element(c => TableHeaderCell(c)).Text("سعر الوحده");
                header.Cell().Element(c => TableHeaderCell(c, roundLeft: true)).Text("الإجمالي");
            });

            // Row numbers start at 1 and follow list order; an empty list leaves only the header
            // row.
            var i = 1;
            foreach (var item in _items)
            {
                table.Cell().Element(TableBodyCell).AlignCenter().Text(i.ToString());
                table.Cell().Element(TableBodyCell).AlignRight().Text(item.ProductName);
                // A null color prints a dash rather than leaving the cell blank.
                table.Cell().Element(TableBodyCell).AlignCenter().Text(item.Color ?? "—");
                // Quantity, unit price and total all go through FormatNumber, so a fractional
                // quantity such as 2.75 prints as "3"; the row total is shown as given, not
                // computed from count times price.
                table.Cell().Element(TableBodyCell).AlignCenter().Text(FormatNumber(item.Count));
                table.Cell().Element(TableBodyCell).AlignCenter().Text(FormatNumber(item.ItemPrice));
                table.Cell().Element(TableBodyCell).AlignCenter().Text(FormatNumber(item.Total));
                i++;
            }
        });
    }

    private void ComposeSummarySection(IContainer container)
    {
        container.Column(outer =>
        {
            // Single logical row split in the middle: contact info to the right,
            // totals moved toward the left (logical row order is RTL-mirrored).
            outer.Item().Row(row =>
            {
                // فصل الإجماليات (logical left in RTL). Wider label column so the
                // longest label ("إجمالي الفاتورة") and its value (e.g. "661,000")
                // both fit on a single line.
                row.ConstantItem(255).Column(totals =>
                {
                    // Zero spacing lets the bordered total rows touch, forming one continuous
                    // grid.
                    totals.Spacing(0);
                    // All five amounts come straight from the header model; nothing is summed
                    // here.
                    TotalRow(totals, "السعر قبل الخصم", _header.TotalBeforeDiscount, Colors.White);
                    TotalRow(totals, "السعر بعد الخصم", _header.TotalAfterDiscount, TotalGray);
                    TotalRow(totals, "تكلفة الشحن", _header.ShipmentPrice, Colors.White);
                    TotalRow(totals, "التكاليف الإضافية", _header.AdditionalExpenses, TotalGray);
                    TotalRow(totals, "المجموع", _header.GrandTotal, Teal, boldValue: true);
                });

                // فصل بيانات الشركة (logical right in RTL)
                row.RelativeItem().PaddingLeft(24, Unit.Point).AlignRight().Column(right =>
                {
                    right.Spacing(7, Unit.Point);
                    ContactLine(right, "العنوان:", CompanyAddress);
                    ContactLine(right, "رقم الهاتف:", CompanyPhone);
                    right.Item().AlignRight().Element(ComposeEmailLine);
                });
            });

            // التوقيع — centered with clear separation
            outer.Item().PaddingTop(42, Unit.Point).AlignCenter().Element(ComposeSignatureLine);
        });
    }

    /// <summary>Contact lines on the right: label and company value.</summary>
    private static void ContactLine(ColumnDescriptor column, string label, string value)
    {
        column.Item().Element(c => RtlLabelValueLine(c, label, value, 14));
    }

    /// <summary>
    /// Each row splits its width 1 : 1.2 between value and label, so inside the 255pt totals block
    /// the value cell gets about 116pt and the label about 139pt; labels are always bold, values
    /// only when boldValue is set.
    /// </summary>
    private static void TotalRow(ColumnDescriptor column, string label, float value, Color background, bool boldValue = false)
    {
        column.Item().Row(row =>
        {
            row.RelativeItem(1).Border(0.5f).BorderColor(Colors.Grey.Lighten2).Background(background)
                .PaddingVertical(7).PaddingHorizontal(8)
                .AlignMiddle().AlignCenter().Element(c =>
                {
                    var text = c.Text(FormatNumber(value)).FontSize(11);
                    if (boldValue) text.Bold();
                });

            row.RelativeItem(1.2f).Border(0.5f).BorderColor(Colors.Grey.Lighten2).Background(background)
                .PaddingVertical(7).PaddingHorizontal(8)
                .AlignMiddle().AlignRight()
                .Text(label).FontSize(10.5f).Bold();
        });
    }

    private static void ComposeEmailLine(IContainer container)
    {
        RtlLabelValueLine(container, "البريد الإلكتروني:", CompanyEmail, 14);
    }

    private static void ComposeSignatureLine(IContainer container)
    {
        container.AlignCenter().ContentFromRightToLeft().Row(row =>
        {
            row.AutoItem().Text("التــــــــــوقيع :-").Bold().FontSize(12);
            // The dotted run gives a blank line to sign on, 8pt to the left of the label in the
            // mirrored row.
            row.AutoItem().PaddingRight(8, Unit.Point).Text("................................").FontSize(12);
        });
    }

    private void ComposeThanksFooter(IContainer container)
    {
        // Sits in the page footer slot, so this thanks band is drawn at the bottom of every page;
        // MinHeight keeps it at least 52pt tall.
        container
            .Background(Teal)
            .CornerRadiusTopLeft(14, Unit.Point)
            .CornerRadiusTopRight(14, Unit.Point)
            .MinHeight(52, Unit.Point)
            .PaddingVertical(14, Unit.Point)
            .AlignMiddle()
            .AlignCenter()
            .ContentFromRightToLeft()
            .Text("مــــــــــع خــــــــــالص الشــــــــــكر")
            .Bold()
            .FontSize(13)
            .FontColor(Colors.White);
    }

    /// <summary>
    /// Returns the styled container so the caller can chain Text onto it; the default text style
    /// set here makes header text white, bold and 11pt without styling each call.
    /// </summary>
    private static IContainer TableHeaderCell(IContainer container, bool roundLeft = false, bool roundRight = false)
    {
        var c = container
            .Background(Teal)
            .PaddingVertical(8, Unit.Point)
            .PaddingHorizontal(4, Unit.Point)
            .AlignMiddle()
            .AlignCenter()
            .DefaultTextStyle(x => x.FontColor(Colors.White).Bold().FontSize(11));

        if (roundLeft) c = c.CornerRadiusTopLeft(10, Unit.Point);
        if (roundRight) c = c.CornerRadiusTopRight(10, Unit.Point);

        return c;
    }

    private static IContainer TableBodyCell(IContainer container)
    {
        // MinHeight keeps short rows at a uniform 26pt, while a long description can wrap and make
        // its row taller.
        return container
            .MinHeight(26, Unit.Point)
            .BorderBottom(0.75f, Unit.Point)
            .BorderColor(RowLine)
            .PaddingVertical(5, Unit.Point)
            .PaddingHorizontal(6, Unit.Point)
            .AlignMiddle()
            .DefaultTextStyle(x => x.FontSize(10.5f));
    }

    /// <summary>
    /// N0 rounds to a whole number and inserts the current culture's group separators, e.g.
    /// 661000.4 prints as "661,000" under an English culture.
    /// </summary>
    private static string FormatNumber(float value) => value.ToString("N0");

    /// <summary>
    /// Tries each name in order and returns the first image the loader finds; with no names or no
    /// hits it returns null.
    /// </summary>
    private static byte[]? LoadFirstAsset(params string[] fileNames)
    {
        foreach (var name in fileNames)
        {
            var data = ReportAssetLoader.LoadImage(name);
            if (data is not null)
                return data;
        }

        return null;
    }
}
