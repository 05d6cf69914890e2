/*
 * Tests ShowManager without the main window: which actions each show state allows, the limit on
 * downloads running at once, failure and pause reasons, and resuming saved downloads. Each test
 * gets a fresh config and test web server. The constructor begins a manager run and Dispose ends
 * it for any manager the test made. StartWith writes PodcastShows.xml before constructing the
 * manager, which loads that list and resumes the shows on its own threads, so results are polled
 * with WaitFor.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using SmartRss;
using SmartRss.PodCast;
using Xunit;

namespace SmartRssPPC.Tests
{
	public class ShowManagerTests : IDisposable
	{
		private readonly TestWeb _web = new TestWeb();
		private readonly SmartRssConfig _config = TestData.NewConfig();
		private ShowManager _shows;

		public ShowManagerTests()
		{
			TestData.NewShowManagerRun();
		}

		public void Dispose()
		{
			// _shows is null when a test fails before it creates a manager.
			if (_shows != null)
				TestData.EndShowManagerRun(_shows);
			_web.Dispose();
		}

		/// <summary>
		/// Title and URL are both the given address; the state is left for the test or StartWith to
		/// set.
		/// </summary>
		private PodcastShow Show(string url)
		{
			PodcastShow show = new PodcastShow();
			show.Title = url;
			show.Url = url;
			show.ShowDate = DateTime.Now;
			return show;
		}

		/// <summary>
		/// Starts the manager on a saved list of paused downloads (or of the state a show was
		/// given), which it resumes at once.
		/// </summary>
		private ShowManager StartWith(params PodcastShow[] shows)
		{
			string list = "<?xml version=\"1.0\" ?><podcastShows>";
			foreach (PodcastShow show in shows)
			{
				// UnKnown is saved as Paused so the loaded show resumes; a state the test set,
				// such as Downloading, is written as given.
				if (show.State == PodcastShowState.UnKnown)
					show.State = PodcastShowState.Paused;
				list += Helper.PodcastShowToXmlString(show);
			}
			File.WriteAllText(_config.DataPath + "/PodcastShows.xml", list + "</podcastShows>");
			return new ShowManager(_config);
		}

		/// <summary>
		/// Sleeps 20 ms between checks without pumping messages, since no window takes part, and
		/// asserts at the end.
		/// </summary>
		private static void WaitFor(Func<bool> condition, int seconds)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!condition() && watch.Elapsed.TotalSeconds < seconds)
				Thread.Sleep(20);
			Assert.True(condition());
		}

		[Fact]
		public void WhatCanBeDoneWithAShowFollowsItsState()
		{
			_shows = new ShowManager(_config);
			PodcastShow show = Show(_web.Url("a.mp3"));
			Assert.True(_shows.CanShowBeDownloaded(show));
			Assert.False(_shows.CanShowBeDownloaded(null));

			// Completed:p--d, for example, means the show can be played and deleted but not
			// started or stopped; Stopping and Deleting allow nothing.
			string[] expected = {
				// state: played, started, stopped, deleted
				"Stopped:-s-d", "Downloading:--s-", "Completed:p--d", "Waiting:--s-", "Paused:-ss-",
				"Failed:-s-d", "UnKnown:-s-d", "Stopping:----", "Deleting:----" };
			foreach (string row in expected)
			{
				string[] parts = row.Split(':');
				show.State = (PodcastShowState)Enum.Parse(typeof(PodcastShowState), parts[0]);
				string actual = (_shows.CanShowBePlayed(show) ? "p" : "-") + (_shows.CanDownloadJobBeStarted(show) ? "s" : "-") +
					(_shows.CanShowBeStopped(show) ? "s" : "-") + (_shows.CanShowBeDeleted(show) ? "d" : "-");
				Assert.Equal(row, parts[0] + ":" + actual);
			}

			// A show whose address is listed already cannot be added again.
			_shows.AddShowToDownloadList(Show(_web.Url("missing.mp3")));
			Assert.False(_shows.CanShowBeDownloaded(Show(_web.Url("missing.mp3"))));
		}

		[Fact]
		public void NoMoreThanMaxDownloadJobShowsDownloadAtOnce()
		{
			_config.LowSpaceWarningLevel = 0;
			PodcastShow[] shows = new PodcastShow[3];
			for (int i = 0; i < shows.Length; i++)
			{
				_web.Put("s" + i + ".mp3", new string('x', 600000));
				shows[i] = Show(_web.Url("s" + i + ".mp3"));
			}
			_shows = StartWith(shows);

			int most = 0;
			Stopwatch watch = Stopwatch.StartNew();
			// Loops for up to 60 seconds while no shows are loaded yet, a job is still counted, or
			// a show is unfinished; ToArray copies the list so the scan works on a snapshot while
			// the manager's threads change it.
			while (watch.Elapsed.TotalSeconds < 60 && (_shows.DownloadJobCnt > 0 || _shows.Shows.List.ToArray().Length == 0 ||
				Array.Exists(_shows.Shows.List.ToArray(), delegate(object s) { return ((PodcastShow)s).State != PodcastShowState.Completed; })))
			{
				most = Math.Max(most, Array.FindAll(_shows.Shows.List.ToArray(), delegate(object s) { return ((PodcastShow)s).State == PodcastShowState.Downloading; }).Length);
				Thread.Sleep(5);
			}

			// A peak of exactly 2: downloads ran side by side, but never all three.
			Assert.Equal(2, most);
			Assert.Equal(3, _shows.Shows.Count);
			// Lengths are awaited on their own because a file is closed after its show is marked
			// complete.
			foreach (PodcastShow show in shows)
				WaitFor(delegate { return new FileInfo(_config.PodcastDataPath + "/" + show.FileName).Length == 600000; }, 20);
		}

		[Fact]
		public void AShowThatCannotBeFetchedFailsOrPausesWithItsReason()
		{
			// No retries, so each show reaches its final state after one attempt.
			_config.ReTryCount = 0;
			PodcastShow missing = Show(_web.Url("missing.mp3"));
			// Port 1 on the loopback address, where this test expects the connection to be
			// refused.
			PodcastShow refused = Show("http://127.0.0.1:1/refused.mp3");
			_shows = StartWith(missing, refused);
			// The manager built its own show objects from the file, so they are looked up by URL.
			missing = _shows.FindShowByUrl(missing.Url);
			refused = _shows.FindShowByUrl(refused.Url);

			// A 404 reply fails a show, while a refused connection only pauses it.
			WaitFor(delegate { return missing.State == PodcastShowState.Failed && refused.State == PodcastShowState.Paused; }, 20);
			Assert.Equal(" - Http error - NotFound", missing.ErrMsg);
			Assert.StartsWith("Failed - Http error - NotFound", missing.Msg);
			Assert.StartsWith("Paused", refused.Msg);
			Assert.True(_shows.CanDownloadJobBeStarted(missing));
		}

		[Fact]
		public void SavedDownloadsResumeWhateverTheirAddressOrStoredState()
		{
			_config.ReTryCount = 0;
			// A download saved while running (the program was ended without pausing it).
			_web.Put("run.mp3", new string('r', 3000));
			PodcastShow running = Show(_web.Url("run.mp3"));
			running.State = PodcastShowState.Downloading;
			// An address with an encoded "%" is requested as it is.
			_web.Put("a%20b.mp3", new string('a', 3000));
			// The URL holds %2520; the server's file is named a%20b.mp3.
			PodcastShow encoded = Show(_web.Url("a%2520b.mp3"));
			// A partial file past the end of the server's file gets the whole file back, not
			// appended to it.
			_web.Put("changed.mp3", new string('c', 3000));
			PodcastShow changed = Show(_web.Url("changed.mp3"));
			// 5000 local bytes against 3000 on the server; the content check at the end shows the
			// file was replaced.
			File.WriteAllText(_config.PodcastDataPath + "/" + changed.FileName, new string('o', 5000));
			// An error text with markup characters is saved so the list still reads back.
			encoded.ErrMsg = " - a <b> & c";
			_shows = StartWith(running, encoded, changed);

			foreach (PodcastShow show in new[] { running, encoded, changed })
			{
				PodcastShow resumed = _shows.FindShowByUrl(show.Url);
				WaitFor(delegate { return resumed.State == PodcastShowState.Completed && new FileInfo(_config.PodcastDataPath + "/" + show.FileName).Length == 3000; }, 20);
			}
			Assert.Equal(new string('c', 3000), File.ReadAllText(_config.PodcastDataPath + "/" + changed.FileName));
		}

		[Fact]
		public void DownloadsPausedAtExitResumeOnTheNextStart()
		{
			_web.Put("big.mp3", new string('x', 3000000));
			_shows = StartWith(Show(_web.Url("big.mp3")));
			PodcastShow show = _shows.Shows[0];
			WaitFor(delegate { return show.DownloadedLength > 0; }, 20);

			// Ending the run pauses the running download: Paused, no jobs counted, and a partial
			// file on disk.
			TestData.EndShowManagerRun(_shows);
			Assert.Equal(PodcastShowState.Paused, show.State);
			Assert.Equal(0, _shows.DownloadJobCnt);
			Assert.True(new FileInfo(_config.PodcastDataPath + "/big.mp3").Length < 3000000);

			TestData.NewShowManagerRun();
			// A new run reads the saved list and finishes the partial file; 60 seconds are allowed
			// for the three million bytes.
			_shows = new ShowManager(_config);
			PodcastShow resumed = _shows.Shows[0];
			Assert.Equal(show.Url, resumed.Url);
			// The fetch thread closes the file after it has marked the show complete.
			WaitFor(delegate { return resumed.State == PodcastShowState.Completed && new FileInfo(_config.PodcastDataPath + "/big.mp3").Length == 3000000; }, 60);
		}
	}
}
