/*
 * Builds a PDF report listing each locker's incoming total, outgoing total and balance for one
 * client. The constructor only stores the header and rows. QuestPDF then calls GetMetadata and
 * Compose. Compose lays out the page right to left and places the shared standard header above the
 * table that ComposeTable builds. The column widths are set here, while PdfLayoutHelper supplies
 * every cell's border, padding and alignment.
 */
using ClientPdfReports.Common;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace ClientPdfReports.ClientSection;

public sealed class ClientMoneyTransactionSummaryPdfDocument : IDocument
{
    private readonly LockerSummaryReportHeader _header;
    private readonly IReadOnlyList<LockerSummaryRow> _rows;

    public ClientMoneyTransactionSummaryPdfDocument(
        LockerSummaryReportHeader header,
        IReadOnlyList<LockerSummaryRow> rows)
    {
        _header = header;
        _rows = rows;
    }

    public DocumentMetadata GetMetadata() => PdfLayoutHelper.CreateMetadata("Locker Summary Report");

    public void Compose(IDocumentContainer container)
    {
        container.Page(page =>
        {
            PdfLayoutHelper.ApplyDefaultPage(page, PageSizes.A4);

            // ContentFromRightToLeft mirrors the column order, so the first defined column (the
            // code) sits at the right edge, matching the Arabic captions.
            page.Content().ContentFromRightToLeft().Column(column =>
            {
                column.Spacing(8);

                column.Item().Element(c =>
                    PdfLayoutHelper.ComposeStandardReportHeader(
                        c, _header.ClientName, "تقرير أرصدة البنوك والخزن", _header.ReportDate));

                column.Item().Element(ComposeTable);
            });
        });
    }

    private void ComposeTable(IContainer container)
    {
        container.Table(table =>
        {
            table.ColumnsDefinition(columns =>
            {
                columns.RelativeColumn(1.0f); // Code
                columns.RelativeColumn(2.0f); // Locker Name
                columns.RelativeColumn(1.0f); // In
                columns.RelativeColumn(1.0f); // Out
                columns.RelativeColumn(1.0f); // Balance
            });

            // The captions must match the five column definitions in count and order. QuestPDF
            // fills cells in definition order and starts a new row every five cells, so a missing
            // or extra caption would shift every body cell into the wrong column.
            var headers = new[] { "كود", "الخزنة", "المستحقات", "المدفوعات", "الرصيد" };
            foreach (var header in headers)
            {
                PdfLayoutHelper.HeaderCell(table.Cell(), header);
            }

            // Each row adds exactly five cells in the column order. An empty list renders only the
            // header row.
            foreach (var row in _rows)
            {
                PdfLayoutHelper.BodyCell(table.Cell(), row.Code.ToString());
                // Only the locker name is right-aligned; the code and amounts stay centred.
                PdfLayoutHelper.BodyCellRight(table.Cell(), row.ClientLocker);
                // "N2" uses the current culture's separators and two decimals, so 1234.5 prints as
                // "1,234.50" under an English culture.
                PdfLayoutHelper.BodyCell(table.Cell(), row.In.ToString("N2"));
                PdfLayoutHelper.BodyCell(table.Cell(), row.Out.ToString("N2"));
                PdfLayoutHelper.BodyCell(table.Cell(), row.Balance.ToString("N2"));
            }
        });
    }
}

public sealed class LockerSummaryRow
{
    public required int Code { get; init; }
    public required string ClientLocker { get; init; }
    public required float In { get; init; }
    public required float Out { get; init; }
    /// <summary>
    /// Balance is computed on each read from the float amounts: In 150.5 and Out 200 give -49.5,
    /// which prints as "-49.50".
    /// </summary>
    public float Balance => In - Out;
}

public sealed class LockerSummaryReportHeader
{
    public required string ClientName { get; init; }
    public required string ReportDate { get; init; }
}
