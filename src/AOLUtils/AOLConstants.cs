namespace AOLUtils
{
  /// <summary>
  /// Constants shared by the program's routines.
  /// </summary>
  static class AOLConstants
  {
      /// <summary>
      /// Separator of the parts of a switch, for String.Split.
      /// </summary>
      public static readonly char[] CharArrayVerticalBar = { '|' };
  }
}
