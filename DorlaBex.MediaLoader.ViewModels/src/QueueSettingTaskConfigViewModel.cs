/*
 * Wraps a QueueSettingTaskConfig so a view can edit its two values. Each setter writes straight
 * into the wrapped config and raises a change notification only when the value differs. The
 * constructor must store the config first, through the casting TaskConfig setter, since every
 * property reads from that field.
 */
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Edits a queue setting task: whether the queue loops and its minimum size.
    /// </summary>
    public sealed class QueueSettingTaskConfigViewModel : TaskConfigViewModel
    {
        private QueueSettingTaskConfig queueSettingTaskConfig;

        public override TaskConfig TaskConfig
        {
            get { return queueSettingTaskConfig; }
            protected set { queueSettingTaskConfig = (QueueSettingTaskConfig)value; }
        }

        public bool LoopQueue
        {
            get { return queueSettingTaskConfig.LoopQueue; }
            set
            {
                if (queueSettingTaskConfig.LoopQueue != value)
                {
                    queueSettingTaskConfig.LoopQueue = value;
                    RaisePropertyChanged(nameof(LoopQueue));
                }
            }
        }

        public int MinimumQueueSize
        {
            get { return queueSettingTaskConfig.MinimumQueueSize; }
            set
            {
                // No range check: zero or negative sizes are stored as given.
                if (queueSettingTaskConfig.MinimumQueueSize != value)
                {
                    queueSettingTaskConfig.MinimumQueueSize = value;
                    RaisePropertyChanged(nameof(MinimumQueueSize));
                }
            }
        }

        public QueueSettingTaskConfigViewModel(QueueSettingTaskConfig taskConfig)
        {
            TaskConfig = taskConfig;
        }
    }
}
