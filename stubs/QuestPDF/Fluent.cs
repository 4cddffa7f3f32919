// Stand-in for QuestPDF, which the package registry here does not serve: the fluent calls that the documents
// compose with, the page, and GeneratePdf, which lays the pages out and writes them with SkiaSharp's PDF backend.
using QuestPDF.Elements.Table;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using SkiaSharp;

namespace QuestPDF.Fluent;

public static class ContainerExtensions
{
    private static T Set<T>(IContainer container, T child) where T : Element
    {
        var slot = (Container)container;
        // A second call on the same container silently replaces its child. QuestPDF throws a
        // DocumentComposeException when a single-child container is given another child.
        slot.Child = child;
        if (child is Container inner)
            inner.Parent = slot;
        return child;
    }

    private static T Nearest<T>(IContainer container) where T : Container
    {
        for (var slot = (Container?)container; ; slot = slot!.Parent)
            if (slot is T found)
                return found;
    }

    private static IContainer Pad(IContainer container, float left, float top, float right, float bottom) =>
        Set(container, new Container { Pad = new SKRect(left, top, right, bottom) });

    public static IContainer Padding(this IContainer container, float value, Unit unit = Unit.Point) => Pad(container, value, value, value, value);
    public static IContainer PaddingHorizontal(this IContainer container, float value, Unit unit = Unit.Point) => Pad(container, value, 0, value, 0);
    public static IContainer PaddingVertical(this IContainer container, float value, Unit unit = Unit.Point) => Pad(container, 0, value, 0, value);
    public static IContainer PaddingTop(this IContainer container, float value, Unit unit = Unit.Point) => Pad(container, 0, value, 0, 0);
    public static IContainer PaddingBottom(this IContainer container, float value, Unit unit = Unit.Point) => Pad(container, 0, 0, 0, value);
    public static IContainer PaddingLeft(this IContainer container, float value, Unit unit = Unit.Point) => Pad(container, value, 0, 0, 0);
    public static IContainer PaddingRight(this IContainer container, float value, Unit unit = Unit.Point) => Pad(container, 0, 0, value, 0);

    public static IContainer Background(this IContainer container, Color color) => Set(container, new Background { Color = color });

    private static IContainer Round(IContainer container, int corner, float radius)
    {
        Nearest<Background>(container).Radii[corner] = radius;
        return container;
    }

    public static IContainer CornerRadiusTopLeft(this IContainer container, float radius, Unit unit = Unit.Point) => Round(container, 0, radius);
    public static IContainer CornerRadiusTopRight(this IContainer container, float radius, Unit unit = Unit.Point) => Round(container, 1, radius);
    public static IContainer CornerRadiusBottomRight(this IContainer container, float radius, Unit unit = Unit.Point) => Round(container, 2, radius);
    public static IContainer CornerRadiusBottomLeft(this IContainer container, float radius, Unit unit = Unit.Point) => Round(container, 3, radius);

    public static IContainer Border(this IContainer container, float width, Unit unit = Unit.Point) =>
        Set(container, new Border { Widths = new SKRect(width, width, width, width) });

    public static IContainer BorderBottom(this IContainer container, float width, Unit unit = Unit.Point) =>
        Set(container, new Border { Widths = new SKRect(0, 0, 0, width) });

    public static IContainer BorderColor(this IContainer container, Color color)
    {
        Nearest<Border>(container).Color = color;
        return container;
    }

    public static IContainer AlignLeft(this IContainer container) => Set(container, new Align(-1, null));
    public static IContainer AlignCenter(this IContainer container) => Set(container, new Align(0, null));
    public static IContainer AlignRight(this IContainer container) => Set(container, new Align(1, null));
    public static IContainer AlignTop(this IContainer container) => Set(container, new Align(null, -1));
    public static IContainer AlignMiddle(this IContainer container) => Set(container, new Align(null, 0));
    public static IContainer AlignBottom(this IContainer container) => Set(container, new Align(null, 1));

    public static IContainer Width(this IContainer container, float value, Unit unit = Unit.Point) => Set(container, new Constrain { Width = value });
    public static IContainer Height(this IContainer container, float value, Unit unit = Unit.Point) => Set(container, new Constrain { Height = value });
    public static IContainer MinHeight(this IContainer container, float value, Unit unit = Unit.Point) => Set(container, new Constrain { MinHeight = value });
    public static IContainer ExtendVertical(this IContainer container) => Set(container, new Extend());
    public static IContainer ShowOnce(this IContainer container) => Set(container, new ShowOnce());

    public static IContainer DefaultTextStyle(this IContainer container, Func<TextStyle, TextStyle> style) =>
        Set(container, new Scope(env => env with { Style = style(env.Style) }));

    public static IContainer ContentFromRightToLeft(this IContainer container) => Set(container, new Scope(env => env with { Rtl = true }));

    public static void Element(this IContainer container, Action<IContainer> handler) => handler(container);
    public static IContainer Element(this IContainer container, Func<IContainer, IContainer> handler) => handler(container);

    public static void Column(this IContainer container, Action<ColumnDescriptor> handler) => handler(Set(container, new ColumnDescriptor()));
    public static void Row(this IContainer container, Action<RowDescriptor> handler) => handler(Set(container, new RowDescriptor()));

    public static void Table(this IContainer container, Action<TableDescriptor> handler)
    {
        var table = Set(container, new TableDescriptor());
        handler(table);
        table.LayRows();
    }

    public static ITableCellContainer ColumnSpan(this ITableCellContainer cell, int columns)
    {
        ((TableCell)cell).Span = columns;
        return cell;
    }

    public static TextDescriptor Text(this IContainer container, string text) => Set(container, new TextDescriptor(text));
    public static ImageDescriptor Image(this IContainer container, byte[] bytes) => Set(container, new ImageDescriptor(bytes));
}

public sealed class PageDescriptor
{
    private PageSize _size = PageSizes.A4;
    private SKRect _margin;
    private Func<TextStyle, TextStyle> _style = style => style;
    private readonly Container _header = new(), _content = new(), _footer = new();

    public void Size(PageSize size) => _size = size;
    public void Margin(float value, Unit unit = Unit.Point) => _margin = new(value, value, value, value);
    public void MarginHorizontal(float value, Unit unit = Unit.Point) => (_margin.Left, _margin.Right) = (value, value);
    public void MarginVertical(float value, Unit unit = Unit.Point) => (_margin.Top, _margin.Bottom) = (value, value);
    public void MarginTop(float value, Unit unit = Unit.Point) => _margin.Top = value;
    public void MarginBottom(float value, Unit unit = Unit.Point) => _margin.Bottom = value;
    public void DefaultTextStyle(Func<TextStyle, TextStyle> style) => _style = style;

    public IContainer Header() => _header;
    public IContainer Content() => _content;
    public IContainer Footer() => _footer;

    // One sheet after another until the content is all placed; the header and footer are drawn on each.
    internal void Render(SKDocument pdf)
    {
        Element? content = _content;
        for (var first = true; content != null; first = false)
        {
            var canvas = pdf.BeginPage(_size.Width, _size.Height);
            var env = new Env(_style(new TextStyle()), false, first);
            var area = new SKRect(_margin.Left, _margin.Top, _size.Width - _margin.Right, _size.Height - _margin.Bottom);
            var top = _header.Measure(area.Width, area.Height, env).Height;
            var bottom = _footer.Measure(area.Width, area.Height, env).Height;
            _header.Draw(canvas, new SKRect(area.Left, area.Top, area.Right, area.Top + top), env);
            _footer.Draw(canvas, new SKRect(area.Left, area.Bottom - bottom, area.Right, area.Bottom), env);
            var body = new SKRect(area.Left, area.Top + top, area.Right, area.Bottom - bottom);
            // When nothing fits even on a fresh page, this stub draws all the remaining content on
            // that page and ends the document. QuestPDF throws a DocumentLayoutException in that
            // case.
            var fit = content.Split(body.Width, body.Height, env, out var rest);
            (fit ?? content).Draw(canvas, body, env); // what is taller than a whole page is drawn cut
            content = fit == null ? null : rest;
            pdf.EndPage();
        }
    }
}

public static class DocumentExtensions
{
    private sealed class Pages : IDocumentContainer
    {
        internal readonly List<PageDescriptor> All = new();

        public void Page(Action<PageDescriptor> handler)
        {
            var page = new PageDescriptor();
            handler(page);
            All.Add(page);
        }
    }

    /// <summary>
    /// No license check happens here. QuestPDF throws on generating unless
    /// QuestPDF.Settings.License has been set first.
    /// </summary>
    public static void GeneratePdf(this IDocument document, string filePath)
    {
        var pages = new Pages();
        document.Compose(pages);
        var metadata = document.GetMetadata();
        using var stream = File.Create(filePath);
        using var pdf = SKDocument.CreatePdf(stream, new SKDocumentPdfMetadata
        {
            Title = metadata.Title,
            Author = metadata.Author,
            Creator = metadata.Creator
        });
        foreach (var page in pages.All)
            page.Render(pdf);
        pdf.Close();
    }
}
