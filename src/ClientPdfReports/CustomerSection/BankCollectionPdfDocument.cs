/*
 * Builds a landscape A4 bank collection PDF from an ordered list of BankCollectionReportModel
 * items and a header that holds preformatted totals. ComposeRows walks the list in its given order
 * and decides for each item: an item with no CustomerBankCheckId becomes a grey year/month summary
 * box, and any other item becomes a one-row table of check details. Each detail row is its own
 * small table with the same column definitions. The column header line appears only on a detail
 * item whose i equals 1, so the caller's ordering and numbering decide where header lines show up.
 */
using ClientModel.CustomerSection;
using ClientPdfReports.Common;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace ClientPdfReports.CustomerSection
{
    public sealed class BankCollectionPdfDocument : IDocument
    {
        private readonly BankCollectionReportHeader _header;
        private readonly IReadOnlyList<BankCollectionReportModel> _items;

        public BankCollectionPdfDocument(BankCollectionReportHeader header, IReadOnlyList<BankCollectionReportModel> items)
        {
            _header = header;
            _items = items;
        }

        public DocumentMetadata GetMetadata() => PdfLayoutHelper.CreateMetadata("Bank Collection Report");

        public void Compose(IDocumentContainer container)
        {
            container.Page(page =>
            {
                PdfLayoutHelper.ApplyDefaultPage(page, PageSizes.A4.Landscape());
                page.Content()
                    .ContentFromRightToLeft()
                    .Column(column =>
                    {
                        column.Spacing(8);
                        column.Item().Element(c =>
                            PdfLayoutHelper.ComposeStandardReportHeader(
                                c, _header.ClientName, "تقرير تحصيل البنك", _header.ReportDate));
                        column.Item().Element(ComposeRows);
                        column.Item().Element(ComposeFooter);
                    });
            });
        }

        private void ComposeRows(IContainer container)
        {
            container.Column(column =>
            {
                foreach (var item in _items)
                {
                    // For example, the items [summary, check with i=1, check with i=2] render as a
                    // summary box, then a table with headers and one row, then a table with only a
                    // row.
                    if (!item.CustomerBankCheckId.HasValue)
                    {
                        column.Item().PaddingTop(6).Element(c => ComposeMonthSummary(c, item));
                    }
                    else
                    {
                        column.Item().Element(c => ComposeDetailRow(c, item));
                    }
                }
            });
        }

        private static void ComposeMonthSummary(IContainer container, BankCollectionReportModel item)
        {
            container
                .Background(Colors.Grey.Lighten4)
                .Border(0.5f)
                .Padding(6)
                .Column(col =>
                {
                    col.Item().Row(row =>
                    {
                        row.RelativeItem().Text($"السنة: {item.Year}");
                        row.RelativeItem().Text($"شهر: {item.Month}");
                        row.RelativeItem().Text($"المبلغ: {item.Value:N2}").Bold();
                    });
                    col.Item().PaddingTop(4).Text(item.ValueByWords);
                });
        }

        private static void ComposeDetailRow(IContainer container, BankCollectionReportModel item)
        {
            container.Table(table =>
            {
                table.ColumnsDefinition(columns =>
                {
                    // A fixed 30-point first column plus the same relative columns keeps the
                    // separately built detail tables aligned, as long as they have the same width.
                    columns.ConstantColumn(30);
                    columns.RelativeColumn(1.2f);
                    columns.RelativeColumn(1.2f);
                    columns.RelativeColumn(1f);
                    columns.RelativeColumn(1.5f);
                    columns.RelativeColumn(1.5f);
                });

                // Because i is nullable, a null i or any value other than 1 skips the header line.
                if (item.i == 1)
                {
                    foreach (var header in new[] { "م", "رقم الشيك", "تاريخ الإستحقاق", "المبلغ", "البنك", "الدائن" })
                        PdfLayoutHelper.HeaderCell(table.Cell(), header);
                }

                // Null text fields become empty strings, so each row still fills exactly six
                // cells.
                PdfLayoutHelper.BodyCell(table.Cell(), item.i?.ToString() ?? "");
                PdfLayoutHelper.BodyCell(table.Cell(), item.BankCheckNo ?? "");
                PdfLayoutHelper.BodyCell(table.Cell(), item.DueDate?.ToString("yyyy-MM-dd") ?? "");
                PdfLayoutHelper.BodyCell(table.Cell(), item.Value.ToString("N2"));
                PdfLayoutHelper.BodyCell(table.Cell(), item.BankNameAr ?? "");
                PdfLayoutHelper.BodyCellRight(table.Cell(), item.CustomerName ?? "");
            });
        }

        private void ComposeFooter(IContainer container)
        {
            container.Table(table =>
            {
                table.ColumnsDefinition(c =>
                {
                    c.RelativeColumn(2);
                    c.RelativeColumn(1);
                });

                // Total is already a string in the header, so it is printed here without number
                // formatting.
                table.Cell().Padding(3).Text(_header.Total);
                table.Cell().Padding(3).Text("الإجمالي").Bold();
                // TotalByWords spans both columns on a second row of its own.
                table.Cell().ColumnSpan(2).Padding(4).AlignCenter().Text(_header.TotalByWords);
            });
        }
    }
}
