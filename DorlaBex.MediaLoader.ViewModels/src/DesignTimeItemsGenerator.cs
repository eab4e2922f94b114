/*
 * Builds fixed sample data for design-time views: five sample tracks, three history entries, and
 * view models that wrap them. GenerateOrderedMediaItems is the single source for the tracks. The
 * media item, category, playlist and queue methods each call it again, so every call yields fresh
 * objects rather than shared ones. The playlist and queue methods read positions 0 to 4, so they
 * depend on that method keeping at least five items in its order. History entries stand apart and
 * are built inline, and nothing is cached, so the history GUIDs and the queue times differ from
 * call to call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.ViewModels
{
	/// <summary>
	/// Stateless: every method builds a new list from scratch, so a caller may change a returned
	/// list without affecting later calls.
	/// </summary>
	public static class DesignTimeItemsGenerator
	{
		/// <summary>
		/// Generates the media items.
		/// </summary>
		/// <returns></returns>
		public static IEnumerable<IMediaItem> GenerateMediaItems()
		{
			var mediaItems = new List<IMediaItem>();

			// Each ordered sample contributes only its inner Item, and the output keeps the order
			// of GenerateOrderedMediaItems, giving five media items.
			foreach (var data in GenerateOrderedMediaItems().Select(x => x.Item))
			{
				// Values are copied field by field from the read-only sample into a new editable
				// MediaItem. Weight is forced to 60 for every item, and DateAdded comes from
				// DateTime.Today, the local date at midnight rather than the current time. Isrc is
				// taken from the sample's InternationalStandardRecordingCode, and a new MediaType
				// is built from the sample's media type.
				var mediaItem = new MediaItem
				                	{
				                		MediaStatus = data.MediaStatus,
				                		Album = data.Album,
				                		Artist = data.Artist,
				                		BeatsPerMinute = data.BeatsPerMinute,
				                		BuyLink = data.BuyLink,
				                		Catalog = data.Catalog,
				                		Comment = data.Comment,
				                		Composer = data.Composer,
				                		Duration = data.Duration,
				                		Label = data.Label,
				                		Lyrics = data.Lyrics,
				                		MediaLocation = data.MediaLocation,
				                		MediaType = new MediaType(data.MediaType),
				                		Title = data.Title,
				                		TrackNumber = data.TrackNumber,
				                		Website = data.Website,
				                		Weight = 60,
				                		Year = data.Year,
										UniversalProductCode = data.UniversalProductCode,
										Isrc = data.InternationalStandardRecordingCode,
										PLine = data.PLine,
										DateAdded = DateTime.Today
				                	};

				// These genres and moods are fixed and the same for every item; the sample's own
				// Genres and Moods lists, which vary per track, are not copied.
				mediaItem.GenreSet.Add(new Genre { Name = "Rock & Roll" });
				mediaItem.GenreSet.Add(new Genre { Name = "Retro" });

				mediaItem.MoodSet.Add(new Mood { Name = "Rock" });
				mediaItem.MoodSet.Add(new Mood { Name = "Metal" });

				mediaItems.Add(mediaItem);
			}

			return mediaItems;
		}

		/// <summary>
		/// Generates the category media item view models.
		/// </summary>
		/// <returns></returns>
		public static IEnumerable<CategoryMediaItemViewModel> GenerateCategoryMediaItemViewModels()
		{
			var categoryMediaItemViewModels = new List<CategoryMediaItemViewModel>();
			var orderedItems = GenerateOrderedMediaItems().ToList();

			foreach (var orderedItem in orderedItems)
			{
				// Each view model wraps the sample's inner Item rather than the ordered wrapper,
				// and gets a delegate that always yields an empty string.
				categoryMediaItemViewModels.Add(new CategoryMediaItemViewModel(orderedItem.Item, () => string.Empty));
			}

			return categoryMediaItemViewModels;
		}

        /// <summary>
        /// Generates the playlist category item view models.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<PlaylistCategoryItemViewModel> GeneratePlaylistCategoryItemViewModels()
        {
            var playlistCategoryItemViewModels = new List<PlaylistCategoryItemViewModel>();
            // Fresh samples, so these view models share no instances with those from the other
            // generator methods.
            var orderedMediaItems = GenerateOrderedMediaItems().ToList();
            // Indexes 0 to 4 assume the sample list holds at least five entries; with fewer, the
            // List indexer throws ArgumentOutOfRangeException. Unlike the category method, this
            // passes the whole ordered wrapper, not its Item.
            var playlistCategoryItem1 = new PlaylistCategoryItemViewModel(orderedMediaItems[0], () => @"");
            var playlistCategoryItem2 = new PlaylistCategoryItemViewModel(orderedMediaItems[1], () => @"");
            var playlistCategoryItem3 = new PlaylistCategoryItemViewModel(orderedMediaItems[2], () => @"");
            var playlistCategoryItem4 = new PlaylistCategoryItemViewModel(orderedMediaItems[3], () => @"");
            var playlistCategoryItem5 = new PlaylistCategoryItemViewModel(orderedMediaItems[4], () => @"");

            // Added in index order, so the playlist shows the samples in the order
            // GenerateOrderedMediaItems created them.
            playlistCategoryItemViewModels.Add(playlistCategoryItem1);
            playlistCategoryItemViewModels.Add(playlistCategoryItem2);
            playlistCategoryItemViewModels.Add(playlistCategoryItem3);
            playlistCategoryItemViewModels.Add(playlistCategoryItem4);
            playlistCategoryItemViewModels.Add(playlistCategoryItem5);

            return playlistCategoryItemViewModels;
        }
        
        /// <summary>
		/// Generates the history item view models.
        /// </summary>
        /// <returns></returns>
        internal static IEnumerable<HistoryItemViewModel> GenerateHistoryItemViewModels()
		{
            // Three entries built inline, independent of the ordered samples. Every call makes new
            // GUIDs through Guid.NewGuid, so identifiers differ between calls, while the durations
            // 4:50, 4:23 and 7:44 stay fixed.
            return new List<HistoryItemViewModel>
                    {
                        new HistoryItemViewModel(new HistoryItemImmutable(Guid.NewGuid(), "Jimmy Hendrix", "All along the watchtower",new TimeSpan(0,4,50), Guid.NewGuid(),0  , 7,string.Empty ,string.Empty,
                                                               string.Empty,  string.Empty,  string.Empty,  string.Empty,  string.Empty,  Guid.NewGuid(),  2010,  new Uri("http://www.foo.com"),  new Uri("http://www.bar.com"), 0)),
                        new HistoryItemViewModel(new HistoryItemImmutable(Guid.NewGuid(), "Nightwish", "Wishmaster",new TimeSpan(0,4,23), Guid.NewGuid(), 0, 5,string.Empty ,string.Empty,
                                                               string.Empty,  string.Empty,  string.Empty,  string.Empty,  string.Empty,  Guid.NewGuid(),  2010,  new Uri("http://www.foo.com"),  new Uri("http://www.bar.com"), 0)),
                        new HistoryItemViewModel(new HistoryItemImmutable(Guid.NewGuid(), "Rodrigo Y Gabriela", "Orion",new TimeSpan(0,7,44), Guid.NewGuid(), 0, 9,string.Empty ,string.Empty,
                                                               string.Empty,  string.Empty,  string.Empty,  string.Empty,  string.Empty,  Guid.NewGuid(),  2010,  new Uri("http://www.foo.com"),  new Uri("http://www.bar.com"), 0)),
                    };

			
		}
		
		/// <summary>
		/// Generates the ordered media items.
		/// </summary>
		/// <returns></returns>
		internal static IEnumerable<IOrderedMediaItem> GenerateOrderedMediaItems()
		{
			var orderedItems = new List<IOrderedMediaItem>();

		    // These mood, genre and media type objects are single instances shared by reference
		    // across rows, so a change to one shows up in every row that holds it.
		    var mood1 = new MoodReadOnly {Name = "Rock"};
            var mood2 = new MoodReadOnly { Name = "Metal" };
            var genre1 = new GenreReadOnly { Name = "Rock & Roll" };
            var genre2 = new GenreReadOnly { Name = "Retro" };
            var mediaType = new MediaTypeReadOnly {TypeName = "S - Normal song"};

			// Row 1 is the only sample with Lyrics, PLine, Isrc and UniversalProductCode set; the
			// later rows leave those properties unset.
			var orderedMediaItem1 = new DesignTimeTypes.MediaItemReadOnlyRow
			                        	{
			                        		Album = "Are You Experienced",
			                        		Artist = "The Jimi Hendrix Experience",
											Genres = new List<IGenreReadOnly>(),
											Moods = new List<IMoodReadOnly>(),
			                        		BeatsPerMinute = 120,
			                        		BuyLink = new Uri("http://www.buylink.com"),
			                        		Comment = "This is a test comment",
			                        		Composer = "Jimi Hendrix",
											PLine = "Pline demo",
											Isrc = "Isrc code",
											UniversalProductCode = "Upc Code",
			                        		Catalog = "CatalogNo1",
			                        		Duration = new TimeSpan(0, 3, 53),
			                        		Label = "Track Records",
			                        		Lyrics =
			                        			@"Well there's a red house over yonder
That's where my baby stays
Lord there's a red house over yonder
Oh that's where my baby stays
I ain't been home to see my baby
In ninety-nine and one half days

Wait a minute, something wrong here
My key won't unlock this door
Wait a minute, something wrong here
Lord have mercy this
key won't unlock this door
(something wrong here)
I gotta bad, bad feeling
My baby don't live here no more
(That's ok, I still got my guitar...look out!)

Well I might as well look back over yonder
Way back up over the hill
Lord I might as well go back over yonder
Way back yonder across the hill
Even though my baby don't love me no more
I know her sister will...",
			                        		MediaLocation = @"c:\Music\Jimi Hendrix\Red House.aac",
			                        		MediaStatus = (MediaStatus) 200,
			                        		MediaType = mediaType,
			                        		Title = "Red House",
			                        		TrackNumber = 3,
			                        		Website = new Uri("http://www.website.com"),
			                        		Year = 1967
			                        	};
            // Each row gets its own new Genres and Moods lists in its initializer, so these Adds
            // fill only this row; row 1 ends with two genres and two moods.
            orderedMediaItem1.Genres.Add(genre1);
            orderedMediaItem1.Genres.Add(genre2);
			orderedMediaItem1.Moods.Add(mood1);
			orderedMediaItem1.Moods.Add(mood2);

			// Row 2 shares album and artist with row 1 but has a different composer, duration and
			// track number.
			var orderedMediaItem2 = new DesignTimeTypes.MediaItemReadOnlyRow
			                        	{
			                        		Album = "Are You Experienced",
			                        		Artist = "The Jimi Hendrix Experience",
											Genres = new List<IGenreReadOnly>(),
											Moods = new List<IMoodReadOnly>(),
			                        		BeatsPerMinute = 20,
			                        		BuyLink = new Uri("http://www.test.com"),
			                        		Comment = "This is a test comment",
			                        		Composer = "Bob Dylan",
			                        		Duration = new TimeSpan(0, 4, 45),
			                        		Label = "Track Records",
			                        		MediaLocation = @"c:\Music\Jimi Hendrix\All Along The Watch Tower.aac",
			                        		MediaStatus = (MediaStatus) 200,
			                        		MediaType = mediaType,
			                        		Title = "All Allong The Watch Tower",
			                        		TrackNumber = 5,
			                        		Website = new Uri("http://www.test.com"),
			                        		Year = 1967
			                        	};
			// Row 2 has one genre and one mood.
			orderedMediaItem2.Genres.Add(genre1);
			orderedMediaItem2.Moods.Add(mood1);

			// Row 3 sets neither MediaLocation nor MediaStatus, so both keep whatever the row type
			// gives them by default.
			var orderedMediaItem3 = new DesignTimeTypes.MediaItemReadOnlyRow
			                        	{
			                        		Album = "A Litugy, a Legacy and a Ragamuffin Band",
			                        		Artist = "Rich Mullins",
											Genres = new List<IGenreReadOnly>(),
											Moods = new List<IMoodReadOnly>(),
			                        		BeatsPerMinute = 15,
			                        		BuyLink = new Uri("http://www.test.com"),
			                        		Comment = "This is a test comment",
			                        		Composer = "Rich Mullins",
			                        		Duration = new TimeSpan(0, 4, 23),
			                        		Label = "Myrrh",
			                        		MediaType = mediaType,
			                        		Title = "The Color Green",
			                        		TrackNumber = 1,
			                        		Website = new Uri("http://www.test.com"),
			                        		Year = 1999
			                        	};
            // Row 3 ends with two genres and one mood.
            orderedMediaItem3.Genres.Add(genre1);
            orderedMediaItem3.Genres.Add(genre2);
			orderedMediaItem3.Moods.Add(mood1);

			// Row 4 uses a different MediaStatus value from rows 1, 2 and 5.
			var orderedMediaItem4 = new DesignTimeTypes.MediaItemReadOnlyRow
			                        	{
			                        		Album = "A Litugy, a Legacy and a Ragamuffin Band",
			                        		Artist = "Rich Mullins",
											Genres = new List<IGenreReadOnly>(),
											Moods = new List<IMoodReadOnly>(),
			                        		BeatsPerMinute = 15,
			                        		BuyLink = new Uri("http://www.test.com"),
			                        		Comment = "This is a test comment",
			                        		Composer = "Rich Mullins",
			                        		Duration = new TimeSpan(0, 5, 18),
			                        		Label = "Myrrh",
			                        		MediaStatus = (MediaStatus) 100,
			                        		MediaType = mediaType,
			                        		Title = "Peace",
			                        		TrackNumber = 1,
			                        		Website = new Uri("http://www.test.com"),
			                        		Year = 1999
			                        	};
			// Row 4 ends with one genre and both moods.
			orderedMediaItem4.Genres.Add(genre1);
			orderedMediaItem4.Moods.Add(mood1);
			orderedMediaItem4.Moods.Add(mood2);

			var orderedMediaItem5 = new DesignTimeTypes.MediaItemReadOnlyRow
			                        	{
			                        		Album = "A Litugy, a Legacy and a Ragamuffin Band",
			                        		Artist = "Rich Mullins",
											Genres = new List<IGenreReadOnly>(),
											Moods = new List<IMoodReadOnly>(),
			                        		BeatsPerMinute = 15,
			                        		BuyLink = new Uri("http://www.test.com"),
			                        		Comment = "This is a test comment",
			                        		Composer = "Rich Mullins",
			                        		Duration = new TimeSpan(0, 3, 16),
			                        		Label = "Myrrh",
			                        		MediaStatus = (MediaStatus) 200,
			                        		MediaType = mediaType,
			                        		Title = "Creed",
			                        		TrackNumber = 1,
			                        		Website = new Uri("http://www.test.com"),
			                        		Year = 1999
			                        	};
			// Row 5 has one genre and one mood.
			orderedMediaItem5.Genres.Add(genre1);
			orderedMediaItem5.Moods.Add(mood1);

			// Each row is wrapped twice, first as a read-only media item and then as an ordered
			// item, which is the form the view models and selection managers consume.
			IOrderedMediaItem mediaItem1 = new DesignTimeTypes.OrderedMediaItem(new DesignTimeTypes.MediaItemReadOnly(orderedMediaItem1));
			IOrderedMediaItem mediaItem2 = new DesignTimeTypes.OrderedMediaItem(new DesignTimeTypes.MediaItemReadOnly(orderedMediaItem2));
			IOrderedMediaItem mediaItem3 = new DesignTimeTypes.OrderedMediaItem(new DesignTimeTypes.MediaItemReadOnly(orderedMediaItem3));
			IOrderedMediaItem mediaItem4 = new DesignTimeTypes.OrderedMediaItem(new DesignTimeTypes.MediaItemReadOnly(orderedMediaItem4));
			IOrderedMediaItem mediaItem5 = new DesignTimeTypes.OrderedMediaItem(new DesignTimeTypes.MediaItemReadOnly(orderedMediaItem5));

			

			// Insertion order fixes the indexes 0 to 4 that the playlist and queue methods read.
			orderedItems.Add(mediaItem1);
			orderedItems.Add(mediaItem2);
			orderedItems.Add(mediaItem3);
			orderedItems.Add(mediaItem4);
			orderedItems.Add(mediaItem5);

			return orderedItems;
		}


        /// <summary>
        /// Builds five queue rows, one per sample in order, each with a delegate that returns an
        /// empty string.
        /// </summary>
        internal static IEnumerable<QueueItemViewModel> GenerateQueueItemViewModels()
        {
            var orderedItems = new List<QueueItemViewModel>();
            // Fresh samples on each call, read by index as in the playlist method.
            var mediaItems = GenerateOrderedMediaItems().ToList();

            var queueItemViewModel1 = new QueueItemViewModel(mediaItems[0], () => string.Empty);
            // ETAs are offsets from the current UTC time, read separately for each item, and are
            // neither cumulative nor sorted. Called at 12:00:00 UTC, item 1 is due at 12:03:10 but
            // item 4 at 12:03:05.
            queueItemViewModel1.EtaDate = DateTime.UtcNow.Add(new TimeSpan(0, 3, 10));
            var queueItemViewModel2 = new QueueItemViewModel(mediaItems[1], () => string.Empty);
            queueItemViewModel2.EtaDate = DateTime.UtcNow.Add(new TimeSpan(0, 4, 12));
            var queueItemViewModel3 = new QueueItemViewModel(mediaItems[2], () => string.Empty);
            queueItemViewModel3.EtaDate = DateTime.UtcNow.Add(new TimeSpan(0, 4, 32));
            var queueItemViewModel4 = new QueueItemViewModel(mediaItems[3], () => string.Empty);
            queueItemViewModel4.EtaDate = DateTime.UtcNow.Add(new TimeSpan(0, 3, 5));
            var queueItemViewModel5 = new QueueItemViewModel(mediaItems[4], () => string.Empty);
            queueItemViewModel5.EtaDate = DateTime.UtcNow.Add(new TimeSpan(0, 5, 51));

            // List order follows the samples, not the ETAs.
            orderedItems.Add(queueItemViewModel1);
            orderedItems.Add(queueItemViewModel2);
            orderedItems.Add(queueItemViewModel3);
            orderedItems.Add(queueItemViewModel4);
            orderedItems.Add(queueItemViewModel5);

            return orderedItems;
        }
	}
}
