/*
 * Downloads the notes manifest once, keeps it in the single shared instance, and answers every
 * later query from memory. FetchManifestAsync must succeed first; until then, every lookup returns
 * an empty list. A lookup tries the exact window key, then the same name with " Configuration"
 * added or removed, and then merges the parent category's files, skipping duplicate URLs. The
 * language code chooses the EN or CH file list, with EN as the fallback. GetDownloadUrl then turns
 * each file's relative path into a full link using the manifest's BaseUrl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using QualaTix;
using Newtonsoft.Json;

namespace GeneralServices.ApplicationNotes
{
    public class ApplicationNotesService
    {
        private const string ManifestUrl = "https://downloads.example/wp-content/uploads/pcsuite-downloads/manifest.json";
        private const int TimeoutSeconds = 10;
		private const string ConfigSuffix = " Configuration";

		/// <summary>
		/// Lazy creates the one instance on the first read of Instance, and the private constructor
		/// stops any other instance being made, so the manifest cache and fetch flags are shared by
		/// all callers.
		/// </summary>
		private static readonly Lazy<ApplicationNotesService> _Instance = new Lazy<ApplicationNotesService>(() => new ApplicationNotesService());
        public static ApplicationNotesService Instance => _Instance.Value;

        private ApplicationNotesManifest _manifest;
        private DateTime _lastFetchTime = DateTime.MinValue;
        private readonly TimeSpan _cacheExpiry = TimeSpan.FromHours(24);
        private readonly HttpClient _httpClient;

        public bool IsLoaded { get; private set; }
        public bool IsFetching { get; private set; }
        public string LastError { get; private set; }
        public string BaseUrl { get; private set; }

        private ApplicationNotesService()
        {
            // One client serves both the HEAD probe and the manifest GET, and the 10-second
            // timeout covers each request; a timeout surfaces as TaskCanceledException, which
            // FetchManifestAsync reports separately.
            _httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(TimeoutSeconds) };
        }

        public async Task<bool> CheckInternetAccessAsync()
        {
            try
            {
                // A HEAD request checks that the manifest is reachable without downloading it, and
                // any exception, including a timeout, is reported as false.
                using (var request = new HttpRequestMessage(HttpMethod.Head, ManifestUrl))
                using (var response = await _httpClient.SendAsync(request).ConfigureAwait(false))
                {
                    return response.IsSuccessStatusCode;
                }
            }
            catch
            {
                return false;
            }
        }

        public async Task<bool> FetchManifestAsync(bool forceRefresh = false)
        {
            // A loaded manifest younger than 24 hours is reused without network access. For
            // example, one fetched 23 hours ago returns true at once, while one fetched 25 hours
            // ago is downloaded again; forceRefresh skips this check.
            if (!forceRefresh && IsLoaded && (DateTime.Now - _lastFetchTime) < _cacheExpiry)
            {
                return true;
            }

            // A call made while another fetch is running returns false at once rather than waiting
            // for that fetch to finish.
            if (IsFetching)
            {
                return false;
            }

            IsFetching = true;
            LastError = null;

            try
            {
                var response = await _httpClient.GetStringAsync(ManifestUrl).ConfigureAwait(false);
                _manifest = JsonConvert.DeserializeObject<ApplicationNotesManifest>(response);

				if (_manifest?.Windows != null)
				{
					// The window map is rebuilt with a case-insensitive comparer so that "Filter"
					// and "filter" find the same entry; if the JSON has two keys that differ only
					// in case, this throws ArgumentException, which the general catch below
					// reports.
					_manifest.Windows = new Dictionary<string, WindowData>(_manifest.Windows, StringComparer.OrdinalIgnoreCase);

					BaseUrl = _manifest.BaseUrl;
					IsLoaded = true;
					_lastFetchTime = DateTime.Now;

					return true;
				}

                LastError = "Invalid manifest format";
                return false;
            }
            catch (HttpRequestException ex)
            {
                LastError = "Network error: " + ex.Message;
                return false;
            }
            catch (TaskCanceledException)
            {
                LastError = "Request timed out";
                return false;
            }
            catch (JsonException ex)
            {
                LastError = "Failed to parse manifest: " + ex.Message;
                return false;
            }
            catch (Exception ex)
            {
                LastError = "Unexpected error: " + ex.Message;
                return false;
            }
            finally
            {
                // Runs on every exit path, so a failed fetch does not block later attempts.
                IsFetching = false;
            }
        }

		public List<ApplicationNoteFile> GetNotesForWindow(string windowName)
		{
			return GetNotesForWindow(windowName, GetCurrentLanguageCode());
		}

		public List<ApplicationNoteFile> GetNotesForWindow(string windowName, string languageCode)
		{
			if (!IsLoaded || _manifest?.Windows == null || string.IsNullOrEmpty(windowName))
			{
				return new List<ApplicationNoteFile>();
			}

			// A null code defaults to "EN" and the code is upper-cased so that "ch" matches "CH";
			// any other code ends in the English fallback inside GetFilesForLanguage.
			languageCode = languageCode?.ToUpperInvariant() ?? "EN";

			var files = LookupNotes(windowName, languageCode);

			// [Name] → [Name] Configuration
			if (files.Count == 0)
			{
				// The suffix is toggled in both directions: "Filter Configuration" becomes
				// "Filter", and "Filter" becomes "Filter Configuration". This is tried only when
				// the exact key gave nothing.
				var configKeyName = windowName.EndsWith(ConfigSuffix, StringComparison.OrdinalIgnoreCase)
					? windowName.Substring(0, windowName.Length - ConfigSuffix.Length)
					: windowName + ConfigSuffix;

				files = LookupNotes(configKeyName, languageCode);
			}

			// [Name] / [Name] Configuration → parent category
			if (ToolNames.ParentCategories.TryGetValue(windowName, out var parentKey))
			{
				// The parent key comes from the original windowName, not the toggled name, and the
				// parent is merged even when direct files were found; parent files are appended
				// after them.
				var parentFiles = LookupNotes(parentKey, languageCode);
				if (parentFiles.Count > 0)
				{
					// Matching URLs case-insensitively means a file listed under both the window
					// and its parent appears only once.
					var existingUrls = new HashSet<string>(
						files.Select(f => f.Url), StringComparer.OrdinalIgnoreCase);

					foreach (var f in parentFiles)
					{
						if (!existingUrls.Contains(f.Url))
						{
							files.Add(f);
						}
					}
				}
			}

			return files;
		}

		public bool HasNotesForWindow(string windowName)
        {
            // Runs the full lookup, fallbacks included, in the current application language on
            // every call.
            return GetNotesForWindow(windowName).Count > 0;
        }

        public string GetDownloadUrl(ApplicationNoteFile file)
        {
            if (file == null || string.IsNullOrEmpty(file.Url))
            {
                return null;
            }

            if (string.IsNullOrEmpty(BaseUrl))
            {
                return file.Url;
            }

            if (file.Url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
                file.Url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return file.Url;
            }

            return BaseUrl.TrimEnd('/') + "/" + file.Url.TrimStart('/');
        }

        public List<string> GetWindowsWithNotes()
        {
            if (!IsLoaded || _manifest?.Windows == null)
            {
                return new List<string>();
            }

            var langCode = GetCurrentLanguageCode();
            // Only direct keys that have files are listed, so a window reached only through the
            // Configuration or parent fallback is not included.
            return _manifest.Windows
                .Where(kvp => HasFilesForLanguage(kvp.Value, langCode))
                .Select(kvp => kvp.Key)
                .ToList();
        }

		private List<ApplicationNoteFile> LookupNotes(string windowName, string languageCode)
		{
			if (_manifest.Windows.TryGetValue(windowName, out var windowData))
			{
				return GetFilesForLanguage(windowData, languageCode);
			}
			return new List<ApplicationNoteFile>();
		}

		private List<ApplicationNoteFile> GetFilesForLanguage(WindowData windowData, string languageCode)
        {
            if (windowData?.Files == null)
            {
                return new List<ApplicationNoteFile>();
            }

            // ToList returns a new list, so the parent merge in GetNotesForWindow adds to a copy
            // and never to the manifest's own lists.
            if (languageCode == "EN" && windowData.Files.EN?.Count > 0)
            {
                return windowData.Files.EN.ToList();
            }

            if (languageCode == "CH" && windowData.Files.CH?.Count > 0)
            {
                return windowData.Files.CH.ToList();
            }

            if (windowData.Files.EN?.Count > 0)
            {
                return windowData.Files.EN.ToList();
            }

            return new List<ApplicationNoteFile>();
        }

        private bool HasFilesForLanguage(WindowData windowData, string languageCode)
        {
            if (windowData?.Files == null)
            {
                return false;
            }

            // Mirrors GetFilesForLanguage: this is true exactly when that method would return a
            // non-empty list for the same code.
            if (languageCode == "EN")
            {
                return windowData.Files.EN?.Count > 0;
            }

            if (languageCode == "CH")
            {
                if (windowData.Files.CH?.Count > 0)
                {
                    return true;
                }
            }

            return windowData.Files.EN?.Count > 0;
        }

        private string GetCurrentLanguageCode()
        {
			// Only the value "Chinese" selects CH; any other value, including null, selects EN.
			return QualaTix.LocalizedToolDataProvider.GetAppLanguageFromReg() == "Chinese" ? "CH" : "EN";
        }
    }
}
