using WpfApp1.MyClasses;
using Xunit;

public class SecureEncryptTests
{
    [Theory]
    [InlineData("127.0.0.1:5080")]
    [InlineData("127.0.0.1:5079;10.0.0.2:80;")]
    public void EncryptedTextHidesTheValueAndDecryptsBack(string plain)
    {
        SecureEncrypt secureEncrypt = new SecureEncrypt();

        string encrypted = secureEncrypt.MakeEncrypted(plain);

        Assert.DoesNotContain(plain, encrypted);
        Assert.Equal(plain, new SecureEncrypt().MakeDecrypted(encrypted));
    }
}
