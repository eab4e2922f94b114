/*
 * Wraps an IMood as a bindable list item and raises a change notification only when a different
 * mood is assigned. Name reads through to the current mood, so Mood must be set before Name is
 * read.
 */
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;
using GalaSoft.MvvmLight;
using System.Windows;

namespace DorlaBex.MediaLoader.ViewModels
{
    public class MoodLineItem : ViewModelBase
    {
        private IMood _mood;

        public string Name
        {
            get
            {
                return _mood.Name;
            }
        }

        public IMood Mood
        {
            get
            {
                return _mood;
            }
            set
            {
                if (_mood != value)
                {
                    _mood = value;
                    RaisePropertyChanged("Mood");
                }
            }
        }
    }
}
