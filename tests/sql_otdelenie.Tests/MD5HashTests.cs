using sql_otdelenie.Classes;
using Xunit;

namespace sql_otdelenie.Tests
{
    public class MD5HashTests
    {
        // Login, registration and password restore store and compare this text.
        // Expected values: printf '<input>' | md5sum | xxd -r -p | base64
        [Theory]
        [InlineData("admin", "ISMvKXpXpadDiUoOSoAfww==")]
        [InlineData("пароль", "4kLzb0+V8Slm2o+i79WZkg==")]
        public void GetHash_IsBase64OfMd5OfUtf8(string input, string expected)
        {
            // Changing the hashing would break stored passwords, so these fixed values must keep
            // matching.
            Assert.Equal(expected, new MD5Hash().GetHash(input));
        }
    }
}
