/*
 * Immutable holder for login details: the constructor sets every value once, and each is exposed
 * as a readonly field.
 */
namespace GalreRo.Model
{
  public class Credentials
  {
    public readonly string Username;
    public readonly string Password;
    public readonly string Server;
    public readonly string EncryptedPassword;
    public readonly string AuthToken;
       
    public Credentials(string username, string password, string server, string encryptedPassword, string authToken)
    {
      Username = username;
      Password = password;
      Server = server;
      EncryptedPassword = encryptedPassword;
      AuthToken = authToken;
    }
  }
}
