// Stand-in for LitDev's LDShapes, which no registry serves: only what src/Program.cs calls, on Windows Forms.
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SmallBasic.Library;

namespace LitDev {
    public static class LDShapes {
        public static void SetImage(Primitive shapeName, Primitive imageName) {
            var image = Microsoft.SmallBasic.Library.ImageList.Get(imageName);
            GraphicsWindow.With(shapeName, control => {
                if (control is PictureBox) {
                    ((PictureBox)control).Image = image;
                }
                else {
                    ((ButtonBase)control).Image = image;
                }
            });
        }
        public static void ReSize(Primitive shapeName, Primitive width, Primitive height) {
            GraphicsWindow.With(shapeName, control => control.Size = new Size((int)width.Number, (int)height.Number));
        }
    }
}
