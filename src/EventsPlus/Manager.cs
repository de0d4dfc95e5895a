using System;
using System.Collections.Generic;

namespace EventsPlus
{
	/// <summary>
	/// The registry of publishers by tag hash. Requests find the publishers already registered with
	/// GetPublishers and hear about later ones through onPublisherSet.
	/// </summary>
	public static class Manager
	{
		private static Dictionary<int, List<IPublisher>> _publishers = new Dictionary<int, List<IPublisher>> ();
		
		// Raised after a publisher is added (true) or removed (false).
		public static event Action<IPublisher, bool> onPublisherSet;
		
		public static bool SetPublisher (IPublisher tPublisher, bool tIsAdded)
		{
			if (tPublisher == null) {
				return false;
			}
			
			List<IPublisher> lPublishers = null;
			_publishers.TryGetValue (tPublisher.tagHash, out lPublishers);
			
			if (tIsAdded) {
				if (lPublishers == null) {
					lPublishers = new List<IPublisher> ();
					_publishers.Add (tPublisher.tagHash, lPublishers);
				} else if (lPublishers.Contains (tPublisher)) {
					return false;
				}
				
				lPublishers.Add (tPublisher);
			} else {
				if (lPublishers == null || !lPublishers.Remove (tPublisher)) {
					return false;
				}
				
				if (lPublishers.Count == 0) {
					_publishers.Remove (tPublisher.tagHash);
				}
			}
			
			if (onPublisherSet != null) {
				onPublisherSet (tPublisher, tIsAdded);
			}
			
			return true;
		}
		
		public static bool GetPublishers (int tTagHash, out List<IPublisher> tPublishers)
		{
			return _publishers.TryGetValue (tTagHash, out tPublishers);
		}
	}
}
