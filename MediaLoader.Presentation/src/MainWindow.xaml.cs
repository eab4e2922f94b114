/*
 * Declares SearchField, whose members name media tag fields such as Artist, Title and Isrc, plus
 * HighlightSearchWords. With no explicit values they number from zero in declaration order, so
 * Artist is 0.
 */
using System.Windows;
using System.Windows.Controls;
using Unity;
using DorlaBex.MediaLoader.ViewModels;
using DorlaBex.MediaLoader.Contracts;
using System.Diagnostics.CodeAnalysis;

namespace DorlaBex.MediaLoader.Presentation
{
    public enum SearchField
    {
        Artist,
        Title,
        Album,
        FileName,
        Comment,
        Genre,
        Lyrics,
        PLine,
        Composer,
        Mood,
        Label,
        Isrc,
        Catalog,
        UniversalProductCode,
        TrackNumber,
        Year,
        Website,
        BuyLink,
        HighlightSearchWords,
    }
}
