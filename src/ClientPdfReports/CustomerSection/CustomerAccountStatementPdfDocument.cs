/*
 * Produces a landscape A4 customer account statement PDF with four sections: a standard header, a
 * one-line customer name table, a transaction table with one row per CustomerTransactionLog, and a
 * footer with the total in figures and in words. The constructor fixes the header object and the
 * transaction list, and only Compose reads them; it lays the sections out top to bottom in a
 * right-to-left column. Transactions print in the list's order. The running balance column shows
 * each log's stored Balance, and nothing is summed here, so the footer Total is whatever the
 * caller supplies.
 */
using ClientPdfReports.Common;
using Mongo.Precalculated.Customer;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace ClientPdfReports.CustomerSection
{
    public sealed class CustomerAccountStatementHeader
    {
        public string ClientName { get; init; }
        public string CustomerName { get; init; }
        public string ReportDate { get; init; }
        public float Total { get; init; }
        public string TotalByWords { get; init; }
    }

    public sealed class CustomerAccountStatementPdfDocument : IDocument
    {
        private readonly CustomerAccountStatementHeader _header;
        private readonly IReadOnlyList<CustomerTransactionLog> _items;

        public CustomerAccountStatementPdfDocument(CustomerAccountStatementHeader header, IReadOnlyList<CustomerTransactionLog> items)
        {
            _header = header;
            _items = items;
        }

        public DocumentMetadata GetMetadata() => PdfLayoutHelper.CreateMetadata("Customer Account Statement");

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
                                c, _header.ClientName, "كشف حساب عميل", _header.ReportDate));
                        // The label and the customer name sit in a two-column table sized 1:2 and
                        // are filled through PdfLayoutHelper.LabelValueRow.
                        column.Item().Table(t =>
                        {
                            t.ColumnsDefinition(c =>
                            {
                                c.RelativeColumn(1);
                                c.RelativeColumn(2);
                            });
                            PdfLayoutHelper.LabelValueRow(t, "اسم العميل", _header.CustomerName);
                        });
                        column.Item().Element(ComposeTable);
                        column.Item().Element(ComposeFooter);
                    });
            });
        }

        private void ComposeTable(IContainer container)
        {
            container.Table(table =>
            {
                table.ColumnsDefinition(columns =>
                {
                    columns.RelativeColumn(1.2f);
                    columns.RelativeColumn(1.5f);
                    columns.RelativeColumn(1f);
                    columns.RelativeColumn(1f);
                    columns.RelativeColumn(1f);
                    columns.RelativeColumn(2f);
                    columns.RelativeColumn(1.2f);
                });

                // The seven labels match the seven column definitions one for one. Adding a column
                // means adding a label here and a body cell in the loop at the same position;
                // otherwise later cells shift into the wrong columns.
                var headers = new[] { "كود المستند", "ملاحظات", "نوع العملية", "الرصيد المتحرك", "دائن", "مدين", "التاريخ" };
                foreach (var header in headers)
                    PdfLayoutHelper.HeaderCell(table.Cell(), header);

                foreach (var item in _items)
                {
                    PdfLayoutHelper.BodyCell(table.Cell(), item.Code.ToString());
                    // Notes use BodyCellRight while the other cells use BodyCell, and a null note
                    // becomes an empty string so the row keeps seven cells.
                    PdfLayoutHelper.BodyCellRight(table.Cell(), item.Notes ?? "");
                    PdfLayoutHelper.BodyCell(table.Cell(), item.Type);
                    PdfLayoutHelper.BodyCell(table.Cell(), item.Balance.ToString("N2"));
                    PdfLayoutHelper.BodyCell(table.Cell(), item.Credit.ToString("N2"));
                    PdfLayoutHelper.BodyCell(table.Cell(), item.Debit.ToString("N2"));
                    PdfLayoutHelper.BodyCell(table.Cell(), item.Date.ToString("yyyy-MM-dd"));
                }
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

                // Total is a float here and is formatted N2, so under an English culture 1500
                // becomes 1,500.00.
                table.Cell().Padding(3).Text(_header.Total.ToString("N2"));
                table.Cell().Padding(3).Text("الإجمالي").Bold();
                // The amount in words spans both columns beneath the figure.
                table.Cell().ColumnSpan(2).Padding(4).AlignCenter().Text(_header.TotalByWords);
            });
        }
    }
}
