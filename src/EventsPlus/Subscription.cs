/*
 * Typed subscriptions: each stores the action given at construction next to the subscriber and
 * publisher kept by SubscriptionBase, and exposes it through action. Publishers read action once
 * when adding the subscription and again when removing it, so both reads must give the same
 * delegate for the removal to take effect.
 */
using System;

namespace EventsPlus
{
	public class Subscription<A> : SubscriptionBase, ISubscriptionOut<A>
	{
		protected Action<A> _action = null;
		
		public Subscription (ISubscriber tSubscriber, IPublisher tPublisher, Action<A> tAction) : base (tSubscriber, tPublisher)
		{
			_action = tAction;
		}
		
		/// <summary>
		/// The finalizer only clears the stored action once the object is being collected.
		/// </summary>
		~Subscription ()
		{
			_action = null;
		}
		
		/// <summary>
		/// Virtual: an override that returned a different delegate on later reads would leave the
		/// first one attached to the publisher.
		/// </summary>
		public virtual Action<A> action {
			get {
				return _action;
			}
		}
	}
	
	public class Subscription<A, B> : SubscriptionBase, ISubscriptionOut<A, B>
	{
		protected Action<A, B> _action = null;
		
		public Subscription (ISubscriber tSubscriber, IPublisher tPublisher, Action<A, B> tAction) : base (tSubscriber, tPublisher)
		{
			_action = tAction;
		}
		
		~Subscription ()
		{
			_action = null;
		}
		
		public virtual Action<A, B> action {
			get {
				return _action;
			}
		}
	}
	
	public class Subscription<A, B, C> : SubscriptionBase, ISubscriptionOut<A, B, C>
	{
		protected Action<A, B, C> _action = null;
		
		public Subscription (ISubscriber tSubscriber, IPublisher tPublisher, Action<A, B, C> tAction) : base (tSubscriber, tPublisher)
		{
			_action = tAction;
		}
		
		~Subscription ()
		{
			_action = null;
		}
		
		public virtual Action<A, B, C> action {
			get {
				return _action;
			}
		}
	}
	
	public class Subscription<A, B, C, D, E> : SubscriptionBase, ISubscriptionOut<A, B, C, D, E>
	{
		protected Action<A, B, C, D, E> _action = null;
		
		public Subscription (ISubscriber tSubscriber, IPublisher tPublisher, Action<A, B, C, D, E> tAction) : base (tSubscriber, tPublisher)
		{
			_action = tAction;
		}
		
		~Subscription ()
		{
			_action = null;
		}
		
		public virtual Action<A, B, C, D, E> action {
			get {
				return _action;
			}
		}
	}
	
	public class Subscription<A, B, C, D, E, F> : SubscriptionBase, ISubscriptionOut<A, B, C, D, E, F>
	{
		protected Action<A, B, C, D, E, F> _action = null;
		
		public Subscription (ISubscriber tSubscriber, IPublisher tPublisher, Action<A, B, C, D, E, F> tAction) : base (tSubscriber, tPublisher)
		{
			// Stores the action as given; a null action stays null, and adding it to a publisher's
			// delegate then changes nothing.
			_action = tAction;
		}
		
		~Subscription ()
		{
			_action = null;
		}
		
		public virtual Action<A, B, C, D, E, F> action {
			get {
				return _action;
			}
		}
	}
}
