namespace ExportPreV11Utils.Tests
{
  using System;
  using System.IO;
  using System.Reflection;
  using Xunit;

  /// <summary>
  /// Runs the program's own Main on the sample data. Console is shared, so the tests stay in
  /// this one class, which xunit runs one test at a time.
  /// </summary>
  public class ProgramTests
  {
      static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data");

      /// <summary>
      /// Runs Main through the built assembly's entry point and returns stdout and stderr.
      /// </summary>
      static (string Out, string Error) Run(params string[] Args)
      {
          StringWriter Out = new StringWriter();
          StringWriter Error = new StringWriter();
          TextWriter OldOut = Console.Out;
          TextWriter OldError = Console.Error;
          Console.SetOut(Out);
          Console.SetError(Error);
          try
          {
              // The args array is wrapped in object[] because Invoke takes one element per
              // parameter; passing the string[] alone would spread its items as separate arguments
              // to Main.
              Assembly.Load("ExportPreV11Utils").EntryPoint.Invoke(null, new object[] { Args });
          }
          finally
          {
              // Restoring in finally keeps the real console for later tests even when Main throws.
              Console.SetOut(OldOut);
              Console.SetError(OldError);
          }
          return (Out.ToString(), Error.ToString());
      }

      [Fact]
      public void MalformedSwitchIsWrittenToStderr()
      {
          var (Out, Error) = Run("/DatabaseName:x.mdb");

          Assert.Equal("", Out);
          Assert.Contains("The argument '/DatabaseName:x.mdb' has an incorrect format.", Error);
          Assert.Contains("Routine=Program.", Error);
      }

      [Fact]
      public void ExportWritesTheApplicationsVersions()
      {
          var (Out, Error) = Run("/DatabaseName:" + Path.Combine(Data, "config.mdb") + "|ApplName:EN Data");

          Assert.Equal("", Error);
          // Line endings are normalised so the expected text holds on any platform's newline.
          Assert.Equal(
              "<Versions ApplName=\"EN Data\">\n  <Version>9.0</Version>\n  <Version>10.2</Version>\n</Versions>",
              Out.ReplaceLineEndings("\n"));
      }

      [Fact]
      public void ExportComparesTheApplicationWithoutRegardToCase()
      {
          var (Out, Error) = Run("/DatabaseName:" + Path.Combine(Data, "config.mdb") + "|ApplName:en data");

          // Split yields one more piece than there are matches, so two versions give three pieces.
          Assert.Equal(2, Out.Split("<Version>").Length - 1);
      }

      [Fact]
      public void ExportOfMissingFileNamesItAfterEarlierOutput()
      {
          string Missing = Path.Combine(Data, "missing.mdb");

          var (Out, Error) = Run(
              "/CheckPw|Path:" + Path.Combine(Data, "project.mdb") + "|Pw:Secret1",
              "/DatabaseName:" + Missing + "|ApplName:EN Data");

          // The CheckPw result printed before the failing export is still on stdout; the failure
          // adds only to stderr.
          Assert.Equal("-1", Out);
          Assert.Contains("'" + Missing + "'", Error);
          Assert.Contains("Routine=Program.", Error);
      }

      [Fact]
      public void ExportExceptionIsWrittenToStderr()
      {
          var (Out, Error) = Run("/DatabaseName:" + Path.Combine(Data, "project.mdb") + "|ApplName:EN Data");

          Assert.Equal("", Out);
          Assert.Contains("at AOLUtils.DBUtils.GetAOLVersionsInConfigMDB", Error);
          Assert.Contains("Routine=Program.", Error);
      }

      [Theory]
      [InlineData("project.mdb", "Secret1", "-1")]
      [InlineData("project.mdb", "secret1", "0")]
      [InlineData("config.mdb", "", "-1")]
      [InlineData("missing.mdb", "", "0")]
      public void CheckPwPrintsWhetherThePasswordOpensTheProject(string File, string Pw, string Expected)
      {
          var (Out, Error) = Run("/CheckPw|Path:" + Path.Combine(Data, File) + "|Pw:" + Pw);

          Assert.Equal("", Error);
          Assert.Equal(Expected, Out);
      }
  }
}
