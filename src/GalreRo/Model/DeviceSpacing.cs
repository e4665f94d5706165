/*
 * Extension methods that turn the spacing and device enums into menu labels and turn a device into
 * its screen size in points, plus the small size struct those sizes use. Each switch handles the
 * enum cases one by one and throws ArgumentOutOfRangeException for any other value, so a newly
 * added enum member fails at runtime until it gets a case here.
 */
using System;

namespace GalreRo.Model
{
  public static class ModelFunctions
  {
    public static string Name(this TopSpacing top)
    {
      switch (top)
      {
        case TopSpacing.None:
          return "None";
        case TopSpacing.Status:
          return "Status Bar (20 pt)";
        case TopSpacing.SmallNav:
          return "Small Nav Bar (40 pt)";
        case TopSpacing.LargeNav:
          return "Large Nav Bar (64 pt)";
        case TopSpacing.Custom:
          return "Custom";
        default:
          throw new ArgumentOutOfRangeException(nameof(top));
      }
    }
    
    public static string Name(this BottomSpacing bottom)
    {
      switch (bottom)
      {
        case BottomSpacing.None:
          return "None";
        case BottomSpacing.Nav:
          return "Nav Bar (20 pt)";
        case BottomSpacing.Custom:
          return "Custom";
        default:
          throw new ArgumentOutOfRangeException(nameof(bottom));
      }
    }

    public static AxCGSize Dimensions(this AppleDevice dev)
    {
      switch (dev)
      {
        // Default stands for the current device, so it has no fixed size and returns zero width
        // and height.
        case AppleDevice.Default:
          return AxCGSize.EMPTY;
        case AppleDevice.Phone4:
          return new AxCGSize(320, 480);
        case AppleDevice.Phone5:
          return new AxCGSize(320, 568);
        case AppleDevice.Phone6:
          return new AxCGSize(375, 667);
        case AppleDevice.Phone6Plus:
          return new AxCGSize(414, 736);
        case AppleDevice.Pad:
          return new AxCGSize(768, 1024);
        default:
          throw new ArgumentOutOfRangeException(nameof(dev));
      }
    }

    /// <summary>
    /// These labels repeat the sizes from Dimensions, so changing one without the other makes them
    /// disagree.
    /// </summary>
    public static string Name(this AppleDevice device)
    {
      switch (device)
      {
        case AppleDevice.Default:
          return "Current";
        case AppleDevice.Phone4:
          return "iPhone 4 (320x480)";
        case AppleDevice.Phone5:
          return "iPhone 5(S) (320x568)";
        case AppleDevice.Phone6:
          return "iPhone 6 (375x667)";
        case AppleDevice.Phone6Plus:
          return "iPhone 6 Plus (414x736)";
        case AppleDevice.Pad:
          return "iPad (768x1024)";
        default:
          throw new ArgumentOutOfRangeException(nameof(device));
      }
    }
  }

  public struct AxCGSize
  {
    public float Width { get; set; }
    public float Height { get; set; }

    /// <summary>
    /// Returns a new default struct each time, so both fields are 0.
    /// </summary>
    public static AxCGSize EMPTY => new AxCGSize();

    public AxCGSize(float width, float height) : this()
    {
      Width = width;
      Height = height;
    }
  }
}
