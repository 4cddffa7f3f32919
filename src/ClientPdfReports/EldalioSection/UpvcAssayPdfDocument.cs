/*
 * Builds a multi-page A4 PDF of a uPVC assay with QuestPDF: a cover image page, then a
 * right-to-left page of customer header, one block per item and price totals, then a fixed list of
 * contract terms with signature boxes, and an optional final watermark page. `Compose` sets up the
 * pages in that order, and each page's content is delegated to private `Compose*` methods. The
 * cell-style helpers at the bottom (`GrayLabelCell`, `ValueCell` and the others) give the tables
 * one shared look. Unit images are fetched per item through `LoadUnitImage`, which memoises
 * results per URL in an instance cache, so one document instance fetches each distinct image once.
 */
using ClientModel.EldalioSection.UPVCSegment.Assay;
using QuestPDF.Elements.Table;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace ClientPdfReports.EldalioSection;

public sealed class UpvcAssayPdfDocument : IDocument
{
    /// <summary>
    /// Width of the image column beside each item table; the bordered image box inside it is 8
    /// points narrower to leave room for its right padding.
    /// </summary>
    private const float ItemImageWidth = 172;
    private const float ItemImageHeight = 132;
    private const float RowHeight = 22;

    private readonly UpvcAssayReportHeader _header;
    private readonly IReadOnlyList<UPVCAssayItemReportModel> _items;
    /// <summary>
    /// Keys ignore case, so URLs that differ only in letter case share one entry; null results are
    /// stored too.
    /// </summary>
    private readonly Dictionary<string, byte[]?> _unitImageCache = new(StringComparer.OrdinalIgnoreCase);
    private readonly int _clientId;

    /// <summary>
    /// Field initialisers run for every new instance, so each document loads its static assets once
    /// when constructed; any of them may be null and is then skipped or left blank.
    /// </summary>
    private readonly byte[]? _coverBytes = ReportAssetLoader.LoadImage("upvc-cover.png");
    private readonly byte[]? _brandLogoBytes = ReportAssetLoader.LoadImage("upvc-brand-logo.png");
    private readonly byte[]? _watermarkBytes = ReportAssetLoader.LoadImage("upvc-watermark.png");

    /// <summary>
    /// Printed in this order as numbered rows on the terms page; the numbering comes from the array
    /// index, so reordering the entries renumbers them.
    /// </summary>
    private static readonly string[] ContractTerms =
    {
        "يتم التعاقد بدفع 70%و 25% قبل التوريد ب ٤٨ ساعه و 5% يوم التركيب والاستلام",
        "يتم الدفع من خلال مقر الشركه او الإيداع على رقم الحساب البنك الأهلي المصري 0000000000000000000 / او فودافون كاش و يضاف قيمة %1 في حاله التحويل على المبلغ المحول او على insta pay",
        "يتم التسليم في مده اقصاها ٤٥ يوم عمل غير شامله الإجازات الإسبوعيه والإجازات الرسميه ، ويتم احتساب مده التنفيذ من تاريخ سداد 70% من اجمالي قيمة التعاقد واعتماد العميل للمقايسه التنفيذيه",
        "في حالة الغاء التعاقد قبل البدء فى التنفيذ يتم خصم %10 من اجمالي الطلبية وفي حاله الإلغاء بعد التنفيذ يتم خصم قيمه التكلفه",
        "في حاله عدم استكمال العميل لدفعه التعاقد من الممكن ان يتغير سعر البيع طبقا للتغير في سعر الدولار او سعر الخامات",
        "امضاء العميل على المقايسة التنفيذية بمثابة موافقة على المواصفات و نوعية الزجاج و لون القطاع , و في حالة اي تغير يتحمل العميل التكلفة الجديده",
        "على العميل الالتزام بتوفير العوامل المساعدة للتركيب في الموقع ( إضاءة والكهرباء , تظبيط الفتحات والجلسة المطلوبة للتركيب ) وفي حالة عدم توافرها اثناء تواجد طاقم التركيب يتحمل العميل تكلفه تركيب جديدة اضافيه وتحديد موعد جديد طبقا لظروف العمل",
        "على العميل الالتزام بالتواجد فى الموقع الإستلام أو أحد من طرفه وفى حالة عدم تواجد العميل والإمضاء بالإستلام فالشركة غير مسئولة عن اى ملاحظات بعد التركيب",
        "التشوين مسئوليه العميل بعد الدور الخامس ",
        "في حاله تأخر العميل في الإستلام عن الفتره المتفق عليها في العقد سيتم المحاسبه بالأسعار الجديده و ترحيل الطلبيه للمخزن و الشركه غير مسئوله عن أي تلفيات و يتم إضافه غرامه %1 من اجمالي الطلبية عن كل أسبوع و في حاله تأخير الشركه يسترد العميل نفس القيمه عن كل اسبوع تأخير",
        "تم تصنيع جميع الوحدات من ابواب وشبابيك يو بى فى سى اقل 1 سم فى العرض والإرتفاع من مقاس الفتحة لكى نتمكن من التركيب بالميزان والعزل بالفوم وفى حالة وجود عدم تطابق فى مقاسات الفتحة عند اكثر من نقطه يتم التصنيع على المقاس الأصغر وتقليل 1سم",
    };

    public UpvcAssayPdfDocument(
        UpvcAssayReportHeader header,
        IReadOnlyList<UPVCAssayItemReportModel> items,
        int clientId)
    {
        _header = header;
        _items = items;
        _clientId = clientId;
    }

    public DocumentMetadata GetMetadata() =>
        new() { Title = $"UPVC Assay {_header.AssayCode}", Author = "Bravenia Solutions" };

    public void Compose(IDocumentContainer container)
    {
        // Cover page: a blank page still appears when no cover image loaded, because the page is
        // added before the null check in ComposeCoverPageOnly.
        container.Page(page =>
        {
            page.Size(PageSizes.A4);
            page.MarginHorizontal(18, Unit.Point);
            page.MarginVertical(10, Unit.Point);
            page.Content().Element(ComposeCoverPageOnly);
        });

        container.Page(page =>
        {
            page.Size(PageSizes.A4);
            page.MarginHorizontal(21, Unit.Point);
            page.MarginVertical(13, Unit.Point);
            page.DefaultTextStyle(x => x.FontFamily(PdfFonts.Arabic).FontSize(9.75f));

            // Right-to-left direction applies to every row and table below, so first-declared row
            // items and table columns sit at the right edge. The column flows across as many pages
            // as the items need.
            page.Content()
                .ContentFromRightToLeft()
                .Column(column =>
                {
                    column.Spacing(2);
                    column.Item().PaddingBottom(6).Element(ComposeReportHeader);
                    // Each item gets its own column entry, so a page break falls between item
                    // blocks or inside one, as QuestPDF lays them out.
                    foreach (var item in _items)
                        column.Item().Element(c => ComposeItemBlock(c, item));
                    column.Item().PaddingTop(6).Element(ComposeTotals);
                });
        });

        container.Page(page =>
        {
            page.Size(PageSizes.A4);
            page.MarginHorizontal(21, Unit.Point);
            page.MarginVertical(13, Unit.Point);
            page.DefaultTextStyle(x => x.FontFamily(PdfFonts.Arabic).FontSize(9.75f));
            page.Content().ContentFromRightToLeft().Element(ComposeContractTerms);
        });

        // The watermark page is added only when its asset loaded; otherwise the document ends on
        // the terms page.
        if (_watermarkBytes is not null)
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A4);
                page.Margin(10, Unit.Point);
                page.Content().AlignCenter().Image(_watermarkBytes).FitArea();
            });
        }
    }

    private void ComposeCoverPageOnly(IContainer container)
    {
        if (_coverBytes is null)
            return;
        container
            .AlignCenter()
            .AlignMiddle()
            .Image(_coverBytes)
            .FitArea();
    }

    private void ComposeReportHeader(IContainer container)
    {
        // Under right-to-left layout the info table fills the right side and the fixed 136-point
        // logo sits on the left; without a logo the table takes the full width.
        container.Row(row =>
        {
            row.RelativeItem().Element(ComposeCustomerInfoTable);
            if (_brandLogoBytes is not null)
            {
                row.ConstantItem(136)
                    .Height(102)
                    .PaddingRight(4)
                    .Image(_brandLogoBytes)
                    .FitArea();
            }
        });
    }

    private void ComposeCustomerInfoTable(IContainer container)
    {
        // Four columns, label/value/label/value, so each InfoRow call fills exactly one table row.
        container.Table(table =>
        {
            table.ColumnsDefinition(c =>
            {
                c.RelativeColumn(1.05f);
                c.RelativeColumn(1.35f);
                c.RelativeColumn(1.1f);
                c.RelativeColumn(1.5f);
            });

            InfoRow(table, "كود العميل :", _header.CustomerCode, "عنوان العميل :", _header.CustomerAddress);
            InfoRow(table, "اسم العميل :", _header.CustomerName, "كود المقايسة :", _header.AssayCode);
            InfoRow(table, "تليفون العميل :", _header.CustomerPhone, "نوع القطاع :", _header.PriceListNotes);
            InfoRow(table, "تاريخ المقايسة :", _header.ReleaseDate, "اسم البائع:", _header.SellerName);
        });
    }

    private void ComposeItemBlock(IContainer container, UPVCAssayItemReportModel item)
    {
        container
            .PaddingBottom(5)
            .Column(col =>
            {
                // A light grey strip 12 points tall marks the start of each item block.
                col.Item().Height(12).Background(Colors.Grey.Lighten3);
                col.Item().PaddingTop(2).Row(row =>
                {
                    row.RelativeItem().Element(c => ComposeItemDataTable(c, item));
                    // 172 minus 8 points of right padding leaves 164 points, matching the box
                    // width set in ComposeUnitImage.
                    row.ConstantItem(ItemImageWidth).PaddingRight(8).Element(c => ComposeUnitImage(c, item));
                });
            });
    }

    private void ComposeUnitImage(IContainer container, UPVCAssayItemReportModel item)
    {
        var img = LoadUnitImage(item.UPVCUnitImage);
        var box = container
            .Width(ItemImageWidth - 8)
            .Height(ItemImageHeight)
            .Border(0.75f)
            .BorderColor(Colors.Grey.Darken1)
            .Background(Colors.White)
            .Padding(5);

        // Without an image a dash placeholder keeps the box at its fixed size, so item blocks stay
        // the same height either way.
        if (img is not null)
            box.AlignCenter().AlignMiddle().Image(img).FitArea();
        else
            box.AlignMiddle().AlignCenter().Text("—").FontSize(8).FontColor(Colors.Grey.Medium);
    }

    private void ComposeItemDataTable(IContainer container, UPVCAssayItemReportModel item)
    {
        // Example: width 120, height 150 and amount 2 give 120 × 150 × 2 / 10000 = 3.6, printed as
        // "3.60".
        var area = item.Width * item.Height * item.Amount / 10000f;

        container.Table(table =>
        {
            // Six columns; every row below adds cells whose spans total six, for instance 1 + 2 +
            // 1 + 2 or 1 + 5. Tables place cells in order, so changing a span without adjusting
            // its neighbours shifts all later cells.
            table.ColumnsDefinition(c =>
            {
                c.ConstantColumn(54);
                c.RelativeColumn(1.35f);
                c.ConstantColumn(70);
                c.RelativeColumn(0.95f);
                c.ConstantColumn(54);
                c.RelativeColumn(0.95f);
            });

            table.Cell().Element(GrayLabelCell).Text("الوحدة");
            table.Cell().ColumnSpan(2).Element(ValueCell).AlignLeft().Text(item.UPVCUnit ?? "");

            table.Cell().Element(GrayLabelCell).Text("مساحة الوحدة");
            table.Cell().ColumnSpan(2).Element(ValueCell).Text(area.ToString("N2"));

            table.Cell().Element(GrayLabelCell).Text("العرض");
            table.Cell().Element(ValueCell).Text(item.Width.ToString("N2"));
            table.Cell().Element(GrayLabelCell).Text("الطول");
            table.Cell().Element(ValueCell).Text(item.Height.ToString("N2"));
            table.Cell().Element(GrayLabelCell).Text("العدد");
            table.Cell().Element(ValueCell).Text(item.Amount.ToString());

            table.Cell().Element(GrayLabelCell).Text("لون الوحدة");
            table.Cell().ColumnSpan(5).Element(ValueCell).AlignLeft().Text(item.UPVCUnitColor ?? "");

            table.Cell().Element(GrayLabelCell).Text("الزجاج");
            table.Cell().ColumnSpan(5).Element(ValueCell).AlignLeft().Text(item.Glass ?? "");

            table.Cell().Element(GrayLabelCell).Text("نوع السلك");
            table.Cell().ColumnSpan(2).Element(ValueCell).AlignLeft().Text(item.SilkType ?? "");
            // The cell is always added, empty when HasArch is false, so the row still totals six
            // columns.
            table.Cell().ColumnSpan(3).Element(ValueCell).AlignLeft().Text(item.HasArch ? "له دوران" : "");

            table.Cell().Element(GrayLabelCell).Text("ملاحظات");
            table.Cell().ColumnSpan(5).Element(ValueCell).AlignLeft().Text(item.Notes ?? "");
        });
    }

    private void ComposeTotals(IContainer container)
    {
        container.Table(table =>
        {
            // Two columns, so each TotalRow call is one row; Total and Subtotal use "N0" and print
            // with no decimals, while the other three values are shown as given.
            table.ColumnsDefinition(c => { c.RelativeColumn(1.2f); c.RelativeColumn(3); });
            TotalRow(table, "السعر قبل الخصم :", _header.Total.ToString("N0"));
            TotalRow(table, "السعر بعد الخصم :", _header.Subtotal.ToString("N0"));
            TotalRow(table, "المطلوب دفعه بالحروف :", _header.MoneyWord);
            TotalRow(table, "إجمالي عدد الأمتار", _header.MeterTotal);
            TotalRow(table, "متوسط سعر المتر", _header.MeterMoney);
        });
    }

    private void ComposeContractTerms(IContainer container)
    {
        container.Table(table =>
        {
            table.ColumnsDefinition(c =>
            {
                // The number column reuses RowHeight (22 points) as its width.
                c.ConstantColumn(RowHeight);
                c.RelativeColumn();
            });

            table.Cell().ColumnSpan(2).Element(TermsHeaderCell).Text("شروط التعاقد");

            for (var i = 0; i < ContractTerms.Length; i++)
            {
                // Numbers start at 1 by adding one to the zero-based index; MinHeight lets long
                // terms wrap and grow the row beyond 22 points.
                table.Cell().Element(c => c.MinHeight(RowHeight).PaddingVertical(2).AlignTop()).Text($"{i + 1}-");
                table.Cell()
                    .Element(c => c.MinHeight(RowHeight).PaddingVertical(2))
                    .Text(ContractTerms[i]);
            }

            // A nested three-column table spans both outer columns: one row of three labels, then
            // three empty 42-point bordered boxes left for signatures.
            table.Cell()
                .ColumnSpan(2)
                .PaddingTop(10)
                .Table(sign =>
                {
                    sign.ColumnsDefinition(c =>
                    {
                        c.RelativeColumn();
                        c.RelativeColumn(2);
                        c.RelativeColumn();
                    });
                    sign.Cell().Element(GrayLabelCell).AlignCenter().Text("توقيع العميل");
                    sign.Cell().Element(GrayLabelCell).AlignCenter().Text("توقيع مسئول المبيعات");
                    sign.Cell().Element(GrayLabelCell).AlignCenter().Text("توقيع الإدارة");
                    sign.Cell().Height(42).Border(0.5f);
                    sign.Cell().Height(42).Border(0.5f);
                    sign.Cell().Height(42).Border(0.5f);
                });
        });
    }

    /// <summary>
    /// Blank or whitespace URLs return null without touching the cache. Otherwise the first call
    /// for a URL fetches it with the client id and stores the result even when it is null, so a
    /// failed fetch is not repeated for the same URL within this document.
    /// </summary>
    private byte[]? LoadUnitImage(string? url)
    {
        if (string.IsNullOrWhiteSpace(url))
            return null;

        if (_unitImageCache.TryGetValue(url, out var cached))
            return cached;

        var bytes = ReportAssetLoader.LoadImageFromUrl(url, _clientId);
        _unitImageCache[url] = bytes;
        return bytes;
    }

    /// <summary>
    /// Adds four cells in order, which fill one row of the four-column customer table.
    /// </summary>
    private static void InfoRow(
        TableDescriptor table,
        string label1,
        string value1,
        string label2,
        string value2)
    {
        LabelCell(table.Cell(), label1);
        ValueCellPlain(table.Cell(), value1);
        LabelCell(table.Cell(), label2);
        ValueCellPlain(table.Cell(), value2);
    }

    private static void TotalRow(TableDescriptor table, string label, string value)
    {
        table.Cell().Element(GrayLabelCell).Text(label);
        table.Cell().Element(ValueCell).Text(value);
    }

    /// <summary>
    /// These two plain helpers draw no border or background, unlike GrayLabelCell and ValueCell, so
    /// the customer header prints as borderless text.
    /// </summary>
    private static void LabelCell(ITableCellContainer cell, string text) =>
        cell.MinHeight(RowHeight).Padding(3).AlignMiddle()
            .Text(text).Bold();

    private static void ValueCellPlain(ITableCellContainer cell, string text) =>
        cell.MinHeight(RowHeight).Padding(3).AlignMiddle()
            .Text(text ?? "");

    /// <summary>
    /// Returns the styled container instead of drawing into it, so callers use it through Element
    /// and then place their text inside; the default text style applies to that text.
    /// </summary>
    private static IContainer GrayLabelCell(IContainer container) =>
        container
            .MinHeight(RowHeight)
            .Background(Colors.Grey.Lighten3)
            .Border(0.5f)
            .Padding(4)
            .AlignMiddle()
            .AlignCenter()
            .DefaultTextStyle(x => x.Bold().FontSize(9.5f));

    private static IContainer ValueCell(IContainer container) =>
        container
            .MinHeight(RowHeight)
            .Border(0.5f)
            .Padding(4)
            .AlignMiddle()
            .AlignCenter()
            .DefaultTextStyle(x => x.FontSize(9.5f));

    private static IContainer TermsHeaderCell(IContainer container) =>
        container
            .Background(Colors.Grey.Lighten3)
            .Padding(4)
            .AlignCenter()
            .DefaultTextStyle(x => x.Bold());
}
