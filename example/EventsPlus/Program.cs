using System;
using System.Collections.Generic;
using System.Globalization;
using EventsPlus;
using UnityEngine;

// A behaviour whose members are reached through tags, not through references to it.
public class Ship : MonoBehaviour
{
	public int score;
	
	private string _title;
	
	public string Title {
		get {
			return _title;
		}
		set {
			_title = value;
			Console.WriteLine ("Title is now " + value);
		}
	}
	
	public void Move (int tLane, float tSpeed)
	{
		Console.WriteLine (string.Format (CultureInfo.InvariantCulture, "Move to lane {0} at speed {1}", tLane, tSpeed));
	}
}

// In Unity the Inspector fills a RawRequest; in code a subclass does.
public class ShipRequest : RawRequest
{
	public ShipRequest (UnityEngine.Object tTarget, string tMember, params string[] tTags)
	{
		_target = tTarget;
		_targetMethod = tMember;
		_tags = new List<string> (tTags);
	}
}

public static class Program
{
	public static void Main ()
	{
		var lShip = new GameObject ("ship").AddComponent<Ship> ();
		var lMove = new PublisherBase<RawSubscription, int, float> ("move");
		var lScore = new PublisherBase<RawSubscription, int> ("score");
		
		var lSubscriber = new Subscriber ();
		lSubscriber.rawRequests = new List<RawRequest> {
			new ShipRequest (lShip, "method:Move:System.Int32,System.Single", "move"),
			new ShipRequest (lShip, "field:score", "score", "bonus"),
			new ShipRequest (lShip, "property:Title", "title")
		};
		
		// Publishers made after the requests reach them as well.
		var lBonus = new PublisherBase<RawSubscription, int> ("bonus");
		var lTitle = new PublisherBase<RawSubscription, string> ("title");
		
		lMove.publish (2, 1.5f);
		lScore.publish (100);
		Console.WriteLine ("score = " + lShip.score);
		lBonus.publish (250);
		Console.WriteLine ("score = " + lShip.score);
		lTitle.publish ("Falcon");
		
		// A publisher whose values do not fit the member is ignored.
		new PublisherBase<RawSubscription, string> ("score").publish ("lots");
		Console.WriteLine ("score = " + lShip.score);
	}
}
