/*
 * Imports measurement files into the main view after checking the license carried by each meter
 * file, then recalculates. For each file, ImportFilesAsync finds a companion text or data file and
 * reads the license block through ValidateSlm. If that block does not grant the option locally, it
 * asks a web service through ValidateWebAsync and turns the answer into a yes or no in
 * CheckResult. Web outcomes are cached per serial number for one import call, so several files
 * from the same meter cost one request. The static _license field carries the current file's
 * license between these methods, so they must run in that order for one file at a time.
 */
using TordeZo.RoomAcoustics.Core;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace TordeZo.RoomAcoustics
{
  internal class LicenseValidator
  {
    /// <summary>
    /// Set by ValidateSlm, possibly replaced by the fallback parse or by the web reply, and read by
    /// CheckResult and ParseFile; it is reset to null at the start of each file.
    /// </summary>
    private static SBlkData _license;
    /// <summary>
    /// Created in the static constructor and used only to vary the MicroSerial value of each web
    /// request.
    /// </summary>
    private static readonly Random Random;

    /// <summary>
    /// Files are handled in list order and each skipped file gets its own dialog. Cancel on a
    /// missing-companion dialog stops the loop, but files already imported stay, and Calculate
    /// still runs.
    /// </summary>
    internal static async Task ImportFilesAsync(List<FileInfo> slmFileList, MainView mainView)
    {
      // Maps a serial number to the CheckResult outcome, so later files from the same meter are
      // imported or skipped without another request.
      Dictionary<string, bool> cachedWebLicenses = new Dictionary<string, bool>();

      foreach (FileInfo item in slmFileList)
      {
        // Cleared so that a failed read below cannot reuse the previous file's license.
        _license = null;
        // For example, "C:\m\Xxxx_01.sl2" gives fileRoot "C:\m\Xxxx_01" and slmName "Xxxx_01".
        string fileRoot = item.FullName.Remove(item.FullName.LastIndexOf('.'));
        string slmName = item.Name.Remove(item.Name.LastIndexOf('.'));
        string txtFullFilename = string.Empty;
        string reason = string.Empty;
        // Any extension containing "sl2" takes the binary route in ValidateSlm; all others are
        // opened as SQLite databases.
        bool isXl2 = item.Extension.ToLowerInvariant().Contains("sl2");

        if (item.Name.Contains("Xxxx"))
        {
          // Xxxx files look for .txt when isXl2 and .dat otherwise; only the isXl2 case falls back
          // to .csv, though its message still names the .txt file.
          string filePath = fileRoot + (isXl2 ? ".txt" : ".dat");
          if (File.Exists(filePath))
          {
            txtFullFilename = filePath;
          }
          else if (isXl2)
          {
            filePath = string.Concat(fileRoot, ".csv");
            if (File.Exists(filePath))
            {
              txtFullFilename = filePath;
            }
            else
            {
              reason = string.Format(Properties.Resources.License_FileNotFound, string.Concat(slmName, ".txt"));
            }
          }
          else
          {
            reason = string.Format(Properties.Resources.License_FileNotFound, string.Concat(slmName, ".dat"));
          }
        }
        else if (item.Name.Contains("Nya") ||
                 item.Name.Contains("Leb") ||
                 item.Name.Contains("Stad") ||
                 item.Name.Contains("Cnrc") ||
                 item.Name.Contains("Jmud"))
        {
          // These series accept only a .txt companion.
          string filePath = string.Concat(fileRoot, ".txt");
          if (File.Exists(filePath))
          {
            txtFullFilename = filePath;
          }
          else
          {
            reason = string.Format(Properties.Resources.License_FileNotFound, string.Concat(slmName, ".txt"));
          }
        }
        else
        {
          reason = string.Format(Properties.Resources.License_FileNameShouldContain,
                                 "Xxxx", "Xxxx, Nya, Leb, Stad, Cnrc, or Jmud",
                                 ".txt");
        }

        // An empty name means no companion was found, and reason already says why.
        if (txtFullFilename == string.Empty)
        {
          if (TaskDialog.Show(Properties.Resources.Text_TxtFileNotFound, string.Format(Properties.Resources.License_FileWillNotBeImported, item.Name, reason),
                              "", MessageBoxButton.OKCancel, MessageBoxResult.OK, CustomDialogIcons.Warning) == MessageBoxResult.Cancel)
          {
            // Cancel aborts the remaining files, while OK skips only this one.
            break;
          }

          continue;
        }

        FileInfo txtFileInfo = new FileInfo(txtFullFilename);

        // A license granted locally is imported at once, with no web request and no cache entry.
        if (ValidateSlm(item.FullName, isXl2))
        {
          ParseFile(txtFileInfo, isXl2, mainView);
          continue;
        }

        // When the full binary parse gave no license, a second parse that skips the Lcbk block is
        // tried; its error dialog names the companion file.
        if (_license is null && isXl2)
        {
          try
          {
            using (BinaryReader br = new BinaryReader(File.Open(item.FullName, FileMode.Open)))
            {
              _license = Xl2Parser.ParseWithoutLcbk(br);
            }
          }
          catch (Exception ex)
          {
            TaskDialog.Show(Properties.Resources.Text_ErrorImportingFile, string.Concat(txtFileInfo.FullName, Environment.NewLine, ex.Message),
                            "", MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop);
            continue;
          }
        }

        if (_license is null)
        {
          TaskDialog.Show(Properties.Resources.Text_ErrorImportingFile, txtFileInfo.FullName,
                          "", MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop);
          continue;
        }

        if (cachedWebLicenses.ContainsKey(_license.SerialNumber))
        {
          if (cachedWebLicenses[_license.SerialNumber])
          {
            ParseFile(txtFileInfo, isXl2, mainView);
          }

          continue;
        }

        // The view is disabled during the request and re-enabled afterwards, whatever the result.
        mainView.txtStatus.Text = Properties.Resources.Text_CheckingLicense;
        mainView.IsEnabled = false;
        ValidateStatus result = await ValidateWebAsync();
        if (CheckResult(result, cachedWebLicenses))
        {
          ParseFile(txtFileInfo, isXl2, mainView);
        }
        mainView.IsEnabled = true;
        mainView.txtStatus.Text = string.Empty;
      }

      mainView.MainViewModel.Calculate();
      mainView.MeasurementListBox.SelectedItems.Clear();
    }

    /// <summary>
    /// Returns true only when a license was read, DaysLeft is uint.MaxValue and Licenses contains
    /// "Xxxx". _license is set even when the result is false, which the fallback and web check in
    /// ImportFilesAsync rely on.
    /// </summary>
    private static bool ValidateSlm(string file, bool isXl2)
    {
      if (isXl2)
      {
        using (BinaryReader br = new BinaryReader(File.Open(file, FileMode.Open)))
        {
          _license = Xl2Parser.Parse(br);
        }
      }
      else
      {
        // FailIfMissing makes opening fail instead of creating an empty database.
        using (SQLiteConnection c = new SQLiteConnection(string.Format("Data Source={0}; Version=3; FailIfMissing=True; Foreign Keys=True", file), true))
        {
          c.Open();
          _license = Xl3Parser.Parse(c);
        }
      }

      return _license != null && _license.DaysLeft == uint.MaxValue && _license.Licenses != null && _license.Licenses.Contains("Xxxx");
    }

    /// <summary>
    /// The named values all lie above 500, so a day count from 1 to 500 can be cast into this enum
    /// without clashing with them; CheckResult's default case reads such counts.
    /// </summary>
    private enum ValidateStatus
    {
      UnableToConnect = 512,
      ValidLicense = 513,
      ExpiredLicense = 514,
      NoLicense = 515,
      NotImplemented = 516,
      Error = 517,
    }

    /// <summary>
    /// Encrypts the current license's serial number and dates, posts them as the form field q, and
    /// maps the server's decoded Lcbk reply to a status.
    /// </summary>
    private static async Task<ValidateStatus> ValidateWebAsync()
    {
      UTF8Encoding utf8Encoding = new UTF8Encoding();
      string content = string.Concat("MicroSerial=" + Random.Next(), "&SlmSerial=", _license.SerialNumber, "&StartDate=", _license.StartDate, "&EndDate=",
                                     _license.EndDate, "&FirmWareVersion=", _license.FirmwareVersion);
      byte[] key = utf8Encoding.GetBytes("KEY_PLACEHOLDER_");
      byte[] iv = utf8Encoding.GetBytes("IV_PLACEHOLDER__");
      string body;
      using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
      {
        // Zero padding fills the last 16-byte block of the plaintext with zero bytes.
        rijndaelManaged.Padding = PaddingMode.Zeros;
        rijndaelManaged.Mode = CipherMode.CBC;
        rijndaelManaged.KeySize = 256;
        rijndaelManaged.BlockSize = 128;
        rijndaelManaged.Key = key;
        rijndaelManaged.IV = iv;
        using (MemoryStream memoryStream = new MemoryStream(content.Length))
        {
          using (CryptoStream cryptoStream = new CryptoStream(memoryStream, rijndaelManaged.CreateEncryptor(key, iv), CryptoStreamMode.Write))
          {
            using (StreamWriter streamWriter = new StreamWriter(cryptoStream))
            {
              // Disposing the writer also disposes the crypto stream, which writes the final
              // padded block, so the ToArray call below sees the complete ciphertext.
              await streamWriter.WriteAsync(content);
            }
            body = Convert.ToBase64String(memoryStream.ToArray());
          }
        }
      }
      content = "q=" + body;
      byte[] bytes = utf8Encoding.GetBytes(content);

      var request = (HttpWebRequest)WebRequest.Create("https://licensing.example/license.json");
      request.Method = "POST";
      request.ContentType = "application/x-www-form-urlencoded";
      request.ContentLength = bytes.Length;
      // Sends the current Windows credentials with the request.
      request.UseDefaultCredentials = true;
      try
      {
        using (var stream = request.GetRequestStream())
        {
          await stream.WriteAsync(bytes, 0, bytes.Length);
          stream.Close();
        }

        using (var response = (HttpWebResponse)await request.GetResponseAsync())
        {
          using (StreamReader streamReader = new StreamReader(response.GetResponseStream()))
          {
            // The response body is read as Base64 text; a malformed body throws and is reported as
            // UnableToConnect.
            byte[] data = Convert.FromBase64String(await streamReader.ReadToEndAsync());
            using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
            {
              SBlkData sBlkData = Xl2Parser.ParseLcbk(binaryReader, data.Length);
              // The reply must repeat the serial number and both dates of the license that was
              // sent, otherwise it is an Error.
              if (sBlkData is null || _license.SerialNumber != sBlkData.SerialNumber || _license.StartDate != sBlkData.StartDate ||
                  _license.EndDate != sBlkData.EndDate)
              {
                return ValidateStatus.Error;
              }

              // From here on, ParseFile compares against the server's dates, not those read from
              // the file.
              _license = sBlkData;
              if (_license.Licenses != null && _license.Licenses.Contains("Xxxx"))
              {
                return _license.DaysLeft == uint.MaxValue ? ValidateStatus.ValidLicense : ValidateStatus.Error;
              }

              // Without the option, 0 means expired, uint.MaxValue means not installed, and 1 to
              // 500 is returned as a day count, for example 14 becomes (ValidateStatus)14.
              // Anything above 500 is an Error.
              switch (_license.DaysLeft)
              {
                case 0:
                  return ValidateStatus.ExpiredLicense;
                case uint.MaxValue:
                  return ValidateStatus.NoLicense;
                default:
                  return (_license.DaysLeft <= 500) ? (ValidateStatus)_license.DaysLeft : ValidateStatus.Error;
              }
            }
          }
        }
      }
      catch (NotImplementedException)
      {
        return ValidateStatus.NotImplemented;
      }
      catch (Exception)
      {
        return ValidateStatus.UnableToConnect;
      }
    }

    /// <summary>
    /// Shows the dialog for the status, stores the outcome in the cache under the current serial
    /// number and returns whether to import.
    /// </summary>
    private static bool CheckResult(ValidateStatus result, Dictionary<string, bool> cachedWebLicenses)
    {
      string serialNumber = _license.SerialNumber;
      switch (result)
      {
        case ValidateStatus.ExpiredLicense:
          TaskDialog.Show(Properties.Resources.License_MeasurementDataImport, string.Format(Properties.Resources.License_TrialPeriodExpiredSn, serialNumber), "", "",
                          new GetLicenseDataContext(), MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop, CustomDialogIcons.None);
          cachedWebLicenses[_license.SerialNumber] = false;
          return false;
        case ValidateStatus.NoLicense:
          TaskDialog.Show(Properties.Resources.License_DataImportNotSupported, string.Format(Properties.Resources.License_NoOptionInstalled, serialNumber), "", "",
                          new GetLicenseDataContext(), MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop, CustomDialogIcons.None);
          cachedWebLicenses[_license.SerialNumber] = false;
          return false;
        case ValidateStatus.Error:
          TaskDialog.Show(Properties.Resources.License_Error, string.Format(Properties.Resources.License_UnableToValidate, serialNumber), "", "", null,
                          MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop, CustomDialogIcons.None);
          cachedWebLicenses[_license.SerialNumber] = false;
          return false;
        case ValidateStatus.ValidLicense:
          cachedWebLicenses[_license.SerialNumber] = true;
          return true;
        case ValidateStatus.NotImplemented:
          TaskDialog.Show(Properties.Resources.License_UnsupportedLicensing, Properties.Resources.License_CheckForUpdate, "", "", null, MessageBoxButton.OK,
                          MessageBoxResult.OK, CustomDialogIcons.Stop, CustomDialogIcons.None);
          cachedWebLicenses[_license.SerialNumber] = false;
          return false;
        case ValidateStatus.UnableToConnect:
          TaskDialog.Show(Properties.Resources.License_UnableToConnect, string.Format(Properties.Resources.License_UnableToConnectSn, serialNumber), "", "", null, MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop, CustomDialogIcons.None);
          cachedWebLicenses[_license.SerialNumber] = false;
          return false;
        // Day counts: 14 shows a trial dialog and imports, while 45 imports silently. Values
        // outside 1 to 500 return false without a cache entry.
        default:
          if ((int)result <= 0 || (int)result > 500)
          {
            return false;
          }
          if ((int)result < 31)
          {
            TaskDialog.Show(Properties.Resources.License_MeasurementDataImport, string.Format(Properties.Resources.License_TrialPeriodSn, serialNumber, result), "",
                            "", new GetLicenseDataContext(), MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Information, CustomDialogIcons.None);
          }
          cachedWebLicenses[_license.SerialNumber] = true;
          return true;
      }
    }
    
    /// <summary>
    /// Parses the companion file with the current settings and checks its serial number and time
    /// span against _license before adding any measurement. The mouse cursor is cleared for each
    /// dialog and set back to Wait afterwards.
    /// </summary>
    private static void ParseFile(FileSystemInfo fileInfo, bool isXl2, MainView mainView)
    {
      using (StreamReader streamReader = new StreamReader(fileInfo.FullName))
      {
        try
        {
          Parser parser = new Parser(fileInfo.Name, mainView.MainViewModel.Settings.Resolution,
                                     Weightings.ToChar(mainView.MainViewModel.Settings.Weighting), mainView.MainViewModel.Settings.Level,
                                     mainView.MainViewModel.Settings.Rt60MethodEnabledList);
          parser.Parse(streamReader, isXl2, mainView.MainViewModel.MeasurementFunction);
          // A start of "00000000" or an end of "99999999" skips that date check. Otherwise the
          // times must agree within 5 seconds: 10:00:03 against 10:00:00 passes, but 10:00:06
          // rejects the whole file.
          if (parser.DeviceSN != _license.SerialNumber ||
              (_license.StartDate != "00000000" && Math.Abs((DateTime.Parse(parser.Start) - DateTime.Parse(_license.StartDate)).TotalSeconds) > 5.0) ||
              (_license.EndDate != "99999999" && Math.Abs((DateTime.Parse(parser.End) - DateTime.Parse(_license.EndDate)).TotalSeconds) > 5.0))
          {
            Mouse.OverrideCursor = null;
            TaskDialog.Show(Properties.Resources.Text_ErrorImportingFile, fileInfo.FullName + " - " + Properties.Resources.Text_LicenseError, string.Empty,
                            MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop);
            Mouse.OverrideCursor = Cursors.Wait;
          }
          else
          {
            foreach (ParsedMeasurement parsedMeasurement in parser.ParsedMeasurementList)
            {
              // A measurement whose values are all NaN, or which has no values at all since All is
              // then true, is reported and skipped; the others are still added.
              if (parsedMeasurement.Data.All(new Func<double, bool>(double.IsNaN)))
              {
                Mouse.OverrideCursor = null;
                TaskDialog.Show(Properties.Resources.Text_ErrorImportingFile,
                                Path.GetDirectoryName(fileInfo.FullName) + parsedMeasurement.Name + " - " + Properties.Resources.Text_ErrorParserAllNaN, string.Empty,
                                MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop);
                Mouse.OverrideCursor = Cursors.Wait;
              }
              else
              {
                mainView.MainViewModel.AddMeasurement(parsedMeasurement);
              }
            }
          }
        }
        catch (Exception ex)
        {
          Mouse.OverrideCursor = null;
          TaskDialog.Show(Properties.Resources.Text_ErrorImportingFile, fileInfo.FullName + Environment.NewLine + ex.Message, 
                          "", MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop);
          Mouse.OverrideCursor = Cursors.Wait;
        }
      }
    }

    /// <summary>
    /// Gives Random its single instance before any import runs.
    /// </summary>
    static LicenseValidator()
    {
      Random = new Random();
    }
  }
}
