// What a caller of ClientPdfReports does: set the engine up, write a balance list PDF and a selling commission workbook.
using ClientPdfReports;
using ClientPdfReports.Common;
using ClientPdfReports.SellerSection;
using QuestPDF.Fluent;

// Called first, before any document is built or any file is written.
QuestPdfBootstrap.Initialize();

// The header gives each total both as a number and as wording. Here Receivable 1500 and Payable
// 320.5 mirror the positive and negative balances of the two rows.
var balances = new BalanceListPdfDocument(
    new BalanceReportHeader
    {
        ClientName = "شركة المثال",
        ReportTitle = "أرصدة العملاء",
        ReportDate = "2026-12-11",
        Receivable = 1500,
        ReceivableText = "ألف وخمسمائة جنيه",
        Payable = 320.5f,
        PayableText = "ثلاثمائة وعشرون جنيها ونصف",
        NameColumnTitle = "العميل"
    },
    new[]
    {
        new BalanceReportRow { Code = 101, Name = "أحمد علي", Balance = 1500 },
        new BalanceReportRow { Code = 102, Name = "محمود حسن", Balance = -320.5f }
    });
// The same 1 and "example-user" arguments go to the workbook export below, and each call names its
// own report.
var pdfPath = ReportPdfExporter.GetReportPath(1, "example-user", "BalanceList", "pdf");
// GeneratePdf lays the document out and writes it to that path.
balances.GeneratePdf(pdfPath);
Console.WriteLine(pdfPath);

// Export writes the workbook itself and returns its path, which is then printed.
var workbookPath = SellingCommissionExcelExporter.Export(
    new SellingCommissionReportHeader { ClientName = "شركة المثال", ReportDate = "2026-12-11", DateFrom = "2026-11-01", DateTo = "2026-11-30" },
    new[] { new SellingCommissionRow { SellerCode = 7, SellerName = "سعيد", TotalSales = 25000, TotalCommission = 750 } },
    1, "example-user", "SellingCommission");
Console.WriteLine(workbookPath);
