namespace DorlaBex.MediaLoader.Presentation
{
    using System;
    using System.Windows;

    /// <summary>
    /// Loads a style by key from a resource dictionary named by its pack URI, for controls that
    /// set their own style on construction.
    /// </summary>
    internal static class StyleHelper
    {
        /// <summary>
        /// Throws if the dictionary cannot be loaded; returns null when it has no style under the key.
        /// </summary>
        public static Style GetStyleFromDictionary(string dictionaryUri, string styleKey)
        {
            var dictionary = new ResourceDictionary
            {
                Source = new Uri(dictionaryUri, UriKind.RelativeOrAbsolute)
            };

            return dictionary[styleKey] as Style;
        }
    }
}
