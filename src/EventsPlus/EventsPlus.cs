/*
 * Connects subscribers to publishers by tag hash. A RequestBase keeps a set of tag hashes, and
 * adding a tag subscribes to each publisher Manager already reports for that hash. While any tag
 * is held, it also listens to Manager.onPublisherSet, so publishers announced later are attached
 * or detached. Each attached publisher maps to the subscription made for it, which is given to the
 * publisher and later taken back. Request<A> accepts only IPublisherOut<A> publishers and wraps
 * its action in Subscription<A>; SubscriberBase<T> passes its serialized raw requests to their
 * createAndRegister on initialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EventsPlus
{
	[Serializable]
	public class RawSubscription : RawSubscription<RawArgument>
	{
	}
	
	public abstract class RequestBase : IRequest
	{
		protected ISubscriber _subscriber = null;
		
		protected HashSet<int> _tagHashes = null;
		
		protected Dictionary<IPublisher, ISubscription> _publishers = null;
		
		public RequestBase (ISubscriber tSubscriber)
		{
			_subscriber = tSubscriber;
		}
	
		~RequestBase ()
		{
			clear ();
		}
		
		public virtual void clear ()
		{
			// Tags go first, which detaches the publishers found through each tag; clearPublishers
			// then drops any that remain, such as ones added directly through addPublisher.
			clearTags ();
			clearPublishers ();
		}
		
		public virtual ISubscriber subscriber {
			get {
				return _subscriber;
			}
		}
		
		public virtual List<int> tagHashes {
			get {
				// Returns a copy, or null when no tag is held, so callers cannot change the set.
				return _tagHashes == null ? null : new List<int> (_tagHashes);
			}
			
			// Unlike the tags setter, this adds to the current tags without clearing them; a null
			// list is ignored.
			set {
				if (value != null) {
					for (int i = value.Count - 1; i >=	0; --i) {
						addTag (value [i]);
					}
				}
			}
		}
		
		/// <summary>
		/// Write-only; replaces every tag, hashing each string with Animator.StringToHash first.
		/// </summary>
		public virtual List<string> tags {
			set {
				clearTags ();
				
				if (value != null) {
					for (int i = value.Count - 1; i >=	0; --i) {
						addTag (Animator.StringToHash (value [i]));
					}
				}
			}
		}
	
		public virtual void clearTags ()
		{
			if (_tagHashes != null) {
				// Iterates a copy because removeTag changes the set and nulls _tagHashes when its
				// last tag goes.
				var lTagHashes = new List<int> (_tagHashes);
				
				for (int i = lTagHashes.Count - 1; i >=	0; --i) {
					removeTag (lTagHashes [i]);
				}
				
				if (_tagHashes != null) {
					_tagHashes.Clear ();
					_tagHashes = null;
				}
			}
		}
		
		public virtual bool hasTag (int tTag)
		{
			return _tagHashes != null && _tagHashes.Contains (tTag);
		}
		
		public virtual bool addTag (int tTag)
		{
			// The Manager handler is hooked when the set is first created and unhooked in
			// removeTag when it empties, so it stays registered exactly while _tagHashes is
			// non-null.
			if (_tagHashes == null) {
				_tagHashes = new HashSet<int> ();
				Manager.onPublisherSet += onPublisherSet;
			}
		
			// A duplicate tag returns false without looking up publishers again.
			if (_tagHashes.Add (tTag)) {
				List<IPublisher> lPublishers = null;
				
				if (Manager.GetPublishers (tTag, out lPublishers) && lPublishers != null) {
					for (int i = lPublishers.Count - 1; i >= 0; --i) {
						addPublisher (lPublishers [i]);
					}
				}
				
				return true;
			}
			
			return false;
		}
		
		public virtual bool removeTag (int tTag)
		{
			if (_tagHashes != null && _tagHashes.Remove (tTag)) {
				List<IPublisher> lPublishers = null;
				
				// Removal skips validatePublisher, so any publisher under this tag that is in
				// _publishers is detached.
				if (Manager.GetPublishers (tTag, out lPublishers) && lPublishers != null) {
					for (int i = lPublishers.Count - 1; i >= 0; --i) {
						removePublisher (lPublishers [i]);
					}
				}
				
				if (_tagHashes.Count == 0) {
					_tagHashes = null;
					Manager.onPublisherSet -= onPublisherSet;
				}
				
				return true;
			}
			
			return false;
		}
		
		public virtual void clearPublishers ()
		{
			if (_publishers != null) {
				// Iterates a copy because removePublisher mutates the dictionary and sets _publishers
				// to null once it empties.
				var lPublishers = new List<IPublisher> (_publishers.Keys);
				
				for (int i = lPublishers.Count - 1; i >= 0; --i) {
					removePublisher (lPublishers [i]);
				}
				
				if (_publishers != null) {
					_publishers.Clear ();
					_publishers = null;
				}
			}
		}
		
		public virtual bool validatePublisher (IPublisher tPublisher)
		{
			// A publisher matches only when its own tagHash is one of this request's tags.
			return tPublisher != null && _tagHashes != null && _tagHashes.Contains (tPublisher.tagHash);
		}
		
		public virtual bool addPublisher (IPublisher tPublisher)
		{
			if (validatePublisher (tPublisher)) {
				if (_publishers == null) {
					_publishers = new Dictionary<IPublisher, ISubscription> ();
				}
				
				// The key check keeps a publisher that is both found at tag time and announced by
				// Manager from getting a second subscription; the subscription is kept so
				// removePublisher can take it back out of the publisher.
				if (!_publishers.ContainsKey (tPublisher)) {
					_publishers.Add (tPublisher, createSubscription (tPublisher));
					tPublisher.addSubscription (_publishers [tPublisher], false);
					
					return true;
				}
			}
			
			return false;
		}
		
		public virtual bool removePublisher (IPublisher tPublisher)
		{
			ISubscription lSubscription = null;
			
			// The subscription is read before the entry is removed so it can be handed back to the
			// publisher.
			if (tPublisher != null && _publishers != null && _publishers.TryGetValue (tPublisher, out lSubscription) && _publishers.Remove (tPublisher)) {
				tPublisher.removeSubscription (lSubscription);
				
				if (_publishers.Count == 0) {
					_publishers = null;
				}
				
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Handler for Manager.onPublisherSet; addPublisher's validation filters out publishers
		/// whose tag is not held.
		/// </summary>
		protected virtual void onPublisherSet (IPublisher tPublisher, bool tIsAdded)
		{
			if (tIsAdded) {
				addPublisher (tPublisher);
			} else {
				removePublisher (tPublisher);
			}
		}
		
		/// <summary>
		/// The base returns null; subclasses build the actual subscription.
		/// </summary>
		public virtual ISubscription createSubscription (IPublisher tPublisher)
		{
			return null;
		}
	}
	
	public class Request<A> : RequestBase, IRequestOut<A>
	{
		protected Action<A> _action = null;
		
		public Request (Subscriber tSubscriber, List<string> tTags, Action<A> tAction) : base (tSubscriber)
		{
			_action = tAction;
			// Set after _action because tags runs addTag, then addPublisher, then
			// createSubscription, which returns null while _action is still null.
			tags = tTags;
		}
		
		~Request ()
		{
			_action = null;
		}
		
		public virtual Action<A> action {
			get {
				return _action;
			}
		}
		
		override public bool validatePublisher (IPublisher tPublisher)
		{
			// Adds a type check, so a publisher with a matching tag but a different payload type
			// is not attached.
			return base.validatePublisher (tPublisher) && tPublisher is IPublisherOut<A>;
		}
		
		override public ISubscription createSubscription (IPublisher tPublisher)
		{
			// Returns null if the publisher, subscriber or action is missing.
			if (tPublisher != null && _subscriber != null && _action != null) {
				return new Subscription<A> (_subscriber, tPublisher, _action);
			}
			
			return null;
		}
	}
	[Serializable]
	public class Subscriber : SubscriberBase<RawRequest>
	{
	}
	
	public class SubscriberBase<T> : SubscriberBase, ISubscriber <T> where T : IRawRequest
	{
		[SerializeField]
    protected List<T> _rawRequests;

    public SubscriberBase () {
    }

    /// <summary>
    /// The serialized list is passed to the setter before it is cleared, since clearing first would
    /// register nothing; dropping it afterwards makes a second call do nothing.
    /// </summary>
    virtual public void initialize () {
      if (_rawRequests != null) {
        rawRequests = _rawRequests;
        _rawRequests.Clear();
        _rawRequests = null;
      }
    }

    ~SubscriberBase () {
      if (_rawRequests != null) {
        _rawRequests.Clear();
        _rawRequests = null;
      }
    }

    virtual public List<T> rawRequests {
      set {
        if (value != null) {
          // Each raw request is given this subscriber to create and register its request, from
          // last to first.
          for (int i = value.Count - 1; i >= 0; --i) {
            value[i].createAndRegister(this);
          }
        }
      }
    }

 }
	
	/// <summary>
	/// Pairs a subscriber and a publisher with a parameterless action.
	/// </summary>
	public class Subscription : SubscriptionBase, ISubscriptionOut
	{
		protected System.Action _action = null;
		
		public Subscription (ISubscriber tSubscriber, IPublisher tPublisher, System.Action tAction) : base (tSubscriber, tPublisher)
		{
			_action = tAction;
		}
		
		~Subscription ()
		{
			_action = null;
		}
		
		public virtual System.Action action {
			get {
				return _action;
			}
		}
	}
	
	/// <summary>
	/// Same as Subscription but with an action taking four arguments.
	/// </summary>
	public class Subscription<A, B, C, D> : SubscriptionBase, ISubscriptionOut<A, B, C, D>
	{
		protected System.Action<A, B, C, D> _action = null;
		
		public Subscription (ISubscriber tSubscriber, IPublisher tPublisher, System.Action<A, B, C, D> tAction) : base (tSubscriber, tPublisher)
		{
			_action = tAction;
		}
		
		~Subscription ()
		{
			_action = null;
		}
		
		public virtual System.Action<A, B, C, D> action {
			get {
				return _action;
			}
		}
	}
	
	/// <summary>
	/// Holds the subscriber and publisher pair fixed at construction; the derived types add the
	/// action.
	/// </summary>
	public abstract class SubscriptionBase : ISubscription
	{
		protected ISubscriber _subscriber = null;
		
		protected IPublisher _publisher = null;
		
		public SubscriptionBase (ISubscriber tSubscriber, IPublisher tPublisher)
		{
			_subscriber = tSubscriber;
			_publisher = tPublisher;
		}
		
		public virtual ISubscriber subscriber {
			get {
				return _subscriber;
			}
		}
		
		public virtual IPublisher publisher {
			get {
				return _publisher;
			}
		}
	}
}
