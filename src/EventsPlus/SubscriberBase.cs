using System.Collections.Generic;

namespace EventsPlus
{
	public class SubscriberBase : ISubscriber
	{
		// The subscriber owns its requests, so they live as long as it does.
		protected HashSet<IRequest> _requests = null;
		
		public virtual bool addRequest (IRequest tRequest)
		{
			if (tRequest != null) {
				if (_requests == null) {
					_requests = new HashSet<IRequest> ();
				}
				
				return _requests.Add (tRequest);
			}
			
			return false;
		}
	}
}
