using System;

namespace EventsPlus
{
	// Editor-side description of a publisher's subscription and of its argument; the publishers take
	// them as their type parameter and nothing reads them at runtime.
	[Serializable]
	public class RawSubscription<T> : IRawSubscription where T : RawArgument
	{
	}
	
	[Serializable]
	public class RawArgument
	{
	}
}
