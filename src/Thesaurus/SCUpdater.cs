/*
 * Keeps the local thesaurus in step with an update server, both on a timer and on request. A
 * System.Threading.Timer drives a cycle of version checks, update-count checks and uploads of the
 * user's own word commands. Checks and downloads run one at a time on a BackgroundWorker, and its
 * completion handlers pass results to SCThesaurus, crossing to the form's thread where needed. The
 * count from the last check decides between an incremental file and the full thesaurus. A
 * successful download leaves a pending server time, which UpdateComplete later commits to
 * UserInfo. _updateRunning guards the single worker, and _fileWriteLock serializes command edits
 * against their upload.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading;
using TalvoDex.Logging;
using TalvoDex.Support;
using LicenseManager = TalvoDex.Support.LicenseManager;

namespace TalvoDex.Thesaurus
{
	/// <summary>
	/// Synchronization and method class
	/// </summary>
	public sealed class SCUpdater
	{
		/// <summary>
		/// The first tick fires 10 seconds after construction and then every 15 minutes; because
		/// ticks alternate between checking and uploading, each of those happens about every 30
		/// minutes.
		/// </summary>
		private const int MAX_FIRST_UPDATE_SECONDS = 10;
		private const int UPDATE_INTERVAL = 15 * 60;  // 15 minutes, in seconds
		/// <summary>
		/// A last update count at or above this makes SelectUpdateMethodAndGet fetch the full
		/// thesaurus instead of the incremental file.
		/// </summary>
		public const int MaxUpdates = 300000;

		private ServerInfo _updateServerInfo;
		/// <summary>
		/// The command paths below are appended directly to this base, so a configured
		/// ThesaurusServerUrl must end with a path separator.
		/// </summary>
		private string _serviceURL = ConfigurationManager.AppSettings["ThesaurusServerUrl"] ?? "http://updates.example/";
		private string _cryptKey;
		private string _cryptIV;
		private frmMain _caller;
		/// <summary>
		/// Passed to HttpGetFile together with UpdateFile during incremental downloads, and exposed
		/// through UpdateFileLock so other code touching that file can take the same lock.
		/// </summary>
		private readonly object _updateFileLock = new object();

		/// <summary>
		/// Static, so all instances share it; it guards _updateServerInfo's command list whenever
		/// commands are added, serialized for upload, or followed by UploadSuccess.
		/// </summary>
		private static readonly object _fileWriteLock = new object();
		private string _dataFile = Path.Combine(AppConstants.AppDataFolder, "updateData.xml");
		private const string _updateCheckURL = "UpdateHandler.ashx?Command=Check";
		private const string _updateGetFileURL = "UpdateHandler.ashx?Command=Get";
		private const string _validateGetURL = "UpdateHandler.ashx?Command=Validate";
		private const string _updateGetFullURL = "UpdateHandler.ashx?Command=GetFull";
		private const string _updateAddCommand = "UpdateHandler.ashx?Command=Add";
		private const string _updateCheckVersion = "UpdateHandler.ashx?Command=CheckVersion";
		/// <summary>
		/// Target of incremental downloads; the full download instead writes into AppDataFolder
		/// under the thesaurus file name.
		/// </summary>
		public static readonly string UpdateFile = Path.Combine(AppConstants.AppDataFolder, "updates.tbl.od");

		private AutoResetEvent _autoEvent;
		private TimerCallback _tcb;
		private Timer _updateTimer;
		/// <summary>
		/// Volatile because these flags are written and read on different threads: timer ticks run
		/// on thread-pool threads, and the worker's completion handlers clear _updateRunning.
		/// </summary>
		private volatile bool _firstUpdateRun;
		private volatile bool _updateCheckTriggered;

		/// <summary>
		/// Server time of the last successful download, held until UpdateComplete stores it or
		/// UpdateFailed drops it.
		/// </summary>
		private DateTime? _lastUpdatePending;
		/// <summary>
		/// Count from the last check, null until one has run or after UpdateComplete;
		/// SelectUpdateMethodAndGet reads it.
		/// </summary>
		private int? _lastNumUpdates;
		private bool _fullThesaurus;

		private BackgroundWorker _bw;
		private volatile bool _updateRunning;

		/// <summary>
		/// Create a new SCUpdater instance
		/// </summary>
		/// <param name="caller"></param>
		/// <param name="cryptkey"></param>
		/// <param name="cryptIV"></param>
		public SCUpdater(frmMain caller, string cryptkey, string cryptIV)
		{
			// The timer starts before the crypt values and ServerInfo are set; its first tick is
			// 10 seconds away, and the early ticks don't read _updateServerInfo.
			_caller = caller;
			InitUpdateTimer();
			_cryptKey = cryptkey;
			_cryptIV = cryptIV;
			_updateServerInfo = new ServerInfo(_dataFile, _cryptKey, _cryptIV);
		}

		/// <summary>
		/// The setters ignore their value; these fields change only through the update methods
		/// below.
		/// </summary>
		public object UpdateFileLock { get { return _updateFileLock; } set { } }
		public DateTime? LastUpdatePending { get { return _lastUpdatePending; } set { } }
		public int? LastNumUpdates { get { return _lastNumUpdates; } set { } }
		public bool GotFullThesaurus { get { return _fullThesaurus; } set { } }
		
		/// <summary>
		/// Update info after a successful update is applied
		/// </summary>
		public bool UpdateComplete()
		{
			// Clears the per-download state first. It returns true only when a pending server time
			// existed and was written to UserInfo.LastUpdate and stored; a download whose time
			// failed to parse leaves null here and returns false.
			_lastNumUpdates = null;
			_fullThesaurus = false;

			if (_lastUpdatePending != null)
			{
				UserInfo.Instance.LastUpdate = _lastUpdatePending.Value;
				UserInfo.Store();
				_lastUpdatePending = null;
				return true;
			}

			return false;
		}

		public void UpdateFailed()
		{
			// Only the pending time is dropped; _lastNumUpdates and _fullThesaurus keep their
			// values, so SelectUpdateMethodAndGet still sees the last count.
			_lastUpdatePending = null;
		}

		/// <summary>
		/// Initializes the update timer, first update early in the session
		/// </summary>
		private void InitUpdateTimer()
		{
			// The event is handed to the timer as its state and set at the end of every tick.
			_autoEvent = new AutoResetEvent(false);
			_tcb = new TimerCallback(Timer_Tick);
			_updateTimer = new Timer(_tcb, _autoEvent, MAX_FIRST_UPDATE_SECONDS * 1000, UPDATE_INTERVAL * 1000);

			_firstUpdateRun = true;
			_updateCheckTriggered = false;
		}

		private void Timer_Tick(object stateInfo)
		{
			// License state is set up if needed and verified on every tick, before any server
			// call.
			AutoResetEvent autoEvent = (AutoResetEvent)stateInfo;
			if (!LicenseManager.isReady)
				LicenseManager.Initialize();

			LicenseManager.Verify();

			// Example cycle: ticks at 0:10, 15:10, 30:10 and 45:10 run version info plus a check,
			// then a check, then an upload, then a check again. After the first tick, checks and
			// uploads alternate.
			if (_firstUpdateRun)
			{
				GetNewVersionInfo();
				HasUpdates();
				_firstUpdateRun = false;
			}
			else if (!_updateCheckTriggered)
			{
				HasUpdates();
				_updateCheckTriggered = true;
			}
			else
			{
				// Skipped while a worker is running or when no user commands are queued. The
				// upload runs synchronously on the timer thread, and SyncLocalToServer takes
				// _fileWriteLock again, which the same thread simply re-enters.
				if (!_updateRunning && UserUpdateCount() > 0)
				{
					// The commands stay locked from the upload to their clearing, so none added
					// meanwhile is cleared without being sent.
					lock (_fileWriteLock)
					{
						if (SyncLocalToServer() == ServerResult.Success)
							_updateServerInfo.UploadSuccess();
					}
				}

				// Cleared even when the upload is skipped or fails, so the next tick checks again.
				_updateCheckTriggered = false;
			}

			autoEvent.Set();
		}

		private void StopUpdateTimer()
		{
			// Only stops further ticks; a running worker is stopped through CancelDownload, which
			// Flush calls first.
			if (_updateTimer != null)
				_updateTimer.Dispose();
		}

		void OnDownloadUpdateFile(ServerResponse response)
		{
			// Work is started from timer threads, so completion can arrive off the form's thread.
			// In that case the call reposts itself to the form with BeginInvoke and reaches
			// SCThesaurus there; with no caller it runs on the current thread.
			if (_caller != null && _caller.InvokeRequired)
				_caller.BeginInvoke(new ServerResponseHandler(OnDownloadUpdateFile), new object[] { response });
			else
				SCThesaurus.UpdatesAvailable(response);
		}

		void OnNewVersionAvailable(NewVersionInfo info)
		{
			if (_caller != null && _caller.InvokeRequired)
				_caller.BeginInvoke(new NewVersionHandler(OnNewVersionAvailable), new object[] { info });
			else
				SCThesaurus.NewVersionAvailable(info);
		}

		private void StartAsyncDownload()
		{
			// A fresh worker for each job keeps the previous job's event handlers from firing
			// again. This must run before any SetupAsyncDownloadHandler overload, since they all
			// use _bw.
			if( _bw != null)
				_bw.Dispose();

			_bw = new BackgroundWorker();
		}

		private void SetupAsyncDownloadHandler( DoWorkHandler doWorkDel, 
			WorkCompletedHandler doneDel, 
			ProgressHandler progressChangedDel)
		{
			// The overloads chain: progress handler, then completion handler, then the last
			// overload sets the flags, attaches DoWork and starts the worker. Progress reporting
			// is on only when this first overload is used.
			_bw.ProgressChanged += new ProgressChangedEventHandler(progressChangedDel.Invoke);
			SetupAsyncDownloadHandler(doWorkDel, doneDel, true);
		}

		private void SetupAsyncDownloadHandler(DoWorkHandler doWorkDel, 
			WorkCompletedHandler doneDel, bool progress)
		{
			_bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(doneDel.Invoke);
			SetupAsyncDownloadHandler(doWorkDel, progress);
		}

		private void SetupAsyncDownloadHandler(DoWorkHandler doWorkDel, 
			WorkCompletedHandler doneDel)
		{
			SetupAsyncDownloadHandler(doWorkDel, doneDel, false);
		}

		private void SetupAsyncDownloadHandler(DoWorkHandler doWorkDel)
		{
			SetupAsyncDownloadHandler(doWorkDel, false);
		}

		private void SetupAsyncDownloadHandler(DoWorkHandler doWorkDel, bool progress)
		{
			if (_bw == null)
				return;

			_bw.WorkerReportsProgress = progress;
			_bw.WorkerSupportsCancellation = true;
			_bw.DoWork += new DoWorkEventHandler(doWorkDel.Invoke);
			// Set before starting so that the callers' !_updateRunning checks refuse a second job;
			// each completion handler clears it.
			_updateRunning = true;

			if (!_bw.IsBusy)
				_bw.RunWorkerAsync();
		}

		/// <summary>
		/// Attempts to cancel any updates that are in progress
		/// </summary>
		public void CancelDownload()
		{
			// Only requests cancellation; the running work has to notice the request, after which
			// the completion handler sees a cancelled result.
			if (_bw != null && _updateRunning)
				_bw.CancelAsync();
		}

		/// <summary>
		/// Check if updates are available from the server
		/// </summary>
		/// <returns></returns>
		public bool HasUpdates()
		{
			// A check starts only when a UserInfo exists, LicenseManager.IsBlocked is true and no
			// worker is running. A true result means a check was started, not that updates exist.
			UserInfo ui = UserInfo.Instance;
			if (ui != null && LicenseManager.IsBlocked && !_updateRunning)
			{
				StartAsyncDownload();
				SetupAsyncDownloadHandler(DoCheckUpdates, UpdateTestFinished);
				return true;
			}

			return false;
		}

		void DoCheckUpdates(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker workerSent = sender as BackgroundWorker;
			e.Result = GetThesaurusUpdatesAvailable(workerSent, e);
		}

		/// <summary>
		/// Background thread callback when updates are included
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void UpdateTestFinished(object sender, RunWorkerCompletedEventArgs e)
		{
			ServerResponse response = (ServerResponse)e.Result;
			// Cleared before any early return so the next check or download can start.
			_updateRunning = false;

			if (e.Error != null && response.Result != ServerResult.Success)
				return;

			if (e.Cancelled)
				return;

			// Only a positive count reaches SCThesaurus, marshalled to the form thread; a zero or
			// unparsed count ends quietly.
			if (response.NumUpdates != null && response.NumUpdates > 0)
			{
				OnDownloadUpdateFile(response);
			}
		}

		private ServerResponse GetThesaurusUpdatesAvailable(BackgroundWorker worker, DoWorkEventArgs e)
		{
			ServerResponse response = new ServerResponse(ServerResult.None, null);
			int numUpdates;
			string serverResponse = "";
			try
			{
				// The decrypted reply must be a plain integer: for example "1200" gives Success
				// with 1200, while "abc" gives ServerFail with 0. Both counts are kept in
				// _lastNumUpdates. A null decryption is logged with the raw reply and gives
				// OtherFail.
				string sUrl = _serviceURL + _updateCheckURL;
				serverResponse = StreamCallbacks.HttpGet(sUrl);
				string result = StreamCallbacks.Decrypt(serverResponse);

				if (result != null)
				{
					if (Int32.TryParse(result, out numUpdates))
					{
						response.Result = ServerResult.Success;
					}
					else
					{
						response.Result = ServerResult.ServerFail;
						numUpdates = 0;
					}

					response.NumUpdates = numUpdates;
					_lastNumUpdates = numUpdates;
				}
				else
				{
					if (_caller != null)
						_caller.AddLogEntry("UpdateTest()", LogMessageTypes.Error, "Encryption result = " + serverResponse);

					response.Result = ServerResult.OtherFail;
				}
			}
			catch (WebException we)
			{
				if (_caller != null)
					_caller.AddLogEntry("UpdateTest()", LogMessageTypes.Error, "Web exception " + we.Message);

				// Connect failures and timeouts are told apart from other web errors, so a network
				// problem shows up as ConnectFail.
				if (we.Status == WebExceptionStatus.ConnectFailure || we.Status == WebExceptionStatus.Timeout)
					response.Result = ServerResult.ConnectFail;
				else
					response.Result = ServerResult.ServerFail;
			}
			catch (Exception ex)
			{
				if (_caller != null)
					_caller.AddLogEntry("UpdateTest()", LogMessageTypes.Error, "Exception " + ex.Message);

				response.Result = ServerResult.OtherFail;
			}

			return response;
		}

		private NewVersionInfo GetNewVersionInfo()
		{
			// Runs synchronously on the timer thread, not on the worker; any failure returns an
			// info marked not available.
			NewVersionInfo info = new NewVersionInfo(false, false, "", "");

			bool resultSuccess = true;
			try
			{
				string serverResponse = StreamCallbacks.HttpGet(_serviceURL + _updateCheckVersion);
				string result = StreamCallbacks.Decrypt(serverResponse);

				if (result != null)
				{
					// The decrypted reply needs at least four pipe-separated parts and a first
					// part other than "1" or "0". For example, "2|a|b|on" yields
					// NewVersionInfo(true, true, "a", "b"); the second flag is true only for
					// "true" or "on".
					string[] parts = result.Split('|');
					if (parts.Length < 4 || parts[0] == "1" || parts[0] == "0")
					{
						resultSuccess = false;
					}

					if (resultSuccess)
					{
						info = new NewVersionInfo(true,  parts[3] == "true" || parts[3] == "on" ? true : false, parts[1], parts[2]);
						OnNewVersionAvailable(info);
					}
				}
				else
				{
					if (_caller != null)
						_caller.AddLogEntry("UpdateTest()", LogMessageTypes.Error, "Encryption result = " + serverResponse);
				}
			}
			catch (Exception ex)
			{
				if (_caller != null)
					_caller.AddLogEntry("UpdateTest()", LogMessageTypes.Error, "Exception " + ex.Message);

				info = new NewVersionInfo(false, false, "", "");
			}

			return info;
		}

		public bool SelectUpdateMethodAndGet()
		{
			// Example: a last count of 450000 takes the full thesaurus and 1200 takes the
			// incremental file; with no count yet, the incremental path is used.
			if (_lastNumUpdates != null && _lastNumUpdates >= MaxUpdates)
			{
				// Too many pending updates, so get the full thesaurus instead
				return GetFullThesaurus();
			}

			return GetUpdates();
		}

		/// <summary>
		/// Attempt to get thesaurus updates
		/// </summary>
		public bool GetUpdates()
		{
			// Same gate as HasUpdates but without the UserInfo check; returns whether a download
			// was started.
			if (LicenseManager.IsBlocked && !_updateRunning)
			{
				StartAsyncDownload();
				SetupAsyncDownloadHandler(DoGetUpdates, DownloadUpdateFileComplete, FileDownloadProgress);
				return true;
			}

			return false;
		}

		void DoGetUpdates(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker workerSent = sender as BackgroundWorker;
			e.Result = GetThesaurusUpdates(workerSent, e);
		}

		/// <summary>
		/// Background thread callback to get updates
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void DownloadUpdateFileComplete(object sender, RunWorkerCompletedEventArgs e)
		{
			// Cancellation is reported as a failure with an empty response.
			if (e.Cancelled)
			{
				_updateRunning = false;
				SCThesaurus.MarkDownloadFailed(new ServerResponse(ServerResult.None, null));
				return;
			}

			// With an error the result can't be read; the failure is reported with no result.
			ServerResponse response = e.Error == null ? (ServerResponse)e.Result : new ServerResponse(ServerResult.None, null);
			_updateRunning = false;

			if (e.Error != null || response.Result != ServerResult.Success)
			{
				SCThesaurus.MarkDownloadFailed(response);
				return;
			}

			SCThesaurus.MarkDownloadComplete(response);
		}

		/// <summary>
		/// Callback to handle update progress reports
		/// </summary>
		void FileDownloadProgress(object sender, ProgressChangedEventArgs e)
		{
			SCThesaurus.UpdateProgress(e.ProgressPercentage);
		}

		private ServerResponse GetThesaurusUpdates(BackgroundWorker worker, DoWorkEventArgs e)
		{
			ServerResponse response = new ServerResponse(ServerResult.None, null);
			string url = null;
			// Progress is reset to 0 before any network call.
			worker.ReportProgress(0);
			try
			{
				string getUrl = _serviceURL + _updateGetFileURL;
				string serverResponse = StreamCallbacks.HttpGet(getUrl);
				string result = StreamCallbacks.Decrypt(serverResponse);

				if (result != null)
				{
					// The decrypted reply is "url|server time". The file at url is downloaded into
					// UpdateFile under _updateFileLock, with the size from GetFileStamp used for
					// progress. The pending time is set only after a successful copy; if the
					// second part is missing, the code throws after the download and ends as
					// OtherFail.
					string[] parts = result.Split('|');
					url = parts[0];
					StreamCallbacks.FileStamp stamp = StreamCallbacks.GetFileStamp(url);
					bool copyResult = StreamCallbacks.HttpGetFile(url, UpdateFile, _updateFileLock, stamp.Length, worker, e);

					if (copyResult)
					{
						response.Result = ServerResult.Success;
						_lastUpdatePending = ParseServerTime(parts[1]);
					}

					_fullThesaurus = false;
				}
				else
				{
					if (_caller != null)
						_caller.AddLogEntry("UpdateTest()", LogMessageTypes.Error, "Encryption result = " + serverResponse);

					response.Result = ServerResult.OtherFail;
				}
			}
			catch (WebException we)
			{
				if (_caller != null)
					_caller.AddLogEntry("UpdateTest()", LogMessageTypes.Error, "Web exception " + we.Message);

				if (we.Status == WebExceptionStatus.ConnectFailure || we.Status == WebExceptionStatus.Timeout)
					response.Result = ServerResult.ConnectFail;
				else
					response.Result = ServerResult.ServerFail;
			}
			catch (Exception ex)
			{
				if (_caller != null)
					_caller.AddLogEntry("UpdateTest()", LogMessageTypes.Error, "Exception " + ex.Message);

				response.Result = ServerResult.OtherFail;
			}
			finally
			{
				// The URL is posted to Validate whenever one was read, whether or not the download
				// succeeded. An exception from this post leaves the method and reaches the
				// completion handler as e.Error.
				if (url != null)
					StreamCallbacks.HttpPost(_serviceURL + _validateGetURL, url);
			}

			return response;
		}

		public bool GetFullThesaurus()
		{
			// Unlike the incremental path, this starts without any license check; it only needs no
			// worker to be running.
			if (!_updateRunning)
			{
				StartAsyncDownload();
				SetupAsyncDownloadHandler(DoGetFullThesaurus, FullDownloadComplete, FullDownloadProgress);
				return true;
			}

			return false;
		}

		void DoGetFullThesaurus(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker workerSent = sender as BackgroundWorker;
			e.Result = GetFullThesaurusUpdates(workerSent, e);
		}

		/// <summary>
		/// Background thread callback to get full thesaurus updates
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void FullDownloadComplete(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Cancelled)
			{
				_updateRunning = false;
				SCThesaurus.MarkDownloadFailed(new ServerResponse(ServerResult.None, null));
				return;
			}

			ServerResponse response = (ServerResponse)e.Result;
			_updateRunning = false;

			if (e.Error != null || response.Result != ServerResult.Success)
			{
				SCThesaurus.MarkDownloadFailed(response);
				return;
			}

			SCThesaurus.MarkDownloadComplete(response);
		}

		/// <summary>
		/// Callback to handle full thesaurus progress reports
		/// </summary>
		void FullDownloadProgress(object sender, ProgressChangedEventArgs e)
		{
			SCThesaurus.UpdateProgress(e.ProgressPercentage);
		}

		private ServerResponse GetFullThesaurusUpdates(BackgroundWorker worker, DoWorkEventArgs e)
		{
			ServerResponse response = new ServerResponse(ServerResult.None, null);
			worker.ReportProgress(0);

			try
			{
				string getUrl = _serviceURL + _updateGetFullURL;
				string serverResponse = StreamCallbacks.HttpGet(getUrl);
				string result = StreamCallbacks.Decrypt(serverResponse);

				if (result != null)
				{
					string[] parts = result.Split('|');
					// The reply has the same "url|server time" form as for incremental updates.
					// Here the file is written into AppDataFolder under the thesaurus file name,
					// with "i15.db" and the crypt values passed on to HttpGetFile.
					StreamCallbacks.FileStamp stamp = StreamCallbacks.GetFileStamp(parts[0]);
					bool copyResult = StreamCallbacks.HttpGetFile(parts[0],
						"i15.db", Path.GetFileName(SCThesaurus.ThesaurusPath), AppConstants.AppDataFolder,
						_cryptKey, _cryptIV, stamp.Length, worker, e, _caller);

					if (copyResult)
					{
						response.Result= ServerResult.Success;
					}

					// The pending time and the full flag are set even when the copy fails; the
					// failure still shows as a Result of None, so FullDownloadComplete reports it.
					_lastUpdatePending = ParseServerTime(parts[1]);
					_fullThesaurus = true;
				}
				else
				{
					response.Result = ServerResult.OtherFail;
					if (_caller != null)
						_caller.AddLogEntry("UpdateTest()", LogMessageTypes.Error, "Encryption result = " + serverResponse);
				}
			}
			catch (WebException we)
			{
				if (_caller != null)
					_caller.AddLogEntry("UpdateTest()", LogMessageTypes.Error, "Web exception " + we.Message);

				if (we.Status == WebExceptionStatus.ConnectFailure || we.Status == WebExceptionStatus.Timeout)
					response.Result = ServerResult.ConnectFail;
				else
					response.Result = ServerResult.ServerFail;
			}
			catch (Exception ex)
			{
				if (_caller != null)
					_caller.AddLogEntry("UpdateTest()", LogMessageTypes.Error, "Exception " + ex.Message);

				response.Result = ServerResult.OtherFail;
			}

			return response;
		}

		/// <summary>
		/// Upload local user updates to the server
		/// </summary>
		public ServerResult SyncLocalToServer()
		{
			ServerResult result = ServerResult.None;
			// Returns None without contacting the server when there is no ServerInfo or no
			// UserInfo.
			if (_updateServerInfo == null || UserInfo.Instance == null)
			{
				return result;
			}

			string tempFile = "";
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_serviceURL + _updateAddCommand);
				request.Method = "POST";
				request.UserAgent = "TalvoDex";

				tempFile = Path.GetTempFileName();

				// Serializing to a temp file under the lock takes a snapshot, so the slower
				// network send doesn't block AddCommand. The exception is the timer tick, which
				// already holds the lock for the whole call.
				lock (_fileWriteLock)
				{
					using (FileStream stream = new FileStream(tempFile, FileMode.Create, FileAccess.Write))
					{
						XmlSerializer serializer = new XmlSerializer(typeof(ServerInfo));
						serializer.Serialize(stream, _updateServerInfo);
					}
				}

				using (FileStream stream = new FileStream(tempFile, FileMode.Open, FileAccess.Read))
				{
					using (Stream requestStream = request.GetRequestStream())
					{
						byte[] buffer = new byte[256];
						int bytesRead;
						// Copies in 256-byte chunks until Read returns 0.
						while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
						{
							requestStream.Write(buffer, 0, bytesRead);
						}
					}
				}

				using (WebResponse resp = request.GetResponse())
				{
					using (Stream respStream = resp.GetResponseStream())
					{
						using (StreamReader rstream = new StreamReader(respStream))
						{
							string transRes = rstream.ReadToEnd();

							// Only an exact "OK" body counts as success; anything else, including
							// an empty body, is ServerFail.
							if (transRes == "OK")
							{
								result = ServerResult.Success;
							}
							else
							{
								result = ServerResult.ServerFail;
							}
						}
					}
				}
			}
			catch (WebException we)
			{
				if (_caller != null)
					_caller.AddLogEntry("UpdateTest()", LogMessageTypes.Error, "Web exception " + we.Message);

				if (we.Status == WebExceptionStatus.ConnectFailure || we.Status == WebExceptionStatus.Timeout)
					result = ServerResult.ConnectFail;
				else
					result = ServerResult.ServerFail;

			}
			catch (Exception ex)
			{
				if (_caller != null)
					_caller.AddLogEntry("UpdateTest()", LogMessageTypes.Error, "Exception " + ex.Message);

				result = ServerResult.OtherFail;
			}
			finally
			{
				// The temp file is removed on every path, including failed serialization or
				// sending.
				if (File.Exists(tempFile))
				{
					File.Delete(tempFile);
				}
			}

			return result;
		}

		public void AddCommand(string word, string synonym, ServerCommand command)
		{
			// Uses the same lock as the upload, so a command added during a timer upload waits
			// until the upload and its UploadSuccess call are done.
			lock (_fileWriteLock)
			{
				_updateServerInfo.AddCommand(word, synonym, command);
			}
		}

		public void AddCommand(string word, List<string> synonyms, ServerCommand command)
		{
			lock (_fileWriteLock)
			{
				_updateServerInfo.AddCommand(word, synonyms, command);
			}
		}

		public int UserUpdateCount()
		{
			// Read without the lock; the timer uses it only to decide whether an upload is worth
			// starting.
			return _updateServerInfo.NewWords.Count;
		}

		public void Flush()
		{
			// Requests cancellation and stops the timer before saving, so no further tick starts
			// an upload. The queued commands are then written to _dataFile with the same key and
			// IV that ServerInfo was created with.
			CancelDownload();
			StopUpdateTimer();

			if(_updateServerInfo != null)
				_updateServerInfo.WriteCommands(_dataFile, _cryptKey, _cryptIV);
		}

		/// <summary>
		/// Reads the time the server gives with an update ("yyyy-MM-dd HH:mm:ss", UTC); null when
		/// it is missing or not a time.
		/// </summary>
		private static DateTime? ParseServerTime(string text)
		{
			DateTime time;
			// AssumeUniversal reads the text as UTC, and AdjustToUniversal keeps the result's Kind
			// as Utc rather than converting it to local time.
			if (DateTime.TryParseExact(text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out time))
				return time;
			return null;
		}

		/// <summary>
		/// These private delegate types are what the SetupAsyncDownloadHandler overloads take;
		/// their Invoke methods are wrapped into the BackgroundWorker event handler types. The
		/// first two let the On... methods repost themselves through BeginInvoke.
		/// </summary>
		private delegate void ServerResponseHandler(ServerResponse response);
		private delegate void NewVersionHandler(NewVersionInfo info);
		private delegate void DoWorkHandler(object sender, DoWorkEventArgs e);
		private delegate void WorkCompletedHandler(object sender, RunWorkerCompletedEventArgs e);
		private delegate void ProgressHandler(object sender, ProgressChangedEventArgs e);
	}
}
