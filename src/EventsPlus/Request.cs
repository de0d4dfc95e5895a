/*
 * Requests bind a subscriber, a list of tags and an action, and turn into subscriptions once a
 * publisher is found. validatePublisher lets the base class check first; the generic classes then
 * demand a publisher with exactly the same value types, while the parameterless Request keeps only
 * the base check. createSubscription wraps the action in a Subscription of the same arity, or
 * returns null when the publisher, subscriber or action is missing.
 */
using System;
using System.Collections.Generic;

namespace EventsPlus
{
	/// <summary>
	/// Request with no value: every publisher with a matching tag accepts it and calls it after
	/// its typed handlers, whatever the values it publishes.
	/// </summary>
	public class Request : RequestBase
	{
		protected Action _action = null;
		
		public Request (Subscriber tSubscriber, List<string> tTags, Action tAction) : base (tSubscriber)
		{
			// tags is assigned after the base constructor has run, so code in RequestBase's
			// constructor runs before tags is set here.
			_action = tAction;
			tags = tTags;
		}
		
		/// <summary>
		/// Runs only when the garbage collector finalizes the request, and just drops the action
		/// reference.
		/// </summary>
		~Request ()
		{
			_action = null;
		}
		
		public virtual Action action {
			get {
				return _action;
			}
		}
		
		override public ISubscription createSubscription (IPublisher tPublisher)
		{
			// Any null input gives null instead of a subscription; a null result means nothing was
			// created.
			if (tPublisher != null && _subscriber != null && _action != null) {
				return new Subscription (_subscriber, tPublisher, _action);
			}
			
			return null;
		}
	}
	
	public class Request<A, B> : RequestBase
	{
		protected Action<A, B> _action = null;
		
		public Request (Subscriber tSubscriber, List<string> tTags, Action<A, B> tAction) : base (tSubscriber)
		{
			_action = tAction;
			tags = tTags;
		}
		
		~Request ()
		{
			_action = null;
		}
		
		public virtual Action<A, B> action {
			get {
				return _action;
			}
		}
		
		override public bool validatePublisher (IPublisher tPublisher)
		{
			// Type arguments must match in order: a Request<int, string> accepts an
			// IPublisherOut<int, string> but not an IPublisherOut<string, int>.
			return base.validatePublisher (tPublisher) && tPublisher is IPublisherOut<A, B>;
		}
		
		override public ISubscription createSubscription (IPublisher tPublisher)
		{
			if (tPublisher != null && _subscriber != null && _action != null) {
				// The subscription holds this same delegate instance, which the publisher later
				// adds to and removes from its _onPublish.
				return new Subscription<A, B> (_subscriber, tPublisher, _action);
			}
			
			return null;
		}
	}
	
	public class Request<A, B, C> : RequestBase
	{
		protected Action<A, B, C> _action = null;
		
		public Request (Subscriber tSubscriber, List<string> tTags, Action<A, B, C> tAction) : base (tSubscriber)
		{
			_action = tAction;
			tags = tTags;
		}
		
		~Request ()
		{
			_action = null;
		}
		
		public virtual Action<A, B, C> action {
			get {
				return _action;
			}
		}
		
		override public bool validatePublisher (IPublisher tPublisher)
		{
			// Same rule with three values: A, B and C must all match the publisher's types.
			return base.validatePublisher (tPublisher) && tPublisher is IPublisherOut<A, B, C>;
		}
		
		override public ISubscription createSubscription (IPublisher tPublisher)
		{
			if (tPublisher != null && _subscriber != null && _action != null) {
				return new Subscription<A, B, C> (_subscriber, tPublisher, _action);
			}
			
			return null;
		}
	}
	
	public class Request<A, B, C, D> : RequestBase
	{
		protected Action<A, B, C, D> _action = null;
		
		public Request (Subscriber tSubscriber, List<string> tTags, Action<A, B, C, D> tAction) : base (tSubscriber)
		{
			_action = tAction;
			tags = tTags;
		}
		
		~Request ()
		{
			_action = null;
		}
		
		public virtual Action<A, B, C, D> action {
			get {
				return _action;
			}
		}
		
		override public bool validatePublisher (IPublisher tPublisher)
		{
			// The four-value check fails for publishers of any other arity, including three or
			// five.
			return base.validatePublisher (tPublisher) && tPublisher is IPublisherOut<A, B, C, D>;
		}
		
		override public ISubscription createSubscription (IPublisher tPublisher)
		{
			if (tPublisher != null && _subscriber != null && _action != null) {
				// Builds the four-value subscription under the same null rules as the other
				// arities.
				return new Subscription<A, B, C, D> (_subscriber, tPublisher, _action);
			}
			
			return null;
		}
	}
	
	public class Request<A, B, C, D, E> : RequestBase
	{
		protected Action<A, B, C, D, E> _action = null;
		
		public Request (Subscriber tSubscriber, List<string> tTags, Action<A, B, C, D, E> tAction) : base (tSubscriber)
		{
			_action = tAction;
			tags = tTags;
		}
		
		~Request ()
		{
			_action = null;
		}
		
		public virtual Action<A, B, C, D, E> action {
			get {
				return _action;
			}
		}
		
		override public bool validatePublisher (IPublisher tPublisher)
		{
			// Five-value check, with the same order rule.
			return base.validatePublisher (tPublisher) && tPublisher is IPublisherOut<A, B, C, D, E>;
		}
		
		override public ISubscription createSubscription (IPublisher tPublisher)
		{
			if (tPublisher != null && _subscriber != null && _action != null) {
				return new Subscription<A, B, C, D, E> (_subscriber, tPublisher, _action);
			}
			
			return null;
		}
	}
	
	public class Request<A, B, C, D, E, F> : RequestBase
	{
		protected Action<A, B, C, D, E, F> _action = null;
		
		public Request (Subscriber tSubscriber, List<string> tTags, Action<A, B, C, D, E, F> tAction) : base (tSubscriber)
		{
			_action = tAction;
			tags = tTags;
		}
		
		~Request ()
		{
			_action = null;
		}
		
		public virtual Action<A, B, C, D, E, F> action {
			get {
				return _action;
			}
		}
		
		override public bool validatePublisher (IPublisher tPublisher)
		{
			// Six values is the largest arity these requests support.
			return base.validatePublisher (tPublisher) && tPublisher is IPublisherOut<A, B, C, D, E, F>;
		}
		
		override public ISubscription createSubscription (IPublisher tPublisher)
		{
			if (tPublisher != null && _subscriber != null && _action != null) {
				// Returns null when any of the three inputs is missing, as above.
				return new Subscription<A, B, C, D, E, F> (_subscriber, tPublisher, _action);
			}
			
			return null;
		}
	}
}
