#region Using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;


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
    /// <summary>
    /// Holds the groups of alternatives that a search is built from.
    /// </summary>
    public class SearchWordCollection : Collection<MatchAnyCollection>
    {        
        public SearchWordCollection()
        {
        }
    }

    /// <summary>
    /// One group of alternative words; a match on any one of them satisfies the group.
    /// </summary>
    public class MatchAnyCollection : Collection<String>
    {
        public MatchAnyCollection(IEnumerable<String> matchAnyWords)
        {
            // Fills the backing list directly, keeping the given order and any duplicates.
            this.Items.AddRange(matchAnyWords);
        }
    }
}
