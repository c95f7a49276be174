/*
 * Checks a download index page for a newer installer of this program and returns the highest
 * listed version if it beats the running assembly's version, with its URL and an optional
 * language-specific info text. The result's NewVersionAvailable is false when nothing newer is
 * listed, or null when anything fails.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace TordeZo.RoomAcoustics
{

    public static class WebContentFacade
    {
        /// <summary>
        /// One client shared by all checks, sending the current user's default credentials.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient(new HttpClientHandler { UseDefaultCredentials = true });

        public static async Task<WebFile> CheckForUpdates()
        {
            var aName = Assembly.GetExecutingAssembly().GetName();
            return await NewSoftwareAvailable("ARTA", aName.Version.ToString());
        }

        private static async Task<WebFile> NewSoftwareAvailable(string productName, string version)
        {
            var aUrl = @"https://downloads.example/";
            var anIndexFile = $@"{aUrl}downloads.html";
            try
            {
                using (var aResponse = await Client.GetAsync(anIndexFile))
                using (var anHtmlContent = aResponse.Content)
                {
                    // Each line of the index is treated as one file name; the Contains checks
                    // below compare whole lines.
                    var lines = (await anHtmlContent.ReadAsStringAsync().ConfigureAwait(false)).Split(new[] { '\n' });

                    var availableFiles = lines.Where(x => x.StartsWith($"{productName}") && x.EndsWith(".zip")).ToList();
                    // The version text starts right after the product name plus "_Installer" (14
                    // characters for ARTA), and its length is the line length minus 22, so a
                    // 30-character line yields characters 14 to 21; a line that is too short or
                    // text that does not parse throws and ends in the catch below.
                    var webVersionInfo = availableFiles.Select(x => new WebFile(new System.Version(x.Substring($"{productName}".Length + "_Installer".Length, x.Length - $"{productName}".Length - "_Installer.zip".Length - 4)), x)).OrderByDescending(x => x.Version).FirstOrDefault();

                    if (webVersionInfo != null && webVersionInfo.Version > new System.Version(version))
                    {
                        webVersionInfo.Url = aUrl + webVersionInfo.Name;
                        // The thread culture is used only when a culture is configured in the
                        // settings; otherwise the installed UI culture decides.
                        var aCulture = string.IsNullOrEmpty(Properties.Settings.Default.Culture) ? CultureInfo.InstalledUICulture : Thread.CurrentThread.CurrentCulture;
                        // For German this gives ARTA_de_Infotext.txt; for English, or when that
                        // file is not listed, ARTA_Infotext.txt.
                        var aFile = productName + (aCulture.TwoLetterISOLanguageName != "en" ? "_" + aCulture.TwoLetterISOLanguageName : string.Empty) + "_Infotext.txt";
                        if (!lines.Contains(aFile))
                        {
                            aFile = productName + "_Infotext.txt";
                        }
                        if (lines.Contains(aFile))
                        {
                            using (var info = await Client.GetAsync(aUrl + aFile))
                            using (var anInfoFile = info.Content)
                            {
                                webVersionInfo.Description = await anInfoFile.ReadAsStringAsync().ConfigureAwait(false);
                            }
                        }
                        return webVersionInfo;
                    }
                    return new WebFile(false);
                }
            }
            catch (Exception)
            {
                return new WebFile(null);
            }
        }

    }

}
