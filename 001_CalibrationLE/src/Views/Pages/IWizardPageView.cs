/*
 * Base contract the page views extend, requiring only a way to show an error message.
 */
namespace CalibrationLE.Views.Pages
{
    public interface IWizardPageView
    {
        void ShowError(string message);

    }
}
