// Stand-in for QuestPDF, which the package registry here does not serve: page sizes and the colours that the documents use.
using QuestPDF.Infrastructure;

namespace QuestPDF.Helpers;

/// <summary>A page's size in points.</summary>
public readonly record struct PageSize(float Width, float Height)
{
    public PageSize Landscape() => new(Height, Width);
}

public static class PageSizes
{
    public static readonly PageSize A4 = new(595, 842);
    public static readonly PageSize A5 = new(420, 595);
}

public static class Colors
{
    public static readonly Color White = Color.FromHex("#FFFFFF");

    public static class Grey
    {
        public static readonly Color Lighten4 = Color.FromHex("#F5F5F5");
        public static readonly Color Lighten3 = Color.FromHex("#EEEEEE");
        public static readonly Color Lighten2 = Color.FromHex("#E0E0E0");
        public static readonly Color Medium = Color.FromHex("#9E9E9E");
        public static readonly Color Darken1 = Color.FromHex("#757575");
    }

    public static class Red
    {
        public static readonly Color Lighten4 = Color.FromHex("#FFCDD2");
    }

    public static class Green
    {
        public static readonly Color Lighten4 = Color.FromHex("#C8E6C9");
    }
}
