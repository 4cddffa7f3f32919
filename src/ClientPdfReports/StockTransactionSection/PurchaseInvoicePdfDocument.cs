/*
 * Renders a purchase invoice as a QuestPDF document from a header record and a list of line items
 * passed to the constructor. QuestPDF calls GetMetadata for the document title and Compose for the
 * layout. Compose builds one A4 page of right-to-left content: a column with the header block
 * above the item table. Both blocks are drawn by private helpers that read the same readonly
 * fields, and shared styling and cell formatting come from PdfLayoutHelper.
 */
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using ClientPdfReports.Common;
using ClientModel.StockTransactionSection.Invoice;

namespace ClientPdfReports.StockTransactionSection
{
    public sealed class PurchaseInvoicePdfDocument : IDocument
    {
        private readonly PurchaseInvoiceReportHeader _header;
        private readonly IReadOnlyList<PurchaseInvoiceItemReportModel> _items;
        /// <summary>
        /// This initializer runs once per instance, before the constructor body; a null result only
        /// drops the logo from the header row.
        /// </summary>
        private readonly byte[]? _logoBytes = ReportAssetLoader.LoadImage("company-logo.png");
        /// <summary>
        /// Both arguments are stored by reference, and table rows follow the order of the items
        /// list.
        /// </summary>
        public PurchaseInvoicePdfDocument(
            PurchaseInvoiceReportHeader header,
            IReadOnlyList<PurchaseInvoiceItemReportModel> items)
        {
            _header = header;
            _items = items;
        }
        /// <summary>
        /// The title joins the invoice code to the text, so code INV-7 gives "Purchase Invoice
        /// INV-7".
        /// </summary>
        public DocumentMetadata GetMetadata() =>
            PdfLayoutHelper.CreateMetadata(
                "Purchase Invoice " + _header.InvoiceCode
            );
        public void Compose(IDocumentContainer container)
        {
            container.Page(page =>
            {
                PdfLayoutHelper.ApplyDefaultPage(page, PageSizes.A4);

                // Right-to-left flow mirrors the layout: the first row item sits at the right
                // edge, so company info lands right of the logo and the barcode column is
                // rightmost.
                page.Content()
                    .ContentFromRightToLeft()
                    .Column(column =>
                    {
                        column.Spacing(6);

                        column.Item()
                            .Element(ComposeHeader);

                        column.Item()
                            .Element(ComposeTable);
                    });
            });
        }
        private void ComposeHeader(IContainer container)
        {
            container.Column(col =>
            {
                col.Item().Row(row =>
                {
                    row.RelativeItem().Column(companyInfo =>
                    {
                        companyInfo.Item()
                            .AlignCenter()
                            .Text(_header.ClientName)
                            .Bold()
                            .FontSize(14);

                        companyInfo.Item()
                            .AlignCenter()
                            .Text(PdfLayoutHelper.CompanyLine1)
                            .FontSize(9);

                        companyInfo.Item()
                            .AlignCenter()
                            .Text("المدينة - شارع المثال")
                            .FontSize(9);
                    });

                    // Without a logo, the company info item takes the full row width and stays
                    // centered.
                    if (_logoBytes != null)
                    {
                        // The logo has a fixed 90-wide, 70-high box, and FitArea scales the image
                        // into it.
                        row.ConstantItem(90)
                            .Height(70)
                            .Image(_logoBytes)
                            .FitArea();
                    }
                });

                col.Item()
                    .PaddingTop(6)
                    .Table(table =>
                    {
                        // The four label/value pairs below fill four equal columns in call order.
                        table.ColumnsDefinition(c =>
                        {
                            c.RelativeColumn(1);
                            c.RelativeColumn(1);
                            c.RelativeColumn(1);
                            c.RelativeColumn(1);
                        });

                        PdfLayoutHelper.LabelValueRow(table, "كود الفاتورة", _header.InvoiceCode);
                        PdfLayoutHelper.LabelValueRow(table, "تاريخ الإصدار", _header.ReleaseDate.ToString("yyyy-MM-dd"));
                        PdfLayoutHelper.LabelValueRow(table, "اسم المورد", _header.SupplierName);
                        PdfLayoutHelper.LabelValueRow(table, "كود المورد", _header.SupplierCode);
                    });
            });
        }
        private void ComposeTable(IContainer container)
        {
            container.Table(table =>
            {
                // The relative widths total 8.7 parts, so barcode gets about 14%, product about
                // 29% and each remaining column about 11.5%.
                table.ColumnsDefinition(columns =>
                {
                    columns.RelativeColumn(1.2f);
                    columns.RelativeColumn(2.5f);
                    columns.RelativeColumn(1);
                    columns.RelativeColumn(1);
                    columns.RelativeColumn(1);
                    columns.RelativeColumn(1);
                    columns.RelativeColumn(1);
                });

                var headers = new[]
                {
                     "الباركود",
                     "المنتج",
                     "الوحدة",
                     "السعر",
                     "الخصم",
                     "العدد",
                     "الإجمالي"
                };

                // Cells fill row by row, so these seven header cells form the first row. Each item
                // must add exactly seven cells, or later rows shift out of their columns.
                foreach (var h in headers)
                    PdfLayoutHelper.HeaderCell(table.Cell(), h);

                foreach (var item in _items)
                {
                    // A null barcode becomes an empty cell so the row still has seven cells.
                    PdfLayoutHelper.BodyCell(table.Cell(),
                    item.BarCode ?? "");

                    // The product name uses the right-aligned cell variant, unlike the other
                    // columns.
                    PdfLayoutHelper.BodyCellRight(table.Cell(),
                    item.ProductName);

                    PdfLayoutHelper.BodyCell(table.Cell(),
                    item.ProductUnit);

                    // N2 gives two decimals with group separators from the current culture; with
                    // en-US, 1234.5 prints as "1,234.50" and a count of 3 as "3.00".
                    PdfLayoutHelper.BodyCell(table.Cell(),
                    item.ItemPrice.ToString("N2"));

                    PdfLayoutHelper.BodyCell(table.Cell(),
                    item.ItemDiscount.ToString("N2"));

                    PdfLayoutHelper.BodyCell(table.Cell(),
                    item.Count.ToString("N2"));

                    PdfLayoutHelper.BodyCell(table.Cell(),
                    item.Total.ToString("N2"));
                }
            });
        }
    }
}
