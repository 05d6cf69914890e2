using System;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Xml;
using System.Text;
using System.Threading;
using System.Web;

namespace SmartRss.PodCast
{
	public class ShowManager
	{
		#region contructors and protected members
		protected static PodcastShowCollection _shows;
		protected static SmartRssConfig _config;
		protected static int _downloadJobCnt;
		protected static bool _watching; 
		protected AutoResetEvent _watchingEvent;
		protected System.Threading.Timer _timer;
		private long _timerPeriod = 30000; //Timer wake up period is 30 seconds.


		/// <summary>
		/// Loading the saved list runs before the watcher starts, so the first pass already sees
		/// the restored states.
		/// </summary>
		public ShowManager(SmartRssConfig pConfig)
		{
			_config = pConfig;
			//restore Shows from config.DataPath\\PodcastShows.xml
			this.PodcastShowsFromFile();

			//resume unfinished jobs from last time PodClient closed.
			for(int i=0; i<_shows.Count; i++)
			{
				// A show saved while downloading (the program did not pause it at exit) has no
				// thread any more and counts as paused.
				if(_shows[i].State == PodcastShowState.Downloading)
					_shows[i].State = PodcastShowState.Paused;
				// Paused shows go back to Waiting only when resume-on-startup is set; no thread
				// owns a Stopping or UnKnown entry any more, so StopShow settles it.
				if(_shows[i].State == PodcastShowState.Paused && _config.ResumeDownloadOnStartup)
				{
					_shows[i].State = PodcastShowState.Waiting;
					_shows[i].ErrMsg="";
				}
				else
					if(_shows[i].State == PodcastShowState.Stopping)
				{
					this.StopShow(_shows[i]);
				}
				else
					if(_shows[i].State == PodcastShowState.UnKnown)
				{
					this.StopShow(_shows[i]);
				}
			}

			_watchingEvent = new AutoResetEvent(false);  //signaling event

			//create a timer for watching thread wake up.
			TimerCallback timerCallback = new TimerCallback(this.WakeupWatchingThread);
			// The timer is created disarmed, before the watcher starts; WatchLoop arms or disarms
			// it after each pass.
			_timer = new System.Threading.Timer(timerCallback, null, Timeout.Infinite, _timerPeriod);
			this.StartWatchingLoop();  //Manage Shows 
		}
		#endregion
		#region "Fields"
		public PodcastShowCollection Shows
		{
			get{return _shows;}
			set{_shows=value;}
		}

		public bool Watching
		{
			get{return _watching;}
			set{_watching=value;}
		}

		public int DownloadJobCnt
		{
			get{return _downloadJobCnt;}
			set{_downloadJobCnt=value;}
		}

		public SmartRssConfig Config
		{
			get{return _config;}
			set{_config=value;}
		}
		#endregion

		#region StartWatchingLoop()
		/// <summary>
		/// Guarded by the _watching flag, so only one watcher thread runs per process; the fields
		/// are static and shared by all instances.
		/// </summary>
		private void StartWatchingLoop()
		{
			lock(this)
			{
				if(_watching)
					return;

				_watching = true;

				Thread thread = new Thread(new ThreadStart(this.WatchLoop));
				thread.Priority = ThreadPriority.BelowNormal;
				thread.Start();
			}
		}
		#endregion

		#region WakeupWatchingThread()
		private void WakeupWatchingThread()
		{
			_watchingEvent.Set();  //it may be called by another thread.
		}

		private void WakeupWatchingThread(object dummy)
		{
			_watchingEvent.Set();
		}
		#endregion

		#region PodcastShowsToFile()
		/// <summary>
		/// The whole file is rewritten from the in-memory list each time, with no temp file, so a
		/// failure mid-write can leave it truncated.
		/// </summary>
		private void PodcastShowsToFile()
		{
			lock(this)
			{
				StreamWriter wtr; 
				wtr = new StreamWriter(_config.DataPath+"\\PodcastShows.xml", false, Encoding.UTF8);
				try
				{
				wtr.Write("<?xml version=\"1.0\" ?>");
				wtr.Write("<podcastShows>");
				for(int i=0; i<_shows.Count; i++)
				{
					wtr.Write(Helper.PodcastShowToXmlString(_shows[i]));
				}
				wtr.Write("</podcastShows>");
				}
				finally
				{
					// Closed on a failed write too, so the next save can open the file.
					wtr.Close();
				}
			}
		}
		#endregion

		#region PodcastShowsFromFile()
		/// <summary>
		/// Any read or parse error throws away everything read so far and starts with an empty
		/// list.
		/// </summary>
		private void PodcastShowsFromFile()
		{
			lock(this)
			{
				if(_shows != null)
					_shows.List.Clear() ;
				else
					_shows = new PodcastShowCollection();

				XmlTextReader rdr = null;
				try
				{
					rdr = new XmlTextReader(_config.DataPath+"\\PodcastShows.xml");
					// With no resolver, external entities and DTDs in the saved file are not
					// fetched.
					rdr.XmlResolver = null;
					PodcastShow showItem;
					while(!rdr.EOF)
					{
						rdr.Read();
						switch(rdr.LocalName)
						{
							case "podcastShow":
								showItem = new PodcastShow();
								while(!rdr.EOF)
								{
									rdr.Read();
									// A show is added only when its closing tag is reached; a show
									// cut off by end of file is dropped.
									if (rdr.LocalName == "podcastShow" && rdr.NodeType == XmlNodeType.EndElement)
									{
										_shows.Add(showItem);
										break;
									}
									switch(rdr.LocalName)
									{
										case "title":
											showItem.Title = HttpUtility.HtmlDecode(rdr.ReadString()); break;
										case "url":
											// The saved URL is URL-decoded on load, which gives
											// the address as it was; downloadProc requests it as
											// it is.
											showItem.Url = HttpUtility.UrlDecode(rdr.ReadString()); break;
										case "length":
											showItem.Length = Int64.Parse(rdr.ReadString()); break;
										case "downloadedLength":
											showItem.DownloadedLength = Int64.Parse(rdr.ReadString()); break;
										case "state":
											// The state is stored as the enum's integer value, so
											// reordering PodcastShowState would change how saved
											// files are read.
											showItem.State = (PodcastShowState)Int32.Parse(rdr.ReadString()); break;
										case "errMsg":
											showItem.ErrMsg = HttpUtility.HtmlDecode(rdr.ReadString()); break;
										case "showDate":
											showItem.ShowDate = Helper.ParseDateTime(rdr.ReadString()); break;
									}//end switch
								} //end of while
								break;
						}
					} //end of while
				}
				catch
				{
					_shows = new PodcastShowCollection();
				}
				finally
				{
					if(rdr!=null)rdr.Close();
				}
			} //end of locking
		}
		#endregion

		#region Find and remove Show by url
		public PodcastShow FindShowByUrl(string url)
		{
			for(int i=0; i<_shows.Count; i++)
			{
				if(_shows[i].Url == url)
					return _shows[i];
			}
			return null;
		}

		/// <summary>
		/// Only the first show with a matching URL is removed; duplicates are not expected because
		/// CanShowBeDownloaded rejects a URL already listed.
		/// </summary>
		private void RemoveByUrl(string url)
		{
			int i;
			lock(this)
			{
				for(i=0;i<_shows.Count; i++)
				{
					if(_shows[i].Url == url)
					{
						_shows.RemoveAt(i);
						return;
					}
				}
				return;
			}
		}
		#endregion

		#region thread safe counter for download task

		private void IncreaseJobCnt()
		{
			lock(this)
			{
				_downloadJobCnt++;
			}
		}

		private void DecreaseJobCnt()
		{
			lock(this)
			{
				_downloadJobCnt--;
			}
		}
		#endregion

		#region ShowFetcher and Watching backgrond thread
		public class ShowFetcher
		{
			//workding proc class.
			PodcastShow _show;
			/// <summary>
			/// Static, so the first manager passed in is kept for every later fetcher.
			/// </summary>
			static ShowManager _showManager; 


			public ShowFetcher(PodcastShow show, ShowManager showManager)
			{
				_show = show;
				// Taken at once, so a watcher pass that runs before this thread does cannot start
				// the same show a second time.
				_show.State = PodcastShowState.Downloading;
				if (_showManager == null) _showManager = showManager;
			}

			public void downloadProc()
			{
				FileStream fileStream = null;
				Stream responseStream = null;
				HttpWebRequest httpReq = null;
				HttpWebResponse httpRes = null;
				byte[] buffer = new byte[1024];
				try
				{
					// Append mode keeps earlier bytes, and the file's current length becomes the
					// resume offset, so a partial file carries on where it stopped.
					fileStream = new FileStream(ShowManager._config.PodcastDataPath+"\\"+_show.FileName, FileMode.Append, FileAccess.Write);
						
					long fileLength = fileStream.Length;
					_show.DownloadedLength = fileLength;

					// A file already at or past the expected length counts as complete without any
					// request. A Length of 0 means the size is unknown, so such a show is always
					// fetched again.
					if(fileLength >= _show.Length && _show.Length != 0)
					{
						_show.State = PodcastShowState.Completed;
					}
					else
					{
						//connect to the remote and download
						_show.State = PodcastShowState.Downloading;
						_show.ErrMsg = "";

						httpReq = (HttpWebRequest)WebRequest.Create(_show.Url);
						httpReq.KeepAlive = false;  
						if(fileLength>0)
						{
							// The cast to int limits the resume offset to about 2 GB; a larger
							// partial file would overflow the range start.
							httpReq.AddRange((int)fileLength);
						}
						httpRes = (HttpWebResponse)httpReq.GetResponse();
						// A server that ignores the range sends the whole file again, which
						// then replaces the partial one.
						if(fileLength>0 && httpRes.StatusCode != HttpStatusCode.PartialContent)
						{
							fileStream.Close();
							fileStream = new FileStream(ShowManager._config.PodcastDataPath+"\\"+_show.FileName, FileMode.Create, FileAccess.Write);
							_show.DownloadedLength = 0;
						}
						responseStream = httpRes.GetResponseStream();
						int bytesRead = 0;
						int step = 0;
						// The loop ends when another thread moves the state off Downloading
						// (Stopping, Deleting), so stop and delete take effect between 1 KB reads
						// rather than by aborting the thread.
						while(_show.State == PodcastShowState.Downloading)
						{
							bytesRead = responseStream.Read(buffer, 0, buffer.Length);
							// A zero-byte read marks the end of the stream; Length is then
							// overwritten with the bytes actually held, so a wrong enclosure
							// length from the feed never blocks completion.
							if (bytesRead == 0) 
							{
								_show.State = PodcastShowState.Completed;
								_show.Length = _show.DownloadedLength;

								//add a notification here.
								string msg = " downloaded.";
								try{msg = CF.Localization.ResourceManager.Instance.GetString("podcast_msgDownloadCompleted");}catch{}
							  if(_showManager.Config.SendAlert)
								{
									try
									{
										msg = _show.FileName+msg;
										string caption = Helper.GetProductName();
										UserNotifications.NotifyDialog(caption, msg, DateTime.Now.AddSeconds(2));
									}
									catch{}
								}
							}
							_show.DownloadedLength += bytesRead;
							fileStream.Write(buffer, 0, bytesRead);
							step++;
							// Every 20 reads (about 20 KB) the file is flushed so a crash loses
							// little, and a short sleep yields the CPU to the UI thread.
							if(step == 20 )
							{
								step = 0;
								fileStream.Flush();
								System.Threading.Thread.Sleep(10);
							}
						}//end of while
					}//end of if
				}//end of try
				#region catch(WebException exc)
				catch(WebException exc)
				{
					_show.FailedTime = System.DateTime.Now;
					_show.ReTryCount+=1;
					// ReTryCount rises on every failure; only once it exceeds the configured limit
					// is the show given up, and the count is reset to 0 so a later manual start
					// gets the full number of retries again.
					if(_show.ReTryCount > _showManager.Config.ReTryCount)
					{
						//show the message and give up.
						_show.ReTryCount = 0;
						_show.ReTry = false;
						HttpWebResponse wres = (HttpWebResponse)exc.Response;
						string webError = "Unknown WebException."; 
						if(wres!=null)
							webError = "Http error - "+wres.StatusCode.ToString();

						// A connect failure is treated as transient and parked as Paused so
						// startup or the user can resume it; any other web error is final and
						// marked Failed.
						switch(exc.Status)
						{
							case WebExceptionStatus.ConnectFailure:
								_show.State = PodcastShowState.Paused;
								_show.ErrMsg = " - "+webError;
								break;

							default:
								_show.State = PodcastShowState.Failed;
								_show.ErrMsg = " - "+webError;
								break;
						}//end of switch
					}
					else  //retry
					{
						// Waiting with ReTry set tells WatchLoop to hold this show until ReTryWait
						// seconds have passed since FailedTime.
						_show.State = PodcastShowState.Waiting;
						string msg1=" - will retry "; 
						string msg2=" in at least ";
						string msg3="s.";
						try{msg1 = CF.Localization.ResourceManager.Instance.GetString("podcast_msgRetry");}catch{}
						try{msg2 = CF.Localization.ResourceManager.Instance.GetString("podcast_msgAtleast");}catch{}
						try{msg3 = CF.Localization.ResourceManager.Instance.GetString("podcast_msgSecond");}catch{}
						_show.ErrMsg = msg1 + _show.ReTryCount + msg2 + _showManager.Config.ReTryWait + msg3;
						_show.ReTry = true;
					}
				}//end of catch 
				#endregion
				#region catch(Exception exc)
				catch(Exception exc)
				{
					_show.FailedTime = System.DateTime.Now;
					_show.ReTryCount+=1;
					if(_show.ReTryCount > _showManager.Config.ReTryCount)
					{
						//show the message and give up.
						_show.ReTryCount = 0;
						_show.ReTry = false;
						_show.State = PodcastShowState.Failed;
						_show.ErrMsg = " - " + exc.Message;
					}
					else //retry to insure the network connection is working well in some case.
					{
						_show.State = PodcastShowState.Waiting;

						string msg1=" - will retry "; 
						string msg2=" in at least ";
						string msg3="s.";
						try{msg1 = CF.Localization.ResourceManager.Instance.GetString("podcast_msgRetry");}catch{}
						try{msg2 = CF.Localization.ResourceManager.Instance.GetString("podcast_msgAtleast");}catch{}
						try{msg3 = CF.Localization.ResourceManager.Instance.GetString("podcast_msgSecond");}catch{}
						_show.ErrMsg = msg1 + _show.ReTryCount + msg2 + _showManager.Config.ReTryWait + msg3;
						_show.ReTry = true;
					}
				} //end of catch general error
				#endregion
				finally
				{
					// The job count must drop and the watcher be woken on every exit path, or the
					// slot stays taken and queued shows never start.
					_showManager.DecreaseJobCnt();
					_showManager.WakeupWatchingThread();

					//close and abort the responses
					if(fileStream != null)fileStream.Close();
					// The request is aborted only when the download did not finish, which drops a
					// connection that was cut off mid-stream.
					if(_show.State != PodcastShowState.Completed && httpReq != null) httpReq.Abort();

					if(responseStream != null)responseStream.Close();
					// Stopping is only a signal for the read loop; once the thread is done it
					// settles to Stopped before the state is saved.
					if(_show.State == PodcastShowState.Stopping) _show.State = PodcastShowState.Stopped;

					_showManager.PodcastShowsToFile();

					//while delete file while fetching ... delete needed
					if(_show.State == PodcastShowState.Deleting)
					{
						_showManager.DeletePodcastAndFile(_show, false);
					}
				}
			} //end of download proc
		} //end of ShowFetcher
		#endregion

		#region WatchLoop()
		private void WatchLoop()
		{
			while(_watching)  //watch loop
			{

				//wake up this thread when an item is downloaed
				//or to download some items.  
				bool isTimerNeed = false; 

				//get free storage space
				long storageLeft = 1024*1024*1000;
				if(_config.LowSpaceWarningLevel > 0)
				{
					storageLeft = WinApi.GetFreeStorageSpace(_config.PodcastDataPath);
				}

				// Low storage moves every active or queued show to Failed, so none restarts by
				// itself once space is freed; the user has to start them again.
				if(storageLeft < (_config.LowSpaceWarningLevel *1024*1024) )
				{
					//stop all downloads
					for(int i=0; i<_shows.List.Count; i++)
					{
						if(_shows[i].State == PodcastShowState.Downloading || _shows[i].State == PodcastShowState.Waiting)
						{
							_shows[i].State = PodcastShowState.Failed;
							_shows[i].ErrMsg = " - Low storage space.";
							try{_shows[i].ErrMsg = CF.Localization.ResourceManager.Instance.GetString("podcast_msgLowStorage");}catch{}
						}
					}
					try
					{
						//notify the user
						string msg ="Low disk space, all downloads stopped."; 
						try{msg = CF.Localization.ResourceManager.Instance.GetString("podcast_msgLowDiskSpace");}catch{}
						string caption = Helper.GetProductName();
						UserNotifications.NotifyDialog(caption, msg, DateTime.Now.AddSeconds(2));
					}
					catch{}
				}
				else
				{
					if(_downloadJobCnt < _config.MaxDownloadJob)  //start fetching threads
					{
						isTimerNeed = false;
						int i=0; 

						// The list is walked under the lock that guards its changes.
						lock(this)
						{
						while(i<_shows.List.Count)
						{
							// The job count is checked again for each show because jobs started
							// earlier in this pass have already raised it.
							if(_shows[i].State == PodcastShowState.Waiting && _downloadJobCnt < _config.MaxDownloadJob)
							{
								//check if torry podcast could be download, if no no
								//use the timer to wake me up(set flag)                        
								if(!_shows[i].ReTry) //should be download 
								{
									IncreaseJobCnt();  //thread safe counter

									ShowFetcher sf = new ShowFetcher(_shows[i], this);						
									Thread thread = new Thread(new ThreadStart(sf.downloadProc));
									thread.Priority = ThreadPriority.BelowNormal;
									thread.Start();
								}
								else //check the retry wait
								{
									TimeSpan passed = System.DateTime.Now - _shows[i].FailedTime;
									// offset is the seconds past the retry wait; e.g. failed 50 s
									// ago with ReTryWait 60 gives -10, so the timer is shortened
									// to 10000 ms to wake right when it is due.
									int offset = (int)( passed.TotalSeconds - _config.ReTryWait);

									/*
									 *if offset<0 means retry wait has not elapsed 
									 * set _timer, isTimerNeed = true
									 */
									if(offset >= 0) //should download 
									{
										IncreaseJobCnt();  //thread safe counter

										ShowFetcher sf = new ShowFetcher(_shows[i], this);						
										Thread thread = new Thread(new ThreadStart(sf.downloadProc));
										thread.Priority = ThreadPriority.BelowNormal;
										thread.Start();
									}
									else
									{
										isTimerNeed = true;
										//set wake up timer.
										if( Math.Abs(offset*1000) < _timerPeriod)
										{
											_timerPeriod = Math.Abs(offset*1000);
										}
									}
								}

							}//end of status check  
							i++;
						}//end of for loop: shows list.
						}

						//set all timer value to default
						if(isTimerNeed == false)
							_timerPeriod = 30*1000;//30 seconds
					}//end of download threads creating.
				}


				// With nothing running and no retry pending the timer is turned off, and the
				// thread sleeps until something signals the event.
				if( _downloadJobCnt == 0 && !isTimerNeed)
				{
					//disable timer
					_timer.Change(Timeout.Infinite, Timeout.Infinite);
				}
				else
				{
					//set timer 
					//this thread could be wake up by the timer if some message get into queue.
					_timer.Change(_timerPeriod, _timerPeriod);   //interval changed
				}


				// Woken by the timer, a finished fetch, a new or restarted show, or shutdown; the
				// event is auto-reset so each signal releases one pass.
				_watchingEvent.WaitOne();  //sleep here.  


			}//end of watch loop		

			//if the _watch flag == false dispose the timer and quit the thread. 
			_timer.Dispose();
			_timer = null;
		}
		#endregion

		#region Checking Methods
		/*
		 * If the Podcast (rss 2.0 file)'s url has been appered in
		 * our list, it can not be downloaded!
		 */
		public bool CanShowBeDownloaded(PodcastShow pShow)
		{
			if(pShow == null) return false;
			for(int i=0; i<_shows.Count; i++)
			{
				if(_shows[i].Url == pShow.Url)
					return false;
			}
			return true;
		}

		/*
		 * If the Podcast's state is completed, it can be played.
		 */
		public bool CanShowBePlayed(PodcastShow pShow)
		{
			if(pShow==null) return false;
			if(pShow.State == PodcastShowState.Completed)
				return true;
			return false;
		}

		public bool CanDownloadJobBeStarted(PodcastShow pShow)
		{
			if(pShow == null) return false;
			if(pShow.State == PodcastShowState.UnKnown || pShow.State == PodcastShowState.Stopped
				|| pShow.State == PodcastShowState.Paused || pShow.State == PodcastShowState.Failed)
				return true;
			return false;
		}

		public bool CanAnyDownloadJobBeStarted()
		{
			for(int i=0; i<_shows.Count; i++)
			{
				if(CanDownloadJobBeStarted(_shows[i]))
					return true;
			}
			return false;
		}

		
		public bool CanShowBeStopped(PodcastShow pShow)
		{
			if(pShow == null) return false;
			if(pShow.State == PodcastShowState.Downloading || pShow.State == PodcastShowState.Waiting 
				|| pShow.State == PodcastShowState.Paused )
				return true;
			return false;
		}

		public bool CanAnyShowBeStopped()
		{
			for(int i=0; i<_shows.Count; i++)
			{
				if(CanShowBeStopped(_shows[i]))
					return true;
			}
			return false;
		}

		public bool CanShowBeDeleted(PodcastShow pShow)
		{
			if(pShow == null) return false;
			if(pShow.State == PodcastShowState.Completed || pShow.State == PodcastShowState.Failed 
				|| pShow.State == PodcastShowState.UnKnown || pShow.State == PodcastShowState.Stopped)
				return true;
			return false;
		}
		#endregion

		#region static methods
		/*
		 * Called by Main UI to update his button state
		 */
		public PodcastShow FindShowByRssItem(Rss20Item pItem)
		{
			if(ShowManager.HasPodcast(pItem))
				return FindShowByUrl(pItem.Enclosure.Url);
			return null;
		}

		/*
		 * Called by Main UI to create the PodcastShow object. 
		 */
		static public PodcastShow CreateNewShowFromRssItem(Rss20Item pItem)
		{
			if(ShowManager.HasPodcast(pItem))
			{
				PodcastShow show = new PodcastShow();
				show.Title = pItem.Title;
				show.ShowDate = pItem.PubDate;
				show.Length = pItem.Enclosure.Length;
				show.Url = pItem.Enclosure.Url;
				return show;
			}
			return null;
		}
		
		/*
		 * Called by Controller button's handler to check 
		 * if it needs to enable its DOWNLOAD button
		 */
		static public bool HasPodcast(Rss20Item pItem)
		{
			if(pItem.Enclosure != null)
				return true;
			return false;
		}

		/*
		 * Called by the Controller play button's handler 
		 * to start a new player process. 
		 */
		static public void PlayShow(PodcastShow pShow)
		{
			if(pShow == null) return;
			string show_file = _config.PodcastDataPath+"\\"+ (pShow.FileName);
      if(File.Exists(show_file))
      {
				// Naming the stock media player counts the same as no custom player, and the file
				// is opened through its shell association.
				if(_config.UsePlayer && _config.PlayerName.ToLower() != "\\windows\\wmplayer.exe")
					WinApi.ShellExecFile(_config.PlayerName, show_file);
				else
				WinApi.ShellExecFile(show_file);
			}
			else
			{
				string msg1 = "Error:";
				try{msg1 = CF.Localization.ResourceManager.Instance.GetString("podcast_msgErr1");}catch{}
				string msg2 = "cannot be found.";
				try{msg2 = CF.Localization.ResourceManager.Instance.GetString("podcast_msgErr2");}catch{}
				string s = msg1 + " " + show_file + " " + msg2;
				Helper.ErrorMsg(s, Helper.GetProductName());
			}
		}
		#endregion


		// managing functions
		public void AddShowToDownloadList(PodcastShow show)
		{
			show.State = PodcastShowState.Waiting;
			show.ErrMsg = "";
			// The list is kept sorted after every add; the index loops elsewhere depend on its
			// order staying stable between passes, and the watcher walks it under this lock.
			lock(this)
			{
				//add this show to _shows list
				_shows.Add(show);
				_shows.Sort();  //sorted by show date
			}
			this.PodcastShowsToFile();
			//wake watching thread to handle this new task
			WakeupWatchingThread(); //watching thread will handle Show job.
		}

		public void StartDownloadShow(PodcastShow show)
		{
			show.State = PodcastShowState.Waiting;
			show.ErrMsg = "";
			//save this show
			this.PodcastShowsToFile();
			//wake the watching thread to handle this resumed job.
			WakeupWatchingThread(); //watching thread will handle Show job.
		}
		
		/*
		 * Called by Main UI 
		 */
		public void AddShowToDownloadListFromRssItem(Rss20Item pItem)
		{
			if(ShowManager.HasPodcast(pItem))
			{
				PodcastShow show = new PodcastShow();
				show.Title = pItem.Title;
				show.ShowDate = pItem.PubDate;  //as a key
				show.Length = pItem.Enclosure.Length;
				show.Url = pItem.Enclosure.Url;  //as a key also
				AddShowToDownloadList(show);
			}
		}

		public bool PauseAllJobs(bool forced)
		{
			// When no download is running the list is not saved here, so Waiting shows stay
			// Waiting on disk and restart on the next launch.
			if(_downloadJobCnt > 0)
			{
				string msg1 = "There are unfinished podcasting downloads, really want to exit?";
				try{msg1 = CF.Localization.ResourceManager.Instance.GetString("podcast_msgUnFinishedJob");}catch{}
				DialogResult dialogResult = DialogResult.Yes;
				if(!forced)
					dialogResult = MessageBox.Show( msg1, Helper.GetProductName(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				if(dialogResult == DialogResult.Yes)
				{
					//stop watching thread
					_watching = false;
					WakeupWatchingThread();
					// Lets pending window messages run while the watcher thread winds down.
					Application.DoEvents(); //give OS chance to process windows message

					//change downloading to paused
					for(int i=0; i<_shows.Count; i++)
					{
						PodcastShow show = _shows[i];
						if(show.State == PodcastShowState.Downloading || show.State == PodcastShowState.Waiting)
						{
							// Downloading shows become Paused so the startup loop can resume them;
							// their fetch threads see the state change and leave the read loop.
							show.State = PodcastShowState.Paused;
							show.ErrMsg = " - "+Helper.GetProductName()+" shut down.";
							try{show.ErrMsg = CF.Localization.ResourceManager.Instance.GetString("podcast_msgShutDown");}catch{}
						}
					}
					//save them to file, so we can resume this job
					//from here next time.
					this.PodcastShowsToFile();
					Application.DoEvents(); //give OS chance to process windows message
					return true;
				}
				else
					return false; //select no exit
			}
			else
			{
				//stop watching thread
				_watching = false;
				WakeupWatchingThread();
				Application.DoEvents(); //give OS chance to process windows message
				return true;
			}
		} //end of EventHandler(PauseAllJobs)

		public void StopShow(PodcastShow pShow)
		{
			// A running download can only be asked to stop; its thread turns Stopping into Stopped
			// when it exits.
			if(pShow.State == PodcastShowState.Downloading)
				pShow.State = PodcastShowState.Stopping;
			else
				pShow.State = PodcastShowState.Stopped;

			pShow.ErrMsg = " - Stopped by user.";
			try{pShow.ErrMsg = CF.Localization.ResourceManager.Instance.GetString("podcast_msgStoppedByUser");}catch{}

			this.PodcastShowsToFile();
		}

		public void DeletePodcastAndFile(PodcastShow pShow, bool pNotifyOnError)
		{
			if(pShow == null) return;
			// UnKnown is set first so a fetch loop still reading this show leaves its read loop.
			pShow.State = PodcastShowState.UnKnown;
			pShow.DownloadedLength = 0; //reset download length to zero
			RemoveByUrl(pShow.Url); //remove this show from _shows list
			Application.DoEvents();  //so loop could be quit and release file being deleted
			string podFile = _config.PodcastDataPath +"\\"+pShow.FileName;
			try
			{
				if(File.Exists(podFile)) File.Delete(podFile);
			}
			catch(Exception exc)
			{
				if(pNotifyOnError)	
				{
					string msg = "Cannot delete file -";
					try{msg = CF.Localization.ResourceManager.Instance.GetString("podcast_msgCannotDelete");}catch{}
					msg = msg + " " + podFile + ": " +exc.Message;
					Helper.ErrorMsg(msg, Helper.GetProductName());
				}
			}
			this.PodcastShowsToFile();
			Application.DoEvents();
		}

		//used when an item holding a downloaded file is going to be deleted
		public void DeleteItemData(Rss20Item pItem)
		{
			if(HasPodcast(pItem))
			{
				PodcastShow show = FindShowByUrl(pItem.Enclosure.Url);
				if(show != null)
				{
					// While a thread holds the file it cannot be deleted here, so the deletion is
					// handed to that thread's finally block.
					if(show.State==PodcastShowState.Downloading || show.State == PodcastShowState.Stopping)
					{
						show.State = PodcastShowState.Deleting;
						this.PodcastShowsToFile();
						//finally handler of this deleting task will be called in thread proc.
					}
					else // all other states can be processed here.
						DeletePodcastAndFile(show, false);
				}
			}
		}

	}
}
