using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Base for view models that expose a TaskConfig; subclasses decide how it is created and
    /// stored.
    /// </summary>
    public abstract class TaskConfigViewModel : ViewModelBase
    {
        /// <summary>
        /// TaskConfig method. Need this to use interface methods in IReplaceCriteriaDataItem and IRrmoveCriteriaDataItem.
        /// </summary>
        public abstract TaskConfig TaskConfig { get; protected set; }
    }
}
