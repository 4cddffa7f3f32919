// Stand-in for QuestPDF, which the package registry here does not serve: the layout elements. Each one is
// measured in the space it is given, split where content goes on to the next page, and drawn with SkiaSharp.
using QuestPDF.Elements.Table;
using QuestPDF.Infrastructure;
using SkiaSharp;

namespace QuestPDF.Infrastructure
{
    public abstract class Element
    {
        internal abstract SKSize Measure(float width, float height, Env env);

        internal abstract void Draw(SKCanvas canvas, SKRect box, Env env);

        /// <summary>The part that fits in the height, and in <paramref name="rest"/> what goes on to the next page.</summary>
        internal virtual Element? Split(float width, float height, Env env, out Element? rest) => Whole(width, height, env, out rest);

        internal Element? Whole(float width, float height, Env env, out Element? rest)
        {
            var fits = Measure(width, height, env).Height <= height + 0.01f;
            rest = fits ? null : this;
            return fits ? this : null;
        }

        /// <summary>Widths of parts that are fixed (Weight 0) or share what the fixed ones leave by their weight.</summary>
        internal static float[] Share(float width, IEnumerable<(float Fixed, float Weight)> parts)
        {
            var list = parts.ToList();
            var free = Math.Max(0, width - list.Sum(p => p.Fixed));
            var weights = list.Sum(p => p.Weight);
            return list.Select(p => p.Weight > 0 ? free * p.Weight / weights : p.Fixed).ToArray();
        }
    }

    /// <summary>Holds one child, with the padding it leaves around it.</summary>
    public class Container : Element, IContainer
    {
        internal Element? Child;
        internal Container? Parent;
        internal SKRect Pad;

        internal virtual Env Inherit(Env env) => env;

        internal override SKSize Measure(float width, float height, Env env)
        {
            var size = Child?.Measure(width - Pad.Left - Pad.Right, height - Pad.Top - Pad.Bottom, Inherit(env)) ?? SKSize.Empty;
            return new(size.Width + Pad.Left + Pad.Right, size.Height + Pad.Top + Pad.Bottom);
        }

        internal override void Draw(SKCanvas canvas, SKRect box, Env env) =>
            Child?.Draw(canvas, new SKRect(box.Left + Pad.Left, box.Top + Pad.Top, box.Right - Pad.Right, box.Bottom - Pad.Bottom), Inherit(env));

        internal override Element? Split(float width, float height, Env env, out Element? rest)
        {
            if (Child == null)
                return Whole(width, height, env, out rest);
            var fit = Child.Split(width - Pad.Left - Pad.Right, height - Pad.Top - Pad.Bottom, Inherit(env), out var childRest);
            rest = fit == null ? this : childRest == null ? null : With(childRest);
            return fit == null ? null : childRest == null ? this : With(fit);
        }

        private Container With(Element child)
        {
            var copy = (Container)MemberwiseClone();
            copy.Child = child;
            return copy;
        }
    }

    internal sealed class Scope(Func<Env, Env> change) : Container
    {
        internal override Env Inherit(Env env) => change(env);
    }

    internal sealed class Background : Container
    {
        internal Color Color;
        internal readonly float[] Radii = new float[4]; // top left, top right, bottom right, bottom left

        internal override void Draw(SKCanvas canvas, SKRect box, Env env)
        {
            using var paint = new SKPaint { Color = new SKColor(Color.Argb), IsAntialias = true };
            using var shape = new SKRoundRect();
            shape.SetRectRadii(box, Radii.Select(r => new SKPoint(r, r)).ToArray());
            canvas.DrawRoundRect(shape, paint);
            base.Draw(canvas, box, env);
        }
    }

    internal sealed class Border : Container
    {
        internal SKRect Widths;
        internal Color Color = Color.FromHex("#000000");

        internal override void Draw(SKCanvas canvas, SKRect box, Env env)
        {
            base.Draw(canvas, box, env);
            using var paint = new SKPaint { Color = new SKColor(Color.Argb), IsStroke = true, StrokeCap = SKStrokeCap.Square };
            void Line(float width, float x0, float y0, float x1, float y1)
            {
                if (width <= 0)
                    return;
                paint.StrokeWidth = width;
                canvas.DrawLine(x0, y0, x1, y1, paint);
            }
            Line(Widths.Left, box.Left, box.Top, box.Left, box.Bottom);
            Line(Widths.Top, box.Left, box.Top, box.Right, box.Top);
            Line(Widths.Right, box.Right, box.Top, box.Right, box.Bottom);
            Line(Widths.Bottom, box.Left, box.Bottom, box.Right, box.Bottom);
        }
    }

    /// <summary>Keeps the content's own size and places it: -1 left or top, 0 centre, 1 right or bottom.</summary>
    internal sealed class Align(int? horizontal, int? vertical) : Container
    {
        internal override void Draw(SKCanvas canvas, SKRect box, Env env)
        {
            var size = Measure(box.Width, box.Height, env);
            var x = box.Left + (box.Width - size.Width) * ((horizontal ?? -1) + 1) / 2;
            var y = box.Top + (box.Height - size.Height) * ((vertical ?? -1) + 1) / 2;
            base.Draw(canvas, SKRect.Create(x, y, horizontal == null ? box.Width : size.Width, vertical == null ? box.Height : size.Height), env);
        }
    }

    internal sealed class Constrain : Container
    {
        internal float? Width, Height, MinHeight;

        internal override SKSize Measure(float width, float height, Env env)
        {
            var size = base.Measure(Width ?? width, Height ?? height, env);
            return new(Width ?? size.Width, Height ?? Math.Max(size.Height, MinHeight ?? 0));
        }

        internal override void Draw(SKCanvas canvas, SKRect box, Env env)
        {
            var width = Width ?? box.Width;
            base.Draw(canvas, SKRect.Create(env.Rtl ? box.Right - width : box.Left, box.Top, width, Height ?? box.Height), env);
        }

        /// <summary>
        /// A constrained element is never split in this stub, so content under Width, Height or
        /// MinHeight that is taller than the space left moves whole to the next page. QuestPDF
        /// instead lets content under a width or minimum-height constraint go on to the next page.
        /// </summary>
        internal override Element? Split(float width, float height, Env env, out Element? rest) => Whole(width, height, env, out rest);
    }

    /// <summary>Takes the rest of the page's height.</summary>
    internal sealed class Extend : Container
    {
        internal override SKSize Measure(float width, float height, Env env)
        {
            var size = base.Measure(width, height, env);
            return new(size.Width, Math.Max(size.Height, height));
        }

        internal override Element? Split(float width, float height, Env env, out Element? rest) => Whole(width, height, env, out rest);
    }

    internal sealed class ShowOnce : Container
    {
        /// <summary>
        /// This stub shows the content only when laying out the document's first page. QuestPDF's
        /// ShowOnce instead shows it once, on whichever page it first appears.
        /// </summary>
        internal override SKSize Measure(float width, float height, Env env) => env.FirstPage ? base.Measure(width, height, env) : SKSize.Empty;

        internal override void Draw(SKCanvas canvas, SKRect box, Env env)
        {
            if (env.FirstPage)
                base.Draw(canvas, box, env);
        }
    }
}

namespace QuestPDF.Elements.Table
{
    public sealed class TableCell : Container, ITableCellContainer
    {
        internal int Span = 1, Column;
    }
}

namespace QuestPDF.Fluent
{
    /// <summary>
    /// Text has no Split of its own, so a text block that does not fit in the space left moves
    /// whole to the next page. QuestPDF breaks text between lines across pages.
    /// </summary>
    public sealed class TextDescriptor(string text) : Element
    {
        private Func<TextStyle, TextStyle> _style = style => style;

        public TextDescriptor Bold() => Restyle(style => style.Bold());
        public TextDescriptor FontSize(float size) => Restyle(style => style.FontSize(size));
        public TextDescriptor FontColor(Color color) => Restyle(style => style.FontColor(color));

        private TextDescriptor Restyle(Func<TextStyle, TextStyle> change)
        {
            var before = _style;
            _style = style => change(before(style));
            return this;
        }

        internal override SKSize Measure(float width, float height, Env env)
        {
            var typesetter = new Typesetter(_style(env.Style), env.Rtl);
            var lines = typesetter.Wrap(text, width);
            return new(lines.Max(typesetter.Width), lines.Count * typesetter.LineHeight);
        }

        internal override void Draw(SKCanvas canvas, SKRect box, Env env)
        {
            var typesetter = new Typesetter(_style(env.Style), env.Rtl);
            var top = box.Top;
            foreach (var line in typesetter.Wrap(text, box.Width))
            {
                typesetter.Draw(canvas, line, env.Rtl ? box.Right - typesetter.Width(line) : box.Left, top);
                top += typesetter.LineHeight;
            }
        }
    }

    public sealed class ImageDescriptor(byte[] bytes) : Element
    {
        private readonly SKImage _image = SKImage.FromEncodedData(bytes);
        private bool _fitArea;

        public void FitArea() => _fitArea = true;
        public void FitWidth() => _fitArea = false;

        internal override SKSize Measure(float width, float height, Env env)
        {
            var scale = width / _image.Width;
            if (_fitArea)
                scale = Math.Min(scale, height / _image.Height);
            return new(_image.Width * scale, _image.Height * scale);
        }

        internal override void Draw(SKCanvas canvas, SKRect box, Env env)
        {
            var size = Measure(box.Width, box.Height, env);
            canvas.DrawImage(_image, SKRect.Create(box.Left, box.Top, size.Width, size.Height));
        }
    }

    public sealed class ColumnDescriptor : Element
    {
        private List<Element> _items = new();
        private float _spacing;

        /// <summary>
        /// The unit argument is ignored and the value is taken as points, here and in every other
        /// call that takes a Unit. QuestPDF converts from the given unit.
        /// </summary>
        public void Spacing(float value, Unit unit = Unit.Point) => _spacing = value;

        public IContainer Item()
        {
            var item = new Container();
            _items.Add(item);
            return item;
        }

        internal override SKSize Measure(float width, float height, Env env)
        {
            float widest = 0, y = 0;
            foreach (var item in _items)
            {
                var size = item.Measure(width, height - y, env);
                widest = Math.Max(widest, size.Width);
                y += size.Height + _spacing;
            }
            return new(widest, Math.Max(0, y - _spacing));
        }

        internal override void Draw(SKCanvas canvas, SKRect box, Env env)
        {
            var y = box.Top;
            foreach (var item in _items)
            {
                var height = item.Measure(box.Width, box.Bottom - y, env).Height;
                item.Draw(canvas, new SKRect(box.Left, y, box.Right, y + height), env);
                y += height + _spacing;
            }
        }

        // Breaks between items: those that fit stay, the first that does not is split if it can be.
        internal override Element? Split(float width, float height, Env env, out Element? rest)
        {
            var y = 0f;
            for (var i = 0; i < _items.Count; i++)
            {
                var itemHeight = _items[i].Measure(width, height - y, env).Height;
                if (itemHeight <= height - y + 0.01f)
                {
                    y += itemHeight + _spacing;
                    continue;
                }
                var fit = _items[i].Split(width, height - y, env, out var itemRest);
                var after = _items.Skip(i + 1).Prepend(itemRest).OfType<Element>().ToList();
                var before = _items.Take(i).Append(fit).OfType<Element>().ToList();
                rest = after.Count == 0 ? null : new ColumnDescriptor { _items = after, _spacing = _spacing };
                return before.Count == 0 ? null : new ColumnDescriptor { _items = before, _spacing = _spacing };
            }
            rest = null;
            return this;
        }
    }

    /// <summary>
    /// A row never splits here, so a row taller than the space left moves whole to the next page.
    /// QuestPDF lets a row's items continue onto following pages.
    /// </summary>
    public sealed class RowDescriptor : Element
    {
        private readonly List<(float? Constant, float Relative, Container Slot)> _items = new();

        public IContainer RelativeItem(float size = 1) => Add(null, size);
        public IContainer ConstantItem(float size, Unit unit = Unit.Point) => Add(size, 0);
        public IContainer AutoItem() => Add(null, 0);

        private Container Add(float? constant, float relative)
        {
            var slot = new Container();
            _items.Add((constant, relative, slot));
            return slot;
        }

        // An auto item is as wide as its content in the width that the constant and earlier auto items leave.
        private float[] Widths(float width, float height, Env env)
        {
            var left = width - _items.Sum(i => i.Constant ?? 0);
            var parts = new List<(float, float)>();
            foreach (var item in _items)
            {
                var auto = item.Constant == null && item.Relative == 0 ? item.Slot.Measure(left, height, env).Width : 0;
                left -= auto;
                parts.Add((item.Constant ?? auto, item.Relative));
            }
            return Share(width, parts);
        }

        internal override SKSize Measure(float width, float height, Env env)
        {
            var widths = Widths(width, height, env);
            var tallest = _items.Select((item, k) => item.Slot.Measure(widths[k], height, env).Height).DefaultIfEmpty().Max();
            return new(_items.Any(i => i.Relative > 0) ? width : widths.Sum(), tallest);
        }

        internal override void Draw(SKCanvas canvas, SKRect box, Env env)
        {
            var widths = Widths(box.Width, box.Height, env);
            var x = env.Rtl ? box.Right : box.Left;
            for (var k = 0; k < _items.Count; k++)
            {
                var left = env.Rtl ? x - widths[k] : x;
                _items[k].Slot.Draw(canvas, SKRect.Create(left, box.Top, widths[k], box.Height), env);
                x = env.Rtl ? left : left + widths[k];
            }
        }
    }

    public sealed class TableColumnsDefinitionDescriptor
    {
        internal readonly List<(float Fixed, float Weight)> Columns = new();

        public void RelativeColumn(float size = 1) => Columns.Add((0, size));
        public void ConstantColumn(float size, Unit unit = Unit.Point) => Columns.Add((size, 0));
    }

    public sealed class TableDescriptor : Element
    {
        private readonly TableColumnsDefinitionDescriptor _columns = new();
        private readonly List<TableCell> _cells = new();
        private List<TableCell> _headerCells = new();
        private List<List<TableCell>> _head = new(), _body = new();

        public void ColumnsDefinition(Action<TableColumnsDefinitionDescriptor> handler) => handler(_columns);

        public ITableCellContainer Cell()
        {
            var cell = new TableCell();
            _cells.Add(cell);
            return cell;
        }

        /// <summary>Rows repeated at the top of every page that the table spreads over.</summary>
        public void Header(Action<TableDescriptor> handler)
        {
            var header = new TableDescriptor();
            handler(header);
            _headerCells = header._cells;
        }

        // Cells fill the rows from the first column on, a new row starting where a cell's span no longer fits.
        internal void LayRows()
        {
            List<List<TableCell>> Rows(List<TableCell> cells)
            {
                var rows = new List<List<TableCell>>();
                var column = _columns.Columns.Count;
                foreach (var cell in cells)
                {
                    if (column + cell.Span > _columns.Columns.Count)
                    {
                        rows.Add(new());
                        column = 0;
                    }
                    cell.Column = column;
                    column += cell.Span;
                    rows[^1].Add(cell);
                }
                return rows;
            }
            _head = Rows(_headerCells);
            _body = Rows(_cells);
        }

        private float RowHeight(List<TableCell> row, float[] widths, float height, Env env) =>
            row.Max(cell => cell.Measure(widths.Skip(cell.Column).Take(cell.Span).Sum(), height, env).Height);

        internal override SKSize Measure(float width, float height, Env env)
        {
            var widths = Share(width, _columns.Columns);
            return new(width, _head.Concat(_body).Sum(row => RowHeight(row, widths, height, env)));
        }

        internal override void Draw(SKCanvas canvas, SKRect box, Env env)
        {
            var widths = Share(box.Width, _columns.Columns);
            var y = box.Top;
            foreach (var row in _head.Concat(_body))
            {
                var rowHeight = RowHeight(row, widths, box.Height, env);
                foreach (var cell in row)
                {
                    var offset = widths.Take(cell.Column).Sum();
                    var width = widths.Skip(cell.Column).Take(cell.Span).Sum();
                    cell.Draw(canvas, SKRect.Create(env.Rtl ? box.Right - offset - width : box.Left + offset, y, width, rowHeight), env);
                }
                y += rowHeight;
            }
        }

        // Breaks between rows, the header rows going with each part.
        internal override Element? Split(float width, float height, Env env, out Element? rest)
        {
            var widths = Share(width, _columns.Columns);
            var y = _head.Sum(row => RowHeight(row, widths, height, env));
            var count = 0;
            for (; count < _body.Count; count++)
            {
                y += RowHeight(_body[count], widths, height, env);
                if (y > height + 0.01f)
                    break;
            }
            rest = count == _body.Count ? null : WithBody(_body.Skip(count));
            return count == _body.Count ? this : count == 0 ? null : WithBody(_body.Take(count));
        }

        private TableDescriptor WithBody(IEnumerable<List<TableCell>> rows)
        {
            var copy = (TableDescriptor)MemberwiseClone();
            copy._body = rows.ToList();
            return copy;
        }
    }
}
