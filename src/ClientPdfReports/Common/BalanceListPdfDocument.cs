/*
 * Renders a QuestPDF balance list on A4 pages in three parts: a standard header with client name,
 * title and date, a two-row receivable/payable summary, and a table with one row per
 * BalanceReportRow. The constructor stores the header object and the row list, and only Compose
 * and its two private section builders read them afterwards. Compose stacks the three sections in
 * that order inside one right-to-left column spaced 8 points apart. Page setup, metadata and cell
 * styling go through PdfLayoutHelper.
 */
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace ClientPdfReports.Common
{
    public sealed class BalanceReportRow
    {
        public int Code { get; init; }
        public string Name { get; init; }
        public float Balance { get; init; }
    }

    public sealed class BalanceReportHeader
    {
        public string ClientName { get; init; }
        public string ReportTitle { get; init; }
        public string ReportDate { get; init; }
        public float Payable { get; init; }
        public string PayableText { get; init; }
        public float Receivable { get; init; }
        public string ReceivableText { get; init; }
        /// <summary>
        /// The code and balance column titles default to fixed Arabic labels; NameColumnTitle has
        /// no default and stays null unless the caller sets it.
        /// </summary>
        public string CodeColumnTitle { get; init; } = "كود";
        public string NameColumnTitle { get; init; }
        public string BalanceColumnTitle { get; init; } = "رصيد";
    }

    public sealed class BalanceListPdfDocument : IDocument
    {
        private readonly BalanceReportHeader _header;
        private readonly IReadOnlyList<BalanceReportRow> _rows;

        public BalanceListPdfDocument(BalanceReportHeader header, IReadOnlyList<BalanceReportRow> rows)
        {
            _header = header;
            _rows = rows;
        }

        /// <summary>
        /// The document title metadata comes from the same ReportTitle that is printed in the page
        /// header.
        /// </summary>
        public DocumentMetadata GetMetadata() => PdfLayoutHelper.CreateMetadata(_header.ReportTitle);

        public void Compose(IDocumentContainer container)
        {
            container.Page(page =>
            {
                PdfLayoutHelper.ApplyDefaultPage(page, PageSizes.A4);
                // ContentFromRightToLeft makes the first defined column of each table sit on the
                // right, so code is rightmost and balance leftmost.
                page.Content()
                    .ContentFromRightToLeft()
                    .Column(column =>
                    {
                        column.Spacing(8);
                        column.Item().Element(c =>
                            PdfLayoutHelper.ComposeStandardReportHeader(
                                c, _header.ClientName, _header.ReportTitle, _header.ReportDate));
                        column.Item().Element(ComposeSummary);
                        column.Item().Element(ComposeTable);
                    });
            });
        }

        private void ComposeSummary(IContainer container)
        {
            container.Table(table =>
            {
                table.ColumnsDefinition(columns =>
                {
                    // Widths run 1:1:2, so the words column takes half the summary table and the
                    // label and amount columns take a quarter each.
                    columns.RelativeColumn(1);
                    columns.RelativeColumn(1);
                    columns.RelativeColumn(2);
                });

                table.Cell().Border(0.5f).Padding(3).Text("حسابات مدينة - عليه").Bold();
                // Receivable is shown before Payable and is formatted N2 in the current culture;
                // under an English culture 1234.5 becomes 1,234.50.
                table.Cell().Border(0.5f).Padding(3).Text(_header.Receivable.ToString("N2"));
                table.Cell().Border(0.5f).Padding(3).Text(_header.ReceivableText);

                table.Cell().Border(0.5f).Padding(3).Text("حسابات دائنه - لـــه").Bold();
                table.Cell().Border(0.5f).Padding(3).Text(_header.Payable.ToString("N2"));
                table.Cell().Border(0.5f).Padding(3).Text(_header.PayableText);
            });
        }

        private void ComposeTable(IContainer container)
        {
            container.Table(table =>
            {
                table.ColumnsDefinition(columns =>
                {
                    // Relative widths 1:3:1.5 give the name column 3/5.5 of the table width, about
                    // 55 percent.
                    columns.RelativeColumn(1);
                    columns.RelativeColumn(3);
                    columns.RelativeColumn(1.5f);
                });

                // The three header cells are added before the loop because QuestPDF fills table
                // cells in the order they are added, row by row in column order.
                PdfLayoutHelper.HeaderCell(table.Cell(), _header.CodeColumnTitle);
                PdfLayoutHelper.HeaderCell(table.Cell(), _header.NameColumnTitle);
                PdfLayoutHelper.HeaderCell(table.Cell(), _header.BalanceColumnTitle);

                // With an empty row list the table still prints its header row.
                foreach (var row in _rows)
                {
                    PdfLayoutHelper.BodyCell(table.Cell(), row.Code.ToString());
                    PdfLayoutHelper.BodyCell(table.Cell(), row.Name);
                    // A negative balance gets a light red background and a zero or positive one
                    // light green; for example -12.5 prints as -12.50 on red.
                    PdfLayoutHelper.BodyCell(
                        table.Cell(),
                        row.Balance.ToString("N2"),
                        row.Balance < 0 ? Colors.Red.Lighten4 : Colors.Green.Lighten4);
                }
            });
        }
    }
}
