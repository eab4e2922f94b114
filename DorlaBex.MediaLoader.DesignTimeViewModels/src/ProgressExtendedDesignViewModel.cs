namespace DorlaBex.MediaLoader.DesignTimeViewModels
{
    using System.Globalization;

    /// <summary>
    /// The progress extended design view model.
    /// </summary>
    public class ProgressExtendedDesignViewModel
    {
        /// <summary>
        /// Gets or sets Value.
        /// </summary>
        public int Value { get; private set; }

        /// <summary>
        /// Gets or sets Maximum.
        /// </summary>
        public int Maximum { get; private set; }

        /// <summary>
        /// Gets or sets Minimum.
        /// </summary>
        public int Minimum { get; private set; }

        /// <summary>
        /// Gets or sets IsIndeterminate.
        /// </summary>
        public bool IsIndeterminate { get; private set; }

        /// <summary>
        /// Gets or sets StatusMessage.
        /// </summary>
        public string StatusMessage { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressExtendedDesignViewModel"/> class.
        /// </summary>
        public ProgressExtendedDesignViewModel()
        {
            // Sample progress of 4 out of a 0 to 10 range; the bar is determinate so it shows that
            // position.
            Maximum = 10;
            Value = 4;
            IsIndeterminate = false;
            Minimum = 0;
            // Built from Value and Maximum after both are set, giving "Uploaded 4 of 10 files";
            // the order of these assignments matters for this line.
            StatusMessage = string.Format(CultureInfo.CurrentUICulture, "Uploaded {0} of {1} files", Value, Maximum);
        }
    }
}
