/*
 * Supplies fixed sample data for a genres editor. Two genres are created, and each is added to
 * AvailableGenres and also wrapped in a GenreLineItem in CurrentState, so both collections hold
 * the same genre objects.
 */
namespace DorlaBex.MediaLoader.DesignTimeViewModels
{
    using System.Collections.ObjectModel;
    using Contracts;
    using global::MediaLoader.Model;
    using ViewModels;

    public class GenresEditorDesignViewModel
    {
        /// <summary>
        /// The available genres.
        /// </summary>
        public ObservableCollection<IGenre> AvailableGenres { get; private set; }

        /// <summary>
        /// The current state.
        /// </summary>
        public ObservableCollection<GenreLineItem> CurrentState { get; private set; }


        public GenresEditorDesignViewModel()
        {
            // Both collections are created here before any Add call, because their setters are
            // private and nothing else fills them.
            CurrentState = new ObservableCollection<GenreLineItem>();
            AvailableGenres = new ObservableCollection<IGenre>();
            var genre1 = new Genre("Rock", 1);
            var genre2 = new Genre("Pop", 1);

            AvailableGenres.Add(genre1);
            AvailableGenres.Add(genre2);
            CurrentState.Add(new GenreLineItem { Genre = genre1 });
            CurrentState.Add(new GenreLineItem { Genre = genre2 });
        }
    }
}
