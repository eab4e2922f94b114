using System;
using System.IO;
using System.Linq;
using System.Text;

namespace MediaLoader.Tests
{
	/// <summary>Small audio files made and tagged by the tests.</summary>
	internal static class MediaFiles
	{
		/// <summary>
		/// Writes MPEG-1 Layer III frames (128 kbit/s, 44.1 kHz, 417 bytes each; each frame's
		/// body filled with its own bytes, so that upload blocks out of order show) and tags them.
		/// </summary>
		public static string Mp3(string path, string title, string artist = null, string album = null, uint year = 0, uint bpm = 0, int frames = 20, params string[] genres)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (var stream = File.Create(path))
			{
				for (int i = 0; i < frames; i++)
				{
					var frame = Enumerable.Repeat((byte)(i * 7), 417).ToArray();
					frame[0] = 0xFF;
					frame[1] = 0xFB;
					frame[2] = 0x90;
					frame[3] = 0x64;
					stream.Write(frame, 0, frame.Length);
				}
			}

			using (var tagged = TagLib.File.Create(path))
			{
				tagged.Tag.Title = title;
				tagged.Tag.Performers = artist == null ? new string[0] : new[] { artist };
				tagged.Tag.Album = album;
				tagged.Tag.Year = year;
				tagged.Tag.BeatsPerMinute = bpm;
				tagged.Tag.Genres = genres;
				tagged.Save();
			}

			return path;
		}

		/// <summary>
		/// Writes an ASF (Windows Media) header with an empty header extension and a Content
		/// Encryption Object, as a DRM-protected file carries.
		/// </summary>
		public static string DrmProtectedWma(string path)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			var encryption = new MemoryStream();
			var writer = new BinaryWriter(encryption);
			writer.Write(0u);
			writer.Write(4u);
			writer.Write(Encoding.ASCII.GetBytes("DRM\0"));
			writer.Write(0u);
			writer.Write(0u);
			var data = encryption.ToArray();

			using (var stream = new BinaryWriter(File.Create(path)))
			{
				stream.Write(new Guid("75B22630-668E-11CF-A6D9-00AA0062CE6C").ToByteArray());
				stream.Write((ulong)(30 + 46 + 24 + data.Length));
				stream.Write(2u);
				stream.Write((byte)1);
				stream.Write((byte)2);
				stream.Write(new Guid("5FBF03B5-A92E-11CF-8EE3-00C00C205365").ToByteArray());
				stream.Write((ulong)46);
				stream.Write(new Guid("ABD3D211-A9BA-11CF-8EE6-00C00C205365").ToByteArray());
				stream.Write((ushort)6);
				stream.Write(0u);
				stream.Write(new Guid("2211B3FB-BD23-11D2-B4B7-00AA006D69C3").ToByteArray());
				stream.Write((ulong)(24 + data.Length));
				stream.Write(data);
			}

			return path;
		}
	}
}
