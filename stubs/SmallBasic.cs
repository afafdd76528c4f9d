// Stand-in for the Small Basic library, which no registry serves: only what src/Program.cs calls, on Windows Forms.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Microsoft.SmallBasic.Library {
    public delegate void SmallBasicCallback();

    public struct Primitive {
        private readonly string text;
        private Primitive(string text) { this.text = text; }
        public static implicit operator Primitive(string text) { return new Primitive(text); }
        public static implicit operator Primitive(int number) { return Of(number); }
        private static Primitive Of(decimal number) { return new Primitive(number.ToString(CultureInfo.InvariantCulture)); }
        public override string ToString() { return text ?? ""; }
        public override bool Equals(object other) { return other is Primitive && this == (Primitive)other; }
        public override int GetHashCode() { return ToString().GetHashCode(); }
        private bool IsNumber { get { decimal number; return decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number); } }
        internal decimal Number { get { decimal number; decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number); return number; } }

        public static Primitive operator +(Primitive a, Primitive b) { return a.IsNumber && b.IsNumber ? Of(a.Number + b.Number) : new Primitive(a.ToString() + b.ToString()); }
        public static Primitive operator -(Primitive a, Primitive b) { return Of(a.Number - b.Number); }
        public static Primitive operator *(Primitive a, Primitive b) { return Of(a.Number * b.Number); }
        private static int Compare(Primitive a, Primitive b) { return a.IsNumber && b.IsNumber ? a.Number.CompareTo(b.Number) : string.CompareOrdinal(a.ToString(), b.ToString()); }
        public static bool operator ==(Primitive a, Primitive b) { return Compare(a, b) == 0; }
        public static bool operator !=(Primitive a, Primitive b) { return Compare(a, b) != 0; }
        public static bool operator <(Primitive a, Primitive b) { return Compare(a, b) < 0; }
        public static bool operator >(Primitive a, Primitive b) { return Compare(a, b) > 0; }
        public static bool operator <=(Primitive a, Primitive b) { return Compare(a, b) <= 0; }
        public static bool operator >=(Primitive a, Primitive b) { return Compare(a, b) >= 0; }

        public static Primitive SetArrayValue(Primitive value, Primitive array, Primitive index) {
            var entries = Entries(array);
            entries[index.ToString()] = value.ToString();
            return string.Concat(entries.Select(e => Uri.EscapeDataString(e.Key) + "=" + Uri.EscapeDataString(e.Value) + ";"));
        }
        public static Primitive GetArrayValue(Primitive array, Primitive index) {
            string value;
            return Entries(array).TryGetValue(index.ToString(), out value) ? value : "";
        }
        private static Dictionary<string, string> Entries(Primitive array) {
            return array.ToString().Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(e => e.Split('=')).ToDictionary(e => Uri.UnescapeDataString(e[0]), e => Uri.UnescapeDataString(e[1]));
        }
    }

    public static class GraphicsWindow {
        internal static Form Window;
        internal static Thread Loop;
        private static int made;
        private static volatile int mouseX, mouseY;
        public static event SmallBasicCallback MouseDown;

        public static Primitive Title { set { Ui(() => Window.Text = value.ToString()); } }
        public static Primitive Width { set { Ui(() => Window.ClientSize = new Size((int)value.Number, Window.ClientSize.Height)); } }
        public static Primitive Height { set { Ui(() => Window.ClientSize = new Size(Window.ClientSize.Width, (int)value.Number)); } }
        public static Primitive MouseX { get { return mouseX; } }
        public static Primitive MouseY { get { return mouseY; } }

        public static void DrawImage(Primitive imageName, Primitive x, Primitive y) {
            var image = ImageList.Get(imageName);
            Ui(() => {
                Window.BackgroundImage = Window.BackgroundImage ?? new Bitmap(Window.ClientSize.Width, Window.ClientSize.Height);
                using (var graphics = Graphics.FromImage(Window.BackgroundImage)) {
                    graphics.DrawImage(image, (int)x.Number, (int)y.Number, image.Width, image.Height);
                }
                Window.Invalidate();
            });
        }

        internal static void Open() {
            var ready = new ManualResetEvent(false);
            Loop = new Thread(() => {
                Window = new Form { BackgroundImageLayout = ImageLayout.None };
                Window.MouseMove += Moved;
                Window.MouseDown += Pressed;
                var handle = Window.Handle;
                ready.Set();
                Application.Run(Window);
            });
            Loop.IsBackground = true;
            Loop.Start();
            ready.WaitOne();
        }
        internal static void Ui(Action action) { Window.Invoke(action); }
        internal static Primitive Add(Func<Control> make, bool pressIsWindows) {
            Primitive name = "";
            Ui(() => {
                var control = make();
                control.Name = "Shape" + (++made);
                control.MouseMove += Moved;
                if (pressIsWindows) {
                    control.MouseDown += Pressed;
                }
                Window.Controls.Add(control);
                control.BringToFront();
                name = control.Name;
            });
            return name;
        }
        internal static void With(Primitive name, Action<Control> action) {
            Ui(() => {
                var control = Window.Controls[name.ToString()];
                if (control != null) {
                    action(control);
                }
            });
        }
        internal static void Remove(Primitive name) {
            With(name, control => control.Dispose());
        }
        internal static void Raise(SmallBasicCallback handler) {
            if (handler != null) {
                new Thread(() => handler()) { IsBackground = true }.Start();
            }
        }
        private static void Moved(object sender, MouseEventArgs e) {
            var control = (Control)sender;
            mouseX = e.X + (control == Window ? 0 : control.Left);
            mouseY = e.Y + (control == Window ? 0 : control.Top);
        }
        private static void Pressed(object sender, MouseEventArgs e) { Raise(MouseDown); }
    }

    public static class ImageList {
        private static readonly Dictionary<string, Image> loaded = new Dictionary<string, Image>();
        public static Primitive LoadImage(Primitive path) {
            var name = "ImageList" + (loaded.Count + 1);
            loaded[name] = Get(path);
            return name;
        }
        public static Primitive GetWidthOfImage(Primitive imageName) { return Get(imageName).Width; }
        public static Primitive GetHeightOfImage(Primitive imageName) { return Get(imageName).Height; }
        internal static Image Get(Primitive nameOrPath) {
            Image image;
            return loaded.TryGetValue(nameOrPath.ToString(), out image) ? image : new Bitmap(Path.Combine(Path.GetDirectoryName(typeof(ImageList).Assembly.Location), nameOrPath.ToString()));
        }
    }

    public static class Shapes {
        public static Primitive AddRectangle(Primitive width, Primitive height) {
            // The fill is fixed white here, whereas Small Basic fills a new rectangle with the
            // current GraphicsWindow.BrushColor.
            return GraphicsWindow.Add(() => new Label { Size = new Size((int)width.Number, (int)height.Number), BorderStyle = BorderStyle.FixedSingle, BackColor = Color.White }, true);
        }
        public static Primitive AddImage(Primitive imageName) {
            var image = ImageList.Get(imageName);
            return GraphicsWindow.Add(() => new PictureBox { Image = image, Size = image.Size, SizeMode = PictureBoxSizeMode.StretchImage }, true);
        }
        public static void Move(Primitive shapeName, Primitive x, Primitive y) {
            GraphicsWindow.With(shapeName, shape => shape.Location = new Point((int)x.Number, (int)y.Number));
        }
        public static void Remove(Primitive shapeName) { GraphicsWindow.Remove(shapeName); }
    }

    public static class Controls {
        public static Primitive LastClickedButton { get; private set; }
        public static event SmallBasicCallback ButtonClicked;
        public static Primitive AddButton(Primitive caption, Primitive left, Primitive top) {
            return GraphicsWindow.Add(() => {
                var button = new Button { Text = caption.ToString(), Location = new Point((int)left.Number, (int)top.Number), AutoSize = true };
                button.Click += (sender, e) => {
                    LastClickedButton = button.Name;
                    GraphicsWindow.Raise(ButtonClicked);
                };
                return button;
            }, false);
        }
        public static void Remove(Primitive buttonName) { GraphicsWindow.Remove(buttonName); }
    }

    public static class Timer {
        private static readonly System.Threading.Timer timer = new System.Threading.Timer(state => Tick?.Invoke());
        private static int interval;
        public static event SmallBasicCallback Tick;
        public static Primitive Interval {
            set {
                interval = (int)value.Number;
                Resume();
            }
        }
        public static void Pause() { timer.Change(Timeout.Infinite, Timeout.Infinite); }
        public static void Resume() { timer.Change(interval, interval); }
    }

    public static class TextWindow {
        private static bool written;
        public static void WriteLine(Primitive data) {
            written = true;
            Console.WriteLine(data);
        }
        public static void PauseIfVisible() {
            if (written) {
                Console.ReadLine();
            }
        }
    }
}

namespace Microsoft.SmallBasic.Library.Internal {
    public static class SmallBasicApplication {
        /// <summary>
        /// The window opens at every program start here, whereas Small Basic shows its graphics
        /// window only once the program first uses it.
        /// </summary>
        public static void BeginProgram() { GraphicsWindow.Open(); }
        public static void EndProgram() {
            GraphicsWindow.Loop.Join();
            Environment.Exit(0);
        }
    }
}
