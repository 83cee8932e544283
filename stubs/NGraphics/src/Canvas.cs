// Stands in for NGraphics (not served): the canvas interface, and a canvas that keeps the shapes drawn instead of rendering them.
using System.Collections.Generic;
using System.Linq;

namespace NGraphics
{
    /// <summary>
    /// Unlike the NGraphics ICanvas, this stub declares no image drawing (DrawImage), so a canvas
    /// here only takes paths, rectangles, ellipses and text.
    /// </summary>
    public interface ICanvas
    {
        void SaveState();

        void Transform(Transform transform);

        void RestoreState();

        void DrawPath(IEnumerable<PathOp> ops, Pen pen = null, Brush brush = null);

        void DrawRectangle(Rect frame, Size corner, Pen pen = null, Brush brush = null);

        void DrawEllipse(Rect frame, Pen pen = null, Brush brush = null);

        void DrawText(string text, Rect frame, Font font, TextAlignment alignment = TextAlignment.Left, Pen pen = null, Brush brush = null);
    }

    // Nothing is rendered: each shape drawn is kept, with the transform in force when it was drawn.
    public class RecordingCanvas : ICanvas
    {
        readonly Stack<Transform> _saved = new Stack<Transform>();
        Transform _current = NGraphics.Transform.Identity;

        public List<Element> Shapes { get; } = new List<Element>();

        public void SaveState() => _saved.Push(_current);

        public void Transform(Transform transform) => _current = _current * transform;

        public void RestoreState() => _current = _saved.Count > 0 ? _saved.Pop() : NGraphics.Transform.Identity;

        public void DrawPath(IEnumerable<PathOp> ops, Pen pen = null, Brush brush = null) =>
            Keep(new Path(ops.ToList(), pen, brush));

        public void DrawRectangle(Rect frame, Size corner, Pen pen = null, Brush brush = null) =>
            Keep(new Rectangle(frame, corner, pen, brush));

        public void DrawEllipse(Rect frame, Pen pen = null, Brush brush = null) => Keep(new Ellipse(frame, pen, brush));

        public void DrawText(string text, Rect frame, Font font, TextAlignment alignment = TextAlignment.Left, Pen pen = null, Brush brush = null) =>
            Keep(new Text(text, frame, font, alignment, pen, brush));

        void Keep(Element shape)
        {
            shape.Transform = _current;
            Shapes.Add(shape);
        }
    }
}
