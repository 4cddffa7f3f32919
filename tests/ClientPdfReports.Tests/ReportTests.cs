/*
 * Runs the report library end to end. Each document test builds a report from sample rows, writes
 * it through Generate to a new file under the client's folder, reopens it with PdfPig and checks
 * page size, text, embedded images and the colours of filled shapes. FillsOf and Hex turn PdfPig's
 * fill colours into hex strings, so shape counts can be compared with the palette colours in
 * QuestPDF.Helpers. The other tests cover the Excel commission export, image loading over HTTP and
 * from a client folder, and the naming of output paths, all under the test run's base directory.
 */
using System.Net;
using System.Net.Sockets;
using ClientModel.CustomerSection;
using ClientModel.EldalioSection.UPVCSegment.Assay;
using ClientModel.StockTransactionSection.Invoice;
using ClientModel.StockTransactionSection.Sales;
using ClientPdfReports.ClientSection;
using ClientPdfReports.Common;
using ClientPdfReports.CustomerSection;
using ClientPdfReports.EldalioSection;
using ClientPdfReports.SellerSection;
using ClientPdfReports.StockTransactionSection;
using ClientPdfReports.StockTransactionSection.Sales;
using ClosedXML.Excel;
using Mongo.Precalculated.Customer;
using QuestPDF.Fluent;
using QuestPDF.Infrastructure;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using Xunit;

namespace ClientPdfReports.Tests;

public class ReportTests
{
    /// <summary>
    /// All document tests write under ClientFiles/42, and the UPVC test places its unit picture in
    /// that same folder so the report can find it.
    /// </summary>
    private const int ClientId = 42;

    /// <summary>
    /// The document's type name is used as the report folder, so each report kind gets its own
    /// subfolder and every run gets a new file name. The caller owns the returned PdfDocument,
    /// which each test disposes with using.
    /// </summary>
    private static PdfDocument Generate(IDocument document)
    {
        // Runs before every write so the font substitutes are registered before any text is
        // measured. Calling it again only overwrites the same two entries.
        QuestPdfBootstrap.Initialize();
        var path = ReportPdfExporter.GetReportPath(ClientId, "tests", document.GetType().Name, "pdf");
        document.GeneratePdf(path);
        return PdfDocument.Open(path);
    }

    /// <summary>
    /// Paths with no fill colour are skipped instead of being compared.
    /// </summary>
    private static int FillsOf(Page page, string hex) =>
        page.Paths.Count(p => p.IsFilled && p.FillColor != null && Hex(p.FillColor.ToRGBValues()) == hex);

    /// <summary>
    /// PdfPig gives each component as a value from 0 to 1. Each is scaled to 0–255 and rounded,
    /// e.g. 0.933 × 255 = 237.9 → 238 → EE, so Grey.Lighten3 reads back as #EEEEEE.
    /// </summary>
    private static string Hex((double R, double G, double B) c) =>
        $"#{(int)Math.Round(c.R * 255):X2}{(int)Math.Round(c.G * 255):X2}{(int)Math.Round(c.B * 255):X2}";

    private static string Logo => Path.Combine(AppContext.BaseDirectory, "Assets", "company-logo.png");

    [Fact]
    public void BankAndSafeBalancesShowInLessOut()
    {
        using var pdf = Generate(new ClientMoneyTransactionSummaryPdfDocument(
            new LockerSummaryReportHeader { ClientName = "Client", ReportDate = "2026-12-11" },
            new[] { new LockerSummaryRow { Code = 7, ClientLocker = "Main safe", In = 1000, Out = 250.5f } }));

        var text = pdf.GetPage(1).Text;
        // 1000 is shown with a thousands separator and two decimals, and 1000 − 250.5 = 749.5 is
        // shown as 749.50, so the balance printed is In less Out.
        Assert.Contains("1,000.00", text);
        Assert.Contains("749.50", text);
    }

    [Fact]
    public void PurchaseInvoiceListsSupplierAndItems()
    {
        using var pdf = Generate(new PurchaseInvoicePdfDocument(
            new PurchaseInvoiceReportHeader { InvoiceCode = "PI-1001", ReleaseDate = new DateTime(2026, 12, 1), SupplierName = "Nile Supply", SupplierCode = "S-9", ClientName = "Client" },
            new[] { new PurchaseInvoiceItemReportModel { BarCode = "622001", ProductName = "Chair", ProductUnit = "pc", ItemPrice = 12.5f, Count = 3, Total = 37.5f } }));

        var page = pdf.GetPage(1);
        // 595 points is the width of A4 in portrait.
        Assert.Equal(595, page.Width, 0);
        Assert.Single(page.GetImages());
        foreach (var expected in new[] { "PI-1001", "2026-12-01", "Nile Supply", "S-9", "622001", "12.50", "37.50" })
            Assert.Contains(expected, page.Text);
    }

    [Fact]
    public void ReturnedSalesBillIsA5WithTotals()
    {
        using var pdf = Generate(new ReturnedSalesBillPdfDocument(
            new ReturnedSalesBillReportHeader { Code = "RS-5", SalesBillCode = "SB-77", CustomerCode = "C-1", CustomerName = "Omar", ReleaseDate = new DateTime(2026, 12, 2), Total = 150, MoneyWord = "one hundred fifty", ItemsCount = 2 },
            new[] { new ReturnedSalesBillDetailsReportModel { BarCode = "99", ProductName = "Lamp", ItemPrice = 75, Count = 2, Total = 150 } }));

        var page = pdf.GetPage(1);
        // A5 in portrait is 420 × 595 points, as set in PageSizes.A5.
        Assert.Equal((420, 595), (page.Width, page.Height));
        // Only the start of MoneyWord is matched.
        foreach (var expected in new[] { "RS-5", "SB-77", "75.00", "150.00", "one hundred", "2.00" })
            Assert.Contains(expected, page.Text);
    }

    [Fact]
    public void UpvcAssayPrintsAreaAndTheClientsUnitPicture()
    {
        // The report resolves "units/window.png" through LoadImageFromUrl against ClientFiles/42.
        // "units/none.png" is never created, so the second item has no picture.
        var clientFolder = Path.Combine(AppContext.BaseDirectory, "ClientFiles", ClientId.ToString(), "units");
        Directory.CreateDirectory(clientFolder);
        // Overwrite is on so that a rerun does not fail on the file left by the previous run.
        File.Copy(Logo, Path.Combine(clientFolder, "window.png"), true);
        var items = new[]
        {
            new UPVCAssayItemReportModel { UPVCUnit = "Sliding", Width = 120, Height = 150, Amount = 2, UPVCUnitImage = "units/window.png" },
            new UPVCAssayItemReportModel { UPVCUnit = "Fixed", Width = 100, Height = 100, Amount = 1, UPVCUnitImage = "units/none.png" }
        };

        using var pdf = Generate(new UpvcAssayPdfDocument(
            new UpvcAssayReportHeader { AssayCode = "AS-3", CustomerName = "Omar", ReleaseDate = "2026-12-03", Total = 12000, Subtotal = 11500, MoneyWord = "words", MeterTotal = "4.60", MeterMoney = "2500" },
            items, ClientId));

        Assert.Equal(4, pdf.NumberOfPages); // cover, items, contract terms, watermark
        var items2 = pdf.GetPage(2);
        // 3.60 is 1.20 × 1.50 × 2 and 1.00 is 1.00 × 1.00 × 1, so the expected area is width and
        // height over 100, times the amount.
        Assert.Contains("3.60", items2.Text);
        Assert.Contains("1.00", items2.Text);
        // The subtotal is expected with a thousands separator and no decimals.
        Assert.Contains("11,500", items2.Text);
        Assert.Equal(2, items2.GetImages().Count()); // the brand logo and the one unit picture found
        // The dash is expected in the text, while the missing none.png adds no image to the count.
        Assert.Contains("—", items2.Text);
    }

    [Fact]
    public void BalanceListColoursBySignAndGoesOnToASecondPage()
    {
        // Every third i (3, 6, …, 60) gets a negative balance, which gives 20 negative and 40
        // positive rows. These match the 20 Red.Lighten4 and 40 Green.Lighten4 fills counted
        // across both pages.
        var rows = Enumerable.Range(1, 60).Select(i => new BalanceReportRow { Code = 1000 + i, Name = "Name", Balance = i % 3 == 0 ? -i : i }).ToList();
        using var pdf = Generate(new BalanceListPdfDocument(
            new BalanceReportHeader { ClientName = "Client", ReportTitle = "Balances", ReportDate = "2026-12-11", Receivable = 10, ReceivableText = "ten", Payable = 5, PayableText = "five", NameColumnTitle = "Name" },
            rows));

        Assert.Equal(2, pdf.NumberOfPages);
        // The text of both pages is joined so that a code counts wherever it lands. The codes run
        // from 1001 to 1060.
        var text = string.Concat(pdf.GetPages().Select(p => p.Text));
        Assert.All(rows, row => Assert.Contains(row.Code.ToString(), text));
        Assert.Equal(20, pdf.GetPages().Sum(p => FillsOf(p, "#FFCDD2")));
        Assert.Equal(40, pdf.GetPages().Sum(p => FillsOf(p, "#C8E6C9")));
    }

    [Fact]
    public void BankCollectionPutsHeadersBeforeTheFirstCheckOnly()
    {
        // The first row has no CustomerBankCheckId, so it is a month summary. The two rows after
        // it are checks of that month, numbered 1 and 2 by i.
        using var pdf = Generate(new BankCollectionPdfDocument(
            new BankCollectionReportHeader { ClientName = "Client", ReportDate = "2026-12-11", Total = "9,000.00", TotalByWords = "nine thousand" },
            new[]
            {
                new BankCollectionReportModel { Year = 2026, Month = 11, Value = 9000, ValueByWords = "nine thousand" },
                new BankCollectionReportModel { CustomerBankCheckId = 1, i = 1, BankCheckNo = "CHK-001", DueDate = new DateTime(2026, 11, 5), Value = 4000 },
                new BankCollectionReportModel { CustomerBankCheckId = 2, i = 2, BankCheckNo = "CHK-002", DueDate = new DateTime(2026, 11, 20), Value = 5000 }
            }));

        var page = pdf.GetPage(1);
        // A width of 842 means A4 turned to landscape, since Landscape swaps 595 × 842.
        Assert.Equal(842, page.Width, 0);
        foreach (var expected in new[] { "2026", "9,000.00", "CHK-001", "2026-11-05", "4,000.00", "CHK-002", "5,000.00", "nine thousand" })
            Assert.Contains(expected, page.Text);
        // These counts fix how many cells are shaded in Grey.Lighten3 and Grey.Lighten4. A header
        // row repeated before the second check would raise them.
        Assert.Equal(6, FillsOf(page, "#EEEEEE"));
        Assert.Equal(1, FillsOf(page, "#F5F5F5"));
    }

    [Fact]
    public void CustomerAccountStatementListsTransactions()
    {
        using var pdf = Generate(new CustomerAccountStatementPdfDocument(
            new CustomerAccountStatementHeader { ClientName = "Client", CustomerName = "Omar", ReportDate = "2026-12-11", Total = 300, TotalByWords = "three hundred" },
            new[] { new CustomerTransactionLog { Code = 501, Date = new DateTime(2026, 11, 5), Type = "Sale", Debit = 500, Credit = 200, Balance = 300 } }));

        foreach (var expected in new[] { "501", "Sale", "300.00", "200.00", "500.00", "2026-11-05", "three hundred" })
            Assert.Contains(expected, pdf.GetPage(1).Text);
    }

    [Fact]
    public void SalesBillNumbersItemsAndPutsTotalsAtTheFoot()
    {
        // The prices are 1000, 2000 and 3000 and the totals are 5000, 10000 and 15000, so no
        // formatted amount is a bare 1, 2 or 3.
        var items = Enumerable.Range(1, 3).Select(i => new SalesBillDetailsReportModel { ProductName = "Item" + i, Count = 5, ItemPrice = 1000 * i, Total = 5000 * i }).ToList();
        using var pdf = Generate(new SalesBillPdfDocument(
            new SalesBillReportHeader { SalesBillCode = "SB-12", CustomerName = "Omar", SellerName = "Sami", ReleaseDate = new DateTime(2026, 12, 4), TotalBeforeDiscount = 6000, TotalAfterDiscount = 5500, ShipmentPrice = 100, AdditionalExpenses = 50, GrandTotal = 661000 },
            items));

        var page = pdf.GetPage(1);
        var words = page.GetWords().ToList();
        // Exactly one word each of 1, 2 and 3 may appear on the page: the row numbers.
        Assert.Equal(new[] { "1", "2", "3" }, words.Where(w => w.Text is "1" or "2" or "3").Select(w => w.Text).Order());
        Assert.Contains("SB-12", page.Text);
        // This bill prints its date with slashes, unlike the dashes checked in the other reports.
        Assert.Contains("2026/12/04", page.Text);
        // PdfPig measures y from the bottom of the page, so a Bottom under a third of the height
        // puts the grand total in the lower third.
        Assert.True(words.Single(w => w.Text == "661,000").BoundingBox.Bottom < page.Height / 3);
        // The bottom of the bounding box must lie below y = 1, so this filled band touches the
        // bottom edge of the page.
        Assert.Contains(page.Paths, p => p.IsFilled && p.GetBoundingRectangle()?.Bottom < 1 && Hex(p.FillColor!.ToRGBValues()) == "#5F9DAD");
    }

    [Fact]
    public void SellingCommissionWorkbookHasRowsAndPeriodOnlyWhenGiven()
    {
        var rows = new[] { new SellingCommissionRow { SellerCode = 7, SellerName = "Sami", TotalSales = 25000, TotalCommission = 750 } };
        var withPeriod = SellingCommissionExcelExporter.Export(
            new SellingCommissionReportHeader { ClientName = "Client", ReportDate = "2026-12-11", DateFrom = "2026-11-01", DateTo = "2026-11-30" }, rows, ClientId, "tests", "Commission");
        var withoutPeriod = SellingCommissionExcelExporter.Export(
            new SellingCommissionReportHeader { ClientName = "Client", ReportDate = "2026-12-11" }, rows, ClientId, "tests", "Commission");

        Assert.EndsWith(".xlsx", withPeriod);
        // Row 1 holds the client name and row 4 the period. Data starts at row 7, with the seller
        // code in column 1 and the commission in column 4.
        using (var workbook = new XLWorkbook(withPeriod))
        {
            var sheet = workbook.Worksheet("data");
            Assert.Equal("Client", sheet.Cell(1, 1).GetString());
            Assert.Contains("2026-11-01", sheet.Cell(4, 1).GetString());
            Assert.Equal(7, sheet.Cell(7, 1).GetValue<int>());
            Assert.Equal(750, sheet.Cell(7, 4).GetValue<double>());
        }
        using (var workbook = new XLWorkbook(withoutPeriod))
            Assert.True(workbook.Worksheet("data").Cell(4, 1).IsEmpty());
    }

    [Fact]
    public void LoadImageFromUrlFetchesHttpReadsTheClientFolderAndReturnsNullWhenMissing()
    {
        // Binding to port 0 lets the system pick a free port. The probe is stopped at once so that
        // HttpListener can take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        // Serves bytes 1, 2, 3 for /unit.png and a 404 for any other path. Close sends each
        // response. The task is not awaited.
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                if (context.Request.Url!.AbsolutePath == "/unit.png")
                    context.Response.OutputStream.Write(new byte[] { 1, 2, 3 });
                else
                    context.Response.StatusCode = 404;
                context.Response.Close();
            }
        });
        // Only client 43's folder holds door.png.
        Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "ClientFiles", "43", "units"));
        File.WriteAllBytes(Path.Combine(AppContext.BaseDirectory, "ClientFiles", "43", "units", "door.png"), new byte[] { 4, 5 });

        Assert.Equal(new byte[] { 1, 2, 3 }, ReportAssetLoader.LoadImageFromUrl($"http://127.0.0.1:{port}/unit.png", 43));
        // The 404 makes GetByteArrayAsync throw HttpRequestException, which the loader catches and
        // turns into null.
        Assert.Null(ReportAssetLoader.LoadImageFromUrl($"http://127.0.0.1:{port}/gone.png", 43));
        Assert.Equal(new byte[] { 4, 5 }, ReportAssetLoader.LoadImageFromUrl("units/door.png", 43));
        // The relative path is resolved against client 44's folder, which lacks the file.
        Assert.Null(ReportAssetLoader.LoadImageFromUrl("units/door.png", 44));
        // The path resolves into ClientFiles/43, which fails the StartsWith check against
        // ClientFiles/44/. The result is null even though the file exists.
        Assert.Null(ReportAssetLoader.LoadImageFromUrl("../43/units/door.png", 44));
    }

    [Fact]
    public void GetReportPathMakesTheFolderOfClientUserAndKindWithNewNames()
    {
        var first = ReportPdfExporter.GetReportPath(ClientId, "user-1", "Sales", "pdf");
        var second = ReportPdfExporter.GetReportPath(ClientId, "user-1", "Sales", "pdf");

        Assert.Equal(Path.Combine(AppContext.BaseDirectory, "ClientFiles", "42", "user-1", "Sales"), Path.GetDirectoryName(first));
        Assert.True(Directory.Exists(Path.GetDirectoryName(first)));
        // Each name carries a new Guid, so two calls within the same second still differ.
        Assert.NotEqual(first, second);
        Assert.Equal(".pdf", Path.GetExtension(first));
    }
}
