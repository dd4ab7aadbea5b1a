/*
 * Numeric control view: write-only displayed text plus mouse-down and mouse-up events for plus and
 * minus buttons.
 */
using System.Windows.Forms;

namespace FOCUSLE.View
{
    public interface INumericControlView
    {
        string DisplayedValue { set; }

        event System.EventHandler PlusButtonMouseDown;
        event System.EventHandler PlusButtonMouseUp;
        event System.EventHandler MinusButtonMouseDown;
        event System.EventHandler MinusButtonMouseUp;
    }
}
