/*
 * Declares AdornerPlacement (Inside, Outside) and RelativeFontSize, five ordered steps from Tiny
 * (0) to Huge (4).
 */
using System.Windows.Markup;
using DorlaBex.MediaLoader.ViewModels;
using System.Windows;

namespace DorlaBex.MediaLoader.Presentation
{
    public enum AdornerPlacement
    {
        Inside,
        Outside
    }

    public enum RelativeFontSize
    {
        Tiny,
        Small,
        Normal,
        Large,
        Huge
    }
}
