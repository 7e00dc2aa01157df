namespace AOLUtils
{
  using System;
  using System.Data.Odbc;
  using System.IO;
  using System.Text;
  using System.Xml.Linq;
  using AOLLocalization.Properties;

  /// <summary>
  /// Routines that read config and project MDB files.
  /// </summary>
  static class DBUtils
  {
      /// <summary>
      /// Reads the versions that a config MDB stores for an application and writes them as XML.
      /// </summary>
      /// <param name="MdbPath">Path of the config MDB.</param>
      /// <param name="AOLApp">Application whose versions are read.</param>
      /// <param name="XmlResult">Set to the XML on success.</param>
      /// <returns>An empty string on success, else the error text.</returns>
      public static string GetAOLVersionsInConfigMDB(string MdbPath, string AOLApp, ref string XmlResult)
      {
          if (!File.Exists(MdbPath))
          {
              return string.Format(Resources.MdbFileNotFound, MdbPath);
          }

          XElement Versions = new XElement("Versions", new XAttribute("ApplName", AOLApp));

          // The MDBTools driver binds no parameters, so the rows are filtered here, without
          // regard to case as Jet compares text.
          using (OdbcConnection Connection = new OdbcConnection("Driver={MDBTools};DBQ=" + MdbPath))
          using (OdbcCommand Command = new OdbcCommand("SELECT ApplName, Version FROM Versions", Connection))
          {
              Connection.Open();
              using (OdbcDataReader Reader = Command.ExecuteReader())
              {
                  while (Reader.Read())
                  {
                      if (string.Equals(Reader[0].ToString(), AOLApp, StringComparison.InvariantCultureIgnoreCase))
                      {
                          Versions.Add(new XElement("Version", Reader[1].ToString()));
                      }
                  }
              }
          }

          XmlResult = Versions.ToString();
          return "";
      }

      /// <summary>
      /// Checks a password against the database password stored in a Jet 4 project MDB's header.
      /// </summary>
      /// <param name="MdbPath">Path of the project MDB.</param>
      /// <param name="Pw">Password to check.</param>
      /// <returns>True when the password opens the project.</returns>
      public static bool TryProjectPw(string MdbPath, string Pw)
      {
          if (!File.Exists(MdbPath))
          {
              return false;
          }

          byte[] Header = new byte[0x18 + 126];
          using (FileStream Stream = File.OpenRead(MdbPath))
          {
              Stream.ReadExactly(Header);
          }

          // The 126 bytes from 0x18 are RC4-encoded with the fixed key 0x6b39dac7.
          byte[] Key = { 0xC7, 0xDA, 0x39, 0x6B };
          byte[] State = new byte[256];
          int I;
          int J = 0;
          for (I = 0; I < 256; I++)
          {
              State[I] = (byte)I;
          }
          for (I = 0; I < 256; I++)
          {
              J = (J + State[I] + Key[I % 4]) & 255;
              (State[I], State[J]) = (State[J], State[I]);
          }
          I = 0;
          J = 0;
          for (int N = 0x18; N < Header.Length; N++)
          {
              I = (I + 1) & 255;
              J = (J + State[I]) & 255;
              (State[I], State[J]) = (State[J], State[I]);
              Header[N] ^= State[(State[I] + State[J]) & 255];
          }

          // The 40 bytes at 0x42 are further XORed with the integer part of the creation date.
          byte[] Mask = BitConverter.GetBytes((int)BitConverter.ToDouble(Header, 0x72));
          for (int N = 0; N < 40; N++)
          {
              Header[0x42 + N] ^= Mask[N % 4];
          }

          return Encoding.Unicode.GetString(Header, 0x42, 40).TrimEnd('\0') == Pw;
      }
  }
}
