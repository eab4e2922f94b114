/*
 * Turns a free-text search into groups of alternative terms and tests media items against them.
 * GetSearchWords hides each quoted phrase behind a numbered placeholder so its spaces survive,
 * splits the text on spaces into groups and on pipes into alternatives, then puts the phrases back
 * in place of the placeholders. Matches then needs every group to have at least one alternative
 * found in a picked field.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using DorlaBex.MediaLoader.Contracts;
using MediaLoader.Model;
using DorlaBex.Callezo.DataStructureExtensions;
using System.Collections.ObjectModel;
        
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using DorlaBex.MediaLoader;

using Microsoft.Win32;

#endregion

namespace DorlaBex.MediaLoader.ViewModels
{
    public class SearchWordCollection : Collection<MatchAnyCollection>
    {        
        public SearchWordCollection()
        {
        }

        /// <summary>
        /// This method takes the search term and returns a collection of words or collections of words
        /// </summary>
        /// <param name="searchTerm">The search term to evaluate</param>
        /// <returns>A collection of collections of words that can be used at a later time for searching</returns>
        public static SearchWordCollection GetSearchWords(string searchTerm)
        {
            // NULL valued search terms will cause the app to crash
            if (searchTerm == null)
            {
                searchTerm = string.Empty;
            }

            // Maps each placeholder key to its quoted phrase with the quotes removed, for use in
            // the second pass.
            var bracketMatches = new Dictionary<string, string>();
            // Matches a double-quoted phrase with at least one character. Empty quotes are not
            // matched here; the Replace below strips them.
            string pattern = @"""(?<exact>[^""]+)""";
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            var matches = regex.Matches(searchTerm);
            int i = 0;
            foreach (Match m in matches)
            {
                i++;
                StringBuilder sb = new StringBuilder("#####");
                sb.Append(i.ToString(CultureInfo.InvariantCulture));
                sb.Append("#####");
                bracketMatches.Add(sb.ToString(), m.Value.Trim('"'));
                // Spaces around the placeholder keep it a separate token when the text is split on
                // spaces.
                sb.Insert(0, " ");
                sb.Append(" ");
                // Replace swaps every copy of the quoted text. For `"a b" x "a b"` the first match
                // replaces both copies, so the second match changes nothing and its key is never
                // used.
                searchTerm = searchTerm.Replace(m.Value, sb.ToString());
            }

            // Strips unpaired quotes and empty "" pairs left behind by the loop above.
            searchTerm = searchTerm.Replace(@"""", string.Empty);

            pattern = @"(?<or>\s*\|\s*)";
            // Removes the whitespace around each pipe so alternatives stay in one space-separated
            // token. For example `rock | "hip hop"` first becomes `rock |  #####1#####` and then
            // `rock|#####1#####`.
            searchTerm = Regex.Replace(searchTerm, pattern, "|");

            IEnumerable<string> splitBySpaces = searchTerm.Split(' ');

            SearchWordCollection splitResult1 = new SearchWordCollection();
            foreach (string x in splitBySpaces)
            {
                if (!String.IsNullOrEmpty(x))
                {
                    IEnumerable<string> splitByOr = x.Split('|');
                    // Drops the empty pieces left by doubled, leading or trailing pipes. A token
                    // made only of pipes gives an empty group, which Matches can never satisfy.
                    splitByOr = splitByOr.Where(n => n.Length > 0).ToArray();
                    splitResult1.Add(new MatchAnyCollection(splitByOr));
                }
            }

            string splitString = "";
            bool addedString = false;
            SearchWordCollection splitResult2 = new SearchWordCollection();
            foreach (var s1 in splitResult1)
            {
                var coll = new MatchAnyCollection(s1);
                foreach (var s2 in s1)
                {
                    if (s2.Contains("#####"))
                    {
                        foreach (var key in bracketMatches.Keys)
                        {
                            if (s2.Contains(key))
                            {
                                // The token may still carry other text beside the placeholder, so
                                // only the key is replaced with its phrase.
                                splitString = s2.Replace(key, bracketMatches[key]);
                                coll.Add(splitString);
                                addedString = true;
                                // A token holds at most one placeholder, so the search stops at
                                // the first key found.
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (!addedString)
                        {
                            coll.Add(s2);
                        }
                    }
                    addedString = false;
                }
                splitResult2.Add(coll);
            }

            return splitResult2;
        }

        /// <summary>
        /// Whether an item matches every group of the search on one of the picked fields.
        /// </summary>
        public bool Matches(IMediaItemReadOnly x, bool searchArtist, bool searchTitle, bool searchAlbum, bool searchFileName)
        {
            // Groups are combined with AND and alternatives within a group with OR. A collection
            // with no groups matches every item. Fields that are null are skipped, and
            // upper-casing both sides makes the test ignore case.
            return this.All(y => y.Any(z =>
            {
                if ((searchArtist && x.Artist != null && x.Artist.ToUpperInvariant().Contains(z.ToUpperInvariant())) ||
                    (searchTitle && x.Title != null && x.Title.ToUpperInvariant().Contains(z.ToUpperInvariant())) ||
                    (searchAlbum && x.Album != null && x.Album.ToUpperInvariant().Contains(z.ToUpperInvariant())) ||
                    (searchFileName && x.MediaLocation != null && x.MediaLocation.ToUpperInvariant().Contains(z.ToUpperInvariant())))
                {
                    return true;
                }
                return false;
            }));
        }
    }

    public class MatchAnyCollection : Collection<String>
    {
        public MatchAnyCollection(IEnumerable<String> matchAnyWords)
        {
            // Adds to Items directly, so any InsertItem override is not called.
            this.Items.AddRange(matchAnyWords);
        }
    }
}
