namespace ExportPreV11Utils
{
  using System;
  using AOLLocalization.Properties;

  /// <summary>
  /// Main program. This program writes the versions stored in a config database as XML,
  /// or checks a project password.
  /// </summary>
  class Program
  {
      /// <summary>
      /// Main entry point for this program.
      /// </summary>
      /// <param name="args"></param>
      static void Main(string[] args)
      {
          string LastError = string.Empty;
          string[] SubArgs = null;
          int SubIndex = -1;
          string MdbPath = string.Empty;
          string AOLApp = string.Empty;
          string XmlResult = string.Empty;

          try
          {
              if (args != null)
              {
                  // /DatabaseName:<AbsolutePath>|ApplName:EN Data
                  foreach (string Arg in args)
                  {
                      // Several switches may be given; each writes its output in turn, with no
                      // separator between them.
                      if (Arg.StartsWith("/DatabaseName:", StringComparison.InvariantCultureIgnoreCase))
                      {
                          SubArgs = Arg.Split(AOLUtils.AOLConstants.CharArrayVerticalBar);

                          // Exactly one '|' is required, so a path or name containing '|' is
                          // rejected.
                          if (SubArgs.Length != 2)
                          {
                              LastError = 
                                  string.Format(
                                  Resources.ArgumentHasIncorrectFormat,
                                  Arg);
                              break;
                          }

                          // IndexOf returns -1 when there is no ':', so SubIndex + 1 is 0 and the
                          // whole part is taken as the value. For "/DatabaseName:C:\x.mdb" the
                          // first ':' is at 13, so the value is "C:\x.mdb".
                          SubIndex = SubArgs[0].IndexOf(":");
                          // True when ':' is the last character, for example "/DatabaseName:",
                          // which yields an empty path.
                          if (SubArgs[0].Length <= (SubIndex + 1))
                          {
                              // There's nothing specified after the ':' character.
                              MdbPath = "";
                          }
                          else
                          {
                              MdbPath = SubArgs[0].Substring(SubIndex + 1).Trim();
                          }


                          SubIndex = SubArgs[1].IndexOf(":");
                          if (SubArgs[1].Length <= (SubIndex + 1))
                          {
                              // There's nothing specified after the ':' character.
                              AOLApp = "";
                          }
                          else
                          {
                              AOLApp = SubArgs[1].Substring(SubIndex + 1).Trim();
                          }

                          LastError =  
                              AOLUtils.DBUtils.GetAOLVersionsInConfigMDB(MdbPath, AOLApp, ref XmlResult);

                          // A non-empty error stops processing of any remaining arguments, and
                          // nothing is written to stdout for this argument.
                          if (LastError != "")
                          {
                              break;
                          }

                          Console.Write(XmlResult);
                      }
                      else if (Arg.StartsWith("/CheckPw", StringComparison.InvariantCultureIgnoreCase))
                      {
                          SubArgs = Arg.Split(AOLUtils.AOLConstants.CharArrayVerticalBar);

                          // The first part is only the "/CheckPw" switch; the path and password
                          // come from parts 1 and 2.
                          if (SubArgs.Length != 3)
                          {
                              LastError =
                                  string.Format(
                                  Resources.ArgumentHasIncorrectFormat,
                                  Arg);
                              break;
                          }

                          // Project Path
                          // Project Pw
                          SubIndex = SubArgs[1].IndexOf(":");
                          if (SubArgs[1].Length <= (SubIndex + 1))
                          {
                              // There's nothing specified after the ':' character.
                              MdbPath = "";
                          }
                          else
                          {
                              MdbPath = SubArgs[1].Substring(SubIndex + 1).Trim();
                          }


                          SubIndex = SubArgs[2].IndexOf(":");
                          if (SubArgs[2].Length <= (SubIndex + 1))
                          {
                              // There's nothing specified after the ':' character.
                              AOLApp = "";
                          }
                          else
                          {
                              AOLApp = SubArgs[2].Substring(SubIndex + 1).Trim();
                          }

                          // Success ?
                          int iResult = AOLUtils.DBUtils.TryProjectPw(MdbPath, AOLApp) ? -1 : 0;

                          Console.Write(iResult.ToString());
                      }
                  }
              }
          }
          catch (Exception ex)
          {
              // The stack trace is kept so that a failure inside the helper routines can be
              // located from stderr alone.
              LastError = (ex.Message + "\r\n" + ex.StackTrace);
          }


          // Any error, whether returned, from a bad argument or from an exception, is written once
          // here with the routine name appended; stdout then holds only what was printed before
          // the failure.
          if (LastError.Length > 0)
          {
              LastError = 
                  LastError + 
                  "\r\nRoutine=" +
                  System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name+
                  "."+
                  System.Reflection.MethodBase.GetCurrentMethod().ToString();

              Console.Error.Write(LastError);
          }
      }
  }
}
