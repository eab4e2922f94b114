/*
 * Wraps an IGenre for display: Name reads straight from it, and Genre raises a change notification
 * only when a different object is assigned.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
	public class GenreLineItem : ViewModelBase
	{
		private IGenre _genre;

		public string Name
		{
			get { return _genre.Name; }
		}

		public IGenre Genre {
			get { return _genre; }
			set {
				if (_genre != value) {
					_genre = value;
					RaisePropertyChanged(() => Genre);
				}
			}
		}
	}
}
