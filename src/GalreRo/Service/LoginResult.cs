/*
 * Plain result holder for a login attempt: four settable properties and no logic.
 */
namespace GalreRo.Service
{
  public class LoginResult
  {
    public bool Success { get; set; }
    public string SamlUrl { get; set; }
    public string UserId { get; set; }
    public string Message { get; set; }
  }
}
