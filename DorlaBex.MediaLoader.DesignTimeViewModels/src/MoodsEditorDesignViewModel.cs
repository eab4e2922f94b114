/*
 * Supplies fixed sample data for a moods editor. Two moods are created, and each is added to
 * AvailableMoods and also wrapped in a MoodLineItem in CurrentState, so both collections hold the
 * same mood objects.
 */
namespace DorlaBex.MediaLoader.DesignTimeViewModels
{
    using System.Collections.ObjectModel;
    using Contracts;
    using global::MediaLoader.Model;
    using ViewModels;

    public class MoodsEditorDesignViewModel
    {
        /// <summary>
        /// The available moods.
        /// </summary>
        public ObservableCollection<IMood> AvailableMoods { get; private set; }

        /// <summary>
        /// The current state.
        /// </summary>
        public ObservableCollection<MoodLineItem> CurrentState { get; private set; }


        public MoodsEditorDesignViewModel()
        {
            // Both collections are created here before any Add call, because their setters are
            // private and nothing else fills them.
            CurrentState = new ObservableCollection<MoodLineItem>();
            AvailableMoods = new ObservableCollection<IMood>();
            var mood1 = new Mood("Romantic", 1);
            var mood2 = new Mood("Dance", 1);

            AvailableMoods.Add(mood1);
            AvailableMoods.Add(mood2);
            CurrentState.Add(new MoodLineItem { Mood = mood1 });
            CurrentState.Add(new MoodLineItem { Mood = mood2 });
        }
    }
}
