using UnityEngine;

public static class WinnerData
{
  /// <summary>
  /// Static winning player index shared between scenes, starting at -1.
  /// </summary>
  public static int Winner = -1;
}
