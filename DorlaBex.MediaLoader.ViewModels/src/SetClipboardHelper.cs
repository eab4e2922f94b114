using System.Windows.Forms;

namespace DorlaBex.MediaLoader.ViewModels {
  /// <summary>
  /// Because we're trying to set the clipboard, the thread this is running on
  /// must be STA.  WPF does not interact with the clipboard well, so we use
  /// the WinForms to access the clipboard.
  /// </summary>
  internal class SetClipboardHelper : StaHelper {
    /// <summary>
    /// The text to be set to the clipboard.
    /// </summary>
    private readonly string _text;

    /// <summary>
    /// Create a new helper to asynchronously set text to the clipboard.
    /// </summary>
    /// <param name="text">The text to be set to the clipboard.  Technically, Clipboard.SetText can only
    /// handle printable characters, and will throw an exception if you try to set binary.</param>
    public SetClipboardHelper(string text) {
      // Stored without checks, so a null or empty text only fails later, when Clipboard.SetText
      // throws ArgumentNullException inside Work.
      _text = text;
    }

    /// <summary>
    /// This sets the text to the clipboard, in a STA thread.
    /// </summary>
    protected override void Work(){
      // Clipboard.SetText throws ThreadStateException unless the calling thread is STA.
      Clipboard.SetText(_text);
    }
  }
}
