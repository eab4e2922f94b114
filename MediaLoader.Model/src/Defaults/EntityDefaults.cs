/*
 * Builds the fixed seed data that a media library and a station start with: media types, genres,
 * moods, a tree of categories, scheduled tasks, and a descriptor list of database tables with
 * their rank and filter column. Every generator is a lazy iterator, so it creates new entity
 * objects on each enumeration. Each entry's key is a GUID computed from a small number, so the
 * same entry always gets the same key. Category rows are yielded parent before child, and each
 * child takes its parent id from the container object yielded just before it. The parameterless
 * properties run the generators with an owner id of 0.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model.Defaults
{
    /// <summary>
    /// Has no fields other than two constants. Every other member builds its objects afresh on each
    /// call, so two enumerations give separate instances that carry equal GUIDs.
    /// </summary>
    public static class EntityDefaults
    {
        /// <summary>
        /// A file name only, with no directory part.
        /// </summary>
        public const string DefaultLocalDatabaseFileName = "MediaLoader.sdf";

        /// <summary>
        /// Also a bare file name, with no directory part.
        /// </summary>
        public const string DefaultVersionNumberFileName = "Version.xml";


        /// <summary>
        /// Each read returns a new lazy sequence for library id 0, and nothing is cached.
        /// Enumerating the result twice constructs two sets of MediaType objects with the same
        /// GUIDs. GenerateSystemCategories also reads this property for the data of its media-type
        /// filters.
        /// </summary>
        public static IEnumerable<MediaType> MediaTypes
        {
            get { return GenerateSystemMediaTypes(0); }
        }

        /// <summary>
        /// Works the same way for the 354 genres with library id 0. Calling Count() and then
        /// iterating again builds every Genre twice.
        /// </summary>
        public static IEnumerable<Genre> Genres
        {
            get { return GenerateSystemGenres(0); }
        }

        /// <summary>
        /// Works the same way for the 149 moods with library id 0.
        /// </summary>
        public static IEnumerable<Mood> Moods
        {
            get { return GenerateSystemMoods(0); }
        }

        /// <summary>
        /// Runs the category generator with library id 0. It yields the whole tree, containers and
        /// leaves, in parent-first order.
        /// </summary>
        public static IEnumerable<CategoryInfo> Categories
        {
            get { return GenerateSystemCategories(0); }
        }

        /// <summary>
        /// Runs the task generator with 0 passed as the station state id rather than as a library
        /// id.
        /// </summary>
        public static IEnumerable<Task> Tasks
        {
            get { return GenerateSystemTasks(0); }
        }

        /// <summary>
        /// This property has the same name as its element type. Inside this class, a type position
        /// such as "new DatabaseDataTable" still binds to the type, by C#'s rule for a member named
        /// like its type. This sequence takes no owner id at all.
        /// </summary>
        public static IEnumerable<DatabaseDataTable> DatabaseDataTable
        {
            get { return GenerateDatabaseDataTable(); }
        }

        /// <summary>
        /// Yields eight media types with indices 1 to 8, and NewStaticGuid turns each index into
        /// the GUID. mediaLibraryId is passed to each constructor but never enters the key, so two
        /// libraries seeded from this list get identical GUIDs. The suppression covers the objects
        /// handed out: they are never disposed here and belong to whoever enumerates.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "By design.")]
        public static IEnumerable<MediaType> GenerateSystemMediaTypes(long mediaLibraryId)
        {
            // Index 1 gives the key 00000000-0000-0000-0000-000000010000, with the index in the
            // third byte from the end. CreateMediaType takes a byte, so a literal above 255 would
            // not compile.
            yield return CreateMediaType(1, "MUS", "Music", mediaLibraryId);
            yield return CreateMediaType(2, "SFX", "Sound Effect", mediaLibraryId);
            yield return CreateMediaType(3, "JIN", "Jingle", mediaLibraryId);
            yield return CreateMediaType(4, "PRO", "Promo", mediaLibraryId);
            // Index 5 gives ...000000050000. Mood 5 and the Shared Playlists category get the same
            // value, so keys are distinct only within one kind of entity.
            yield return CreateMediaType(5, "SID", "Station ID", mediaLibraryId);
            yield return CreateMediaType(6, "NWS", "News", mediaLibraryId);
            yield return CreateMediaType(7, "COM", "Commercial", mediaLibraryId);
            // Index 8 is the last entry. GenerateSystemCategories numbers its media-type filters
            // per entry in steps of 5, so with eight entries the last filter gets 40.
            yield return CreateMediaType(8, "INT", "Interview", mediaLibraryId);
        }

        /// <summary>
        /// Yields 354 genres numbered 1 to 354 in one unbroken run. The numbers go past a byte, so
        /// unlike media types and moods they go through CreateGuid with an int. The key then holds
        /// the number as plain hex in its last twelve digits. The key comes from the number, so
        /// giving a name a different number changes the key that name is stored under. The names
        /// are mostly but not strictly alphabetical, and only the number fixes the key.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "By design.")]
        public static IEnumerable<Genre> GenerateSystemGenres(long mediaLibraryId)
        {
            // Genre 1 becomes 00000000-0000-0000-0000-000000000001. This differs from the key of
            // media type 1 or mood 1, because CreateGuid puts the number in the last byte instead
            // of the third from last.
            yield return CreateGenre(1, "A Capella", mediaLibraryId);
            yield return CreateGenre(2, "Acid", mediaLibraryId);
            yield return CreateGenre(3, "Acid House", mediaLibraryId);
            yield return CreateGenre(4, "Acid Jazz", mediaLibraryId);
            yield return CreateGenre(5, "Acid Punk", mediaLibraryId);
            yield return CreateGenre(6, "Acid Rock", mediaLibraryId);
            yield return CreateGenre(7, "Acoustic", mediaLibraryId);
            yield return CreateGenre(8, "Acoustic Blues", mediaLibraryId);
            yield return CreateGenre(9, "Adult Alternative", mediaLibraryId);
            yield return CreateGenre(10, "Adult Contemporary", mediaLibraryId);
            yield return CreateGenre(11, "Afro/Beat", mediaLibraryId);
            yield return CreateGenre(12, "Afro/Pop", mediaLibraryId);
            yield return CreateGenre(13, "Alternative", mediaLibraryId);
            yield return CreateGenre(14, "Alternative Country", mediaLibraryId);
            yield return CreateGenre(15, "Alternative Dance", mediaLibraryId);
            yield return CreateGenre(16, "Alternative Folk", mediaLibraryId);
            yield return CreateGenre(17, "Alternative Metal", mediaLibraryId);
            yield return CreateGenre(18, "Alternative Rap", mediaLibraryId);
            yield return CreateGenre(19, "Alternative Rock", mediaLibraryId);
            yield return CreateGenre(20, "Ambient", mediaLibraryId);
            yield return CreateGenre(21, "American Traditional Rock", mediaLibraryId);
            yield return CreateGenre(22, "Anime Music", mediaLibraryId);
            yield return CreateGenre(23, "Avant-garde", mediaLibraryId);
            yield return CreateGenre(24, "Avant-garde Jazz", mediaLibraryId);
            yield return CreateGenre(25, "Bachata", mediaLibraryId);
            yield return CreateGenre(26, "Bakersfield Sound", mediaLibraryId);
            yield return CreateGenre(27, "Ballad", mediaLibraryId);
            yield return CreateGenre(28, "Banda", mediaLibraryId);
            yield return CreateGenre(29, "Baroque", mediaLibraryId);
            yield return CreateGenre(30, "Bass", mediaLibraryId);
            yield return CreateGenre(31, "Bebob", mediaLibraryId);
            yield return CreateGenre(32, "Bhangra", mediaLibraryId);
            yield return CreateGenre(33, "Big Band", mediaLibraryId);
            yield return CreateGenre(34, "Bluegrass", mediaLibraryId);
            yield return CreateGenre(35, "Blues", mediaLibraryId);
            yield return CreateGenre(36, "Blues-Rock", mediaLibraryId);
            yield return CreateGenre(37, "Booty Bass", mediaLibraryId);
            yield return CreateGenre(38, "Brass Band", mediaLibraryId);
            yield return CreateGenre(39, "Brazilian Jazz", mediaLibraryId);
            yield return CreateGenre(40, "Breakbeat", mediaLibraryId);
            yield return CreateGenre(41, "Brill Building Pop", mediaLibraryId);
            yield return CreateGenre(42, "British Blues", mediaLibraryId);
            yield return CreateGenre(43, "British Invasion", mediaLibraryId);
            yield return CreateGenre(44, "Britpop", mediaLibraryId);
            yield return CreateGenre(45, "Broken Beat", mediaLibraryId);
            yield return CreateGenre(46, "Cabaret", mediaLibraryId);
            yield return CreateGenre(47, "Cajun", mediaLibraryId);
            yield return CreateGenre(48, "Calypso", mediaLibraryId);
            // Number 49 sits out of alphabetical order, between Calypso and Celtic. Its key is
            // fixed by the literal 49, so sorting these lines by name without their numbers would
            // leave every key unchanged.
            yield return CreateGenre(49, "Contemporary Christian Music", mediaLibraryId);
            yield return CreateGenre(50, "Celtic", mediaLibraryId);
            yield return CreateGenre(51, "Celtic Folk", mediaLibraryId);
            yield return CreateGenre(52, "Celtic Fusion", mediaLibraryId);
            yield return CreateGenre(53, "Celtic Rock", mediaLibraryId);
            yield return CreateGenre(54, "Chamber Jazz", mediaLibraryId);
            yield return CreateGenre(55, "Chamber Music", mediaLibraryId);
            yield return CreateGenre(56, "Chamber Pop", mediaLibraryId);
            yield return CreateGenre(57, "Chanson", mediaLibraryId);
            yield return CreateGenre(58, "Chant", mediaLibraryId);
            yield return CreateGenre(59, "Chanukah", mediaLibraryId);
            yield return CreateGenre(60, "Charanga", mediaLibraryId);
            yield return CreateGenre(61, "Chicago Blues", mediaLibraryId);
            yield return CreateGenre(62, "Chicago Soul", mediaLibraryId);
            yield return CreateGenre(63, "Chimurenga", mediaLibraryId);
            yield return CreateGenre(64, "Choral", mediaLibraryId);
            yield return CreateGenre(65, "Choro", mediaLibraryId);
            yield return CreateGenre(66, "Chorus", mediaLibraryId);
            yield return CreateGenre(67, "Christian Metal", mediaLibraryId);
            yield return CreateGenre(68, "Christian Punk", mediaLibraryId);
            yield return CreateGenre(69, "Christian Rap", mediaLibraryId);
            yield return CreateGenre(70, "Christian Rock", mediaLibraryId);
            yield return CreateGenre(71, "Christmas", mediaLibraryId);
            yield return CreateGenre(72, "Chutney", mediaLibraryId);
            yield return CreateGenre(73, "Classic Female Blues", mediaLibraryId);
            yield return CreateGenre(74, "Classic Rock", mediaLibraryId);
            yield return CreateGenre(75, "Classical", mediaLibraryId);
            yield return CreateGenre(76, "Classical Crossover", mediaLibraryId);
            yield return CreateGenre(77, "Close Harmony", mediaLibraryId);
            yield return CreateGenre(78, "Club", mediaLibraryId);
            yield return CreateGenre(79, "College Rock", mediaLibraryId);
            yield return CreateGenre(80, "Comedy", mediaLibraryId);
            yield return CreateGenre(81, "Comedy Rap", mediaLibraryId);
            yield return CreateGenre(82, "Comedy Rock", mediaLibraryId);
            yield return CreateGenre(83, "Conjunto", mediaLibraryId);
            yield return CreateGenre(84, "Contemporary Bluegrass", mediaLibraryId);
            yield return CreateGenre(85, "Contemporary Blues", mediaLibraryId);
            yield return CreateGenre(86, "Contemporary Celtic", mediaLibraryId);
            yield return CreateGenre(87, "Contemporary Country", mediaLibraryId);
            yield return CreateGenre(88, "Contemporary Folk", mediaLibraryId);
            yield return CreateGenre(89, "Contemporary Gospel", mediaLibraryId);
            yield return CreateGenre(90, "Contemporary Jazz", mediaLibraryId);
            yield return CreateGenre(91, "Contemporary R&B", mediaLibraryId);
            yield return CreateGenre(92, "Contemporary Singer/Songwriter", mediaLibraryId);
            yield return CreateGenre(93, "Cool", mediaLibraryId);
            yield return CreateGenre(94, "Corrido", mediaLibraryId);
            yield return CreateGenre(95, "Country", mediaLibraryId);
            yield return CreateGenre(96, "Country Blues", mediaLibraryId);
            yield return CreateGenre(97, "Country Gospel", mediaLibraryId);
            yield return CreateGenre(98, "Cult", mediaLibraryId);
            yield return CreateGenre(99, "Cumbia", mediaLibraryId);
            // Genre 100 is hex 64, giving 00000000-0000-0000-0000-000000000064.
            yield return CreateGenre(100, "Dance", mediaLibraryId);
            yield return CreateGenre(101, "Dance Hall", mediaLibraryId);
            yield return CreateGenre(102, "Dark Ambient", mediaLibraryId);
            yield return CreateGenre(103, "Darkcore", mediaLibraryId);
            yield return CreateGenre(104, "Darkwave", mediaLibraryId);
            yield return CreateGenre(105, "Death Metal", mediaLibraryId);
            yield return CreateGenre(106, "Death Metal/Black Metal", mediaLibraryId);
            yield return CreateGenre(107, "Deep Soul", mediaLibraryId);
            yield return CreateGenre(108, "Delta Blues", mediaLibraryId);
            yield return CreateGenre(109, "Detroit Blues", mediaLibraryId);
            yield return CreateGenre(110, "Detroit Techno", mediaLibraryId);
            yield return CreateGenre(111, "Dhrupad", mediaLibraryId);
            yield return CreateGenre(112, "Dirty Rap", mediaLibraryId);
            yield return CreateGenre(113, "Disco", mediaLibraryId);
            yield return CreateGenre(114, "Dixieland", mediaLibraryId);
            yield return CreateGenre(115, "Doo Wop", mediaLibraryId);
            yield return CreateGenre(116, "Doom Metal", mediaLibraryId);
            yield return CreateGenre(117, "Downtempo", mediaLibraryId);
            yield return CreateGenre(118, "Dream", mediaLibraryId);
            yield return CreateGenre(119, "Drinking Songs", mediaLibraryId);
            yield return CreateGenre(120, "Drum Solo", mediaLibraryId);
            yield return CreateGenre(121, "Duet", mediaLibraryId);
            yield return CreateGenre(122, "East Coast Blues", mediaLibraryId);
            yield return CreateGenre(123, "East Coast Rap", mediaLibraryId);
            yield return CreateGenre(124, "Easter", mediaLibraryId);
            yield return CreateGenre(125, "Easy Listening", mediaLibraryId);
            yield return CreateGenre(126, "Electric Blues", mediaLibraryId);
            yield return CreateGenre(127, "Electro", mediaLibraryId);
            yield return CreateGenre(128, "Electronic", mediaLibraryId);
            yield return CreateGenre(129, "Emo", mediaLibraryId);
            yield return CreateGenre(130, "Enka", mediaLibraryId);
            yield return CreateGenre(131, "Ethnic", mediaLibraryId);
            yield return CreateGenre(132, "Eurodance", mediaLibraryId);
            yield return CreateGenre(133, "Euro-House", mediaLibraryId);
            yield return CreateGenre(134, "Euro-Techno", mediaLibraryId);
            yield return CreateGenre(135, "Exercise", mediaLibraryId);
            yield return CreateGenre(136, "Experimental Rock", mediaLibraryId);
            yield return CreateGenre(137, "Fast Fusion", mediaLibraryId);
            yield return CreateGenre(138, "Filmi", mediaLibraryId);
            yield return CreateGenre(139, "Flamenco", mediaLibraryId);
            yield return CreateGenre(140, "Folk", mediaLibraryId);
            yield return CreateGenre(141, "Folklore", mediaLibraryId);
            yield return CreateGenre(142, "Folk-Rock", mediaLibraryId);
            yield return CreateGenre(143, "Free Improvisation", mediaLibraryId);
            yield return CreateGenre(144, "Free Jazz", mediaLibraryId);
            yield return CreateGenre(145, "Freestyle", mediaLibraryId);
            yield return CreateGenre(146, "Funk", mediaLibraryId);
            yield return CreateGenre(147, "Funk Metal", mediaLibraryId);
            yield return CreateGenre(148, "Fusion", mediaLibraryId);
            yield return CreateGenre(149, "Game", mediaLibraryId);
            yield return CreateGenre(150, "Gangsta", mediaLibraryId);
            yield return CreateGenre(151, "Gangsta Rap", mediaLibraryId);
            yield return CreateGenre(152, "Garage Rock", mediaLibraryId);
            yield return CreateGenre(153, "Girl Group", mediaLibraryId);
            yield return CreateGenre(154, "Glam Rock", mediaLibraryId);
            yield return CreateGenre(155, "Gospel", mediaLibraryId);
            yield return CreateGenre(156, "Goth Rock", mediaLibraryId);
            yield return CreateGenre(157, "Gothic", mediaLibraryId);
            yield return CreateGenre(158, "Gothic Rock", mediaLibraryId);
            yield return CreateGenre(159, "Gregorian Chant", mediaLibraryId);
            yield return CreateGenre(160, "Grindcore", mediaLibraryId);
            yield return CreateGenre(161, "Grunge", mediaLibraryId);
            yield return CreateGenre(162, "Halloween", mediaLibraryId);
            yield return CreateGenre(163, "Hard Bop", mediaLibraryId);
            yield return CreateGenre(164, "Hard Rock", mediaLibraryId);
            yield return CreateGenre(165, "Hardcore Punk", mediaLibraryId);
            yield return CreateGenre(166, "Hardcore Rap", mediaLibraryId);
            yield return CreateGenre(167, "Hardcore Techno", mediaLibraryId);
            yield return CreateGenre(168, "Harmonica Blues", mediaLibraryId);
            yield return CreateGenre(169, "Heartland Rock", mediaLibraryId);
            yield return CreateGenre(170, "Heavy Metal", mediaLibraryId);
            yield return CreateGenre(171, "Hip-Hop", mediaLibraryId);
            yield return CreateGenre(172, "Honky Tonk", mediaLibraryId);
            yield return CreateGenre(173, "House", mediaLibraryId);
            yield return CreateGenre(174, "Humour", mediaLibraryId);
            yield return CreateGenre(175, "Indian Pop", mediaLibraryId);
            yield return CreateGenre(176, "Indie Pop", mediaLibraryId);
            yield return CreateGenre(177, "Indie Rock", mediaLibraryId);
            yield return CreateGenre(178, "Industrial", mediaLibraryId);
            yield return CreateGenre(179, "Industrial Metal", mediaLibraryId);
            yield return CreateGenre(180, "Inspirational", mediaLibraryId);
            yield return CreateGenre(181, "Instrumental", mediaLibraryId);
            yield return CreateGenre(182, "Instrumental Pop", mediaLibraryId);
            yield return CreateGenre(183, "Instrumental Rock", mediaLibraryId);
            yield return CreateGenre(184, "International", mediaLibraryId);
            yield return CreateGenre(185, "Irish Folk", mediaLibraryId);
            yield return CreateGenre(186, "Jangle Pop", mediaLibraryId);
            yield return CreateGenre(187, "Jazz", mediaLibraryId);
            yield return CreateGenre(188, "Jazz Blues", mediaLibraryId);
            yield return CreateGenre(189, "Jazz+Funk", mediaLibraryId);
            yield return CreateGenre(190, "Jit", mediaLibraryId);
            yield return CreateGenre(191, "Jive", mediaLibraryId);
            yield return CreateGenre(192, "Joik", mediaLibraryId);
            yield return CreateGenre(193, "Juke Joint Blues", mediaLibraryId);
            yield return CreateGenre(194, "Jump Blues", mediaLibraryId);
            yield return CreateGenre(195, "Jungle", mediaLibraryId);
            yield return CreateGenre(196, "Jungle/Drum'n'bass", mediaLibraryId);
            yield return CreateGenre(197, "Klezmer", mediaLibraryId);
            yield return CreateGenre(198, "Lambada", mediaLibraryId);
            yield return CreateGenre(199, "Latin", mediaLibraryId);
            yield return CreateGenre(200, "Latin Jazz", mediaLibraryId);
            yield return CreateGenre(201, "Latin Pop", mediaLibraryId);
            yield return CreateGenre(202, "Latin Rap", mediaLibraryId);
            yield return CreateGenre(203, "Lo-Fi", mediaLibraryId);
            yield return CreateGenre(204, "Louisiana Blues", mediaLibraryId);
            yield return CreateGenre(205, "Lounge", mediaLibraryId);
            yield return CreateGenre(206, "Mainstream Jazz", mediaLibraryId);
            yield return CreateGenre(207, "Mambo", mediaLibraryId);
            yield return CreateGenre(208, "Mariachi", mediaLibraryId);
            yield return CreateGenre(209, "Math Rock", mediaLibraryId);
            yield return CreateGenre(210, "Medieval", mediaLibraryId);
            yield return CreateGenre(211, "Meditative", mediaLibraryId);
            yield return CreateGenre(212, "Memphis Blues", mediaLibraryId);
            yield return CreateGenre(213, "Memphis Soul", mediaLibraryId);
            yield return CreateGenre(214, "Mento", mediaLibraryId);
            yield return CreateGenre(215, "Merengue", mediaLibraryId);
            yield return CreateGenre(216, "Metal", mediaLibraryId);
            yield return CreateGenre(217, "Musica Popular Brasileira", mediaLibraryId);
            yield return CreateGenre(218, "Musical", mediaLibraryId);
            yield return CreateGenre(219, "National Folk", mediaLibraryId);
            yield return CreateGenre(220, "Native American", mediaLibraryId);
            yield return CreateGenre(221, "Neo", mediaLibraryId);
            yield return CreateGenre(222, "Neoclassical", mediaLibraryId);
            yield return CreateGenre(223, "Neo-Soul", mediaLibraryId);
            yield return CreateGenre(224, "New Acoustic", mediaLibraryId);
            yield return CreateGenre(225, "New Age", mediaLibraryId);
            yield return CreateGenre(226, "New Jack Swing", mediaLibraryId);
            yield return CreateGenre(227, "New Orleans Blues", mediaLibraryId);
            yield return CreateGenre(228, "New Orleans Jazz", mediaLibraryId);
            yield return CreateGenre(229, "New Romantic", mediaLibraryId);
            yield return CreateGenre(230, "New Wave", mediaLibraryId);
            yield return CreateGenre(231, "New Wave of British Heavy Metal", mediaLibraryId);
            yield return CreateGenre(232, "New York Blues", mediaLibraryId);
            yield return CreateGenre(233, "Noise", mediaLibraryId);
            yield return CreateGenre(234, "Noise Pop", mediaLibraryId);
            yield return CreateGenre(235, "Norteño", mediaLibraryId);
            yield return CreateGenre(236, "Northern Soul", mediaLibraryId);
            yield return CreateGenre(237, "Oldies", mediaLibraryId);
            yield return CreateGenre(238, "Opera", mediaLibraryId);
            yield return CreateGenre(239, "Orchestral", mediaLibraryId);
            yield return CreateGenre(240, "Other", mediaLibraryId);
            yield return CreateGenre(241, "Outlaw Country", mediaLibraryId);
            yield return CreateGenre(242, "Paisley Underground", mediaLibraryId);
            yield return CreateGenre(243, "Piano Blues", mediaLibraryId);
            yield return CreateGenre(244, "Piedmont Blues", mediaLibraryId);
            yield return CreateGenre(245, "Plena", mediaLibraryId);
            yield return CreateGenre(246, "Polka", mediaLibraryId);
            yield return CreateGenre(247, "Pop", mediaLibraryId);
            yield return CreateGenre(248, "Pop-Funk", mediaLibraryId);
            yield return CreateGenre(249, "Pop-Rock", mediaLibraryId);
            yield return CreateGenre(250, "Pop-Folk", mediaLibraryId);
            yield return CreateGenre(251, "Porn Groove", mediaLibraryId);
            yield return CreateGenre(252, "Power Ballad", mediaLibraryId);
            yield return CreateGenre(253, "Power Metal", mediaLibraryId);
            yield return CreateGenre(254, "Power Pop", mediaLibraryId);
            // Genre 255 is the largest value a byte can hold and gives ...0000000000ff. From the
            // next entry on, NewStaticGuid's byte parameters could no longer carry the number,
            // which is why genres use CreateGuid.
            yield return CreateGenre(255, "Praise & Worship", mediaLibraryId);
            // Genre 256 is hex 100, giving 00000000-0000-0000-0000-000000000100. It is the first
            // key that needs a third hex digit.
            yield return CreateGenre(256, "Pranks", mediaLibraryId);
            yield return CreateGenre(257, "Primus", mediaLibraryId);
            yield return CreateGenre(258, "Progressive Bluegrass", mediaLibraryId);
            yield return CreateGenre(259, "Progressive House", mediaLibraryId);
            yield return CreateGenre(260, "Progressive Metal", mediaLibraryId);
            yield return CreateGenre(261, "Progressive Rock", mediaLibraryId);
            yield return CreateGenre(262, "Progressive Trance", mediaLibraryId);
            // Number 263 sits in the Progressive run although its name does not. As elsewhere, the
            // number alone fixes its key.
            yield return CreateGenre(263, "Art Rock", mediaLibraryId);
            yield return CreateGenre(264, "Psychadelic", mediaLibraryId);
            yield return CreateGenre(265, "Psychedelic Rock", mediaLibraryId);
            yield return CreateGenre(266, "Psychobilly", mediaLibraryId);
            yield return CreateGenre(267, "Punk", mediaLibraryId);
            yield return CreateGenre(268, "Punk Blues", mediaLibraryId);
            yield return CreateGenre(269, "Punk Rock", mediaLibraryId);
            yield return CreateGenre(270, "R&B", mediaLibraryId);
            yield return CreateGenre(271, "Raga", mediaLibraryId);
            yield return CreateGenre(272, "Ranchera", mediaLibraryId);
            yield return CreateGenre(273, "Rap", mediaLibraryId);
            yield return CreateGenre(274, "Rave", mediaLibraryId);
            yield return CreateGenre(275, "Reggae", mediaLibraryId);
            yield return CreateGenre(276, "Reggaeton", mediaLibraryId);
            yield return CreateGenre(277, "Relaxation", mediaLibraryId);
            yield return CreateGenre(278, "Renaissance", mediaLibraryId);
            yield return CreateGenre(279, "Retro", mediaLibraryId);
            yield return CreateGenre(280, "Revival", mediaLibraryId);
            yield return CreateGenre(281, "Rhythmic Soul", mediaLibraryId);
            yield return CreateGenre(282, "Riot Grrrl", mediaLibraryId);
            yield return CreateGenre(283, "Rock", mediaLibraryId);
            yield return CreateGenre(284, "Rock & Roll", mediaLibraryId);
            yield return CreateGenre(285, "Rock En Español", mediaLibraryId);
            yield return CreateGenre(286, "Rockabilly", mediaLibraryId);
            yield return CreateGenre(287, "Rocksteady", mediaLibraryId);
            yield return CreateGenre(288, "Romantic", mediaLibraryId);
            yield return CreateGenre(289, "Salsa", mediaLibraryId);
            yield return CreateGenre(290, "Samba", mediaLibraryId);
            yield return CreateGenre(291, "Satire", mediaLibraryId);
            yield return CreateGenre(292, "Shoegaze", mediaLibraryId);
            yield return CreateGenre(293, "Showtunes", mediaLibraryId);
            yield return CreateGenre(294, "Sing-Along", mediaLibraryId);
            yield return CreateGenre(295, "Singer/Songwriter", mediaLibraryId);
            yield return CreateGenre(296, "Ska", mediaLibraryId);
            yield return CreateGenre(297, "Skiffle", mediaLibraryId);
            yield return CreateGenre(298, "Slow Jam", mediaLibraryId);
            yield return CreateGenre(299, "Slow Rock", mediaLibraryId);
            yield return CreateGenre(300, "Sonata", mediaLibraryId);
            yield return CreateGenre(301, "Songo", mediaLibraryId);
            yield return CreateGenre(302, "Soul", mediaLibraryId);
            yield return CreateGenre(303, "Sound Clip", mediaLibraryId);
            yield return CreateGenre(304, "Soundtrack", mediaLibraryId);
            yield return CreateGenre(305, "Southern Gospel", mediaLibraryId);
            yield return CreateGenre(306, "Southern Rock", mediaLibraryId);
            yield return CreateGenre(307, "Southern Soul", mediaLibraryId);
            yield return CreateGenre(308, "Space", mediaLibraryId);
            yield return CreateGenre(309, "Speech", mediaLibraryId);
            yield return CreateGenre(310, "Speed Metal", mediaLibraryId);
            yield return CreateGenre(311, "Spirituals", mediaLibraryId);
            yield return CreateGenre(312, "Standup Comedy", mediaLibraryId);
            yield return CreateGenre(313, "Surf", mediaLibraryId);
            yield return CreateGenre(314, "Swamp Blues", mediaLibraryId);
            yield return CreateGenre(315, "Swamp Pop", mediaLibraryId);
            yield return CreateGenre(316, "Swing", mediaLibraryId);
            yield return CreateGenre(317, "Symphonic Black Metal", mediaLibraryId);
            yield return CreateGenre(318, "Symphonic Rock", mediaLibraryId);
            yield return CreateGenre(319, "Symphony", mediaLibraryId);
            yield return CreateGenre(320, "Talk", mediaLibraryId);
            yield return CreateGenre(321, "Tango", mediaLibraryId);
            yield return CreateGenre(322, "Techno", mediaLibraryId);
            yield return CreateGenre(323, "Techno-Industrial", mediaLibraryId);
            yield return CreateGenre(324, "Teen Pop", mediaLibraryId);
            yield return CreateGenre(325, "Texas Blues", mediaLibraryId);
            yield return CreateGenre(326, "Thanksgiving", mediaLibraryId);
            yield return CreateGenre(327, "Top 40", mediaLibraryId);
            yield return CreateGenre(328, "Traditional Jazz", mediaLibraryId);
            yield return CreateGenre(329, "Traditional Bluegrass", mediaLibraryId);
            yield return CreateGenre(330, "Traditional Celtic", mediaLibraryId);
            yield return CreateGenre(331, "Traditional Country", mediaLibraryId);
            yield return CreateGenre(332, "Traditional Folk", mediaLibraryId);
            yield return CreateGenre(333, "Traditional Gospel", mediaLibraryId);
            yield return CreateGenre(334, "Traditional Pop", mediaLibraryId);
            yield return CreateGenre(335, "Trailer", mediaLibraryId);
            yield return CreateGenre(336, "Trance", mediaLibraryId);
            yield return CreateGenre(337, "Travel", mediaLibraryId);
            yield return CreateGenre(338, "Tribal", mediaLibraryId);
            yield return CreateGenre(339, "Trip-Hop", mediaLibraryId);
            yield return CreateGenre(340, "Tropicalia", mediaLibraryId);
            yield return CreateGenre(341, "Underground Rap", mediaLibraryId);
            yield return CreateGenre(342, "Urban Cowboy", mediaLibraryId);
            yield return CreateGenre(343, "Urban Folk", mediaLibraryId);
            yield return CreateGenre(344, "Vallenato", mediaLibraryId);
            yield return CreateGenre(345, "Video Game Music", mediaLibraryId);
            yield return CreateGenre(346, "Vocal", mediaLibraryId);
            yield return CreateGenre(347, "Waltz", mediaLibraryId);
            yield return CreateGenre(348, "Wedding Music", mediaLibraryId);
            yield return CreateGenre(349, "West Coast Rap", mediaLibraryId);
            yield return CreateGenre(350, "Western Swing", mediaLibraryId);
            yield return CreateGenre(351, "Worldbeat", mediaLibraryId);
            yield return CreateGenre(352, "Yodeling", mediaLibraryId);
            yield return CreateGenre(353, "Zouk", mediaLibraryId);
            // The last genre, 354, is hex 162 and gives 00000000-0000-0000-0000-000000000162. A
            // genre appended as 355 would get ...000000000163.
            yield return CreateGenre(354, "Zydeco", mediaLibraryId);
        }

        /// <summary>
        /// Yields 149 moods numbered 1 to 149. CreateMood takes a byte, so the list can grow to 255
        /// before literals stop compiling. Keys come from NewStaticGuid, with the number in the
        /// third byte from the end, which is the same scheme and the same values as media types and
        /// top-level categories.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "By design.")]
        public static IEnumerable<Mood> GenerateSystemMoods(long mediaLibraryId)
        {
            // Mood 1 has the same key, 00000000-0000-0000-0000-000000010000, as media type 1. The
            // two are listed as separate tables in GenerateDatabaseDataTable.
            yield return CreateMood(1, "Aggressive", mediaLibraryId);
            yield return CreateMood(2, "Amiable", mediaLibraryId);
            yield return CreateMood(3, "Anniversary", mediaLibraryId);
            yield return CreateMood(4, "Angry", mediaLibraryId);
            yield return CreateMood(5, "Anxious", mediaLibraryId);
            yield return CreateMood(6, "At The Beach", mediaLibraryId);
            yield return CreateMood(7, "At The Office", mediaLibraryId);
            yield return CreateMood(8, "Autumnal", mediaLibraryId);
            yield return CreateMood(9, "Background Music", mediaLibraryId);
            yield return CreateMood(10, "Bewildered", mediaLibraryId);
            yield return CreateMood(11, "Birthday", mediaLibraryId);
            yield return CreateMood(12, "Bittersweet", mediaLibraryId);
            yield return CreateMood(13, "Boisterous", mediaLibraryId);
            yield return CreateMood(14, "Bouncy", mediaLibraryId);
            yield return CreateMood(15, "Breakfast Music", mediaLibraryId);
            yield return CreateMood(16, "Bright", mediaLibraryId);
            yield return CreateMood(17, "Brooding", mediaLibraryId);
            yield return CreateMood(18, "Calm", mediaLibraryId);
            yield return CreateMood(19, "Campy", mediaLibraryId);
            yield return CreateMood(20, "Celebration", mediaLibraryId);
            yield return CreateMood(21, "Confident", mediaLibraryId);
            yield return CreateMood(22, "Cheerful", mediaLibraryId);
            yield return CreateMood(23, "Chill", mediaLibraryId);
            yield return CreateMood(24, "Christmas Music", mediaLibraryId);
            yield return CreateMood(25, "Club", mediaLibraryId);
            yield return CreateMood(26, "Cold", mediaLibraryId);
            yield return CreateMood(27, "Complacent", mediaLibraryId);
            yield return CreateMood(28, "Crazy", mediaLibraryId);
            yield return CreateMood(29, "Crushed", mediaLibraryId);
            yield return CreateMood(30, "Cynical", mediaLibraryId);
            yield return CreateMood(31, "Dance Party", mediaLibraryId);
            yield return CreateMood(32, "Delicate", mediaLibraryId);
            yield return CreateMood(33, "Depressing", mediaLibraryId);
            yield return CreateMood(34, "Dinner Music", mediaLibraryId);
            yield return CreateMood(35, "Dramatic", mediaLibraryId);
            yield return CreateMood(36, "Driving", mediaLibraryId);
            yield return CreateMood(37, "Dreamy", mediaLibraryId);
            yield return CreateMood(38, "Eclectic", mediaLibraryId);
            yield return CreateMood(39, "Early Morning Music", mediaLibraryId);
            yield return CreateMood(40, "Easter Music", mediaLibraryId);
            yield return CreateMood(41, "Emotional", mediaLibraryId);
            yield return CreateMood(42, "Energetic", mediaLibraryId);
            yield return CreateMood(43, "Envious", mediaLibraryId);
            yield return CreateMood(44, "Everyday Life Music", mediaLibraryId);
            yield return CreateMood(45, "Exciting", mediaLibraryId);
            yield return CreateMood(46, "Family Gatherings Music", mediaLibraryId);
            yield return CreateMood(47, "Fantasy", mediaLibraryId);
            yield return CreateMood(48, "Feel Good", mediaLibraryId);
            yield return CreateMood(49, "Fiery", mediaLibraryId);
            yield return CreateMood(50, "Flirty", mediaLibraryId);
            yield return CreateMood(51, "Fourth Of July Music", mediaLibraryId);
            yield return CreateMood(52, "Fun", mediaLibraryId);
            yield return CreateMood(53, "Funky", mediaLibraryId);
            yield return CreateMood(54, "Girls Night Out Music", mediaLibraryId);
            yield return CreateMood(55, "Guys Night Out Music", mediaLibraryId);
            yield return CreateMood(56, "Gloomy", mediaLibraryId);
            yield return CreateMood(57, "Good Natured", mediaLibraryId);
            yield return CreateMood(58, "Groovy", mediaLibraryId);
            yield return CreateMood(59, "Happy", mediaLibraryId);
            yield return CreateMood(60, "Halloween Music", mediaLibraryId);
            yield return CreateMood(61, "Hanging Out Music", mediaLibraryId);
            yield return CreateMood(62, "Haunting", mediaLibraryId);
            yield return CreateMood(63, "Healing", mediaLibraryId);
            yield return CreateMood(64, "High", mediaLibraryId);
            yield return CreateMood(65, "High School Music", mediaLibraryId);
            yield return CreateMood(66, "Holiday Music", mediaLibraryId);
            yield return CreateMood(67, "Hopeful", mediaLibraryId);
            yield return CreateMood(68, "Hot", mediaLibraryId);
            yield return CreateMood(69, "Humorous", mediaLibraryId);
            yield return CreateMood(70, "Inspiring", mediaLibraryId);
            yield return CreateMood(71, "Intense", mediaLibraryId);
            yield return CreateMood(72, "Irritated", mediaLibraryId);
            yield return CreateMood(73, "Joyous", mediaLibraryId);
            yield return CreateMood(74, "Laidback", mediaLibraryId);
            yield return CreateMood(75, "Late Night Music", mediaLibraryId);
            yield return CreateMood(76, "Light", mediaLibraryId);
            yield return CreateMood(77, "Literate", mediaLibraryId);
            yield return CreateMood(78, "Lonely", mediaLibraryId);
            yield return CreateMood(79, "Longing", mediaLibraryId);
            yield return CreateMood(80, "Lovesongs", mediaLibraryId);
            yield return CreateMood(81, "Lyrical", mediaLibraryId);
            yield return CreateMood(82, "Martial", mediaLibraryId);
            yield return CreateMood(83, "Meditation", mediaLibraryId);
            yield return CreateMood(84, "Melancholy", mediaLibraryId);
            yield return CreateMood(85, "Mellow", mediaLibraryId);
            yield return CreateMood(86, "Merry", mediaLibraryId);
            yield return CreateMood(87, "Miserable", mediaLibraryId);
            yield return CreateMood(88, "Monday Morning Music", mediaLibraryId);
            yield return CreateMood(89, "Moody", mediaLibraryId);
            yield return CreateMood(90, "Morose", mediaLibraryId);
            yield return CreateMood(91, "Mournful", mediaLibraryId);
            yield return CreateMood(92, "Morning Music", mediaLibraryId);
            yield return CreateMood(93, "Mysterious", mediaLibraryId);
            yield return CreateMood(94, "Nighttime Music", mediaLibraryId);
            yield return CreateMood(95, "Open Road Music", mediaLibraryId);
            yield return CreateMood(96, "Party music", mediaLibraryId);
            yield return CreateMood(97, "Passionate", mediaLibraryId);
            yield return CreateMood(98, "Peaceful", mediaLibraryId);
            yield return CreateMood(99, "Playful", mediaLibraryId);
            yield return CreateMood(100, "Pleased", mediaLibraryId);
            yield return CreateMood(101, "Poignant", mediaLibraryId);
            yield return CreateMood(102, "Pool Party Music", mediaLibraryId);
            yield return CreateMood(103, "Positive", mediaLibraryId);
            yield return CreateMood(104, "Quiet", mediaLibraryId);
            yield return CreateMood(105, "Quirky", mediaLibraryId);
            yield return CreateMood(106, "Rainy Day Music", mediaLibraryId);
            yield return CreateMood(107, "Reflective", mediaLibraryId);
            yield return CreateMood(108, "Rejected", mediaLibraryId);
            yield return CreateMood(109, "Relaxed", mediaLibraryId);
            yield return CreateMood(110, "Retro", mediaLibraryId);
            yield return CreateMood(111, "Road Trip Music", mediaLibraryId);
            yield return CreateMood(112, "Rollicking", mediaLibraryId);
            yield return CreateMood(113, "Romantic", mediaLibraryId);
            yield return CreateMood(114, "Rousing", mediaLibraryId);
            yield return CreateMood(115, "Rowdy", mediaLibraryId);
            yield return CreateMood(116, "Sad", mediaLibraryId);
            yield return CreateMood(117, "Sentimental", mediaLibraryId);
            yield return CreateMood(118, "Serene", mediaLibraryId);
            yield return CreateMood(119, "Sexy", mediaLibraryId);
            yield return CreateMood(120, "Silly", mediaLibraryId);
            yield return CreateMood(121, "Sleepy", mediaLibraryId);
            yield return CreateMood(122, "Slow Dance Music", mediaLibraryId);
            yield return CreateMood(123, "Smooth", mediaLibraryId);
            yield return CreateMood(124, "Soothing", mediaLibraryId);
            yield return CreateMood(125, "Soulful", mediaLibraryId);
            yield return CreateMood(126, "Spiritual", mediaLibraryId);
            yield return CreateMood(127, "Stay In Bed Music", mediaLibraryId);
            yield return CreateMood(128, "Sunday afternoon Music", mediaLibraryId);
            yield return CreateMood(129, "Surprised", mediaLibraryId);
            yield return CreateMood(130, "Sympathetic", mediaLibraryId);
            yield return CreateMood(131, "Spooky", mediaLibraryId);
            yield return CreateMood(132, "Sweet", mediaLibraryId);
            yield return CreateMood(133, "Tender", mediaLibraryId);
            yield return CreateMood(134, "Tense", mediaLibraryId);
            yield return CreateMood(135, "Thanksgiving Music", mediaLibraryId);
            yield return CreateMood(136, "Tragic", mediaLibraryId);
            yield return CreateMood(137, "Tranquil", mediaLibraryId);
            yield return CreateMood(138, "Trippy", mediaLibraryId);
            yield return CreateMood(139, "Upbeat", mediaLibraryId);
            yield return CreateMood(140, "Uplifting", mediaLibraryId);
            yield return CreateMood(141, "Visceral", mediaLibraryId);
            yield return CreateMood(142, "Volatile", mediaLibraryId);
            yield return CreateMood(143, "Weird", mediaLibraryId);
            yield return CreateMood(144, "Whimsical", mediaLibraryId);
            yield return CreateMood(145, "Wild", mediaLibraryId);
            yield return CreateMood(146, "Wistful", mediaLibraryId);
            yield return CreateMood(147, "Witty", mediaLibraryId);
            yield return CreateMood(148, "Wry", mediaLibraryId);
            // Mood 149 is hex 95, giving 00000000-0000-0000-0000-000000950000. About a hundred
            // more numbers remain before the byte limit.
            yield return CreateMood(149, "Yearning", mediaLibraryId);
        }

        /// <summary>
        /// Yields one descriptor per database table. Each has an id, the table name, an MMTable
        /// flag, a LookupTable flag, a TableOrder rank from 1 to 4, and a filter column that is
        /// either MediaLibraryReferenceId or StationReferenceId. LookupTable is set on exactly five
        /// tables (Category, Genre, MediaType, Mood and Task), which are the ones this class seeds,
        /// and each one's filter column matches the owner id its generator takes. The first entry,
        /// Category, ranks 2 and is library-scoped. The yield order is not sorted by TableOrder.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "By design.")]
        public static IEnumerable<DatabaseDataTable> GenerateDatabaseDataTable()
        {
            // NOTE: the order of these items reflect the database cleanup order and the conflict resolution order
            // during replication.

            yield return new DatabaseDataTable
            {
                DatabaseDataTableId = new Guid("00000000-0000-0000-0000-000000000001"),
                Table = "Category",
                MMTable = false,
                LookupTable = true,
                TableOrder = 2,
                FilteredScopeFilterColumn = "MediaLibraryReferenceId"
            };

            // ClockWheel filters on StationReferenceId, like every station-scoped table below. It
            // ranks 3, one below its line items.
            yield return new DatabaseDataTable
            {
                DatabaseDataTableId = new Guid("00000000-0000-0000-0000-000000000002"),
                Table = "ClockWheel",
                MMTable = false,
                LookupTable = false, 
                TableOrder = 3,
                FilteredScopeFilterColumn = "StationReferenceId"
            };

            // Ranks 4, one above ClockWheel, the table whose name begins its own.
            yield return new DatabaseDataTable
            {
                DatabaseDataTableId = new Guid("00000000-0000-0000-0000-000000000003"),
                Table = "ClockWheelLineItem",
                MMTable = false,
                LookupTable = false,
                TableOrder = 4,
                FilteredScopeFilterColumn = "StationReferenceId"
            };

            // A lookup table seeded by GenerateSystemGenres. It ranks 3, while Category and
            // MediaType rank 2 and Mood shares its 3.
            yield return new DatabaseDataTable
            {
                DatabaseDataTableId = new Guid("00000000-0000-0000-0000-000000000004"),
                Table = "Genre",
                MMTable = false,
                LookupTable = true,
                TableOrder = 3,
                FilteredScopeFilterColumn = "MediaLibraryReferenceId"
            };

            // Station-scoped at rank 3, and neither a lookup table nor flagged MMTable.
            yield return new DatabaseDataTable
            {
                DatabaseDataTableId = new Guid("00000000-0000-0000-0000-000000000005"),
                Table = "HistoryItem",
                MMTable = false,
                LookupTable = false,
                TableOrder = 3,
                FilteredScopeFilterColumn = "StationReferenceId"
            };

            // Library-scoped at rank 3. The two MMTable entries that follow, whose names start
            // with MediaItem, each rank one higher.
            yield return new DatabaseDataTable
            {
                DatabaseDataTableId = new Guid("00000000-0000-0000-0000-000000000006"),
                Table = "MediaItem",
                MMTable = false,
                LookupTable = false,
                TableOrder = 3,
                FilteredScopeFilterColumn = "MediaLibraryReferenceId"
            };

            // Flagged MMTable. Its name combines MediaItem and Genre, both ranked 3, and it ranks
            // 4. In this list, each MMTable entry ranks exactly one above the two tables its name
            // combines.
            yield return new DatabaseDataTable
            {
                DatabaseDataTableId = new Guid("00000000-0000-0000-0000-000000000007"),
                Table = "MediaItemGenre",
                MMTable = true,
                LookupTable = false,
                TableOrder = 4,
                FilteredScopeFilterColumn = "MediaLibraryReferenceId"
            };

            // Has the same shape as MediaItemGenre with Mood in place of Genre: MediaItem ranks 3,
            // Mood 3, and this entry 4.
            yield return new DatabaseDataTable
            {
                DatabaseDataTableId = new Guid("00000000-0000-0000-0000-000000000008"),
                Table = "MediaItemMood",
                MMTable = true,
                LookupTable = false,
                TableOrder = 4,
                FilteredScopeFilterColumn = "MediaLibraryReferenceId"
            };

            // A lookup table seeded by GenerateSystemMediaTypes, ranked 2 alongside Category.
            yield return new DatabaseDataTable
            {
                DatabaseDataTableId = new Guid("00000000-0000-0000-0000-000000000009"),
                Table = "MediaType",
                MMTable = false,
                LookupTable = true,
                TableOrder = 2,
                FilteredScopeFilterColumn = "MediaLibraryReferenceId"
            };

            // A lookup table seeded by GenerateSystemMoods. Its id, 0A, continues the hex count
            // from the entries above.
            yield return new DatabaseDataTable
            {
                DatabaseDataTableId = new Guid("00000000-0000-0000-0000-00000000000A"),
                Table = "Mood",
                MMTable = false,
                LookupTable = true,
                TableOrder = 3,
                FilteredScopeFilterColumn = "MediaLibraryReferenceId"
            };

            // Library-scoped like Category, at rank 3, one above Category's 2.
            yield return new DatabaseDataTable
            {
                DatabaseDataTableId = new Guid("00000000-0000-0000-0000-00000000000B"),
                Table = "PlayListCategoryItem",
                MMTable = false,
                LookupTable = false,
                TableOrder = 3,
                FilteredScopeFilterColumn = "MediaLibraryReferenceId"
            };

            // Station-scoped at rank 4, the highest rank used. It shares that rank with
            // ClockWheelLineItem and the two media-item MMTable entries.
            yield return new DatabaseDataTable
            {
                DatabaseDataTableId = new Guid("00000000-0000-0000-0000-00000000000C"),
                Table = "QueueItem",
                MMTable = false,
                LookupTable = false,
                TableOrder = 4,
                FilteredScopeFilterColumn = "StationReferenceId"
            };

            // Rank 1, the lowest value used, shared with ScheduledEvent, Task and ServerLogEntry.
            yield return new DatabaseDataTable
            {
                DatabaseDataTableId = new Guid("00000000-0000-0000-0000-00000000000D"),
                Table = "SeparationRule",
                MMTable = false,
                LookupTable = false,
                TableOrder = 1,
                FilteredScopeFilterColumn = "StationReferenceId"
            };

            // Station-scoped at rank 3, with neither flag set.
            yield return new DatabaseDataTable
            {
                DatabaseDataTableId = new Guid("00000000-0000-0000-0000-00000000000E"),
                Table = "SharedSetting",
                MMTable = false,
                LookupTable = false,
                TableOrder = 3,
                FilteredScopeFilterColumn = "StationReferenceId"
            };

            // The id moves from ...0E to ...10. Ids only have to differ from one another, so a new
            // entry needs an id not already used in this list.
            yield return new DatabaseDataTable
            {
                DatabaseDataTableId = new Guid("00000000-0000-0000-0000-000000000010"),
                Table = "ScheduledEvent",
                MMTable = false,
                LookupTable = false,
                TableOrder = 1,
                FilteredScopeFilterColumn = "StationReferenceId"
            };

            // The fifth lookup table, seeded by GenerateSystemTasks. It is the only lookup table
            // filtered by StationReferenceId, which matches that generator's stationStateId
            // parameter.
            yield return new DatabaseDataTable
            {
                DatabaseDataTableId = new Guid("00000000-0000-0000-0000-000000000011"),
                Table = "Task",
                MMTable = false,
                LookupTable = true,
                TableOrder = 1,
                FilteredScopeFilterColumn = "StationReferenceId"
            };

            // An MMTable entry combining ScheduledEvent and Task, which both rank 1. It ranks 2,
            // keeping the one-above pattern of the other MMTable entries.
            yield return new DatabaseDataTable
            {
                DatabaseDataTableId = new Guid("00000000-0000-0000-0000-000000000012"),
                Table = "ScheduledEventTask",
                MMTable = true,
                LookupTable = false,
                TableOrder = 2,
                FilteredScopeFilterColumn = "StationReferenceId"
            };
            
            // The last entry, station-scoped at rank 1. Its id, ...13, is the highest in the list.
            yield return new DatabaseDataTable
            {
                DatabaseDataTableId = new Guid("00000000-0000-0000-0000-000000000013"),
                Table = "ServerLogEntry",
                MMTable = false,
                LookupTable = false,
                TableOrder = 1,
                FilteredScopeFilterColumn = "StationReferenceId"
            };            
        }

        /// <summary>
        /// Yields the default category tree as CategoryInfo objects, each wrapping a row and an
        /// optional data value. Containers group entries. SmartFilter leaves carry a media type, a
        /// TimeSpan or a DurationRange, and GroupedFilter leaves carry a GroupField. Each row's key
        /// comes from three bytes (top level, sub level, sub-sub level) through NewStaticGuid, so
        /// every triple used must be distinct. A container is always yielded before any row that
        /// names it as parent.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "By design.")]
        public static IEnumerable<CategoryInfo> GenerateSystemCategories(long mediaLibraryId)
        {
            // The three locals hold the byte values for the current level and are reassigned as
            // the method moves between sections. index3 is read only by the media-type loop; the
            // other leaves pass literals instead.
            byte index1 = 0;
            byte index2 = 0;
            byte index3 = 0;

            //SHARED PLAYLISTS
            index1 = 5; // Shared Playlists must have a lower ID number than Filters

            // Top-level containers pass no parent id, so the optional parentId stays null. This
            // container gets the key ...000000050000.
            CategoryInfo cat = CreateCategoryInfo(index1, 0, 0, "Shared Playlists", CategoryType.Container, mediaLibraryId);
            yield return cat;

            // Scratchpad is a Folder under Shared Playlists at (5, 5, 0), key ...000000050500. Its
            // parent id is read from cat after cat has already been yielded. This works because
            // the iterator resumes with its locals intact.
            yield return CreateCategoryInfo(index1, 5, 0, "Scratchpad", CategoryType.Folder, mediaLibraryId, cat.Category.CategoryId);

            //FILTERS
            index1 = 10;
            index2 = 5;

            // cat is overwritten here. Rows already yielded keep the Shared Playlists id they were
            // given, and every row up to the next reassignment hangs under Filters at
            // ...0000000a0000.
            cat = CreateCategoryInfo(index1, 0, 0, "Filters", CategoryType.Container, mediaLibraryId);
            yield return cat;

            // All Media sits at (10, 5, 0) and passes no data object. It is the only SmartFilter
            // in the tree without one.
            yield return CreateCategoryInfo(index1, index2, 0, "All Media", CategoryType.SmartFilter, mediaLibraryId, cat.Category.CategoryId);

            {
                // The braces only open a scope, so each section can declare its own subCat. index2
                // is still the shared local and stays 10 until the next section sets it.
                index2 = 10;

                index3 = 0;	//	init

                // The Media Types container at (10, 10, 0) is both yielded and kept in subCat, so
                // the children below can point at it.
                CategoryInfo subCat = CreateCategoryInfo(index1, index2, 0, "Media Types", CategoryType.Container, mediaLibraryId, cat.Category.CategoryId);
                yield return subCat;

                // Reads the MediaTypes property, which always uses library id 0. The data objects
                // attached here therefore carry 0 whatever mediaLibraryId the categories get,
                // while the category rows themselves use mediaLibraryId. The eight entries give
                // eight child filters.
                foreach (MediaType mediaType in MediaTypes)
                {
                    // The increment comes before use, so the first child gets 5 and the eighth
                    // gets 40. In steps of 5, a byte can number up to 51 media types (51 × 5 =
                    // 255).
                    index3 += 5;

                    // With invariant culture, the format puts the name first and the code in
                    // brackets, for example "Music [MUS]". The first child's key is (10, 10, 5),
                    // that is ...0000000a0a05.
                    yield return CreateCategoryInfo(index1, index2, index3, String.Format(CultureInfo.InvariantCulture, "{1} [{0}]", mediaType.TypeCode, mediaType.TypeName), CategoryType.SmartFilter, mediaLibraryId, subCat.Category.CategoryId, mediaType);
                }
            }

            {
                // Recently Added takes sub-index 30. Under Filters, this leaves the values 11 to
                // 29 unused at this level.
                index2 = 30;

                CategoryInfo subCat = CreateCategoryInfo(index1, index2, 0, "Recently Added", CategoryType.Container, mediaLibraryId, cat.Category.CategoryId);
                yield return subCat;

                // Each leaf's data is a TimeSpan of the stated number of days. Sub-sub indices run
                // from 5 to 25 in steps of 5; for example, "7 days" sits at (10, 30, 10), giving
                // ...0000000a1e0a.
                yield return CreateCategoryInfo(index1, index2, 5, "1 day", CategoryType.SmartFilter, mediaLibraryId, subCat.Category.CategoryId, TimeSpan.FromDays(1));
                yield return CreateCategoryInfo(index1, index2, 10, "7 days", CategoryType.SmartFilter, mediaLibraryId, subCat.Category.CategoryId, TimeSpan.FromDays(7));
                yield return CreateCategoryInfo(index1, index2, 15, "30 days", CategoryType.SmartFilter, mediaLibraryId, subCat.Category.CategoryId, TimeSpan.FromDays(30));
                yield return CreateCategoryInfo(index1, index2, 20, "90 days", CategoryType.SmartFilter, mediaLibraryId, subCat.Category.CategoryId, TimeSpan.FromDays(90));
                // 180 days is the last entry here, at 25; another period added after it would take
                // 30.
                yield return CreateCategoryInfo(index1, index2, 25, "180 days", CategoryType.SmartFilter, mediaLibraryId, subCat.Category.CategoryId, TimeSpan.FromDays(180));
            }

            {
                // Duration Ranges takes sub-index 35 (hex 23), right after Recently Added's 30.
                index2 = 35;

                CategoryInfo subCat = CreateCategoryInfo(index1, index2, 0, "Duration Ranges", CategoryType.Container, mediaLibraryId, cat.Category.CategoryId);
                yield return subCat;

                // Neighbouring ranges share their boundary: 15 ends this range and starts the
                // next. Which range a clip of exactly 15 seconds falls in depends on how
                // DurationRange compares, not on anything in this method.
                yield return CreateCategoryInfo(index1, index2, 5, "15 seconds or less", CategoryType.SmartFilter, mediaLibraryId, subCat.Category.CategoryId, DurationRange.FromSeconds(0, 15));
                yield return CreateCategoryInfo(index1, index2, 10, "15-30 seconds", CategoryType.SmartFilter, mediaLibraryId, subCat.Category.CategoryId, DurationRange.FromSeconds(15, 30));
                yield return CreateCategoryInfo(index1, index2, 15, "30-60 seconds", CategoryType.SmartFilter, mediaLibraryId, subCat.Category.CategoryId, DurationRange.FromSeconds(30, 60));
                // Switches from FromSeconds to FromMinutes. One minute equals the 60 seconds that
                // ended the previous range, so the chain has no gap.
                yield return CreateCategoryInfo(index1, index2, 20, "1-2 minutes", CategoryType.SmartFilter, mediaLibraryId, subCat.Category.CategoryId, DurationRange.FromMinutes(1, 2));
                yield return CreateCategoryInfo(index1, index2, 25, "2-3 minutes", CategoryType.SmartFilter, mediaLibraryId, subCat.Category.CategoryId, DurationRange.FromMinutes(2, 3));
                yield return CreateCategoryInfo(index1, index2, 30, "3-4 minutes", CategoryType.SmartFilter, mediaLibraryId, subCat.Category.CategoryId, DurationRange.FromMinutes(3, 4));
                yield return CreateCategoryInfo(index1, index2, 35, "4-5 minutes", CategoryType.SmartFilter, mediaLibraryId, subCat.Category.CategoryId, DurationRange.FromMinutes(4, 5));
                yield return CreateCategoryInfo(index1, index2, 40, "5-7 minutes", CategoryType.SmartFilter, mediaLibraryId, subCat.Category.CategoryId, DurationRange.FromMinutes(5, 7));
                yield return CreateCategoryInfo(index1, index2, 45, "7-10 minutes", CategoryType.SmartFilter, mediaLibraryId, subCat.Category.CategoryId, DurationRange.FromMinutes(7, 10));
                yield return CreateCategoryInfo(index1, index2, 50, "10-15 minutes", CategoryType.SmartFilter, mediaLibraryId, subCat.Category.CategoryId, DurationRange.FromMinutes(10, 15));
                yield return CreateCategoryInfo(index1, index2, 55, "15-30 minutes", CategoryType.SmartFilter, mediaLibraryId, subCat.Category.CategoryId, DurationRange.FromMinutes(15, 30));  
                yield return CreateCategoryInfo(index1, index2, 60, "30-60 minutes", CategoryType.SmartFilter, mediaLibraryId, subCat.Category.CategoryId, DurationRange.FromMinutes(30, 60));
                // The thirteenth range, so 13 × 5 = 65 gives the triple (10, 35, 65), that is
                // ...0000000a2341.
                yield return CreateCategoryInfo(index1, index2, 65, "1 hour and longer", CategoryType.SmartFilter, mediaLibraryId, subCat.Category.CategoryId, DurationRange.FromMinutes(60, 31536000));
            }

            //GROUPED FILTERS
            index1 = 20;

            // Grouped Filters is top-level at index 20, key ...000000140000. Its entries are
            // direct children, so they differ in the second byte and leave the third at 0, unlike
            // the grandchildren under Filters.
            cat = CreateCategoryInfo(index1, 0, 0, "Grouped Filters", CategoryType.Container, mediaLibraryId);
            yield return cat;

            // Each grouped filter carries a GroupField value as its data. The A-to-Z entries and
            // the plain entries use different GroupField members and different sub-indices.
            yield return CreateCategoryInfo(index1, 5, 0, "By Artist (A to Z)", CategoryType.GroupedFilter, mediaLibraryId, cat.Category.CategoryId, GroupField.AZArtist);
            yield return CreateCategoryInfo(index1, 10, 0, "By Title (A to Z)", CategoryType.GroupedFilter, mediaLibraryId, cat.Category.CategoryId, GroupField.AZTitle);
            yield return CreateCategoryInfo(index1, 15, 0, "By Album (A to Z)", CategoryType.GroupedFilter, mediaLibraryId, cat.Category.CategoryId, GroupField.AZAlbum);
            yield return CreateCategoryInfo(index1, 20, 0, "By Artist", CategoryType.GroupedFilter, mediaLibraryId, cat.Category.CategoryId, GroupField.Artist);
            yield return CreateCategoryInfo(index1, 25, 0, "By Title", CategoryType.GroupedFilter, mediaLibraryId, cat.Category.CategoryId, GroupField.Title);
            yield return CreateCategoryInfo(index1, 30, 0, "By Album", CategoryType.GroupedFilter, mediaLibraryId, cat.Category.CategoryId, GroupField.Album);
            yield return CreateCategoryInfo(index1, 35, 0, "By Year", CategoryType.GroupedFilter, mediaLibraryId, cat.Category.CategoryId, GroupField.Year);
            yield return CreateCategoryInfo(index1, 40, 0, "By Mood", CategoryType.GroupedFilter, mediaLibraryId, cat.Category.CategoryId, GroupField.Mood);
            yield return CreateCategoryInfo(index1, 45, 0, "By Genre", CategoryType.GroupedFilter, mediaLibraryId, cat.Category.CategoryId, GroupField.Genre);
            yield return CreateCategoryInfo(index1, 50, 0, "By Media Type", CategoryType.GroupedFilter, mediaLibraryId, cat.Category.CategoryId, GroupField.MediaType);
            // The last grouped filter, at (20, 55, 0), gets the key ...000000143700. Another one
            // at 60 would still fit in the byte.
            yield return CreateCategoryInfo(index1, 55, 0, "By BPM", CategoryType.GroupedFilter, mediaLibraryId, cat.Category.CategoryId, GroupField.BeatsPerMinute);
        }

        /// <summary>
        /// Yields five tasks, each with a fixed GUID literal, a description and a newly built
        /// config object. The owner id here is a station state id, which matches the
        /// StationReferenceId filter that GenerateDatabaseDataTable gives the Task table. The
        /// literals follow the layout CreateGuid produces, so task 1's key equals genre 1's, though
        /// they belong to different tables. Nothing in this file imports System.Threading.Tasks.
        /// The constructor and properties used by CreateTask belong to the entity type, so that is
        /// what Task refers to here.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "By design.")]
        public static IEnumerable<Task> GenerateSystemTasks(long stationStateId)
        {
            // Each call builds a new config instance, so no two tasks share a config object, and
            // neither do two enumerations.
            yield return CreateTask(new Guid("00000000-0000-0000-0000-000000000001"), "Start Station task", new StartStationTaskConfig(), stationStateId);
            yield return CreateTask(new Guid("00000000-0000-0000-0000-000000000002"), "Stop Station task", new StopStationTaskConfig(), stationStateId);
            yield return CreateTask(new Guid("00000000-0000-0000-0000-000000000003"), "Clear Queue task", new ClearQueueTaskConfig(), stationStateId);
            yield return CreateTask(new Guid("00000000-0000-0000-0000-000000000004"), "Skip to next track task", new SkipToNextTrackTaskConfig(), stationStateId);
            // The last task is ...000000000005, so a sixth task would need a literal not used
            // above.
            yield return CreateTask(new Guid("00000000-0000-0000-0000-000000000005"), "Shuffle Queue task", new ShuffleQueueTaskConfig(), stationStateId);
        }

        /// <summary>
        /// Turns the byte index into the key with NewStaticGuid, whose lower two bytes default to
        /// 0, so media type n gets (n, 0, 0).
        /// </summary>
        private static MediaType CreateMediaType(byte indexMain, string typeCode, string typeName, long mediaLibraryId)
        {
            return new MediaType(NewStaticGuid(indexMain), typeCode, typeName, mediaLibraryId);
        }

        /// <summary>
        /// Takes an int rather than a byte because genre numbers run past 255. CreateGuid puts the
        /// number in the last hex digits instead of the third byte from the end.
        /// </summary>
        private static Genre CreateGenre(int indexMain, string genreName, long mediaLibraryId)
        {
            return new Genre(CreateGuid(indexMain), genreName, mediaLibraryId);
        }

        /// <summary>
        /// Works like CreateMediaType, but with a mood name, so mood n also gets (n, 0, 0).
        /// </summary>
        private static Mood CreateMood(byte indexMain, string moodName, long mediaLibraryId)
        {
            return new Mood(NewStaticGuid(indexMain), moodName, mediaLibraryId);
        }

        /// <summary>
        /// Builds the stored row. The three bytes alone decide the key; name, type, parent id and
        /// library id only fill in the row.
        /// </summary>
        private static CategoryRow CreateCategoryRow(byte indexMain, byte indexSub, byte indexSubSub,
            string name, CategoryType categoryType, Guid? parentId, long mediaLibraryId)
        {
            return new CategoryRow(NewStaticGuid(indexMain, indexSub, indexSubSub), name,
                categoryType, parentId, mediaLibraryId);
        }

        /// <summary>
        /// parentId and data are optional so that top-level containers can leave both out.
        /// mediaLibraryId comes before parentId here but after it in CreateCategoryRow, and the
        /// call puts them in that method's order. The data object goes to the CategoryInfo
        /// constructor, not into the row.
        /// </summary>
        private static CategoryInfo CreateCategoryInfo(byte indexMain, byte indexSub, byte indexSubSub,
            string name, CategoryType categoryType, long mediaLibraryId, Guid? parentId = null, object data = null)
        {
            var row = CreateCategoryRow(indexMain, indexSub, indexSubSub, name, categoryType, parentId, mediaLibraryId);

            return new CategoryInfo(row, data);
        }

        /// <summary>
        /// Summary is read from the config once, when the task is built. Description comes from the
        /// caller and is not taken from the config.
        /// </summary>
        private static Task CreateTask(Guid taskId, string description, TaskConfig taskConfig, long stationStateId)
        {
            return new Task(taskId, stationStateId) { Description = description, Summary = taskConfig.Summary, TaskConfig = taskConfig };
        }

        /// <summary>
        /// Guid's eleven-argument constructor takes an int, two shorts and eight bytes. The three
        /// indices fill the last three bytes, which are the last six hex digits of the text form;
        /// for example, (10, 35, 5) gives 00000000-0000-0000-0000-0000000a2305. Distinct triples
        /// therefore give distinct keys.
        /// </summary>
        private static Guid NewStaticGuid(byte indexMain, byte indexSub = 0, byte indexSubSub = 0)
        {
            return new Guid(0, 0, 0, 0, 0, 0, 0, 0, indexMain, indexSub, indexSubSub); // It's very important to use zero-value reference values in default (static) primary keys for data.
        }

        /// <summary>
        /// Writes the number in lowercase hex and uses it as the last twelve digits of an otherwise
        /// zero GUID. For example, 300 becomes "12c", giving the key
        /// 00000000-0000-0000-0000-00000000012c.
        /// </summary>
        private static Guid CreateGuid(int number)
        {
            // PadLeft fills the string to twelve digits. A non-negative int needs at most eight
            // hex digits, so the padded string never exceeds the twelve digits the last group
            // holds.
            string hex = number.ToString("x", CultureInfo.InvariantCulture).PadLeft(12, '0');
            // Guid parsing ignores case, so the lowercase digits give the same key that uppercase
            // digits would.
            var guid = new Guid(String.Format(CultureInfo.InvariantCulture, "00000000-0000-0000-0000-{0}", hex));

            return guid;
        }
    }
}
