/*
 * Checks that text encrypted by one SecureEncrypt decrypts back with a second one, since both
 * derive the same key from this machine's fingerprint.
 */
using WpfApp1.MyClasses;
using Xunit;

public class SecureEncryptTests
{
    [Fact]
    public void EncryptedTextHidesTheValueAndDecryptsBack()
    {
        string plain = "127.0.0.1:5079;127.0.0.1:5080;";
        SecureEncrypt secureEncrypt = new SecureEncrypt();

        string encrypted = secureEncrypt.MakeEncrypted(plain);

        Assert.DoesNotContain(plain, encrypted);
        Assert.Equal(plain, new SecureEncrypt().MakeDecrypted(encrypted));
    }
}
