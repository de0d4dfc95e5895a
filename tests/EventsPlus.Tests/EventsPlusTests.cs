/*
 * Checks that a RawRequest, built from a target object, a member string and a tag, binds that
 * member so that a PublisherBase with the same tag and matching argument types sets a field or
 * property or calls a method. The other tests check the cases that reach nothing: a different tag
 * or argument type, a tag removed from the request or the publisher, and a member string that
 * cannot be read. Each test makes its own ship on a new GameObject, so no state carries between
 * tests.
 */
using System.Collections.Generic;
using EventsPlus;
using UnityEngine;
using Xunit;

public class EventsPlusTests
{
	/// <summary>
	/// The target has one member of each kind the member strings name: the fields score and hits,
	/// the property Label, and the methods Move and Hit.
	/// </summary>
	public class Ship : MonoBehaviour
	{
		public int score;
		public int hits;
		public string moved;
		
		public string Label { get; set; }
		
		public void Move (int tX, float tSpeed)
		{
			moved = tX + "@" + tSpeed;
		}
		
		public void Hit (int tDamage)
		{
			hits += tDamage;
		}
	}
	
	// A RawRequest as the editor would fill it.
	class BoundRequest : RawRequest
	{
		/// <summary>
		/// Sets the inherited fields directly, so no editor is needed. The member string has the
		/// form kind:name, and a method also gets a colon and its parameter types as full names,
		/// separated by commas.
		/// </summary>
		public BoundRequest (UnityEngine.Object tTarget, string tMember, string tTag)
		{
			_target = tTarget;
			_targetMethod = tMember;
			_tags = new List<string> { tTag };
		}
	}
	
	static Ship NewShip ()
	{
		return new GameObject ("ship").AddComponent<Ship> ();
	}
	
	[Fact]
	public void PublishReachesMethodFieldAndPropertyBoundByRawRequest ()
	{
		var lShip = NewShip ();
		var lMove = new PublisherBase<RawSubscription, int, float> ("job.move");
		var lScore = new PublisherBase<RawSubscription, int> ("job.score");
		var lLabel = new PublisherBase<RawSubscription, string> ("job.label");
		
		// Assigning rawRequests is all it takes to bind here: no createAndRegister call follows,
		// and the new Subscriber is not kept.
		new Subscriber ().rawRequests = new List<RawRequest> {
			new BoundRequest (lShip, "method:Move:System.Int32,System.Single", "job.move"),
			new BoundRequest (lShip, "field:score", "job.score"),
			new BoundRequest (lShip, "property:Label", "job.label")
		};
		lMove.publish (3, 1.5f);
		lScore.publish (40);
		lLabel.publish ("ace");
		
		Assert.Equal ("3@1.5", lShip.moved);
		Assert.Equal (40, lShip.score);
		Assert.Equal ("ace", lShip.Label);
	}
	
	[Fact]
	public void PublisherRegisteredAfterRequestIsReachedOnce ()
	{
		var lShip = NewShip ();
		// The request is registered before any publisher tagged late exists. Its publish of 5
		// still reaches Hit exactly once, since two deliveries would leave hits at 10.
		Assert.True (new BoundRequest (lShip, "method:Hit:System.Int32", "late").createAndRegister (new Subscriber ()));
		
		new PublisherBase<RawSubscription, int> ("late").publish (5);
		
		Assert.Equal (5, lShip.hits);
	}
	
	[Fact]
	public void PublisherWithAnotherTagDoesNotReach ()
	{
		var lShip = NewShip ();
		var lPublisher = new PublisherBase<RawSubscription, int> ("other.score");
		new BoundRequest (lShip, "field:score", "my.score").createAndRegister (new Subscriber ());
		
		lPublisher.publish (7);
		
		Assert.Equal (0, lShip.score);
	}
	
	[Fact]
	public void PublisherOfAnotherTypeDoesNotReach ()
	{
		var lShip = NewShip ();
		var lText = new PublisherBase<RawSubscription, string> ("typed.score");
		var lNumber = new PublisherBase<RawSubscription, int> ("typed.score");
		new BoundRequest (lShip, "field:score", "typed.score").createAndRegister (new Subscriber ());
		
		// The tag matches but a string does not fit the int field, so score stays 0 until the int
		// publisher sends 7.
		lText.publish ("7");
		Assert.Equal (0, lShip.score);
		lNumber.publish (7);
		Assert.Equal (7, lShip.score);
	}
	
	[Fact]
	public void RequestWithItsTagRemovedIgnoresLaterPublishers ()
	{
		var lShip = NewShip ();
		var lSubscriber = new Subscriber ();
		// Using createRequest and addRequest instead of createAndRegister keeps the request, so
		// its tag can be removed. removeTag takes the tag as hashed by Animator.StringToHash.
		var lRequest = new BoundRequest (lShip, "field:score", "removed").createRequest (lSubscriber);
		lSubscriber.addRequest (lRequest);
		
		Assert.True (lRequest.removeTag (Animator.StringToHash ("removed")));
		new PublisherBase<RawSubscription, int> ("removed").publish (9);
		
		Assert.Equal (0, lShip.score);
	}
	
	[Fact]
	public void RequestWithItsTagRemovedLeavesAttachedPublisher ()
	{
		var lShip = NewShip ();
		var lPublisher = new PublisherBase<RawSubscription, int> ("dropped");
		var lSubscriber = new Subscriber ();
		var lRequest = new BoundRequest (lShip, "field:score", "dropped").createRequest (lSubscriber);
		lSubscriber.addRequest (lRequest);
		
		lPublisher.publish (4);
		// Removing the tag also detaches the publisher that was already attached, so 9 never
		// arrives and score keeps the 4.
		Assert.True (lRequest.removeTag (Animator.StringToHash ("dropped")));
		lPublisher.publish (9);
		
		Assert.Equal (4, lShip.score);
	}
	
	[Fact]
	public void PublisherWithItsTagRemovedNoLongerReaches ()
	{
		var lShip = NewShip ();
		var lPublisher = new PublisherBase<RawSubscription, int> ("leaving");
		new BoundRequest (lShip, "method:Hit:System.Int32", "leaving").createAndRegister (new Subscriber ());
		
		// Clearing the publisher's tag detaches it, so 2 is lost; setting the tag back reattaches
		// it, so hits ends at 3.
		lPublisher.tag = null;
		lPublisher.publish (2);
		lPublisher.tag = "leaving";
		lPublisher.publish (3);
		
		Assert.Equal (3, lShip.hits);
	}
	
	/// <summary>
	/// These strings have no kind, an unsupported kind, an empty name or a parameter type that does
	/// not resolve. Each one must make createAndRegister return false and bind nothing.
	/// </summary>
	[Theory]
	[InlineData ("")]
	[InlineData ("score")]
	[InlineData ("event:score")]
	[InlineData ("field:")]
	[InlineData ("method:Hit:No.Such.Type")]
	public void UnreadableMemberStringBindsNothing (string tMember)
	{
		var lShip = NewShip ();
		var lRawRequest = new BoundRequest (lShip, tMember, "unread");
		
		Assert.False (lRawRequest.createAndRegister (new Subscriber ()));
		new PublisherBase<RawSubscription, int> ("unread").publish (4);
		// The sum is 0 only if neither the field nor the method was touched.
		Assert.Equal (0, lShip.score + lShip.hits);
	}
}
