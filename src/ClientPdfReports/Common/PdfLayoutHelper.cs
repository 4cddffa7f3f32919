/*
 * Provides shared QuestPDF building blocks for the client reports: page setup, a centred report
 * header and bordered table cells in a few fixed styles. ComposeStandardReportHeader stacks the
 * client name, two fixed text lines, the title, an optional subtitle and a two-column date table
 * filled by LabelValueRow. HeaderCell, BodyCell and BodyCellRight each fill exactly one table
 * cell, so a caller must call them once per column to keep rows aligned. Text inherits the font
 * and size set in ApplyDefaultPage unless a helper overrides the size.
 */
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace ClientPdfReports.Common;

internal static class PdfLayoutHelper
{
    public const string CompanyLine1 = "للمفروشات الراقية والملابس الجاهزة";
    public const string CompanyLine2 = "المدينة النموذجية - شارع المثال";

    public static void ApplyDefaultPage(PageDescriptor page, PageSize size)
    {
        page.Size(size);
        page.MarginHorizontal(10);
        page.MarginVertical(8);
        // All page text inherits this font family at size 10; the header lines and HeaderCell
        // override only the size, and HeaderCell uses 11.
        page.DefaultTextStyle(x => x.FontFamily(PdfFonts.Arabic).FontSize(10));
    }

    public static void ComposeStandardReportHeader(
        IContainer container,
        string clientName,
        string reportTitle,
        string reportDate,
        string? subtitle = null)
    {
        container.Column(col =>
        {
            col.Spacing(2);

            col.Item()
                .AlignCenter()
                .Text(clientName)
                .Bold()
                .FontSize(14);

            col.Item()
                .AlignCenter()
                .Text(CompanyLine1)
                .FontSize(9);

            col.Item()
                .AlignCenter()
                .Text(CompanyLine2)
                .FontSize(9);

            col.Item()
                .PaddingTop(4)
                .AlignCenter()
                .Text(reportTitle)
                .Bold()
                .FontSize(13);

            // The subtitle row appears only when the text is non-null and not whitespace, so with
            // the default null the header is one row shorter.
            if (!string.IsNullOrWhiteSpace(subtitle))
            {
                col.Item()
                    .AlignCenter()
                    .Text(subtitle)
                    .FontSize(10);
            }

            // With relative widths 1 and 2, the label takes one third of the width and the value
            // two thirds.
            col.Item()
                .PaddingTop(4)
                .Table(table =>
                {
                    table.ColumnsDefinition(columns =>
                    {
                        columns.RelativeColumn(1);
                        columns.RelativeColumn(2);
                    });

                    LabelValueRow(table, "تاريخ إصدار التقرير", reportDate);
                });
        });
    }

    /// <summary>
    /// Adds exactly two cells, which fill one full row only in a two-column table.
    /// </summary>
    public static void LabelValueRow(TableDescriptor table, string label, string value)
    {
        table.Cell()
            .Border(0.5f)
            .Padding(3)
            .AlignMiddle()
            .AlignRight()
            .Text(label)
            .Bold();

        table.Cell()
            .Border(0.5f)
            .Padding(3)
            .AlignMiddle()
            .AlignRight()
            .Text(value);
    }

    /// <summary>
    /// Header cells use a thicker 0.75 border than the 0.5 of body cells, plus a light grey fill
    /// and bold size 11 text.
    /// </summary>
    public static void HeaderCell(ITableCellContainer cell, string text)
    {
        cell.Border(0.75f)
            .Background(Colors.Grey.Lighten3)
            .Padding(4)
            .AlignMiddle()
            .AlignCenter()
            .Text(text)
            .Bold()
            .FontSize(11);
    }

    public static void BodyCell(ITableCellContainer cell, string text, string? background = null)
    {
        // A table cell is already an IContainer, so the background wrapper is optional; when
        // background is null or empty, the cell gets no fill.
        IContainer container = cell;
        if (!string.IsNullOrEmpty(background))
        {
            container = cell.Background(background);
        }

        // The background is applied outside the border and padding, so the fill covers the whole
        // cell.
        container.Border(0.5f)
            .Padding(4)
            .AlignMiddle()
            .AlignCenter()
            .Text(text)
            .FontSize(10);
    }

    public static void BodyCellRight(ITableCellContainer cell, string text)
    {
        cell.Border(0.5f)
            .Padding(4)
            .AlignMiddle()
            .AlignRight()
            .Text(text)
            .FontSize(10);
    }

    /// <summary>
    /// Only title, author and creator are set; the other metadata fields keep their QuestPDF
    /// defaults.
    /// </summary>
    public static DocumentMetadata CreateMetadata(string title)
    {
        return new DocumentMetadata
        {
            Title = title,
            Author = "Bravenia Solutions",
            Creator = "Bravenia Solutions"
        };
    }
}
