using System;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Serves as the ViewModel container for an IMediaTypeReadOnly instance.
    /// </summary>
    public sealed class MediaTypeViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Every accessor below reads through this reference, so a null mediaType passed to the
        /// constructor fails on first access rather than at construction.
        /// </summary>
        internal IMediaTypeReadOnly MediaType { get; private set; }

        /// <summary>
        /// Convenience accessor for the MediaType's Name
        /// </summary>
        public string TypeName
        {
            get { return MediaType.TypeName; }
        }

        /// <summary>
        /// Convenience accessor for the MediaType's MediaTypeId
        /// </summary>
        public Guid MediaTypeId
        {
            get { return MediaType.MediaTypeId; }
        }

        /// <summary>
        /// Convenience accessor for the MediaType's IsModifiable flag.
        /// </summary>
        public bool IsModifiable
        {
            get { return MediaType.IsModifiable; }
        }

        /// <summary>
        /// Forwards the PropertyChanged event of the MediaType, if it implements INotifyPropertyChanged as well, otherwise AddHandler does nothing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Handlers attach to the wrapped object, so the sender of raised events is the media
            // type, not this wrapper; when the wrapped type lacks INotifyPropertyChanged,
            // subscriptions are silently dropped.
            add
            {
                var ipc = MediaType as INotifyPropertyChanged;
                if (ipc != null)
                {
                    ipc.PropertyChanged += value;
                }
            }
            remove
            {
                var ipc = MediaType as INotifyPropertyChanged;
                if (ipc != null)
                {
                    ipc.PropertyChanged -= value;
                }
            }
        }

        /// <summary>
        /// Default constructor setting the MediaType field.
        /// </summary>
        /// <param name="mediaType">The IMediaTypeReadOnly instance this viewmodel container will represent.</param>
        public MediaTypeViewModel(IMediaTypeReadOnly mediaType)
        {
            MediaType = mediaType;
        }


        /// <summary>
        /// Factory method for creating a viewmodel container for a new media type.
        /// </summary>
        /// <param name="name">The media type name.</param>
        /// <returns>Viewmodel container instance</returns>
        public static MediaTypeViewModel CreateTemporaryMediaType(string name)
        {
            // The temporary type has an empty Guid, an empty TypeCode and IsModifiable false, so
            // it can be told apart from stored types by its id.
            var tempMediaType = new TemporaryMediaType(name);
            return new MediaTypeViewModel(tempMediaType);
        }

        /// <summary>
        /// Stand-in class for empty media types.
        /// </summary>
        private class TemporaryMediaType : IMediaTypeReadOnly, IComparable
        {
            #region Implementation of IMediaTypeReadOnly

            public Guid MediaTypeId
            {
                get { return Guid.Empty; }
            }

            public string TypeName { get; private set; }

            public string TypeCode
            {
                get { return string.Empty; }
            }

            public bool IsModifiable
            {
                get { return false; }
            }

            #endregion

            /// <summary>
            /// Class specific constructor
            /// </summary>
            /// <param name="typeName"></param>
            internal TemporaryMediaType(string typeName)
            {
                TypeName = typeName;
            }

            #region Implementation of IComparable

            /// <summary>
            /// All temporary types share Guid.Empty, so any two compare as equal (0) whatever their
            /// names.
            /// </summary>
            public int CompareTo(object obj)
            {
                if (obj == null)
                    return 1;

                var mediaType = obj as TemporaryMediaType;
                if (mediaType != null)
                    return MediaTypeId.CompareTo(mediaType.MediaTypeId);
                else
                    throw new ArgumentException("Object is not a TemporaryMediaType");
            }

            #endregion
        }
    }
}
