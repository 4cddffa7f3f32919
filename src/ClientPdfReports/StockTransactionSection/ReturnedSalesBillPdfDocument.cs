/*
 * Renders a returned sales bill as a right-to-left PDF on A5 pages using QuestPDF. The constructor
 * stores the header and the item list, and the compose methods only read them. Compose stacks
 * three parts in order: the header block with its labelled fields and an optional logo, an item
 * table with one row per item, and a footer with the total, the amount in words and the item
 * count. The document title in the metadata comes from the header code.
 */
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using ClientPdfReports.Common;
using ClientModel.StockTransactionSection.Sales;

namespace ClientPdfReports.StockTransactionSection
{
    public sealed class ReturnedSalesBillPdfDocument : IDocument
    {
        private readonly ReturnedSalesBillReportHeader _header;
        private readonly IReadOnlyList<ReturnedSalesBillDetailsReportModel> _items;
        /// <summary>
        /// The logo is loaded once for each instance; when it is null, the header row has no image
        /// and the label table takes the full width.
        /// </summary>
        private readonly byte[]? _logoBytes = ReportAssetLoader.LoadImage("company-logo.png");
        public ReturnedSalesBillPdfDocument(
            ReturnedSalesBillReportHeader header,
            IReadOnlyList<ReturnedSalesBillDetailsReportModel> items)
        {
            _header = header;
            _items = items;
        }
        /// <summary>
        /// A header code of "R-15" gives the title "Returned Sales Bill R-15".
        /// </summary>
        public DocumentMetadata GetMetadata() =>
            PdfLayoutHelper.CreateMetadata(
                "Returned Sales Bill " + _header.Code
            );
        public void Compose(IDocumentContainer container)
        {
            container.Page(page =>
            {
                PdfLayoutHelper.ApplyDefaultPage(page, PageSizes.A5);

                page.Content()
                    .ContentFromRightToLeft()
                    .Column(column =>
                    {
                        // Puts 6 points between the three parts, and the footer gets 8 more points
                        // of top padding.
                        column.Spacing(6);

                        column.Item().Element(ComposeHeader);
                        column.Item().Element(ComposeTable);
                        column.Item().PaddingTop(8).Element(ComposeFooter);
                    });
            });
        }
        private void ComposeHeader(IContainer container)
        {
            container.Column(col =>
            {
                col.Item()
                    .AlignCenter()
                    .Text("مستند مرتجع بيع")
                    .Bold()
                    .FontSize(14);

                // The label table is a relative item, so it takes whatever width the 80-point logo
                // slot leaves.
                col.Item().Row(row =>
                {
                    row.RelativeItem().Table(table =>
                    {
                        table.ColumnsDefinition(c =>
                        {
                            c.RelativeColumn(1);
                            c.RelativeColumn(1);
                        });

                        PdfLayoutHelper.LabelValueRow(table, "كود مستند المرتجع", _header.Code);
                        PdfLayoutHelper.LabelValueRow(table, "التاريخ", _header.ReleaseDate.ToString("yyyy-MM-dd"));
                        PdfLayoutHelper.LabelValueRow(table, "كود فاتورة البيع", _header.SalesBillCode);
                        PdfLayoutHelper.LabelValueRow(table, "كود العميل", _header.CustomerCode);
                        PdfLayoutHelper.LabelValueRow(table, "اسم العميل", _header.CustomerName);
                    });

                    if (_logoBytes != null)
                    {
                        // FitArea scales the logo to fit inside an 80 by 70 box.
                        row.ConstantItem(80).Height(70).Image(_logoBytes).FitArea();
                    }
                });
            });
        }
        private void ComposeTable(IContainer container)
        {
            container.Table(table =>
            {
                // The relative widths add up to 7.8, so the product name column gets 3/7.8 of the
                // width, about 38%.
                table.ColumnsDefinition(columns =>
                {
                    columns.RelativeColumn(1.1f);
                    columns.RelativeColumn(1);
                    columns.RelativeColumn(1.2f);
                    columns.RelativeColumn(3);
                    columns.RelativeColumn(1.5f);
                });

                // Each table.Cell() call takes the next free slot, so these five labels and the
                // five cells added per item must stay in the same order as the column definitions.
                var headers = new[]
                {
                    "القيمة",
                    "السعر",
                    "الكمية",
                    "الصنف",
                    "الباركود"
                };

                foreach (var h in headers)
                    PdfLayoutHelper.HeaderCell(table.Cell(), h);

                // With an empty item list, the table shows only the header row.
                foreach (var item in _items)
                {
                    PdfLayoutHelper.BodyCell(table.Cell(),
                    item.Total.ToString("N2"));

                    PdfLayoutHelper.BodyCell(table.Cell(),
                    item.ItemPrice.ToString("N2"));

                    // The N2 format gives two decimals and group separators, so a count of 2
                    // prints as "2.00" and 1234.5 prints as "1,234.50" in a culture that uses
                    // commas.
                    PdfLayoutHelper.BodyCell(table.Cell(),
                    item.Count.ToString("N2"));

                    PdfLayoutHelper.BodyCellRight(table.Cell(),
                    item.ProductName);

                    // A null barcode becomes an empty string so the fifth slot is still filled;
                    // otherwise the next item's cells would shift into the wrong columns.
                    PdfLayoutHelper.BodyCell(table.Cell(),
                    item.BarCode ?? "");
                }
            });
        }
        private void ComposeFooter(IContainer container)
        {
            container.Table(table =>
            {
                // The footer cells fill rows of two slots, value then label, with the value column
                // twice as wide as the label column.
                table.ColumnsDefinition(c =>
                {
                    c.RelativeColumn(2);
                    c.RelativeColumn(1);
                });

                table.Cell()
                    .Padding(2)
                    .Text(_header.Total.ToString("N2"));

                table.Cell()
                    .Padding(2)
                    .Text("إجمالي المطلوب")
                    .Bold();

                // Spanning both columns puts the amount in words on its own row, between the total
                // and the item count.
                table.Cell()
                    .ColumnSpan(2)
                    .Padding(4)
                    .AlignCenter()
                    .Text(_header.MoneyWord);

                table.Cell()
                    .Padding(2)
                    .Text(_header.ItemsCount.ToString("N2"));

                table.Cell()
                    .Padding(2)
                    .Text("عدد الأصناف")
                    .Bold();
            });
        }
    }
}
