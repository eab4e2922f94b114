// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit), with only the members this project
// uses, handing on to WPF's ContentControl.
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit.Primitives
{
    /// <summary>
    /// Base of the windows shown inside another control's layout.
    /// </summary>
    public class WindowControl : ContentControl
    {
    }
}
