using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;

namespace MediaLoader.Model
{
    /// <summary>
    /// Class providing support to an arbitrary object for serialization into descriptive Xml.
    /// </summary>
    public static class SerializationExtensions
    {
        /// <summary>
        /// Serializes the specified instance of <paramref name="obj"/> to a string representation.
        /// </summary>
        /// <typeparam name="T">The type of the instance to serialize.</typeparam>
        /// <param name="obj">The instance to serialize.</param>
        /// <returns>
        /// A string containing an XML serialized representation of <paramref name="obj"/>.
        /// </returns>
        public static string Serialize<T>(this T obj)
        {
            // Uses the runtime type rather than T, so a derived instance passed as its base type
            // is written with its own contract; a null obj throws here.
            var serializer = new DataContractSerializer(obj.GetType());
            // The invariant culture keeps the writer's formatting independent of the machine's
            // regional settings.
            using (var writer = new StringWriter(CultureInfo.InvariantCulture))
            using (var xmlWriter = new XmlTextWriter(writer))
            {
                // The XmlTextWriter is not flushed before the StringWriter is read, so the output
                // depends on WriteObject leaving nothing buffered.
                serializer.WriteObject(xmlWriter, obj);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Serializes the specified instance of <paramref name="obj"/> to a string representation.
        /// </summary>
        /// <typeparam name="T">The type of the instance to serialize.</typeparam>
        /// <param name="obj">The instance to serialize.</param>
        /// <param name="knownTypes">The additional types used to serialize the object.</param>
        /// <returns>
        /// A string containing an XML serialized representation of <paramref name="obj"/>.
        /// </returns>
        public static string Serialize<T>(this T obj, IEnumerable<Type> knownTypes)
        {
            // Known types let members declared as a base type or interface carry derived instances
            // without the serializer rejecting them.
            var serializer = new DataContractSerializer(obj.GetType(), knownTypes);
            using (var writer = new StringWriter(CultureInfo.InvariantCulture))
            using (var xmlWriter = new XmlTextWriter(writer))
            {
                serializer.WriteObject(xmlWriter, obj);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Deserializes the specified string into an arbitrary object of type <typeparamref name="T"/>. If the string is null or empty, the default value of
        /// <typeparamref name="T"/> is returned.
        /// </summary>
        /// <typeparam name="T">The type of the instance to deserialize.</typeparam>
        /// <param name="serialized">The serialized string.</param>
        /// <returns>
        /// An instance of type <typeparamref name="T"/> holding the values deserialized from <paramref name="serialized"/> if it is not empty; the default value of
        /// <typeparamref name="T" /> otherwise.
        /// </returns>
        public static T Deserialize<T>(this string serialized)
        {
            // An empty known-type list keeps this overload identical in behaviour to the one
            // below.
            return Deserialize<T>(serialized, Enumerable.Empty<Type>());
        }

        /// <summary>
        /// Deserializes the specified string into an arbitrary object of type <typeparamref name="T"/> using the provided known types for deserialization context.
        /// If the string is null or empty, the default value of
        /// <typeparamref name="T"/> is returned.
        /// </summary>
        /// <typeparam name="T">The type of the instance to deserialize.</typeparam>
        /// <param name="serialized">The serialized string.</param>
        /// <param name="knownTypes">The additional types used to deserialize the object.</param>
        /// <returns>
        /// An instance of type <typeparamref name="T"/> holding the values deserialized from <paramref name="serialized"/> if it is not empty; the default value of
        /// <typeparamref name="T" /> otherwise.
        /// </returns>
        public static T Deserialize<T>(this string serialized, IEnumerable<Type> knownTypes)
        {
            // Null or empty input returns default(T): null for reference types, zero or false for
            // value types.
            T deserialized = default(T);

            if (!string.IsNullOrEmpty(serialized))
            {
                // Uses typeof(T), not a runtime type, so the root element must match T's contract
                // or one of the known types.
                var deserializer = new DataContractSerializer(typeof(T), knownTypes);
                using (var reader = new StringReader(serialized))
                using (var xmlReader = new XmlTextReader(reader))
                {
                    // DTDs are ignored and external resolution is disabled, so the input cannot
                    // pull in external entities or expand declared ones.
                    xmlReader.DtdProcessing = DtdProcessing.Ignore;
                    xmlReader.XmlResolver = null;
                    // Malformed XML or a contract mismatch throws rather than returning the
                    // default value.
                    deserialized = (T)deserializer.ReadObject(xmlReader);
                }
            }

            return deserialized;
        }
    }
}
