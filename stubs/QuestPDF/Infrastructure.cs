// Stand-in for QuestPDF, which the package registry here does not serve: the types that the documents name,
// and the fonts that their text is drawn with (SkiaSharp, shaped by HarfBuzz).
using QuestPDF.Fluent;
using SkiaSharp;
using SkiaSharp.HarfBuzz;

namespace QuestPDF.Infrastructure;

public interface IDocument
{
    DocumentMetadata GetMetadata();
    void Compose(IDocumentContainer container);
}

public interface IDocumentContainer
{
    void Page(Action<PageDescriptor> handler);
}

public interface IContainer { }

public interface ITableCellContainer : IContainer { }

public sealed class DocumentMetadata
{
    public string? Title { get; set; }
    public string? Author { get; set; }
    public string? Creator { get; set; }
}

public enum Unit { Point }

public readonly record struct Color(uint Argb)
{
    public static Color FromHex(string hex)
    {
        var value = Convert.ToUInt32(hex.TrimStart('#'), 16);
        return new(hex.TrimStart('#').Length > 6 ? value : value | 0xFF000000);
    }

    public static implicit operator Color(string hex) => FromHex(hex);
    public static implicit operator string(Color color) => $"#{color.Argb:X8}";
}

public sealed record TextStyle
{
    internal string? Family { get; init; }
    internal float Size { get; init; } = 12;
    internal bool IsBold { get; init; }
    internal Color Color { get; init; } = Color.FromHex("#000000");

    public TextStyle FontFamily(string family) => this with { Family = family };
    public TextStyle FontSize(float size) => this with { Size = size };
    public TextStyle Bold() => this with { IsBold = true };
    public TextStyle FontColor(Color color) => this with { Color = color };
}

public static class FontManager
{
    private static readonly Dictionary<string, string> Substitutes = new(StringComparer.OrdinalIgnoreCase);
    private static readonly Dictionary<(string?, bool, float), (SKFont, SKShaper)> Fonts = new();

    /// <summary>Draws <paramref name="family"/> with the installed <paramref name="installedFamily"/> where the machine lacks it.</summary>
    public static void RegisterFamily(string family, string installedFamily)
    {
        lock (Fonts) Substitutes[family] = installedFamily;
    }

    internal static (SKFont Font, SKShaper Shaper) Get(TextStyle style)
    {
        lock (Fonts)
        {
            var key = (style.Family, style.IsBold, style.Size);
            if (Fonts.TryGetValue(key, out var found))
                return found;
            var family = style.Family;
            if (family != null && SKFontManager.Default.MatchFamily(family) == null && Substitutes.TryGetValue(family, out var installed))
                family = installed;
            var face = SKTypeface.FromFamilyName(family, style.IsBold ? SKFontStyle.Bold : SKFontStyle.Normal);
            return Fonts[key] = (new SKFont(face, style.Size), new SKShaper(face));
        }
    }
}

/// <summary>What an element inherits from the elements around it.</summary>
internal readonly record struct Env(TextStyle Style, bool Rtl, bool FirstPage);

/// <summary>Lays out one style's text: lines wrapped at spaces, runs split by direction, Arabic shaped.</summary>
internal sealed class Typesetter(TextStyle style, bool rtl)
{
    private readonly (SKFont Font, SKShaper Shaper) _font = FontManager.Get(style);

    internal float LineHeight => _font.Font.Spacing;

    internal float Width(string line) => Runs(line).Sum(run => _font.Shaper.Shape(run, _font.Font).Width);

    internal List<string> Wrap(string text, float width)
    {
        var lines = new List<string>();
        var line = "";
        foreach (var word in text.Split(' '))
        {
            var longer = line.Length == 0 ? word : line + " " + word;
            if (line.Length > 0 && Width(longer) > width + 0.01f)
            {
                lines.Add(line);
                longer = word;
            }
            while (longer.Length > 1 && Width(longer) > width + 0.01f)
            {
                // a word wider than the whole line is broken where it no longer fits
                var cut = 1;
                while (cut < longer.Length - 1 && Width(longer[..(cut + 1)]) <= width + 0.01f)
                    cut++;
                lines.Add(longer[..cut]);
                longer = longer[cut..];
            }
            line = longer;
        }
        lines.Add(line);
        return lines;
    }

    internal void Draw(SKCanvas canvas, string line, float left, float top)
    {
        using var paint = new SKPaint { Color = new SKColor(style.Color.Argb), IsAntialias = true };
        var runs = Runs(line);
        if (rtl)
            runs.Reverse();
        foreach (var run in runs)
        {
            canvas.DrawShapedText(_font.Shaper, run, left, top - _font.Font.Metrics.Ascent, _font.Font, paint);
            left += _font.Shaper.Shape(run, _font.Font).Width;
        }
    }

    // Runs of one direction in reading order: a neutral character takes the direction of the strong
    // characters on both sides of it when they agree, else the paragraph's.
    private List<string> Runs(string line)
    {
        static bool? Strong(char c) =>
            char.IsDigit(c) ? false : c is >= '\u0590' and <= '\u08FF' or >= '\uFB1D' and <= '\uFEFC' ? true : char.IsLetter(c) ? false : null;

        bool Direction(int i)
        {
            bool? before = null, after = null;
            for (var j = i - 1; j >= 0 && before == null; j--) before = Strong(line[j]);
            for (var j = i + 1; j < line.Length && after == null; j++) after = Strong(line[j]);
            return Strong(line[i]) ?? (before == after && before != null ? before.Value : rtl);
        }

        var runs = new List<string>();
        for (int start = 0, end; start < line.Length; start = end)
        {
            var direction = Direction(start);
            for (end = start + 1; end < line.Length && Direction(end) == direction; end++) { }
            runs.Add(line[start..end]);
        }
        return runs;
    }
}
