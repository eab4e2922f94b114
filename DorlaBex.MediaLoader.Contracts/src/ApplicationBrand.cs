using System;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// The product's brand: its name, product type, web links and the features it shows.
    /// </summary>
    public sealed class ApplicationBrand
    {
        private static readonly Uri Site = new Uri("https://service.example/");

        private static readonly ApplicationBrand current = new ApplicationBrand();

        private ApplicationBrand()
        {
            ProductType = ProductType.Standard;
            ProductName = "Media Loader";
            LogOnReminderLink = new Uri(Site, "account/reminder");
            SignupLink = new Uri(Site, "account/signup");
            WebUiLink = Site;
            UpdateLink = new Uri(Site, "download");
            WidgetsLink = new Uri(Site, "widgets");
            TipsAndTricksResourcesLink = new Uri(Site, "help/tips");
            KnowledgeBaseLink = new Uri(Site, "help");
            WizardTipsResourcesLink = new Uri(Site, "help/wizard-tips");
            ShowQuickStartWizard = true;
        }

        /// <summary>
        /// The brand this build runs as.
        /// </summary>
        public static ApplicationBrand Current
        {
            get { return current; }
        }

        public ProductType ProductType { get; private set; }

        public string ProductName { get; private set; }

        public Uri LogOnReminderLink { get; private set; }

        public Uri SignupLink { get; private set; }

        public Uri WebUiLink { get; private set; }

        /// <summary>
        /// Where a newer version is downloaded when the service refuses this one.
        /// </summary>
        public Uri UpdateLink { get; private set; }

        public Uri WidgetsLink { get; private set; }

        public Uri TipsAndTricksResourcesLink { get; private set; }

        public Uri KnowledgeBaseLink { get; private set; }

        public Uri WizardTipsResourcesLink { get; private set; }

        /// <summary>
        /// Whether the quick start wizard is offered for an empty library.
        /// </summary>
        public bool ShowQuickStartWizard { get; private set; }

        /// <summary>
        /// Whether the item editor shows the Website and Buy Link rows.
        /// </summary>
        public bool ShowUnusedFields { get; private set; }
    }
}
