/*
 * Lets a window report the Thickness used as the margin of its inline modal dialog overlay.
 */
namespace PCSuiteCommons
{
    /// <summary>
    /// Interface for windows that display an inline modal dialog overlay.
    /// Supplies the margin used for the overlay.
    /// </summary>
    public interface IModalDlgOwnerWnd
    {
        System.Windows.Thickness ModalDialogMargin { get; }
    }
}
