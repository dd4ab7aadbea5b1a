/*
 * Loads the three state images for standard and long buttons, and sizes a button to fit a given
 * image.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FOCUSLE.Model
{
    public static class BtnImage
    {
        public enum TYPE { Normal, Click, MouseOver };
        public const int sizeAdjust = 2;

        /// <summary>
        /// The array needs at least three slots, which are filled by TYPE position. The paths are
        /// relative to the working directory, and a missing file makes Image.FromFile throw.
        /// </summary>
        public static void SetStdButtonImage(Image[] image)
        {
            image[(int)TYPE.Normal] = Image.FromFile(@".\Resources\btn_Normal.png");
            image[(int)TYPE.Click] = Image.FromFile(@".\Resources\btn_Click.png");
            image[(int)TYPE.MouseOver] = Image.FromFile(@".\Resources\btn_MouseOver.png");
        }
        public static void SetLongButtonImage(Image[] image)
        {
            image[(int)TYPE.Normal] = Image.FromFile(@".\Resources\LongBtn_Normal.png");
            image[(int)TYPE.Click] = Image.FromFile(@".\Resources\LongBtn_Click.png");
            image[(int)TYPE.MouseOver] = Image.FromFile(@".\Resources\LongBtn_MouseOver.png");
        }

        public static void BtnInitialSetting(Button btn, Image img)
        {
            btn.Image = img;
            // Example: a 100x40 image gives a 102x42 button.
            btn.Size = new Size(img.Width + sizeAdjust, img.Height + sizeAdjust);
        }

    }
}
