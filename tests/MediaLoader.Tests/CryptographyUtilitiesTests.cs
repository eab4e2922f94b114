/*
 * Checks CryptographyUtilities: the over-the-wire password is the Base64 SHA-256 of the password,
 * SHA256 gives the same result as calling with no mode, and an undefined mode is refused. A stored
 * password is the same every time for one salt and changes with a new salt.
 */
using System;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core;
using Xunit;

namespace MediaLoader.Tests
{
	public class CryptographyUtilitiesTests
	{
		[Fact]
		public void OverTheWirePasswordIsTheBase64Sha256OfThePassword()
		{
			var crypto = new CryptographyUtilities();

			// SHA-256 of "abc" is ba7816bf...f20015ad.
			Assert.Equal("unqTe93Cu+fGVDVoSs8bG4UBXgOMY4mlpDW/QfQCFu6=", crypto.GenerateOverWirePassword("abc"));
			Assert.Equal(crypto.GenerateOverWirePassword("abc"), crypto.GenerateOverWirePassword("abc", PasswordHashMode.SHA256));
		}

		[Fact]
		public void AnUnknownHashModeIsRefused()
		{
			Assert.Throws<ArgumentOutOfRangeException>(() => new CryptographyUtilities().GenerateOverWirePassword("abc", (PasswordHashMode)99));
		}

		[Fact]
		public void StoredPasswordDependsOnTheSalt()
		{
			var crypto = new CryptographyUtilities();
			var salt = crypto.GenerateSalt();

			// Two fresh salts must differ, or the final inequality assertion could not show that
			// the salt changes the stored password.
			Assert.NotEqual(salt, crypto.GenerateSalt());
			Assert.Equal(crypto.GenerateStoredPassword("abc", salt), crypto.GenerateStoredPassword("abc", salt));
			Assert.NotEqual(crypto.GenerateStoredPassword("abc", salt), crypto.GenerateStoredPassword("abc", crypto.GenerateSalt()));
		}
	}
}
