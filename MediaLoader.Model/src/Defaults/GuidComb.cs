using System;
using System.Linq;
using System.Text;

namespace MediaLoader.Model.Defaults
{
    /// <summary>
    /// Generates custom Guid combs, subject to alteration for various database engines.
    /// </summary>
    public static class GuidComb
    {
        /// <summary>
        /// Generate a GUID/UUID of the 'comb' format.
        /// </summary>
        /// <returns>Guid comb for the Nh Identity generator.</returns>
        /// <remarks>Taken from this StackOverflow question: http://stackoverflow.com/questions/1326088/uuid-to-datetime-how-can-guid-updates-performance-be-optimized </remarks>
        public static Guid GenerateComb()
        {
            // The random bytes supply uniqueness. The last six bytes are overwritten below with
            // the time.
            byte[] guidArray = Guid.NewGuid().ToByteArray();


            DateTime dateBase = new DateTime(1900, 1, 1);
            // Local time is used, so the ordering follows the machine clock and time zone.
            DateTime now = DateTime.Now;

            // Get the days and milliseconds which will be used to build the byte string 
            TimeSpan days = new TimeSpan(now.Ticks - dateBase.Ticks);
            TimeSpan msecs = now.TimeOfDay;

            // Convert to a byte array
            // Note that SQL Server is accurate to 1/300th of a millisecond so we divide by 3.333333
            var daysArray = BitConverter.GetBytes(days.Days);
            // The time of day is expressed in ticks of about 3.33 ms each. For example, noon is
            // 43,200,000 ms, which gives about 12,960,001 ticks.
            byte[] msecsArray = BitConverter.GetBytes((long)(msecs.TotalMilliseconds / 3.333333));

            // Reverse the bytes to match SQL Servers ordering
            Array.Reverse(daysArray);
            // The arrays are reversed to big-endian so the copied low-order bytes keep their
            // significance order.
            Array.Reverse(msecsArray);

            // Copy the bytes into the guid
            Array.Copy(daysArray, daysArray.Length - 2, guidArray, guidArray.Length - 6, 2);
            Array.Copy(msecsArray, msecsArray.Length - 4, guidArray, guidArray.Length - 4, 4);

            return new Guid(guidArray);
        }
    }
}
