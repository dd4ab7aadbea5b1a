/*
 * Applies a language-dependent font and a text color to a WinForms control. Buttons get their own
 * size, weight and color.
 */
using FOCUSLE.Util;
using System.Drawing;
using System.Windows.Forms;

namespace FOCUSLE.Model
{
    public static class FontSetting
    {
        public static Color BlackTextColor = System.Drawing.ColorTranslator.FromHtml("#000000");
        public static Color WhiteTextColor = System.Drawing.ColorTranslator.FromHtml("#F3F3F3");

        public const int HalfWidthCharactersSize = 16;
        public const int FullWidthCharactersSize = 16;
        public const int ButtonCharactersSize = 12;
        public const int ExplanationCharacterSize = 14;

        /// <summary>
        /// Works in two passes: the language picks the font family, then buttons replace the font
        /// with a bold 12-point font in that same family. Example: a Japanese button ends up Yu
        /// Gothic UI, 12, bold, with black text, while a Japanese label stays Yu Gothic UI 16 with
        /// light text.
        /// </summary>
        public static void SetFontStyle(Control ctrl, DispLanguageEnum language)
        {
            switch (language)
            {
                case DispLanguageEnum.Japanese:
                    ctrl.Font = new Font("Yu Gothic UI", FontSetting.FullWidthCharactersSize);
                    break;
                case DispLanguageEnum.English:
                    ctrl.Font = new Font("Segoe UI", FontSetting.HalfWidthCharactersSize);
                    break;
                // Languages other than Japanese and English use the English setup.
                default:
                    ctrl.Font = new Font("Segoe UI", FontSetting.HalfWidthCharactersSize);
                    break;
            }

            if (ctrl is Button)
            {
                ctrl.Font = new Font(ctrl.Font.FontFamily, ButtonCharactersSize, FontStyle.Bold);
                ctrl.ForeColor = BlackTextColor;
            }
            else
            {
                ctrl.ForeColor = WhiteTextColor;
            }
        }
    }
}
