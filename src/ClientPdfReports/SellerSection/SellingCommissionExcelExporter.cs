/*
 * Writes a selling commission report to a new xlsx workbook with ClosedXML and returns the path it
 * was saved to. Export gets the destination from ReportPdfExporter.GetReportPath, then fills one
 * right-to-left sheet with title lines, a header row and one row per SellingCommissionRow. Finally
 * it sizes the columns and saves the file.
 */
using ClosedXML.Excel;

namespace ClientPdfReports.SellerSection
{
    public sealed class SellingCommissionRow
    {
        public int SellerCode { get; init; }
        public string SellerName { get; init; }
        public float TotalSales { get; init; }
        public float TotalCommission { get; init; }
    }

    public sealed class SellingCommissionReportHeader
    {
        public string ClientName { get; init; }
        public string ReportDate { get; init; }
        public string DateFrom { get; init; }
        public string DateTo { get; init; }
    }

    public static class SellingCommissionExcelExporter
    {
        public static string Export(
            SellingCommissionReportHeader header,
            IReadOnlyList<SellingCommissionRow> rows,
            int clientId,
            string clientUserId,
            string reportFolderName)
        {
            QuestPdfBootstrap.Initialize();

            var fullPath = ReportPdfExporter.GetReportPath(clientId, clientUserId, reportFolderName, "xlsx");
            using var workbook = new XLWorkbook();
            var worksheet = workbook.Worksheets.Add("data");
            worksheet.RightToLeft = true;

            worksheet.Cell(1, 1).Value = header.ClientName;
            worksheet.Cell(2, 1).Value = "تقرير عمولة البيع";
            worksheet.Cell(3, 1).Value = "تاريخ إصدار التقرير: " + header.ReportDate;
            // The period line is written only when DateFrom has visible text; DateTo is not
            // checked, and a null DateTo concatenates as empty.
            if (!string.IsNullOrWhiteSpace(header.DateFrom))
            {
                worksheet.Cell(4, 1).Value = "الفترة من " + header.DateFrom + " إلي " + header.DateTo;
            }

            // Row 5 is always left blank as a spacer, and row 4 may be blank too, so the header
            // always sits on row 6.
            var headerRow = 6;
            worksheet.Cell(headerRow, 1).Value = "كود";
            worksheet.Cell(headerRow, 2).Value = "اسم البائع";
            worksheet.Cell(headerRow, 3).Value = "إجمالي المبيعات";
            worksheet.Cell(headerRow, 4).Value = "عمولة البيع";

            // Data starts directly below the header, so three rows land on rows 7, 8 and 9.
            var rowIndex = headerRow + 1;
            foreach (var row in rows)
            {
                worksheet.Cell(rowIndex, 1).Value = row.SellerCode;
                worksheet.Cell(rowIndex, 2).Value = row.SellerName;
                worksheet.Cell(rowIndex, 3).Value = row.TotalSales;
                worksheet.Cell(rowIndex, 4).Value = row.TotalCommission;
                rowIndex++;
            }

            // Sizing runs after every cell is written, so the widths fit the longest value in each
            // column.
            worksheet.Columns().AdjustToContents();
            workbook.SaveAs(fullPath);
            return fullPath;
        }
    }
}
