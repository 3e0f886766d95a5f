// Stands in for Unity Ads: no ad network here; an ad is always ready, and showing one prints that it was shown and reports it finished.
using System;

namespace UnityEngine.Advertisements {

	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static bool isSupported {
			get { return true; }
		}
		public static void Initialize (string gameId, bool testMode) {
		}
		public static bool IsReady () {
			return true;
		}
		public static void Show (string placementId, ShowOptions showOptions) {
			Console.WriteLine ("Ad shown");
			showOptions.resultCallback (ShowResult.Finished);
		}
	}
}
