// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit), with only the members this project
// uses, handing on to WPF's ContentControl.
namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Whether a <see cref="ChildWindow"/> is shown.
    /// </summary>
    public enum WindowState
    {
        Closed,
        Open
    }
}
