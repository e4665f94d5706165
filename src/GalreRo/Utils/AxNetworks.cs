/*
 * HaveConnection returns true on every call, EncodeUrl and DecodeUrl return their argument
 * unchanged (null included), and NoConnectionException only fixes its message.
 */
using System;

namespace GalreRo.Utils
{
  public class NoConnectionException : Exception
  {
    public NoConnectionException() : base( "No network connection." ) {}
  }

  public static class AxNetworks
  {
    public static bool HaveConnection()
    {
      return true;
    }

    public static string EncodeUrl( string url )
    {
      return url;
    }

    public static string DecodeUrl( string url )
    {
      return url;
    }
  }
}
