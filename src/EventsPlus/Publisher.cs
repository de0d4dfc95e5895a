using System;
using System.Collections.Generic;
using UnityEngine;

namespace EventsPlus
{
	/// <summary>
	/// Publisher of events that carry no value, and the base of the typed publishers. While it has a
	/// tag it is registered with Manager under the tag's hash, so requests with that tag subscribe.
	/// </summary>
	public class PublisherBase<T> : IPublisher where T : IRawSubscription
	{
		[SerializeField]
		protected string _tag = null;
		
		protected int _tagHash = 0;
		
		protected Action _onPublish = null;
		
		// Handlers that take no value; every publisher calls them after its typed handlers.
		protected Action _onVoid = null;
		
		protected HashSet<ISubscription> _subscriptions = null;
		
		public PublisherBase ()
		{
		}
		
		public PublisherBase (string tTag)
		{
			tag = tTag;
		}
		
		public virtual string tag {
			get {
				return _tag;
			}
			
			set {
				// Leaving the registry drops the subscriptions made for the old tag; requests
				// matching the new tag subscribe again when Manager announces it.
				if (_tag != null) {
					Manager.SetPublisher (this, false);
					clearSubscriptions ();
				}
				
				_tag = value;
				_tagHash = value == null ? 0 : Animator.StringToHash (value);
				
				if (_tag != null) {
					Manager.SetPublisher (this, true);
				}
			}
		}
		
		public virtual int tagHash {
			get {
				return _tagHash;
			}
		}
		
		public virtual Type[] typeArray {
			get {
				return new Type[0];
			}
		}
		
		public virtual event Action onPublish {
			add {
				_onPublish += value;
			}
			remove {
				_onPublish -= value;
			}
		}
		
		public virtual void publish ()
		{
			if (_onPublish != null) {
				_onPublish ();
			}
			
			if (_onVoid != null) {
				_onVoid ();
			}
		}
		
		public virtual bool addDelegate (Delegate tDelegate)
		{
			var lDelegate = tDelegate as Action;
			if (lDelegate != null) {
				_onVoid += lDelegate;
				return true;
			}
			
			return false;
		}
		
		public virtual bool removeDelegate (Delegate tDelegate)
		{
			var lDelegate = tDelegate as Action;
			if (lDelegate != null) {
				_onVoid -= lDelegate;
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// The checks every publisher makes: the subscription was made for this publisher and, when
		/// tIsSubscriberChecked, it has a subscriber. Typed publishers add their type check.
		/// </summary>
		public virtual bool validateSubscription (ISubscription tSubscription, bool tIsSubscriberChecked = true)
		{
			return tSubscription != null && tSubscription.publisher == this && (!tIsSubscriberChecked || tSubscription.subscriber != null);
		}
		
		/// <summary>
		/// Records the subscription once and hooks a parameterless one to _onVoid; typed publishers
		/// hook their own kind after this returns true.
		/// </summary>
		public virtual bool addSubscription (ISubscription tSubscription, bool tIsPreValidated = false)
		{
			if (tIsPreValidated || validateSubscription (tSubscription)) {
				if (_subscriptions == null) {
					_subscriptions = new HashSet<ISubscription> ();
				}
				
				if (_subscriptions.Add (tSubscription)) {
					var lSubscription = tSubscription as ISubscriptionOut;
					if (lSubscription != null) {
						_onVoid += lSubscription.action;
					}
					
					return true;
				}
			}
			
			return false;
		}
		
		public virtual bool removeSubscription (ISubscription tSubscription)
		{
			if (tSubscription != null && _subscriptions != null && _subscriptions.Remove (tSubscription)) {
				var lSubscription = tSubscription as ISubscriptionOut;
				if (lSubscription != null) {
					_onVoid -= lSubscription.action;
				}
				
				return true;
			}
			
			return false;
		}
		
		public virtual void clearSubscriptions ()
		{
			if (_subscriptions != null) {
				// Iterates a copy because removeSubscription mutates the set.
				var lSubscriptions = new List<ISubscription> (_subscriptions);
				
				for (int i = lSubscriptions.Count - 1; i >= 0; --i) {
					removeSubscription (lSubscriptions [i]);
				}
			}
		}
	}
}
