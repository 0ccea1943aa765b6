// Stand-in for the engine's drawing panel. It draws no 3D: it paints its colour, the 2D text and what
// is being typed, and hands the window's keys to the animation, which runs on a thread of its own.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace SGP.XSpace
{
    public class XPanel : Control
    {
        internal readonly object Sync = new object();
        bool closed;
        Color backColor = Color.Black;
        string typed;
        Point typedAt;

        internal XPanel(XSprite world)
        {
            Dock = DockStyle.Fill;
            DoubleBuffered = true;
            Font = new Font(FontFamily.GenericSansSerif, 21.75f);
            InputQueue = new XInputQueue(this);
            TextArea2D = new XTextArea2D(this);
            Primitives = new XPrimitives(world);
            ViewportController = new XViewportMouseController();
            Viewport = new XViewport();
        }

        public XInputQueue InputQueue { get; private set; }
        public XTextArea2D TextArea2D { get; private set; }
        public XPrimitives Primitives { get; private set; }
        public XViewportMouseController ViewportController { get; private set; }
        public XViewport Viewport { get; private set; }
        public XSkyBox SkyBox { get; set; }

        public override Color BackColor
        {
            get { return backColor; }
            set { Change(() => backColor = value); }
        }

        /// <summary>
        /// Waits for a key or until the time is up (-1: for a key only). The flag is the engine's and
        /// changes nothing here.
        /// </summary>
        public void WaitForKey(double seconds, bool flag)
        {
            InputQueue.Take(seconds);
        }

        public void WaitForKey(double seconds)
        {
            InputQueue.Take(seconds);
        }

        /// <summary>Shows what is typed at x, y, at most length characters, and returns it on Enter.</summary>
        public string ReadString(int x, int y, int length)
        {
            string text = "";
            Change(() => { typed = text; typedAt = new Point(x, y); });
            for (Keys key = InputQueue.Take(-1); key != Keys.Enter; key = InputQueue.Take(-1))
            {
                if (key == Keys.Back)
                    text = text.Substring(0, Math.Max(0, text.Length - 1));
                else if (text.Length < length)
                    text += CharacterOf(key);
                Change(() => typed = text);
            }
            Change(() => typed = null);
            return text;
        }

        /// <summary>The character that a key types: digits, letters, the decimal separators and minus.</summary>
        static string CharacterOf(Keys key)
        {
            if (key >= Keys.D0 && key <= Keys.D9 || key >= Keys.A && key <= Keys.Z)
                return ((char)key).ToString();
            if (key >= Keys.NumPad0 && key <= Keys.NumPad9)
                return (key - Keys.NumPad0).ToString();
            if (key == Keys.OemPeriod || key == Keys.Decimal)
                return ".";
            if (key == Keys.Oemcomma)
                return ",";
            if (key == Keys.OemMinus || key == Keys.Subtract)
                return "-";
            return "";
        }

        /// <summary>
        /// Makes a change to what the panel shows and has the window repaint it. Once the window is
        /// closed, the animation that makes a change ends here.
        /// </summary>
        internal void Change(Action change)
        {
            lock (Sync)
            {
                ThrowIfClosed();
                change();
                if (IsHandleCreated)
                    BeginInvoke((MethodInvoker)Invalidate);
            }
        }

        /// <summary>Ends the animation that calls it, once the window is closed.</summary>
        internal void ThrowIfClosed()
        {
            if (closed)
                throw new XThreadAbortException();
        }

        /// <summary>Ends the animation at its next wait or change, when the window closes.</summary>
        internal void Close()
        {
            lock (Sync)
            {
                closed = true;
                Monitor.PulseAll(Sync);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            lock (Sync)
            {
                TextArea2D.Paint(e.Graphics, ClientSize.Width);
                if (typed != null)
                    e.Graphics.DrawString(typed, Font, Brushes.White, typedAt);
            }
        }
    }

    /// <summary>The text over the scene, laid out one piece after another as on a console.</summary>
    public class XTextArea2D
    {
        class Piece
        {
            public string Text;
            public Font Font;
            public Color Color;
            public Point? At;
        }

        static readonly StringFormat Format = new StringFormat(StringFormat.GenericTypographic) { FormatFlags = StringFormatFlags.MeasureTrailingSpaces };
        readonly XPanel panel;
        readonly List<Piece> pieces = new List<Piece>();

        internal XTextArea2D(XPanel panel)
        {
            this.panel = panel;
        }

        /// <summary>All the text shown, as one string.</summary>
        public string Text
        {
            get { lock (panel.Sync) return string.Concat(pieces.Select(piece => piece.Text)); }
        }

        public void AddText(string text, Font font)
        {
            Add(text, font, Color.White, null);
        }

        public void AddText(string text, Font font, Color color)
        {
            Add(text, font, color, null);
        }

        public void AddText(string text, Font font, int x, int y)
        {
            Add(text, font, Color.White, new Point(x, y));
        }

        public void AddText(string text, Font font, Color color, int x, int y)
        {
            Add(text, font, color, new Point(x, y));
        }

        public void Clear()
        {
            panel.Change(pieces.Clear);
        }

        void Add(string text, Font font, Color color, Point? at)
        {
            panel.Change(() => pieces.Add(new Piece { Text = text, Font = font, Color = color, At = at }));
        }

        /// <summary>
        /// Paints the pieces in order, wrapping words at the given width. A piece with a place starts
        /// there; a new line starts again under the place.
        /// </summary>
        internal void Paint(Graphics graphics, int width)
        {
            float left = 0, x = 0, y = 0, lineHeight = 0;
            foreach (Piece piece in pieces)
            {
                if (piece.At.HasValue)
                {
                    left = x = piece.At.Value.X;
                    y = piece.At.Value.Y;
                }
                lineHeight = Math.Max(lineHeight, piece.Font.GetHeight(graphics));
                using (Brush brush = new SolidBrush(piece.Color))
                    foreach (string word in Regex.Split(piece.Text, "(?<=[ \n])"))
                    {
                        float wordWidth = graphics.MeasureString(word, piece.Font, PointF.Empty, Format).Width;
                        if (x + wordWidth > width && x > left)
                        {
                            x = left;
                            y += lineHeight;
                        }
                        graphics.DrawString(word, piece.Font, brush, x, y, Format);
                        x += wordWidth;
                        if (word.EndsWith("\n"))
                        {
                            x = left;
                            y += lineHeight;
                        }
                    }
            }
        }
    }

    /// <summary>The keys pressed in the window, in order, for the animation to take.</summary>
    public class XInputQueue
    {
        readonly XPanel panel;
        readonly Queue<Keys> keys = new Queue<Keys>();

        internal XInputQueue(XPanel panel)
        {
            this.panel = panel;
        }

        /// <summary>The entry for every key pressed in the window.</summary>
        public void AddKey(Keys key)
        {
            lock (panel.Sync)
            {
                keys.Enqueue(key);
                Monitor.PulseAll(panel.Sync);
            }
        }

        public void ClearInputQueue()
        {
            lock (panel.Sync)
                keys.Clear();
        }

        public Keys WaitForInput()
        {
            return Take(-1);
        }

        /// <summary>
        /// Takes the next key, waiting for it at most the given seconds (a negative time waits for a
        /// key); Keys.None when the time is up. Once the window is closed, the animation ends here.
        /// </summary>
        internal Keys Take(double seconds)
        {
            DateTime end = seconds < 0 ? DateTime.MaxValue : DateTime.Now.AddSeconds(seconds);
            lock (panel.Sync)
                while (true)
                {
                    panel.ThrowIfClosed();
                    if (keys.Count > 0)
                        return keys.Dequeue();
                    double left = (end - DateTime.Now).TotalMilliseconds;
                    if (left <= 0)
                        return Keys.None;
                    Monitor.Wait(panel.Sync, seconds < 0 ? Timeout.Infinite : (int)Math.Ceiling(left));
                }
        }
    }
}
