// Stands in for NGraphics (not served): the shape elements (path, rectangle, ellipse, text, group, graphic) its callers build.
using System.Collections.Generic;
using System.Linq;

namespace NGraphics
{
    public abstract class PathOp
    {
        public abstract Point EndPoint { get; }
    }

    public class MoveTo : PathOp
    {
        public MoveTo(Point point) => Point = point;

        public MoveTo(double x, double y)
            : this(new Point(x, y))
        {
        }

        public Point Point { get; }

        public override Point EndPoint => Point;
    }

    public class LineTo : PathOp
    {
        public LineTo(Point point) => Point = point;

        public LineTo(double x, double y)
            : this(new Point(x, y))
        {
        }

        public Point Point { get; }

        public override Point EndPoint => Point;
    }

    public class ArcTo : PathOp
    {
        public ArcTo(Size radius, bool largeArc, bool sweepClockwise, Point point)
        {
            Radius = radius;
            LargeArc = largeArc;
            SweepClockwise = sweepClockwise;
            Point = point;
        }

        public Size Radius { get; }

        public bool LargeArc { get; }

        public bool SweepClockwise { get; }

        public Point Point { get; }

        public override Point EndPoint => Point;
    }

    // The end point of a closed path is where it began; the op alone does not know it.
    public class ClosePath : PathOp
    {
        public override Point EndPoint => Point.Zero;
    }

    public interface IDrawable
    {
        void Draw(ICanvas canvas);
    }

    public abstract class Element : IDrawable
    {
        protected Element(Pen pen, Brush brush)
        {
            Pen = pen;
            Brush = brush;
        }

        public Pen Pen { get; set; }

        public Brush Brush { get; set; }

        public Transform Transform { get; set; } = Transform.Identity;

        public void Draw(ICanvas canvas)
        {
            if (Transform.IsIdentity)
            {
                DrawElement(canvas);
                return;
            }

            canvas.SaveState();
            canvas.Transform(Transform);
            DrawElement(canvas);
            canvas.RestoreState();
        }

        protected abstract void DrawElement(ICanvas canvas);
    }

    public class Path : Element
    {
        public Path(IEnumerable<PathOp> operations, Pen pen = null, Brush brush = null)
            : base(pen, brush) => Operations = operations.ToList();

        public List<PathOp> Operations { get; }

        protected override void DrawElement(ICanvas canvas) => canvas.DrawPath(Operations, Pen, Brush);
    }

    public class Rectangle : Element
    {
        public Rectangle(Rect frame, Pen pen = null, Brush brush = null)
            : this(frame, new Size(), pen, brush)
        {
        }

        public Rectangle(Rect frame, Size corner, Pen pen = null, Brush brush = null)
            : base(pen, brush)
        {
            Frame = frame;
            Corner = corner;
        }

        public Rectangle(Point position, Size size, Pen pen = null, Brush brush = null)
            : this(new Rect(position, size), pen, brush)
        {
        }

        public Rect Frame { get; }

        public Size Corner { get; }

        protected override void DrawElement(ICanvas canvas) => canvas.DrawRectangle(Frame, Corner, Pen, Brush);
    }

    public class Ellipse : Element
    {
        public Ellipse(Rect frame, Pen pen = null, Brush brush = null)
            : base(pen, brush) => Frame = frame;

        public Ellipse(Point position, Size size, Pen pen = null, Brush brush = null)
            : this(new Rect(position, size), pen, brush)
        {
        }

        public Rect Frame { get; }

        protected override void DrawElement(ICanvas canvas) => canvas.DrawEllipse(Frame, Pen, Brush);
    }

    public class Text : Element
    {
        public Text(string text, Rect frame, Font font, TextAlignment alignment = TextAlignment.Left, Pen pen = null, Brush brush = null)
            : base(pen, brush)
        {
            String = text;
            Frame = frame;
            Font = font;
            Alignment = alignment;
        }

        public string String { get; }

        public Rect Frame { get; }

        public Font Font { get; }

        public TextAlignment Alignment { get; }

        protected override void DrawElement(ICanvas canvas) => canvas.DrawText(String, Frame, Font, Alignment, Pen, Brush);
    }

    public class Group : Element
    {
        public Group()
            : base(null, null)
        {
        }

        public List<IDrawable> Children { get; } = new List<IDrawable>();

        protected override void DrawElement(ICanvas canvas)
        {
            foreach (var child in Children)
                child.Draw(canvas);
        }
    }

    // A drawing of the given size showing the view box of its children's coordinates.
    public class Graphic : IDrawable
    {
        public Graphic(Size size, Rect viewBox)
        {
            Size = size;
            ViewBox = viewBox;
        }

        public Size Size { get; }

        public Rect ViewBox { get; }

        public List<IDrawable> Children { get; } = new List<IDrawable>();

        public void Draw(ICanvas canvas)
        {
            var scaleX = ViewBox.Width > 0 ? Size.Width / ViewBox.Width : 1;
            var scaleY = ViewBox.Height > 0 ? Size.Height / ViewBox.Height : 1;
            canvas.SaveState();
            canvas.Transform(Transform.Scale(scaleX, scaleY) * Transform.Translate(-ViewBox.X, -ViewBox.Y));
            foreach (var child in Children)
                child.Draw(canvas);
            canvas.RestoreState();
        }
    }
}
